/*
 * Tests that two ListData rows, or none, go through ModelHandler.FillDataTable into a DataTable
 * and are then written by NPOIHelper to Excel, by CsvHelper to CSV and by TxtHelper to
 * tab-separated text. Each file is read back and checked cell by cell or line by line. Every
 * output goes to a fresh random name in the temp folder, so the tests share nothing but the static
 * Rows.
 */
using System.Collections.Generic;
using System.IO;
using BL3675;
using NPOI.SS.UserModel;
using Xunit;

namespace BL3675.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// The second row's Data "1,5" holds a comma, which is what tests CSV quoting; "12.3" in
        /// the first row stays unquoted.
        /// </summary>
        static readonly List<ListData> Rows = new List<ListData>
        {
            new ListData { No = "G1-N1", Material = "FE", Data = "12.3", Unit = "um", Day = "2026/12/13", Time = "10:00:01" },
            new ListData { No = "G1-N2", Material = "NFE", Data = "1,5", Unit = "mil", Day = "2026/12/13", Time = "10:00:02" },
        };

        /// <summary>
        /// A random file name under the temp path keeps each test's output apart from other tests
        /// and other runs.
        /// </summary>
        static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);

        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void ExcelHasTheColumnNamesThenTheRowsAsText(string extension)
        {
            string file = TempFile(extension);
            NPOIHelper.ExportDTtoExcel(new ModelHandler<ListData>().FillDataTable(Rows), null, file);
            using (IWorkbook workbook = WorkbookFactory.Create(file))
            {
                ISheet sheet = workbook.GetSheet("Sheet1");
                // LastRowNum is the zero-based index of the last row, so 2 means the header row
                // plus the two data rows.
                Assert.Equal(2, sheet.LastRowNum);
                Assert.Equal("No", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("Time", sheet.GetRow(0).GetCell(5).StringCellValue);
                Assert.Equal("G1-N1", sheet.GetRow(1).GetCell(0).StringCellValue);
                // Reading StringCellValue checks that "12.3" was written as a text cell, not
                // converted to a number.
                Assert.Equal("12.3", sheet.GetRow(1).GetCell(2).StringCellValue);
                Assert.Equal("1,5", sheet.GetRow(2).GetCell(2).StringCellValue);
            }
        }

        [Fact]
        public void CsvQuotesACommaAndTxtSeparatesByTabs()
        {
            var dt = new ModelHandler<ListData>().FillDataTable(Rows);
            string csv = TempFile(".csv");
            string txt = TempFile(".txt");
            CsvHelper.dt2csv(dt, csv);
            TxtHelper.dt2txt(dt, txt);
            // Only the field that contains the separator comma is wrapped in double quotes; every
            // other field is written bare.
            Assert.Equal(new[]
            {
                "No,Material,Data,Unit,Day,Time",
                "G1-N1,FE,12.3,um,2026/12/13,10:00:01",
                "G1-N2,NFE,\"1,5\",mil,2026/12/13,10:00:02",
            }, File.ReadAllLines(csv));
            // Tab is the separator here, so "1,5" needs no quotes.
            Assert.Equal(new[]
            {
                "No\tMaterial\tData\tUnit\tDay\tTime",
                "G1-N1\tFE\t12.3\tum\t2026/12/13\t10:00:01",
                "G1-N2\tNFE\t1,5\tmil\t2026/12/13\t10:00:02",
            }, File.ReadAllLines(txt));
        }

        [Fact]
        public void AnEmptySelectionWritesTheColumnNamesAlone()
        {
            var dt = new ModelHandler<ListData>().FillDataTable(new List<ListData>());
            string csv = TempFile(".csv");
            string txt = TempFile(".txt");
            string xlsx = TempFile(".xlsx");
            CsvHelper.dt2csv(dt, csv);
            TxtHelper.dt2txt(dt, txt);
            NPOIHelper.ExportDTtoExcel(dt, null, xlsx);
            Assert.Equal(new[] { "No,Material,Data,Unit,Day,Time" }, File.ReadAllLines(csv));
            Assert.Equal(new[] { "No\tMaterial\tData\tUnit\tDay\tTime" }, File.ReadAllLines(txt));
            using (IWorkbook workbook = WorkbookFactory.Create(xlsx))
            {
                // 0 is the index of the header row, so the sheet has no data rows below it.
                Assert.Equal(0, workbook.GetSheetAt(0).LastRowNum);
            }
        }
    }
}
