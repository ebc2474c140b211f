/*
 * Builds a plain-text response from the rows of the stored procedure Stp_GetDailyOHLC. On the
 * first request only, Page_Load runs ft5minintra, which takes its parameters from the raw query
 * string or from an 'enct' value that it Base64-decodes or TDES-decrypts. It reads the filter
 * fields and separators from those parameters and copies the columns named in colSeq into dtNew.
 * ProcessDataTable then turns dtNew into delimited text, which is written to the response. Errors
 * are logged and not rethrown.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Specialized;

using Microsoft.Practices.EnterpriseLibrary.Data;
using FT;
using FT.GenericBL;

public partial class FrontEnd_ft5minintra : FT.BasePageUI, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Filter values that are passed to the stored procedure; each one stays empty if its key is
    /// absent.
    /// </summary>
    private String Time = "";
    private String DBName = "";
    private String Token = "";
    private String MarketSegmentId = "";
    /// <summary>
    /// Default separators: colsep ends every field and rowsep goes between rows. A request can
    /// replace either one, and an override is not trimmed, so spaces count.
    /// </summary>
    private String colsep = "~";
    private String rowsep = "\r\n";
    private string strRes = string.Empty;
    DataTable dtNew = new DataTable();
    /// <summary>
    /// Pipe-separated names of the result columns to copy; this value names a single column.
    /// </summary>
    String colSeq = "sData";
    /// <summary>
    /// Holds the decoded parameters; every later lookup reads from here.
    /// </summary>
    NameValueCollection nvQS = new NameValueCollection();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            ft5minintra();
        }
    }

    public bool ft5minintra()
    {
        // A request with a 'param' key skips all the work and gets no body, though the method
        // still returns true.
        if (Request.QueryString["param"] == null)
        {
            try
            {
                #region Decryption for encrypted data
                string QueryType = Request.QueryString["type"];
                if ((QueryType == "1") || (QueryType == "2"))
                {
                    if (Request.QueryString["enct"] != null)
                    {
                        string enct = Request.QueryString["enct"];
                        if (QueryType == "1")
                        {
                            string strQS = string.Empty;
                            byte[] data = null;

                            // Invalid Base64 is swallowed, which leaves data null and strQS empty,
                            // so the parsed collection is empty and every filter keeps its
                            // default.
                            try
                            {
                                data = System.Convert.FromBase64String(enct);
                            }
                            catch
                            { }

                            if (data != null)
                            {
                                strQS = System.Text.Encoding.ASCII.GetString(data);
                            }
                            ErrorLog.WriteLog("ft5minintra.aspx", "3.ft5minintraParameter", strQS);
                            nvQS = System.Web.HttpUtility.ParseQueryString(strQS);
                        }
                        else if (QueryType == "2")
                        {
                            // Type 2 decrypts enct with the configured key and parses the plain
                            // text as a query string; the decryption runs a second time to produce
                            // the log entry.
                            nvQS = System.Web.HttpUtility.ParseQueryString(FT.TradingBL.CommonMethods.DecryptTDES(enct, ConfigManager.WAVE_API_KEY));
                            ErrorLog.WriteLog("ft5minintra.aspx", "2.ft5minintraParameter", FT.TradingBL.CommonMethods.DecryptTDES(enct, ConfigManager.WAVE_API_KEY));
                        }
                    }
                    else
                    {
                        nvQS = Request.QueryString;
                        ErrorLog.WriteLog("ft5minintra.aspx", "1.Backworrd Compatible", string.Join("|", nvQS));
                    }
                }
                else
                {
                    nvQS = Request.QueryString;
                    ErrorLog.WriteLog("ft5minintra.aspx", "1.Backworrd Compatible", string.Join("|", nvQS));
                }
                #endregion
                if (nvQS["Time"] != null)
                {
                    Time = nvQS["Time"].Trim();
                }
                if (nvQS["DBName"] != null)
                {
                    DBName = nvQS["DBName"].Trim();
                }
                if (nvQS["Token"] != null)
                {
                    Token = nvQS["Token"].Trim();
                }
                if (nvQS["MarketSegmentId"] != null)
                {
                    MarketSegmentId = nvQS["MarketSegmentId"].Trim();
                }
                if (nvQS["colsep"] != null)
                {
                    colsep = nvQS["colsep"];
                }
                if (nvQS["rowsep"] != null)
                {
                    rowsep = nvQS["rowsep"];
                }
                // Column names are split on '|'; for example "Open|Close" gives two output columns
                // in that order, and a single name gives one column.
                string[] arrayParam = colSeq.Trim().Split('|');
                if (arrayParam.Length > 0)
                {
                    for (int i = 0; i < arrayParam.Length; i++)
                    {
                        dtNew.Columns.Add(arrayParam[i].Trim());
                    }
                }

                string ConnectionString = FT.GenericBL.GenericConfigManager.ODIN_CONN_STRING;

                Database db = DatabaseFactory.CreateDatabase(ConnectionString, true);

                // Arguments are passed by position in the order Time, Token, DBName,
                // MarketSegmentId, so they must match the procedure's parameter order, not the
                // field order above.
                DataSet DS = db.ExecuteDataSet("Stp_GetDailyOHLC", Time, Token, DBName, MarketSegmentId);

                    // A DataSet with no tables makes Tables[0] throw, and the catch below logs it.
                    if (DS != null && DS.Tables[0].Rows.Count > 0)
                    {
                        for (int j = 0; j < DS.Tables[0].Rows.Count; j++)
                        {
                            DataRow dr = dtNew.NewRow();
                            // The row is added before it is filled, so dtNew.Rows[j] is this new
                            // row. A colSeq name that is missing from the result throws and ends
                            // the request with no output.
                            dtNew.Rows.Add(dr);
                            for (int i = 0; i < arrayParam.Length; i++)
                            {
                                dtNew.Rows[j][arrayParam[i].Trim()] = DS.Tables[0].Rows[j][arrayParam[i].Trim()];
                            }
                        }
                        // This class's own static ProcessDataTable formats the rows.
                        strRes = ProcessDataTable(dtNew, colsep, rowsep);
                        // Marks the body as plain text, and nosniff keeps browsers from guessing
                        // another content type.
                        this.Page.Response.ContentType = "text/plain";
                        this.Page.Response.AppendHeader("X-Content-Type-Options", "nosniff");
                        this.Page.Response.Write(strRes);
                        return true;
                    }
                    else
                    {
                        strRes = "No record found";
                    }
            }
            catch (Exception ex)
            {
                // Failures are only logged; nothing is written and control falls through to return
                // true.
                LogWriter.WriteLog("ft5minintra.aspx", "Page_Load", ex.ToString(), "FE");
            }
        }
        // Every path returns true, so the return value does not signal success.
        return true;
    }
    /// <summary>
    /// Flattens dt row by row in column order, ending every field with colsep and putting rowsep
    /// between rows. With the defaults, two rows whose one column holds 10 and 12 give 10~, then
    /// rowsep, then 12~. Any exception is swallowed and returns an empty string.
    /// </summary>
    public static string ProcessDataTable(DataTable dt, String colsep, String rowsep)
    {
        string result = string.Empty;

        try
        {
            int Colcnt = dt.Columns.Count;

            StringBuilder _strdata = new StringBuilder();

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                // The separator is added only once text exists, so none comes before the first
                // row. If the first row added nothing (empty values and an empty colsep), the next
                // row gets no separator either.
                if (_strdata.Length > 0)
                {
                    _strdata.Append(rowsep);
                }

                for (int i = 0; i < Colcnt; i++)
                {
                    _strdata.Append(dt.Rows[j][i].ToString()).Append(colsep);
                }
            }

            // Copies the whole builder; an empty table gives an empty string.
            result = _strdata.ToString(0, _strdata.Length);

        }
        catch (Exception)
        {
        }

        return result;
    }
}
