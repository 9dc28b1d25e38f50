using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ExcelX.ExcelLib;
using ReflectionStudio.Core;
 
using ReflectionStudio.Core.Events;
using System.Data.OracleClient;

namespace WPFExcelReport
{
    public class WGQITRACEReport : BaseReport
    {
        #region Variable declarations
        private string strCompany = "ZENVAREL";
        private string strExcelFile = "";
        private string sheetName = "";

        private string Standard = "WGQITRACE";

        private string filePath = "C:\\intex.w\\Report\\ZENVAREL\\ZENVARELPlanningReport.xls";
        #endregion


        #region Construction and WriteExcelReport implement
        /// <summary>
        /// default Construction
        /// </summary>
        public WGQITRACEReport()
        {
            
        }
        public WGQITRACEReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            this.strCompany = dicParamater["Company"].ToString().Trim();
            this.strExcelFile = dicParamater["ExcelFile"].ToString().Trim();

            this.strExcelFile = "ZENVAREL\\ZENVARELInventory.xls";
             
            this.columns.Add("WBEWDPART");
            this.columns.Add("ARTICLE");
            this.columns.Add("ORDERNO");
            this.columns.Add("REMARK");
        }




        /// <summary>
        /// Writes one worksheet row per record, starting at row xStart and column yStart, with the
        /// columns in the order of the columns list. With xStart 3 and four columns, the first
        /// record fills row 3, columns 1 to 4. Returns false when the data could not be written.
        /// </summary>
        public bool FillInExcelData(ArrayList columns, DataSet setSource, int xStart = 2, int yStart = 1)
        {

            try
            {
                int x = xStart;
                int y = yStart;

                // If the dataset has no "WGQITRACE" table, table is null and the exception is
                // logged and false returned, so that no report is saved.
                DataTable table = setSource.Tables["WGQITRACE"];
                foreach (DataRow row in table.Rows)
                {
                    y = yStart;
                    foreach (string item in columns)
                    {
                        this.exAgent.SetCellValue(x, y, row[item].ToString(), false);

                        y++;
                    }

                    x++;
                }
                return true;


            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                return false;
            }

        }




        /// <summary>
        /// Export Excel File
        /// </summary>
        /// <param name="fileType">"DirectPrint","OpenExcel"</param>
        public override void WriteExcelReport(string fileType)
        {
            string fileName = "";
            string sheetName = "";
            string templateSheet = "WGQITRACE";
            // The template path is fixed here whatever was passed in as ExcelFile.
            strExcelFile = "ZENVAREL\\ZENVARELInventory.xls";

            string strFile = "C:\\intex.w\\Report\\" + strExcelFile;

            this.exAgent.Open(strFile);
            this.exAgent.Company = this.strCompany;
            this.exAgent.strExcelFile = this.strExcelFile;
            string strDate = DateTime.Now.ToString("yyyyMMdd");

            fileName = @"Warehouse\坯布质量追踪" + strDate + ".xls";
            // The new sheet is named after the short time with the colons removed, for example
            // "1405". Two exports within the same minute therefore get the same sheet name.
            sheetName = DateTime.Now.ToShortTimeString().Replace(":", "");

            exAgent.CreateNewSheet(fileName, templateSheet, sheetName, "", "");
            if (!FillInExcelData(this.columns, this.dsSource, 3, 1))
            {
                this.exAgent.Close();
                return;
            }
             base.WriteExcelReport(fileType);

        }
        #endregion


    }
}
