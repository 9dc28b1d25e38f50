// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel), which can't be had here:
// only the members that ExcelAgent calls, working on the real .xls file through NPOI. A path
// beginning with C:\ lies in the folder named by EXCEL_DRIVE_C; the printer writes to standard
// output; Visible opens no window.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// (no comment needed here; see the members below)
    /// </summary>
    public class Application
    {
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; private set; }

        public Application()
        {
            this.Workbooks = new Workbooks();
        }

        public void Quit()
        {
            this.Workbooks.Clear();
        }

        internal static string MapPath(string path)
        {
            string driveC = Environment.GetEnvironmentVariable("EXCEL_DRIVE_C");
            if (!string.IsNullOrEmpty(driveC) && path.StartsWith("C:\\", StringComparison.OrdinalIgnoreCase))
            {
                path = Path.Combine(driveC, path.Substring(3));
            }
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }

    public class Workbooks : List<Workbook>
    {
        public Workbook Open(string file)
        {
            using (FileStream stream = File.OpenRead(Application.MapPath(file)))
            {
                Workbook workbook = new Workbook(this, new HSSFWorkbook(stream));
                this.Add(workbook);
                return workbook;
            }
        }
    }

    public class Workbook
    {
        private Workbooks owner;
        internal HSSFWorkbook book;

        internal Workbook(Workbooks owner, HSSFWorkbook book)
        {
            this.owner = owner;
            this.book = book;
            this.Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; private set; }

        public void SaveAs(string fileName)
        {
            string path = Application.MapPath(fileName);
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            using (FileStream stream = File.Create(path))
            {
                this.book.Write(stream);
            }
        }

        /// <summary>
        /// SaveChanges is ignored and nothing is written, whereas Excel saves the workbook on close
        /// when it is true.
        /// </summary>
        public void Close(bool SaveChanges)
        {
            this.owner.Remove(this);
        }
    }

    public class Sheets
    {
        private Workbook workbook;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// The sheet by its name or by its position counted from 1.
        /// </summary>
        public Worksheet this[object index]
        {
            get
            {
                HSSFWorkbook book = this.workbook.book;
                // A name that is not in the workbook gives a Worksheet over null here, which fails
                // only when used, whereas Excel raises an error at once.
                ISheet sheet = index is int ? book.GetSheetAt((int)index - 1) : book.GetSheet((string)index);
                return new Worksheet(book, sheet);
            }
        }
    }

    public class Worksheet
    {
        private HSSFWorkbook book;
        private ISheet sheet;

        internal Worksheet(HSSFWorkbook book, ISheet sheet)
        {
            this.book = book;
            this.sheet = sheet;
            this.Cells = new Range(sheet);
        }

        public string Name
        {
            get { return this.sheet.SheetName; }
            set { this.book.SetSheetName(this.book.GetSheetIndex(this.sheet), value); }
        }

        public int Index
        {
            get { return this.book.GetSheetIndex(this.sheet) + 1; }
        }

        public Range Cells { get; private set; }

        /// <summary>
        /// Copies the sheet behind the sheet After.
        /// </summary>
        public void Copy(object Before = null, object After = null)
        {
            // Before is ignored and After must be given in this stub; Excel places the copy ahead
            // of Before, or in a new workbook when neither is given.
            this.book.CloneSheet(this.book.GetSheetIndex(this.sheet));
            string name = this.book.GetSheetName(this.book.NumberOfSheets - 1);
            this.book.SetSheetOrder(name, ((Worksheet)After).Index);
        }

        /// <summary>
        /// Prints the sheet: its cell texts, a line a row, tab-separated.
        /// </summary>
        public void PrintOut()
        {
            DataFormatter formatter = new DataFormatter();
            for (int i = this.sheet.FirstRowNum; i <= this.sheet.LastRowNum; i++)
            {
                IRow row = this.sheet.GetRow(i);
                List<string> texts = new List<string>();
                for (int j = 0; row != null && j < row.LastCellNum; j++)
                {
                    texts.Add(formatter.FormatCellValue(row.GetCell(j)));
                }
                Console.WriteLine(string.Join("\t", texts));
            }
        }
    }

    public class Range
    {
        private ISheet sheet;

        internal Range(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public object this[int row, int column]
        {
            set
            {
                IRow line = this.sheet.GetRow(row - 1) ?? this.sheet.CreateRow(row - 1);
                ICell cell = line.GetCell(column - 1) ?? line.CreateCell(column - 1);
                cell.SetCellValue(Convert.ToString(value));
            }
        }
    }
}
