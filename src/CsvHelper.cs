using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace BL3675
{
    /// <summary>
    /// CSV导出
    /// </summary>
    public class CsvHelper
    {
        /// <summary>
        /// The column names, then a line per row, comma-separated, in UTF-8. A field holding a
        /// comma or a quote is put in quotes, its quotes doubled.
        /// </summary>
        public static void dt2csv(DataTable dt, string fileName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => CsvField(c.ColumnName))));
            foreach (DataRow row in dt.Rows)
            {
                sb.AppendLine(string.Join(",", row.ItemArray.Select(v => CsvField(v.ToString()))));
            }
            File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
        }

        private static string CsvField(string s)
        {
            if (s.Contains(",") || s.Contains("\""))
            {
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            }
            return s;
        }
    }
}
