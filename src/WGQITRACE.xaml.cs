/*
 * Lists the pieces whose stock movements fall in a chosen date range, together with their article,
 * order number and defect remark, and exports that list to Excel. SetUp takes the Oracle
 * connection and proxy from the parameter dictionary and fills the date boxes with today's values.
 * Window_Loaded then creates the dwUI row. btnQuery_Click writes the date bounds into dwUI, runs
 * WGQITRACEData.BuildWBBST, and merges the result into the resource dataset setUI, whose WGQITRACE
 * table feeds the grid. The three export buttons hand that same dataset to the report through
 * GenerateReport, so an export writes whatever the last query loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ReflectionStudio.Core;
using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Database;
using ReflectionStudio.Core.Helpers;
 
using System.Data.OracleClient;
using ExcelX.ExcelLib;


namespace WPFExcelReport
{
    /// <summary>
    /// WGQITRACE.xaml 的交互逻辑
    /// </summary>
    public partial class WGQITRACE : DocumentBase
    {

        /// <summary>
        /// SetUp fills both from the parameter dictionary. They are then passed to m_Data and to
        /// each m_DataX that GenerateReport builds.
        /// </summary>
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        #region Variable declarations
        private Dictionary<string, object> dicParamater;
        

        #endregion

        /// <summary>
        /// m_Data serves the on-screen query. m_DataX is replaced on every GenerateReport call, is
        /// built from the parameter dictionary, and lends its exAgent to the report.
        /// </summary>
        private WGQITRACEData m_Data;
        private WGQITRACEData m_DataX;
        public DataSet setResult;
        /// <summary>
        /// A detached row of tableUI created in Window_Loaded. btnQuery_Click writes the date
        /// bounds into it, and it is the only argument BuildWBBST receives.
        /// </summary>
        private DataRow dwUI;

        private WGQITRACEReport m_rpt;

        bool flagRegenerateLastMonthData;

        private ExcelAgent m_exAgent;

        private DataTable tableUI;

        private DatePicker dateChooser;

        private string LASTINVDATE;

        #region Construction
        public WGQITRACE()
        {
            InitializeComponent();
            this.Name = "坯布质量追踪";
            this.Title = "坯布质量追踪";
        }

        /// <summary>
        /// Looked up from the page resources on every access, so the grid, the query and the report
        /// all work on the one XAML-defined dataset. It is null if the key is not found.
        /// </summary>
        public INTEXDataSet setUI { get { return (INTEXDataSet)TryFindResource("iNTEXDataSet"); } }

        int ThreadCount = 0; //线程数量
        int finishedcount = 0;        //执行完成数量
        int totalrecord = 0;  //总记录数量
        public OracleCommand orlReadCommand = new OracleCommand();
        DataSet setANINFOR = new DataSet();

        /// <summary>
        /// Must run before any query, because m_Data gets OracleDB and proxy only here. An
        /// exception is logged, and the page keeps whatever fields were set before it.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {

            try
            {
                base.SetUp(dicParamater);
                this.InitializeComponent();

                this.dicParamater = dicParamater;

                OracleDB = (OracleConnection)dicParamater["OracleDB"];
                this.proxy = (IntexReptServBLClient)dicParamater["proxy"];

                this.orlReadCommand = this.OracleDB.CreateCommand();
                this.orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

                m_Data = new WGQITRACEData();
                m_Data.OracleDB = this.OracleDB;
                m_Data.proxy = this.proxy;

                // Only defines the column layout for dwUI; no row is ever added to it.
                tableUI = new DataTable("UIData");
                tableUI.Columns.Add("INVDATE", typeof(string));
                tableUI.Columns.Add("LASTINVDATE", typeof(string));
                tableUI.Columns.Add("WBSRTDATE", typeof(string));
                tableUI.Columns.Add("WBENTDATE", typeof(string));

                //需要UI 设置
                txtBMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                // Year and day are written unpadded. btnQuery_Click passes month and day through
                // Right with "00" prefixed when it builds the date, so hand-typed values get the
                // same treatment.
                txtBYEAR.Text = DateTime.Now.Year.ToString();
                txtBDAY.Text = DateTime.Now.Day.ToString();
                txtEMONTH.Text = m_Data.Right("00" + DateTime.Now.Month.ToString(), 2);
                txtEYEAR.Text = DateTime.Now.Year.ToString();
                txtEDAY.Text = DateTime.Now.Day.ToString();

                flagRegenerateLastMonthData = false;


            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }

        #region TextBox事件 - [KeyUp,KeyDown]

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                #region Clear Last Query
                // Clearing setUI first keeps the previous query's rows from being merged with the
                // new result. AcceptChanges leaves the emptied dataset with no pending row states.
                finishedcount = 0;

                setUI.Clear();
                setUI.AcceptChanges();
                #endregion

                string BYEAR = txtBYEAR.Text;
                string BMONTH = m_Data.Right("00" + txtBMONTH.Text, 2);
                string BDAY = m_Data.Right("00" + txtBDAY.Text, 2);
                string EYEAR = txtEYEAR.Text;
                string EMONTH = m_Data.Right("00" + txtEMONTH.Text, 2);
                string EDAY = m_Data.Right("00" + txtEDAY.Text, 2);

                // GetRawData compares these strings with >= and <= against the booking date
                // column, so both ends of the range are inclusive.
                string WBSRTDATE = BYEAR + BMONTH + BDAY;
                string WBENTDATE = EYEAR + EMONTH + EDAY;


                // dwUI exists only after Window_Loaded. Before that it is null, and the resulting
                // exception is caught and logged below without any query running.
                dwUI["WBSRTDATE"] = WBSRTDATE;
                dwUI["WBENTDATE"] = WBENTDATE;

                using (LongOperation op = new LongOperation(this, "读取符合条件的记录"))
                {
                    // Merge matches tables by name, and GetRawData names its table WGQITRACE, so
                    // the rows land in the table the grid is bound to next.
                    setResult = m_Data.BuildWBBST(dwUI);
                    setUI.Merge(setResult);
                    MasterDg.DataContext = setUI.Tables["WGQITRACE"];
    
                }
               
               

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }
        #endregion
        #region WPF基本事件源(加载) - [Loaded]

        /// <summary>
        /// Sample Event: Loading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dateChooser = (DatePicker)this.FindName("DateChooser");
                // btnQuery_Click writes into this row, so a query needs the Loaded event to have
                // run first.
                dwUI = this.tableUI.NewRow();
             }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        #endregion

        #region SelectionChanged
        /// <summary>
        /// 缺省Select
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView rd = null;
            try
            {
                ItemsControl ic = sender as ItemsControl;

                ICollectionView icv = CollectionViewSource.GetDefaultView(ic.ItemsSource);

                if (e.AddedItems.Count > 0)
                {
                    rd = e.AddedItems[0] as DataRowView;
                }


            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        #endregion


        #endregion

        /// <summary>
        /// The three export buttons differ only in the PrintType string they pass, which
        /// GenerateReport hands to the report unchanged.
        /// </summary>
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
             try
            {
                string PrintType = "JustExcel";
                this.GenerateReport(PrintType);

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string PrintType = "DirectPrint";
            this.GenerateReport(PrintType);
        }

        private void btnPrintPreview_Click(object sender, RoutedEventArgs e)
        {
            string PrintType = "OpenExcel"; 

            this.GenerateReport(PrintType);
        }

        /// <summary>
        /// Each call builds a fresh data object and report that share one ExcelAgent, with its
        /// Excel application hidden. The report then writes the rows currently held in setUI.
        /// </summary>
        public void GenerateReport(string PrintType)
        {
            using (LongOperation op = new LongOperation(this, "读取符合条件的记录"))
            {

                m_DataX = new WGQITRACEData(dicParamater);
                m_DataX.exAgent._app.Visible = false;
                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                m_rpt = new WGQITRACEReport(dicParamater);
                // The report reads the grid's dataset directly, so an export before any query
                // finds no table and saves nothing.
                m_rpt.dsSource = this.setUI;
                m_rpt.PrintType = PrintType;
                m_rpt.exAgent = m_DataX.exAgent;

                m_rpt.WriteExcelReport("EXCEL");
            }


        }


        /// <summary>
        /// 文本框回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtCaller = sender as TextBox;
   
        }

        /// <summary>
        /// The flag is true only while the synchronous query call runs. btnQuery_Click does not use
        /// its sender or event arguments, so null is passed for both.
        /// </summary>
        private void btnRegenerateLastInv_Click(object sender, RoutedEventArgs e)
        {
            flagRegenerateLastMonthData = true;
            this.btnQuery_Click(null, null);
            flagRegenerateLastMonthData = false;
        }

    }
}
