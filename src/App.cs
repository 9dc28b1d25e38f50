using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Windows;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>
    /// The start: hands the screen the parameters that the shell gives every screen, and shows it
    /// in a window whose title carries the last status.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App app = new App();
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection();
            dicParamater["proxy"] = new IntexReptServBLClient();
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = "ZENVAREL\\ZENVARELInventory.xls";

            WGQITRACE screen = new WGQITRACE();
            screen.SetUp(dicParamater);

            Window window = new Window();
            window.Title = screen.Title;
            window.Content = screen;
            EventDispatcher.Instance.StatusChanged += (message, type) => window.Title = screen.Title + " - " + message;

            app.Run(window);
        }
    }
}
