using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace BL3675
{
    /// <summary>
    /// 文本导出
    /// </summary>
    public class TxtHelper
    {
        /// <summary>
        /// The column names, then a line per row, tab-separated, in UTF-8.
        /// </summary>
        public static void dt2txt(DataTable dt, string fileName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join("\t", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            foreach (DataRow row in dt.Rows)
            {
                sb.AppendLine(string.Join("\t", row.ItemArray));
            }
            File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
        }
    }
}
