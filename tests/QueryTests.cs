using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Npgsql;
using ReflectionStudio.Core.Events;
using WPFExcelReport;
using Xunit;

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// The query job (查询), through WGQITRACEData as the screen calls it, on the PostgreSQL stand-in.
    /// </summary>
    public class QueryTests
    {
        /// <summary>
        /// The client reads INTEX_DB when it is constructed, so a test must set that variable
        /// before calling this.
        /// </summary>
        private static WGQITRACEData CreateData()
        {
            WGQITRACEData data = new WGQITRACEData();
            data.OracleDB = new OracleConnection();
            data.proxy = new IntexReptServBLClient();
            return data;
        }

        /// <summary>
        /// Dates are yyyyMMdd strings, the form the pieces' booking dates are stored in; both tests
        /// ask for 20261201 to 20261231.
        /// </summary>
        private static DataRow CreateUI(string from, string to)
        {
            DataTable tableUI = new DataTable("UIData");
            tableUI.Columns.Add("WBSRTDATE", typeof(string));
            tableUI.Columns.Add("WBENTDATE", typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["WBSRTDATE"] = from;
            dwUI["WBENTDATE"] = to;
            return dwUI;
        }

        /// <summary>
        /// Values go to the table's columns in their declared order, each bound as text through
        /// positional parameters p0, p1 and so on.
        /// </summary>
        private static void Insert(NpgsqlConnection connection, string table, params string[] values)
        {
            string names = string.Join(",", values.Select((value, i) => "@p" + i));
            using (NpgsqlCommand command = new NpgsqlCommand("INSERT INTO " + table + " VALUES (" + names + ")", connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A piece's inbound line A and, unless withCounterpart is false, its counterpart line B.
        /// </summary>
        private static void InsertPiece(NpgsqlConnection connection, string piece, string date, bool withCounterpart)
        {
            // The article parts carry blanks ("ART FIRST " and " RED") and the order parts leading
            // zeros ("000123", "002"), so the expected ARTICLE "ART FIRST-RED-01" and ORDERNO
            // "K1-123-2" show them trimmed, shortened and joined by dashes.
            Insert(connection, "WBBEW", "00", "2026", "B" + piece, "1", piece, "ART " + piece + " ", " RED", "01",
                "K1", "000123", "002", "01", "L1", "P1", "F", "13", "WB16 ", date);
            if (withCounterpart)
            {
                Insert(connection, "WBBEW", "00", "2026", "B" + piece, "2", piece, "", "", "", "", "", "", "", "", "", "", "36", "WB16", date);
            }
        }

        /// <summary>
        /// Returns a string whose characters are the GB2312 bytes of text, one ISO-8859-1 character
        /// per byte; the test expects BuildWBBST to give back the Chinese text from rows stored
        /// this way.
        /// </summary>
        private static string Latin1OfGB2312(string text)
        {
            return Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(text));
        }

        [Fact]
        public void QueryListsThePiecesBookedInTheRangeWithTheirRemarks()
        {
            using (NpgsqlConnection connection = new NpgsqlConnection("Host=localhost;Database=intex;Username=intex;Password=intex"))
            {
                connection.Open();
                // Empties every table the query reads, so rows from an earlier run cannot join in.
                new NpgsqlCommand("TRUNCATE WBBEW, LAGPL, WBBST, WBFEHL, TXTIND, TXTKON", connection).ExecuteNonQuery();
                Insert(connection, "LAGPL", "00", "01", "L1", "P1", "L");
                InsertPiece(connection, "FIRST", "20261201", true);
                InsertPiece(connection, "LAST", "20261231", true);
                InsertPiece(connection, "AFTER", "20270101", true);
                // ALONE lies inside the range but has no counterpart line, and AFTER has one but
                // falls a day past the end, so only FIRST and LAST are expected.
                InsertPiece(connection, "ALONE", "20261215", false);
                // Only LAST gets a defect: the WBBST row matches the WBFEHL row on 00, RW, 0001
                // and 01. The TXTIND key is that row's RW, 0001, 01 and 1 run together with
                // trailing blanks, and it leads to the two TXTKON texts.
                Insert(connection, "WBBST", "00", "RW", "0001", "01", "LAST");
                Insert(connection, "WBFEHL", "00", "RW", "0001", "01", "1", "TR ");
                Insert(connection, "TXTIND", "00", "RW0001011  ", "T1");
                // This text carries a trailing blank, which the expected remark lacks.
                Insert(connection, "TXTKON", "00", "T1", Latin1OfGB2312("断经 "));
                Insert(connection, "TXTKON", "00", "T1", Latin1OfGB2312("污渍"));
            }

            DataTable table = CreateData().BuildWBBST(CreateUI("20261201", "20261231")).Tables["WGQITRACE"];

            Assert.Equal(new[] { "FIRST", "LAST" }, table.Rows.Cast<DataRow>().Select(row => row["WBEWDPART"].ToString()).OrderBy(piece => piece));
            DataRow first = table.Select("WBEWDPART = 'FIRST'")[0];
            DataRow last = table.Select("WBEWDPART = 'LAST'")[0];
            Assert.Equal("ART FIRST-RED-01", first["ARTICLE"]);
            Assert.Equal("K1-123-2", first["ORDERNO"]);
            // FIRST has no WBBST row, so its remark is expected empty rather than null.
            Assert.Equal("", first["REMARK"]);
            // The texts are joined by commas in no fixed order, so they are sorted before
            // comparing.
            Assert.Equal(new[] { "断经", "污渍" }, last["REMARK"].ToString().Split(',').OrderBy(text => text));
        }

        [Fact]
        public void QueryLogsAndDoesNotFinishWhenTheServiceCannotBeReached()
        {
            string database = Environment.GetEnvironmentVariable("INTEX_DB");
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            List<StatusEventType> statuses = new List<StatusEventType>();
            Action<string, StatusEventType> onStatus = (message, type) => statuses.Add(type);
            EventDispatcher.Instance.StatusChanged += onStatus;
            try
            {
                // Nothing listens on port 1, so the client's query fails; it is set before
                // CreateData because the client reads INTEX_DB in its constructor.
                Environment.SetEnvironmentVariable("INTEX_DB", "Host=localhost;Port=1;Database=intex;Username=intex;Password=intex");

                DataSet result = CreateData().BuildWBBST(CreateUI("20261201", "20261231"));

                // The failure is expected to give an empty dataset rather than an exception, to be
                // traced under GetRawData and to raise no Finish status.
                Assert.Empty(result.Tables);
                Assert.DoesNotContain(StatusEventType.Finish, statuses);
                listener.Flush();
                Assert.Contains("GetRawData", log.ToString());
            }
            finally
            {
                // The dispatcher and the trace listeners are process-wide, so the handler and
                // listener are removed and INTEX_DB restored even when an assertion fails.
                EventDispatcher.Instance.StatusChanged -= onStatus;
                Trace.Listeners.Remove(listener);
                Environment.SetEnvironmentVariable("INTEX_DB", database);
            }
        }
    }
}
