using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using ExcelX.ExcelLib;
using WPFExcelReport;

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>
    /// Base of the screens' data helpers: runs their commands through the report service and
    /// holds the Excel agent that their reports write with.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public ExcelAgent exAgent;
        public string ABPOS = "";

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            this.exAgent = new ExcelAgent();
        }

        /// <summary>
        /// Hands the command's text and parameters to the report service and returns its answer.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            foreach (OracleParameter parameter in orlCommand.Parameters)
            {
                parameters[parameter.ParameterName] = parameter.Value;
            }
            return this.proxy.GetDataSet(orlCommand.CommandText, parameters);
        }

        /// <summary>
        /// The last length characters of value, the whole value when it is shorter.
        /// </summary>
        public string Right(string value, int length)
        {
            return value.Length <= length ? value : value.Substring(value.Length - length);
        }

        /// <summary>
        /// Sets the empty cells of the text columns to "".
        /// </summary>
        public void SetDefault(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (column.DataType == typeof(string) && row[column] == DBNull.Value)
                    {
                        row[column] = "";
                    }
                }
            }
        }
    }
}
