/*
 * Runs the Oracle queries behind the piece trace grid. BuildWBBST frames GetRawData with status
 * events. GetRawData selects the distinct pieces whose movements fall in the dwUI date range, then
 * calls GetREMARK once per piece to fill that piece's REMARK column in place. Every query is an
 * OracleCommand created on OracleDB and run through Connect2Proxy, so OracleDB must be set before
 * any call. The result table is renamed WGQITRACE, the name both the grid and the report look up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Core.Events;
using System.Data.OracleClient;
using System.Text;



namespace WPFExcelReport
{
    public class WGQITRACEData : BaseFunction
    {
        /// <summary>
        /// Default construction
        /// </summary>
        public WGQITRACEData()
        {

        }

        /// <summary>
        /// Used for report runs: the dictionary goes to the base class, and the caller sets
        /// OracleDB and proxy afterwards.
        /// </summary>
        public WGQITRACEData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {

        }

        /// <summary>
        /// RawData
        /// </summary>
        /// <param name="dwUI"></param>
        /// <returns></returns>
        public DataSet GetRawData(DataRow dwUI)
        {
            DataSet dsMain = new DataSet();
            DataSet ds = new DataSet();
            DataTable tbl = null;

            #region Get Data
            // Trimmed text from dwUI. Both values are bound as NVarChar parameters rather than
            // spliced into the SQL.
            string WBSRTDATE = dwUI["WBSRTDATE"].ToString().Trim();
            string WBENTDATE = dwUI["WBENTDATE"].ToString().Trim();

            try
            {
                // Pairs each WBBEW row A with a row B of the same WBEWMANDANT, WBEWJJJJ and
                // WBEWBELEG but a different WBEWLFDNR. A is kept only where its LAGPL place has
                // LPLBKZ 'L' or LPLB 'QI', and A and B must each have a WBEWBS from their own
                // list. DISTINCT then leaves one row per piece, article and order number. The
                // empty REMARK column gives GetREMARK a slot to write into.
                string vsql =
                " SELECT DISTINCT A.WBEWDPART,TRIM(A.WBEWART)||'-'||TRIM(A.WBEWFARBE)||'-'||A.WBEWVAR AS ARTICLE,  A.WBEWAUFKRS||'-'||TO_NUMBER(A.WBEWAUFLFD)||'-'||TO_NUMBER(A.WBEWAUFPOS) AS ORDERNO,"+
                "'' AS REMARK"+
                "  FROM WBBEW A,WBBEW B,LAGPL C"+
                "  WHERE A.WBEWMANDANT = B.WBEWMANDANT AND A.WBEWJJJJ = B.WBEWJJJJ AND A.WBEWBELEG = B.WBEWBELEG "+
                "  AND A.WBEWLFDNR <> B.WBEWLFDNR AND A.WBEWMANDANT = C.LPMANDANT AND A.WBEWLO = C.LPLO "+
                "  AND A.WBEWLB = C.LPLB AND A.WBEWLP = C.LPPLATZ "+
                "  AND (C.LPLBKZ = 'L' OR C.LPLB = 'QI') AND A.WBEWWAKZ = 'F' "+
                "  AND A.WBEWBS IN ('13','27','41') AND TRIM (A.WBEWFC) = 'WB16' "+
                "  AND B.WBEWBS IN ('36','26','40') AND TRIM(B.WBEWFC) = 'WB16' "+
                "  AND A.WBEWBUCHDAT >= :WBSRTDATE AND A.WBEWBUCHDAT <= :WBENTDATE";

                OracleCommand orlReadCommand = OracleDB.CreateCommand();
                orlReadCommand.CommandText = vsql;
                orlReadCommand.Parameters.Add("WBSRTDATE", OracleType.NVarChar).Value = WBSRTDATE;
                orlReadCommand.Parameters.Add("WBENTDATE", OracleType.NVarChar).Value = WBENTDATE;

                dsMain = Connect2Proxy(orlReadCommand);

                // Without a result table the method returns an empty dataset instead of failing.
                if (dsMain.Tables.Count > 0)
                {
                    tbl = dsMain.Tables[0];
                    tbl.TableName = "WGQITRACE";

                    SetDefault(tbl);

                    // One extra round trip per piece: with 50 pieces, GetREMARK issues 50 further
                    // queries before the result is returned.
                    foreach (DataRow dw in tbl.Rows)
                    {
                        GetREMARK(dw);
                
                    }

                

                    ds.Merge(dsMain);
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                // Rethrown after logging so that BuildWBBST sees the failure and skips its Finish
                // status.
                throw;
            }

            #endregion

            return ds;

        }



        /// <summary>
        /// Fetches the defect texts for one piece and writes the joined remark into
        /// dwPiece["REMARK"]. If no text rows are found, the remark keeps its previous value.
        /// </summary>
        public DataSet GetREMARK(DataRow dwPiece)
        {
            DataSet dsMain = new DataSet();
            DataSet dsTemp = new DataSet();
            DataTable tbl = null;

            try
            {


                #region Get Data

                // Joins the piece's WBFEHL entries with key TR to their text index and text lines.
                // The trimmed texts are combined per piece with the STRAGG analytic call, and
                // DISTINCT collapses the repeated rows this yields.
                string vsql = " SELECT DISTINCT A.WBBDPART,STRAGG(TRIM(TXTKTEXT))OVER(PARTITION BY A.WBBDPART ) AS REMARK"+
                    "   FROM WBBST A,WBFEHL B,TXTIND C,TXTKON D"+
                    "  WHERE A.WBBMANDANT = B.WBFMANDANT AND A.WBBRWKRS = B.WBFRWKRS" +
                  "  AND A.WBBRWLFD = B.WBFRWLFD AND A.WBBPOS = B.WBFRWPOS " +
                "   AND TRIM(B.WBFFSCHL) = 'TR' AND B.WBFMANDANT = C.TXTIMANDANT  " +
             "   AND B.WBFRWKRS||B.WBFRWLFD||B.WBFRWPOS||B.WBFVERSION = RTRIM(C.TXTISIND)" +
           "   AND C.TXTIMANDANT = D.TXTKMANDANT AND C.TXTIPIND = D.TXTKPIND " +
         "     AND A.WBBDPART = :WBEWDPART ";

                OracleCommand orlCommand = OracleDB.CreateCommand();
                orlCommand.CommandText = vsql;
                orlCommand.Parameters.Add("WBEWDPART", OracleType.NVarChar).Value = dwPiece["WBEWDPART"].ToString();

                dsTemp = Connect2Proxy(orlCommand);
                if (dsTemp.Tables.Count > 0)
                {
                    tbl = dsTemp.Tables[0];
                    byte[] buff;
                    string strs;
                    foreach (DataRow dw in tbl.Rows)
                    {
                        // Latin-1 maps each character from 0 to 255 to exactly one byte, so text
                        // whose bytes were read as Latin-1 characters gets its original bytes
                        // back. Those bytes are then decoded as GB2312, so a two-byte GB2312
                        // character read as two Latin-1 characters becomes one character again.
                        buff = Encoding.GetEncoding("ISO-8859-1").GetBytes(dw["REMARK"].ToString().Trim());
                        strs = Encoding.GetEncoding("gb2312").GetString(buff);
                        dw["REMARK"] = strs;

                        // Each row overwrites the piece's REMARK, so if several rows come back,
                        // the last one stays.
                        dwPiece["REMARK"] = strs;
                
                    }
              }

                dsMain.Merge(dsTemp);

                #endregion
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                throw;
            }

            return dsMain;

        }

        /// <summary>
        /// Build WBBST Info
        /// </summary>
        /// <param name="dwUI"></param>
        /// <returns></returns>
        public DataSet BuildWBBST(DataRow dwUI)
        {
            DataSet dsMain = new DataSet();
            DataSet ds = new DataSet();
            try
            {
                // Begin and Finish status events frame the query. GetRawData passes its errors
                // on, so a failed query raises no Finish.
                EventDispatcher.Instance.RaiseStatus("查询开始", StatusEventType.Begin);

                ds = GetRawData(dwUI);
                dsMain.Merge(ds);

                EventDispatcher.Instance.RaiseStatus("查询完成", StatusEventType.Finish);
            }
            catch (Exception ex)
            {
                // Logged again here and swallowed, so the caller receives the empty dsMain instead
                // of an exception.
                Tracer.Error(ABPOS + ex.StackTrace, ex);

            }
            return dsMain;
        }

      
    }


}
