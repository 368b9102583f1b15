using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace BL3675
{
    /// <summary>
    /// Excel导出
    /// </summary>
    public class NPOIHelper
    {
        /// <summary>
        /// Writes the column names as the first row, then a row per data row, as text: .xls when
        /// fileName ends so, else .xlsx. A null sheetName gives "Sheet1".
        /// </summary>
        public static void ExportDTtoExcel(DataTable dt, string sheetName, string fileName)
        {
            IWorkbook workbook;
            if (fileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                workbook = new XSSFWorkbook();
            }
            ISheet sheet = workbook.CreateSheet(sheetName ?? "Sheet1");
            IRow headerRow = sheet.CreateRow(0);
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                headerRow.CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                IRow row = sheet.CreateRow(i + 1);
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    row.CreateCell(j).SetCellValue(dt.Rows[i][j].ToString());
                }
            }
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }
    }
}
