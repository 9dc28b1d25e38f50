using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ExcelX.ExcelLib;
using ReflectionStudio.Core.Events;

namespace ReflectionStudio.Core
{
    /// <summary>
    /// Base of the screens' Excel reports: the report fills the workbook, this class finishes it as PrintType asks.
    /// </summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public DataSet dsSource;
        public string PrintType;
        public ExcelAgent exAgent;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// Saves the workbook; "DirectPrint" also prints it, "OpenExcel" also shows it and leaves Excel open.
        /// </summary>
        public virtual void WriteExcelReport(string fileType)
        {
            try
            {
                this.exAgent.Save();
                if (this.PrintType == "OpenExcel")
                {
                    this.exAgent.Show();
                    return;
                }
                if (this.PrintType == "DirectPrint")
                {
                    this.exAgent.Print();
                }
                this.exAgent.Close();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }
}
