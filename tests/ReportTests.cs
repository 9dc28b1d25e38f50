using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using ExcelX.ExcelLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// The report jobs (报表, 打印, 打印预览), joined as GenerateReport joins them, on the template
    /// under intex.w/ and the Excel stand-in.
    /// </summary>
    public class ReportTests
    {
        public ReportTests()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one folder at a time; if no ancestor holds intex.w, GetDirectoryName of the
            // root gives null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(folder, "intex.w")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
            Environment.SetEnvironmentVariable("EXCEL_DRIVE_C", folder);
        }

        private static DataSet CreateRecords()
        {
            DataSet source = new DataSet();
            DataTable table = source.Tables.Add("WGQITRACE");
            table.Columns.Add("REMARK");
            table.Columns.Add("ORDERNO");
            table.Columns.Add("ARTICLE");
            table.Columns.Add("WBEWDPART");
            // The sheet rows are expected in the order WBEWDPART, ARTICLE, ORDERNO, REMARK, the
            // reverse of these columns.
            table.Rows.Add("断经", "K1-123-2", "ART-RED-01", "P1");
            table.Rows.Add("", "K2-7-1", "ART-BLUE-02", "P2");
            return source;
        }

        private static ExcelAgent Export(string PrintType, DataSet source)
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = "ZENVAREL\\ZENVARELInventory.xls";
            WGQITRACEData data = new WGQITRACEData(dicParamater);
            // Cleared before the report runs, so that only OpenExcel can leave the application
            // visible, as the preview test checks.
            data.exAgent._app.Visible = false;
            WGQITRACEReport report = new WGQITRACEReport(dicParamater);
            report.dsSource = source;
            report.PrintType = PrintType;
            // The report shares the data helper's agent, so the returned agent shows what
            // WriteExcelReport left open.
            report.exAgent = data.exAgent;
            report.WriteExcelReport("EXCEL");
            return data.exAgent;
        }

        /// <summary>
        /// The sheet behind the template's sheet in the saved daily workbook.
        /// </summary>
        private static ISheet ReadNewSheet()
        {
            // Relative to the working directory and named by today's date as yyyyMMdd, so every
            // export on the same day writes the same file.
            string file = Path.Combine("Warehouse", "坯布质量追踪" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
            using (FileStream stream = File.OpenRead(file))
            {
                HSSFWorkbook book = new HSSFWorkbook(stream);
                // Two sheets are expected: the template WGQITRACE first and the filled copy right
                // behind it. The copy's row at index 1 still holds the template's heading.
                Assert.Equal(2, book.NumberOfSheets);
                Assert.Equal("WGQITRACE", book.GetSheetName(0));
                ISheet sheet = book.GetSheetAt(1);
                Assert.Equal("布号", sheet.GetRow(1).GetCell(0).StringCellValue);
                return sheet;
            }
        }

        /// <summary>
        /// Reads the first four cells of a zero-based row as text; a missing row or cell throws.
        /// </summary>
        private static string[] ReadRow(ISheet sheet, int row)
        {
            string[] texts = new string[4];
            for (int i = 0; i < 4; i++)
            {
                texts[i] = sheet.GetRow(row).GetCell(i).StringCellValue;
            }
            return texts;
        }

        [Fact]
        public void ReportSavesTheRecordsBehindTheTemplateAndClosesExcel()
        {
            ExcelAgent agent = Export("JustExcel", CreateRecords());

            ISheet sheet = ReadNewSheet();
            // Records start at zero-based row 2, one row each, so with two records the last row is
            // 3.
            Assert.Equal(new[] { "P1", "ART-RED-01", "K1-123-2", "断经" }, ReadRow(sheet, 2));
            Assert.Equal(new[] { "P2", "ART-BLUE-02", "K2-7-1", "" }, ReadRow(sheet, 3));
            Assert.Equal(3, sheet.LastRowNum);
            // JustExcel saves and then closes, which empties the application's workbook list.
            Assert.Empty(agent._app.Workbooks);
        }

        [Fact]
        public void PrintPrintsTheRecords()
        {
            TextWriter console = Console.Out;
            StringWriter printer = new StringWriter();
            Console.SetOut(printer);
            try
            {
                Export("DirectPrint", CreateRecords());
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("P1\tART-RED-01\tK1-123-2\t断经", printer.ToString());
            // P2 has an empty remark, so its line ends with the tab before that empty cell.
            Assert.Contains("P2\tART-BLUE-02\tK2-7-1\t", printer.ToString());
        }

        [Fact]
        public void PrintPreviewLeavesExcelVisibleWithTheWorkbook()
        {
            // OpenExcel shows Excel and returns before Close, so one workbook is expected to stay
            // open.
            ExcelAgent agent = Export("OpenExcel", CreateRecords());

            Assert.True(agent._app.Visible);
            Assert.Single(agent._app.Workbooks);
        }

        [Fact]
        public void ReportBeforeAnyQueryLogsAndSavesNothing()
        {
            // Today's file is deleted first, since an earlier test may have saved it, so the final
            // check sees only this run.
            string file = Path.Combine("Warehouse", "坯布质量追踪" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            ExcelAgent agent;
            try
            {
                // A dataset without a WGQITRACE table is expected to be traced under
                // FillInExcelData, with nothing saved and no workbook left open.
                agent = Export("JustExcel", new DataSet());
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            Assert.Contains("FillInExcelData", log.ToString());
            Assert.False(File.Exists(file));
            Assert.Empty(agent._app.Workbooks);
        }
    }
}
