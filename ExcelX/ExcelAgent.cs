using Microsoft.Office.Interop.Excel;

namespace ExcelX.ExcelLib
{
    /// <summary>
    /// Drives Excel for the reports: opens the template, copies its sheet, writes the cells and
    /// saves, prints, shows or closes the workbook.
    /// </summary>
    public class ExcelAgent
    {
        public Application _app;
        public string Company = "";
        public string strExcelFile = "";
        private Workbook workbook;
        private Worksheet sheet;
        private string fileName = "";

        public ExcelAgent()
        {
            this._app = new Application();
        }

        public void Open(string file)
        {
            this.workbook = this._app.Workbooks.Open(file);
        }

        /// <summary>
        /// Copies templateSheet right behind itself as sheetName, which the cells are then written
        /// to; the workbook will be saved as fileName.
        /// </summary>
        public void CreateNewSheet(string fileName, string templateSheet, string sheetName, string paramA, string paramB)
        {
            Worksheet template = this.workbook.Worksheets[templateSheet];
            template.Copy(After: template);
            this.sheet = this.workbook.Worksheets[template.Index + 1];
            this.sheet.Name = sheetName;
            this.fileName = fileName;
        }

        /// <summary>
        /// Writes value into the cell, row and column counted from 1.
        /// </summary>
        public void SetCellValue(int row, int column, string value, bool flag)
        {
            this.sheet.Cells[row, column] = value;
        }

        public void Save()
        {
            this.workbook.SaveAs(this.fileName);
        }

        public void Print()
        {
            this.sheet.PrintOut();
        }

        public void Show()
        {
            this._app.Visible = true;
        }

        public void Close()
        {
            this.workbook.Close(false);
            this._app.Quit();
        }
    }
}
