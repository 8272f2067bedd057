/*
 * Carries the site's database and messaging calls. SQL Server calls get a fresh connection and
 * command from NewCommand, and GetData, Scalar and ExecuteCommand dispose both when done. FoxPro
 * calls go through ODBC as raw SQL text with no parameters. Drop-down, conversion, schema and
 * row-version helpers sit on top of these. ODBCExecuteScalar, SendMail and SendSMS catch errors,
 * keep them in LastException and return -1 or the message instead of throwing.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.UI.WebControls;

/// <summary>
/// Data and utility calls: SQL Server through ConnectionString, FoxPro through ODBCConnectionString.
/// New SQL passes its values as name/value pairs ("@name", value, ...).
/// </summary>
public class FunctionClass
{
    /// <summary>
    /// Static, so one value is shared by every instance and request. Each caught failure overwrites
    /// it, and nothing clears it on success.
    /// </summary>
    public static Exception LastException;

    static string SqlConnectionString
    {
        get { return ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString; }
    }

    static string OdbcConnectionString
    {
        get { return ConfigurationManager.ConnectionStrings["ODBCConnectionString"].ConnectionString; }
    }

    #region SQL Server

    static SqlCommand NewCommand(string sql, object[] args)
    {
        SqlCommand cmd = new SqlCommand(sql, new SqlConnection(SqlConnectionString));
        // Arguments are read as (name, value) pairs, and an odd trailing element has no partner
        // and is skipped; e.g. three arguments bind only the first pair.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            // A null value is sent as DBNull so the parameter still exists. A name that is not a
            // string throws here.
            cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
        }
        return cmd;
    }

    public DataTable GetData(string sql, params object[] args)
    {
        DataTable dt = new DataTable();
        using (SqlCommand cmd = NewCommand(sql, args))
        using (cmd.Connection)
        {
            // Fill opens and closes the connection itself, which is why no Open call is needed
            // here, unlike Scalar and ExecuteCommand.
            new SqlDataAdapter(cmd).Fill(dt);
        }
        return dt;
    }

    object Scalar(string sql, object[] args)
    {
        using (SqlCommand cmd = NewCommand(sql, args))
        using (cmd.Connection)
        {
            cmd.Connection.Open();
            // ExecuteScalar returns null when the query yields no row, and DBNull when the first
            // column is NULL.
            return cmd.ExecuteScalar();
        }
    }

    public int ExecuteScalar(string sql, params object[] args)
    {
        object value = Scalar(sql, args);
        // No row and NULL both give 0, so a real count of 0 looks the same as a missing value. A
        // non-numeric value throws.
        return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
    }

    public string ExecuteScalarString(string sql, params object[] args)
    {
        // Both null and DBNull become an empty string.
        return Convert.ToString(Scalar(sql, args));
    }

    public int ExecuteCommand(string sql, params object[] args)
    {
        using (SqlCommand cmd = NewCommand(sql, args))
        using (cmd.Connection)
        {
            cmd.Connection.Open();
            return cmd.ExecuteNonQuery();
        }
    }

    public string getSWTitle()
    {
        // Gives an empty string when Company has no row. TOP 1 has no ORDER BY, so it takes
        // whichever row the server returns first.
        return ExecuteScalarString("SELECT TOP 1 Product_Name FROM Company");
    }

    public void BindDropDown(ref DropDownList ddl, string sql)
    {
        FillDropDown(ddl, GetData(sql));
    }

    #endregion

    #region FoxPro (ODBC)

    public DataTable ODBCGetData(string sql)
    {
        DataTable dt = new DataTable();
        using (OdbcConnection con = new OdbcConnection(OdbcConnectionString))
        {
            // The SQL text is sent as given, so any values must already be written into it.
            new OdbcDataAdapter(sql, con).Fill(dt);
        }
        return dt;
    }

    public int ODBCExecuteCommand(string sql)
    {
        using (OdbcConnection con = new OdbcConnection(OdbcConnectionString))
        {
            con.Open();
            return new OdbcCommand(sql, con).ExecuteNonQuery();
        }
    }

    public int ODBCExecuteScalar(string sql)
    {
        try
        {
            using (OdbcConnection con = new OdbcConnection(OdbcConnectionString))
            {
                con.Open();
                object value = new OdbcCommand(sql, con).ExecuteScalar();
                // Inside the try, so no row or NULL gives 0, while any failure gives -1 below.
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }
        catch (Exception ex)
        {
            LastException = ex;
            // -1 marks a failure, and the exception is left in LastException.
            return -1;
        }
    }

    public void ODBCBindDropDown(ref DropDownList ddl, string sql)
    {
        FillDropDown(ddl, ODBCGetData(sql));
    }

    #endregion

    #region Controls

    static void FillDropDown(DropDownList ddl, DataTable dt)
    {
        ddl.Items.Clear();
        // The first item has "--Select--" as both text and value, so callers can compare
        // SelectedValue with that string to detect no choice.
        ddl.Items.Add(new ListItem("--Select--", "--Select--"));
        foreach (DataRow row in dt.Rows)
        {
            // Column 0 becomes the value and column 1 the shown text, both trimmed, so the query
            // needs at least two columns in that order; e.g. SELECT Id, Name yields items valued
            // by Id.
            ddl.Items.Add(new ListItem(row[1].ToString().Trim(), row[0].ToString().Trim()));
        }
    }

    public void SelectValue(ref DropDownList ddl, string value)
    {
        // A value not in the list leaves the current selection as it is instead of setting
        // SelectedValue to a missing item.
        if (ddl.Items.FindByValue(value) != null)
        {
            ddl.ClearSelection();
            ddl.SelectedValue = value;
        }
    }

    public void SelectValue(ref CheckBox chk, string value)
    {
        chk.Checked = StringToBool(value);
    }

    #endregion

    #region Conversions

    public decimal StringToDecimal(string value)
    {
        decimal result;
        // Parses with the current culture. Empty or invalid text gives 0.
        return decimal.TryParse(value, out result) ? result : 0;
    }

    public int StringToInt(string value)
    {
        int result;
        // Empty, invalid or out-of-range text gives 0.
        return int.TryParse(value, out result) ? result : 0;
    }

    public bool StringToBool(string value)
    {
        bool result;
        value = Convert.ToString(value).Trim();
        // "true" or "false" in any case is parsed after trimming, so " True " gives true. Any
        // other text is true only when it is exactly "1", so "0", "yes" and "" give false.
        return bool.TryParse(value, out result) ? result : value == "1";
    }

    public bool IsDecimal(string value)
    {
        decimal result;
        return decimal.TryParse(value, out result);
    }

    /// <summary>dd/MM/yyyy (as typed) to MM/dd/yyyy (as the queries compare).</summary>
    public string ConvertMdy(string dmy)
    {
        string[] parts = Convert.ToString(dmy).Split('/');
        // Swaps the first two slash-separated parts, A/B/C becoming B/A/C. Parts are neither
        // trimmed nor checked. Text without exactly three parts comes back unchanged.
        return parts.Length == 3 ? parts[1] + "/" + parts[0] + "/" + parts[2] : dmy;
    }

    /// <summary>The time of day of a MM/dd/yyyy [time] value, as HH:mm:ss.</summary>
    public string DateToTimeString(string date)
    {
        DateTime result;
        // The invariant culture reads the month first. Unparsable text gives an empty string, and
        // a value without a time gives 00:00:00.
        return DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result.ToString("HH:mm:ss") : "";
    }

    #endregion

    #region Records and schema

    /// <summary>True while the record shown with this version stamp is unchanged.</summary>
    public bool CheckTimeStamp(string table, int rowId)
    {
        // time_stamp converted to bigint serves as the row id. A row whose time_stamp has changed
        // since the page read it no longer matches, so this returns false.
        return ExecuteScalar("SELECT COUNT(1) FROM " + table + " WHERE CONVERT(bigint, time_stamp) = @rowId", "@rowId", rowId) > 0;
    }

    /// <summary>True when another record meets the condition (the record itself is left out in Edit).</summary>
    public bool CheckExisting(string table, string condition, string mode, int rowId)
    {
        // condition is inserted as SQL text. The parentheses keep an OR inside it from escaping
        // the AND added for Edit mode.
        string sql = "SELECT COUNT(1) FROM " + table + " WHERE (" + condition + ")";
        if (mode == "Edit")
        {
            // In Edit mode the edited row, matched by its row id, is left out so it does not count
            // as its own duplicate. Any other mode counts every matching row.
            return ExecuteScalar(sql + " AND CONVERT(bigint, time_stamp) <> @rowId", "@rowId", rowId) > 0;
        }
        return ExecuteScalar(sql) > 0;
    }

    public bool IsColumnExist(string table, string column)
    {
        // DataTable column lookup is case-insensitive unless two columns differ only by case.
        return GetSchema(table).Columns.Contains(column);
    }

    public DataTable getColumnsinaTable(string table)
    {
        DataTable result = new DataTable();
        result.Columns.Add("Column_Name");
        result.Columns.Add("Type_Name");
        result.Columns.Add("Max_Length");
        result.Columns.Add("IsIdentity");
        using (SqlCommand cmd = NewCommand("SELECT * FROM " + table, new object[0]))
        using (cmd.Connection)
        {
            cmd.Connection.Open();
            // SchemaOnly returns column metadata without reading rows, and KeyInfo adds key and
            // identity details to it.
            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
            {
                foreach (DataRow col in reader.GetSchemaTable().Rows)
                {
                    // StringToBool turns IsIdentity's True/False text into "1" or "0". A DBNull
                    // value gives "0".
                    result.Rows.Add(col["ColumnName"], col["DataTypeName"], col["ColumnSize"], StringToBool(col["IsIdentity"].ToString()) ? "1" : "0");
                }
            }
        }
        return result;
    }

    /// <summary>An empty table with the columns of the given table.</summary>
    public DataTable GetSchema(string table)
    {
        // WHERE 1 = 2 matches no row, so only the column layout comes back.
        return GetData("SELECT * FROM " + table + " WHERE 1 = 2");
    }

    public int AddColumn(string table, string column, string type)
    {
        // column and type are appended as SQL text; e.g. AddColumn("T", "C", "int") runs ALTER
        // TABLE T ADD C int.
        return ExecuteCommand("ALTER TABLE " + table + " ADD " + column + " " + type);
    }

    #endregion

    #region Mail and SMS

    public string SendMail(string to, string from, string subject, string body, string server, bool isHtml, string user, string password, string port, bool enableSsl)
    {
        try
        {
            using (MailMessage message = new MailMessage(from, to, subject, body))
            {
                message.IsBodyHtml = isHtml;
                // An empty or non-numeric port becomes 0 through StringToInt.
                SmtpClient client = new SmtpClient(server, StringToInt(port));
                client.EnableSsl = enableSsl;
                client.Credentials = new NetworkCredential(user, password);
                client.Send(message);
            }
            return "E-Mail has been sent successfully.";
        }
        catch (Exception ex)
        {
            LastException = ex;
            // Callers get either the fixed success text or this message, so they must compare the
            // result with the success string to tell the two apart.
            return ex.Message;
        }
    }

    public string SendSMS(string authString, string mobile, string text)
    {
        try
        {
            // Each value is URL-encoded before it is appended to the configured gateway address.
            string url = ConfigurationManager.AppSettings["SMSGatewayUrl"] + "?authkey=" + HttpUtility.UrlEncode(authString)
                + "&mobile=" + HttpUtility.UrlEncode(mobile) + "&message=" + HttpUtility.UrlEncode(text);
            using (WebClient client = new WebClient())
            {
                // The gateway's response body is returned as is. An HTTP error status raises a
                // WebException, whose message is returned below.
                return client.DownloadString(url);
            }
        }
        catch (Exception ex)
        {
            LastException = ex;
            return ex.Message;
        }
    }

    #endregion
}
