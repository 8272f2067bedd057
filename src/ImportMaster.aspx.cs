/*
 * Lets a user import rows from an uploaded Excel or CSV file into the database table chosen in
 * Import_Type. Choosing a table builds a mapping grid with one row per target column, dropping
 * identity and listed columns and adding name columns for some types. Uploading reads the file
 * through OLE DB into a DataTable kept in Cache, matches file headers to column names and fills
 * the mapping dropdowns. Saving reads the grid back, converts each file row into typed values,
 * bulk-copies them into an empty copy of the target table, runs an INSERT ... SELECT for import
 * types 1 and 2, then drops that copy. The schema and the header list live in ViewState between
 * postbacks, and the cached file data is found again by the name kept in Label4.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.SqlClient;
using System.Data.OleDb;

public partial class ImportMaster : MyDataPage
{
    /// <summary>
    /// Mapping table with one row per target column: NoMapping, tableFieldName, fileFieldName,
    /// constantValue, Field_Type, Field_Length and dataFilter. Handlers reload it from
    /// ViewState["Schema"] because instance fields start fresh on every postback.
    /// </summary>
    DataTable dtSchema = new DataTable();
    /// <summary>
    /// Single valueField column holding the lower-cased headers of the uploaded file, in file
    /// order; it feeds every row's mapping dropdown.
    /// </summary>
    DataTable dtFileFields = new DataTable();
    /// <summary>
    /// Its dtSchema is the starting table when a new import type is chosen.
    /// </summary>
    importSchema importSchemacs = new importSchema();
    /// <summary>
    /// Scratch row reused while appending rows to dtSchema.
    /// </summary>
    private DataRow dr;

    #region " Events "
    /// <summary>
    /// Hides the message panels and the duplicate-data link on every request; on first load it
    /// checks rights and creates the empty tables so later handlers can read them from ViewState.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        ShowError.Visible = false;
        ShowMessage.Visible = false;
        LinkButton2.Visible = false;

        if (!IsPostBack)
        {
            // Passes the page file name, the name without extension and the session user id; the
            // three rights labels are passed by reference.
            IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);
            // Column order matters: the upload matching reads tableFieldName by position, as
            // Rows[i][1].
            dtSchema.Columns.Add("NoMapping");
            dtSchema.Columns.Add("tableFieldName");
            dtSchema.Columns.Add("fileFieldName");
            dtSchema.Columns.Add("constantValue");
            dtSchema.Columns.Add("Field_Type");
            dtSchema.Columns.Add("Field_Length");
            dtSchema.Columns.Add("dataFilter");
            dtFileFields.Columns.Add("valueField");

            ViewState["Schema"] = dtSchema;
            ViewState["FileFields"] = dtFileFields;
        }
    }
    /// <summary>
    /// Loads the column list of the chosen table, removes identity columns and a per-type list of
    /// names, and turns what is left into schema rows. Index 0 does nothing; for an index above 7
    /// only the shared copy and add steps run, with no columns removed.
    /// </summary>
    protected void Import_Type_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            chkDeleteAllPrevious.Checked = false;
            chkDeleteAllPrevious.Visible = false;

            if (Import_Type.SelectedIndex > 0)
            {
                // Existing rows of this table are overwritten in place by the loop below and new
                // rows are appended past its end.
                dtSchema = importSchemacs.dtSchema;
                dtTemp = FunctionClassObj.getColumnsinaTable(Import_Type.SelectedValue);
                // One counter serves whichever removal block matches, since only one SelectedIndex
                // test can be true.
                int i = dtTemp.Rows.Count - 1;
                if (Import_Type.SelectedIndex == 1)
                {
                    // Walks from the last row to the first so RemoveAt never shifts a row not yet
                    // visited; if rows 2 and 3 both match, removing 3 first leaves row 2 where it
                    // was.
                    for (; i >= 0; i--)
                    {
                        // Column names are compared lower-cased, so "State_Id" and "state_id" are
                        // both removed.
                        if (dtTemp.Rows[i]["IsIdentity"].ToString() == "1" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "state_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "city_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "specialists_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "coupon_type_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "time_stamp" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "lab_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "lab_city_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "psc_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "sub_status_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "test_type_id")
                        {
                            dtTemp.Rows.RemoveAt(i);
                            dtTemp.AcceptChanges();
                        }
                    }
                }
                if (Import_Type.SelectedIndex == 2)
                {
                    for (; i >= 0; i--)
                    {
                        // For type 2 the identity, time_stamp, state_id and city_id columns are
                        // dropped.
                        if (dtTemp.Rows[i]["IsIdentity"].ToString() == "1" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "time_stamp" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "state_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "city_id")
                        {
                            dtTemp.Rows.RemoveAt(i);
                            dtTemp.AcceptChanges();
                        }
                    }
                }
                if (Import_Type.SelectedIndex == 3)
                {
                    for (; i >= 0; i--)
                    {
                        // Type 3 drops the same columns as type 2 plus psc_id.
                        if (dtTemp.Rows[i]["IsIdentity"].ToString() == "1" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "time_stamp" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "psc_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "state_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "city_id")
                        {
                            dtTemp.Rows.RemoveAt(i);
                            dtTemp.AcceptChanges();
                        }
                    }
                }
                if (Import_Type.SelectedIndex == 4)
                {
                    for (; i >= 0; i--)
                    {
                        // Type 4 drops the type 2 columns plus lab_id.
                        if (dtTemp.Rows[i]["IsIdentity"].ToString() == "1" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "time_stamp" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "state_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "city_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "lab_id")
                        {
                            dtTemp.Rows.RemoveAt(i);
                            dtTemp.AcceptChanges();
                        }
                    }
                }
                if (Import_Type.SelectedIndex == 5)
                {
                    for (; i >= 0; i--)
                    {
                        // Type 5 keeps city_id and drops only identity, time_stamp and state_id.
                        if (dtTemp.Rows[i]["IsIdentity"].ToString() == "1" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "time_stamp" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "state_id")
                        {
                            dtTemp.Rows.RemoveAt(i);
                            dtTemp.AcceptChanges();
                        }
                    }
                }
                if (Import_Type.SelectedIndex == 6)
                {
                    for (; i >= 0; i--)
                    {
                        // Type 6 drops identity, time_stamp, city_id and state_id.
                        if (dtTemp.Rows[i]["IsIdentity"].ToString() == "1" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "time_stamp" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "city_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "state_id")
                        {
                            dtTemp.Rows.RemoveAt(i);
                            dtTemp.AcceptChanges();
                        }
                    }
                }
                if (Import_Type.SelectedIndex == 7)
                {
                    for (; i >= 0; i--)
                    {
                        // Type 7 uses its own list, including srno, patient_id and the user
                        // columns, and does not drop time_stamp.
                        if (dtTemp.Rows[i]["IsIdentity"].ToString() == "1" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "srno" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "patient_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "coupon_type_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "generated_on" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "user_id" || dtTemp.Rows[i]["Column_Name"].ToString().ToLower() == "used_by_id")
                        {
                            dtTemp.Rows.RemoveAt(i);
                            dtTemp.AcceptChanges();
                        }
                    }
                }
                // Copies each remaining column's lower-cased name, type name and maximum length
                // into schema row j, reusing the row when it exists and adding one otherwise.
                for (int j = 0; j < dtTemp.Rows.Count; j++)
                {
                    if (j < dtSchema.Rows.Count)
                    {
                        dtSchema.Rows[j]["tableFieldName"] = dtTemp.Rows[j]["Column_Name"].ToString().ToLower();
                        dtSchema.Rows[j]["Field_Type"] = dtTemp.Rows[j]["Type_Name"].ToString();
                        dtSchema.Rows[j]["Field_Length"] = dtTemp.Rows[j]["Max_Length"].ToString().ToLower();
                        dtSchema.AcceptChanges();
                    }
                    else
                    {
                        dr = dtSchema.NewRow();
                        dr["tableFieldName"] = dtTemp.Rows[j]["Column_Name"].ToString().ToLower();
                        dr["Field_Type"] = dtTemp.Rows[j]["Type_Name"].ToString();
                        dr["Field_Length"] = dtTemp.Rows[j]["Max_Length"].ToString();
                        dtSchema.Rows.Add(dr);
                        dtSchema.AcceptChanges();
                    }
                }
                // Adds name columns the target table does not have; they go through the temporary
                // table, where the type 1 and type 2 INSERT statements read State_Name and
                // City_Name.
                if (Import_Type.SelectedIndex == 1)
                {
                    dr = dtSchema.NewRow();
                    dr["tableFieldName"] = "state_name";
                    dr["Field_Type"] = "varchar";
                    dr["Field_Length"] = "60";
                    dtSchema.Rows.Add(dr);
                    dr = dtSchema.NewRow();
                    dr["tableFieldName"] = "city_name";
                    dr["Field_Type"] = "varchar";
                    dr["Field_Length"] = "60";
                    dtSchema.Rows.Add(dr);
                }
                if (Import_Type.SelectedIndex == 2 || Import_Type.SelectedIndex == 3 || Import_Type.SelectedIndex == 4)
                {
                    dr = dtSchema.NewRow();
                    dr["tableFieldName"] = "state_name";
                    dr["Field_Type"] = "varchar";
                    dr["Field_Length"] = "30";
                    dtSchema.Rows.Add(dr);
                    dr = dtSchema.NewRow();
                    dr["tableFieldName"] = "city_name";
                    dr["Field_Type"] = "varchar";
                    dr["Field_Length"] = "60";
                    dtSchema.Rows.Add(dr);
                }
                if (Import_Type.SelectedIndex == 6)
                {
                    dr = dtSchema.NewRow();
                    dr["tableFieldName"] = "state_name";
                    dr["Field_Type"] = "varchar";
                    dr["Field_Length"] = "30";
                    dtSchema.Rows.Add(dr);
                }

                // The grid shows the new schema, and ViewState keeps it for the upload and save
                // handlers.
                gvDatabaseTable.Visible = true;
                gvDatabaseTable.DataSource = dtSchema;
                gvDatabaseTable.DataBind();
                ViewState["Schema"] = dtSchema;
            }
        }
        catch (Exception ex)
        {
            // Any failure is shown in the error panel and leaves the grid unchanged.
            DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// The .xls and .csv choices open the upload popup; index 3 opens the second popup.
    /// </summary>
    protected void ImportFromType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ImportFromType.SelectedValue == ".xls" || ImportFromType.SelectedValue == ".csv")
            ModalPopupExtender1.Show();
        else if (ImportFromType.SelectedIndex == 3)
            ModalPopupExtender2.Show();

    }
    /// <summary>
    /// Saves the upload under ~/temp with a generated name, reads its data into a DataTable, caches
    /// it, maps headers to schema rows, and removes the saved file in the finally block.
    /// </summary>
    protected void btnUploadOk_Click(object sender, EventArgs e)
    {
        try
        {
            if (FileToUpload.HasFile)
            {
                // The extension is lower-cased, so ".XLS" is accepted the same as ".xls".
                string FileExtension = Path.GetExtension(FileToUpload.PostedFile.FileName).ToLower();
                OleDbConnection Connection = new OleDbConnection();

                if (FileExtension == ".xls" || FileExtension == ".xlsx" || FileExtension == ".csv")
                {
                    // Only the file name is displayed, with single quotes stripped.
                    lblFileName.Text = Path.GetFileName(FileToUpload.PostedFile.FileName).Replace("'", "");

                    lblInsertDate.Text = System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss");

                    // The generated name is built from year, month, day, minutes, seconds and
                    // fractional seconds plus the original extension; the hour is not part of it.
                    string newFileName = DateTime.Now.ToString("yyMMddmmssffff") + FileExtension;
                    string path = Server.MapPath("~\\temp");
                    FileToUpload.SaveAs(path + "\\" + newFileName);
                    try
                    {
                        string mystr;
                        string query;
                        if (FileExtension == ".xls")
                        {
                            // Jet reads .xls; HDR=Yes makes the first row the column names. The
                            // schema query lists the workbook's tables and only the first entry is
                            // read.
                            mystr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + @"\" + newFileName + ";Mode=12;Extended Properties='Excel 8.0;HDR=Yes'";
                            OleDbConnection Excel = Connection = new OleDbConnection(mystr);
                            Excel.Open();
                            DataTable dts = Excel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                            Excel.Close();

                            query = "SELECT * FROM [" + dts.Rows[0]["TABLE_NAME"].ToString() + "]";
                        }
                        else if (FileExtension == ".xlsx")
                        {
                            // .xlsx files go through the ACE provider in the same way, again
                            // reading only the first listed table.
                            mystr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + @"\" + newFileName + ";Extended Properties='Excel 12.0 Xml;HDR=YES'";
                            OleDbConnection Excel = Connection = new OleDbConnection(mystr);
                            Excel.Open();
                            DataTable dts = Excel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                            Excel.Close();
                            query = "SELECT * FROM [" + dts.Rows[0]["TABLE_NAME"].ToString() + "]";
                        }

                        else
                        {
                            // For CSV the text driver's Data Source is the folder, and the file
                            // name acts as the table name in the query.
                            mystr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Extended Properties='text;HDR=Yes'";

                            query = "SELECT * FROM " + newFileName;
                        }

                        // A new connection replaces the one used for the schema query, which is
                        // already closed; the finally block closes whichever object Connection
                        // refers to last.
                        Connection = new OleDbConnection(mystr);
                        OleDbDataAdapter ExcelAdapter = new OleDbDataAdapter(query, Connection);
                        DataTable dtTable = new DataTable();

                        Connection.Open();

                        ExcelAdapter.Fill(dtTable);

                        // The generated file name is the cache key; Label4 keeps it so importData
                        // can find the rows on a later postback.
                        Cache[newFileName] = dtTable;

                        dtSchema = (DataTable)ViewState["Schema"];
                        dtFileFields = (DataTable)ViewState["FileFields"];
                        // Clears the old headers so a second upload does not add to the first
                        // file's list.
                        dtFileFields.Rows.Clear();

                        // Auto-mapping: a header is lower-cased, spaces become underscores and it
                        // is trimmed, so "First Name" matches tableFieldName "first_name". The
                        // stored fileFieldName is the lower-cased header with its space kept, so
                        // it equals a dropdown value.
                        for (int i = 0; i < dtSchema.Rows.Count; i++)
                        {
                            for (int j = 0; j < dtTable.Columns.Count; j++)
                            {
                                string strHeader = dtTable.Columns[j].ColumnName.ToLower().Replace(" ", "_").Trim();
                                if (dtSchema.Rows[i][1].ToString().ToLower() == strHeader)
                                {
                                    dtSchema.Rows[i]["fileFieldName"] = dtTable.Columns[j].ColumnName.ToLower();
                                    break;
                                }
                            }
                        }

                        // Builds the dropdown list from all headers in file order, whether or not
                        // they matched a column.
                        for (int j = 0; j < dtTable.Columns.Count; j++)
                        {
                            DataRow dr1 = dtFileFields.NewRow();
                            dr1[0] = dtTable.Columns[j].ColumnName.ToLower();
                            dtFileFields.Rows.Add(dr1);
                        }

                        // Rebinding raises RowDataBound, which fills and preselects each row's
                        // dropdowns.
                        gvDatabaseTable.DataSource = dtSchema;
                        gvDatabaseTable.DataBind();

                        ViewState["FileFields"] = dtFileFields;
                        ViewState["Schema"] = dtSchema;
                        Label4.Text = newFileName;

                    }
                    catch (Exception ex)
                    {
                        DisplayError(ex.Message);
                    }
                    finally
                    {
                        // Runs after success or failure; the saved file can go because its rows
                        // are already held in Cache.
                        Connection.Close();
                        Connection.Dispose();
                        if (File.Exists(Server.MapPath("~\\temp") + "\\" + newFileName))
                        {
                            File.Delete(Server.MapPath("~\\temp") + "\\" + newFileName);
                        }
                    }
                }
                else
                {
                    // Any other extension is rejected before anything is written to disk.
                    DisplayError("Only Excel or CSV Files are allowed.");
                }
            }
        }
        catch (Exception ex)
        {
            DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// Converts the cached file rows with the current mapping, bulk-copies them into a temporary
    /// table and inserts from there. It is called from imgBtnSave_Click after the grid has been
    /// read back into the schema.
    /// </summary>
    protected void importData()
    {
        try
        {
            dtSchema = (DataTable)ViewState["Schema"];
            // Drops schema rows that supply no value: NoMapping checked, no file column, or "No
            // Mapping" with the constant left empty or at "--Select--". It walks backwards so
            // RemoveAt does not skip rows.
            for (int i = dtSchema.Rows.Count - 1; i >= 0; i--)
            {
                if (dtSchema.Rows[i]["NoMapping"].ToString() == "True" || dtSchema.Rows[i]["fileFieldName"].ToString() == string.Empty || (dtSchema.Rows[i]["fileFieldName"].ToString() == "No Mapping" && dtSchema.Rows[i]["constantValue"].ToString() == "--Select--") || (dtSchema.Rows[i]["fileFieldName"].ToString() == "No Mapping" && dtSchema.Rows[i]["constantValue"].ToString() == string.Empty))
                {
                    dtSchema.Rows.RemoveAt(i);
                    dtSchema.AcceptChanges();
                }
            }
            // The pruned schema replaces the stored one, so the grid state loses these rows too.
            ViewState["Schema"] = dtSchema;

            // The temporary table name is "Temp" plus the current day, month, year, hour, minutes,
            // seconds and fractions.
            string tempTableName = "Temp" + DateTime.Now.ToString("ddMMyyyyhhmmssffff");

            // Holds the converted rows; it starts with the columns returned for the target table
            // and gets the same name columns that Import_Type_SelectedIndexChanged adds.
            DataTable dtTransaction = FunctionClassObj.GetSchema(Import_Type.SelectedValue);

            if (Import_Type.SelectedIndex == 1)
            {
                dtTransaction.Columns.Add("state_name");
                dtTransaction.Columns.Add("city_name");
            }
            if (Import_Type.SelectedIndex == 2 || Import_Type.SelectedIndex == 3 || Import_Type.SelectedIndex == 4)
            {
                dtTransaction.Columns.Add("state_name");
                dtTransaction.Columns.Add("city_name");
            }
            if (Import_Type.SelectedIndex == 6)
            {
                dtTransaction.Columns.Add("state_name");
            }
            // The file rows cached by btnUploadOk_Click, looked up by the name kept in Label4.
            DataTable dtFileData = (DataTable)Cache[Label4.Text];
            DataRow drTransaction;

            try
            {
                for (int i = 0; i < dtFileData.Rows.Count; i++)
                {
                    drTransaction = dtTransaction.NewRow();
                    for (int j = 0; j < dtSchema.Rows.Count; j++)
                    {
                        // Takes the constant when the row is mapped to "No Mapping", otherwise the
                        // cell in the mapped file column; single quotes and semicolons are removed
                        // and the result trimmed, so " O'Neil; " becomes "ONeil".
                        string str = (dtSchema.Rows[j]["fileFieldName"].ToString() == "No Mapping" ? dtSchema.Rows[j]["constantValue"] : dtFileData.Rows[i][dtSchema.Rows[j]["fileFieldName"].ToString()]).ToString().Replace("'", "").Replace(";", "").Trim();

                        // The column length is read here but only the text branch uses it.
                        int fieldLength = FunctionClassObj.StringToInt(dtSchema.Rows[j]["Field_Length"].ToString());

                        if (str != string.Empty)
                        {
                            // int, decimal and bit are matched case-insensitively, but date,
                            // datetime and time are matched as written. Converted values are
                            // stored as strings and the DataTable column converts them to its own
                            // type.
                            if (dtSchema.Rows[j]["Field_Type"].ToString().ToLower() == "int")
                            {
                                drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = FunctionClassObj.StringToInt(str).ToString();
                            }
                            else if (dtSchema.Rows[j]["Field_Type"].ToString().ToLower() == "decimal")
                            {

                                drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = FunctionClassObj.StringToDecimal(str).ToString();
                            }
                            else if (dtSchema.Rows[j]["Field_Type"].ToString().ToLower() == "bit")
                            {
                                drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = FunctionClassObj.StringToBool(str).ToString();
                            }

                            else if (dtSchema.Rows[j]["Field_Type"].ToString() == "datetime" || dtSchema.Rows[j]["Field_Type"].ToString() == "date")
                            {
                                // Only slash-separated month/day/year values pass; anything else
                                // becomes NULL instead of failing the row.
                                if (IsDate(str))
                                {
                                    drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = ConvertMdy(str);
                                }
                                else
                                {
                                    drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = System.DBNull.Value;
                                }
                            }
                            else if (dtSchema.Rows[j]["Field_Type"].ToString() == "time")
                            {
                                // A time column takes the string DateToTimeString returns for a
                                // value IsDate accepts, and NULL otherwise.
                                if (IsDate(str))
                                {
                                    drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = FunctionClassObj.DateToTimeString(str);
                                }
                                else
                                {
                                    drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = System.DBNull.Value;
                                }
                            }

                            else
                            {
                                // Text longer than the column is cut, not rejected: with a length
                                // of 5, "Mumbai" is stored as "Mumba".
                                if (fieldLength >= str.Length)
                                {
                                    drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = str;
                                }
                                else
                                {
                                    drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = str.Substring(0, fieldLength);
                                }
                            }
                        }
                        else
                        {
                            // An empty value, whether from the file or the constant, is stored as
                            // NULL.
                            drTransaction[dtSchema.Rows[j]["tableFieldName"].ToString()] = System.DBNull.Value;
                        }
                    }

                    dtTransaction.Rows.Add(drTransaction);
                }
            }

            catch (Exception ex)
            {
                // A conversion error stops the import before the temporary table is created.
                DisplayError("Error Message :" + ex.Message);
                return;
            }

            string str1 = string.Empty;
            int Count = 0;
            try
            {
                // WHERE 1 = 2 matches no rows, so SELECT INTO copies only the target table's
                // column structure into an empty table.
                FunctionClassObj.ExecuteCommand("SELECT * INTO " + tempTableName + " FROM " + Import_Type.SelectedValue + " WHERE 1 = 2");


                // These columns match the extra columns of dtTransaction; without them the bulk
                // copy mappings would name columns the temporary table lacks.
                if (Import_Type.SelectedIndex == 1)
                {
                    FunctionClassObj.AddColumn(tempTableName, "state_name", "Varchar(30)");
                    FunctionClassObj.AddColumn(tempTableName, "city_name", "Varchar(60)");
                }
                if (Import_Type.SelectedIndex == 2 || Import_Type.SelectedIndex == 3 || Import_Type.SelectedIndex == 4)
                {
                    FunctionClassObj.AddColumn(tempTableName, "state_name", "Varchar(30)");
                    FunctionClassObj.AddColumn(tempTableName, "city_name", "Varchar(60)");
                }
                if (Import_Type.SelectedIndex == 6)
                {
                    FunctionClassObj.AddColumn(tempTableName, "state_name", "Varchar(30)");
                }

                // Builds the bracketed, comma-separated column list used for both sides of the
                // type 1 INSERT, leaving out program_name.
                for (int i = 0; i < dtSchema.Rows.Count; i++)
                {
                    if (dtSchema.Rows[i]["tableFieldName"].ToString().ToLower() != "program_name")
                    {
                        if (str1 == "") str1 = str1 + QuoteIdentifier(dtSchema.Rows[i]["tableFieldName"].ToString());
                        else str1 = str1 + "," + QuoteIdentifier(dtSchema.Rows[i]["tableFieldName"].ToString());
                    }
                }

                // Every dtTransaction column is mapped to the same name in the temporary table,
                // including target columns with no schema row, which stay NULL.
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {

                    conn.Open();
                    using (SqlBulkCopy bulk = new SqlBulkCopy(conn))
                    {
                        bulk.DestinationTableName = tempTableName;
                        for (int i = 0; i < dtTransaction.Columns.Count; i++)
                        {
                            bulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dtTransaction.Columns[i].ColumnName, dtTransaction.Columns[i].ColumnName));
                        }
                        bulk.WriteToServer(dtTransaction);
                    }
                }
                // Type 1 inserts distinct temporary rows whose State_Name is not already in
                // State_Master; Count takes the value ExecuteCommand returns.
                if (Import_Type.SelectedIndex == 1)
                {
                    Count = FunctionClassObj.ExecuteCommand("INSERT INTO " + Import_Type.SelectedValue + "(" + str1 + ") SELECT DISTINCT " + str1 + " FROM " + tempTableName + " WHERE State_Name NOT IN(SELECT DISTINCT State_Name FROM State_Master WHERE State_Name IS NOT NULL) ");
                }
                if (Import_Type.SelectedIndex == 2)
                {
                    // Type 2 joins temporary rows to State_Master on State_Name, with NULL and ''
                    // treated as equal, and inserts each City_Name not already in City_Master with
                    // the matching State_Id. Other types load and drop the temporary table and
                    // report a Count of 0.
                    Count = FunctionClassObj.ExecuteCommand("INSERT INTO City_Master(State_Id,City_Name) SELECT DISTINCT State_Master.State_Id,City_Name FROM " + tempTableName + ",State_Master WHERE ISNULL(State_Master.State_Name,'')=ISNULL(" + tempTableName + ".State_Name,'') AND " + tempTableName + ".City_Name NOT IN(SELECT DISTINCT City_Name FROM City_Master WHERE City_Name IS NOT NULL) ");
                }
                // The temporary table is dropped once the insert has run.
                FunctionClassObj.ExecuteCommand("DROP TABLE " + tempTableName);

                DisplayMessage(Count + " record(s) inserted successfully!!");
            }
            catch (Exception exUpdate)
            {
                DisplayError("Error :" + exUpdate.Message);
                return;
            }
        }
        catch (Exception ex)
        {
            DisplayError("Error :" + ex.Message);
        }
    }
    /// <summary>
    /// Puts both dropdowns back to "--Select--" and empties the schema rows, so the grid rebinds
    /// with no rows.
    /// </summary>
    protected void reset()
    {
        ImportFromType.SelectedValue = "--Select--";
        Import_Type.SelectedValue = "--Select--";
        dtSchema = (DataTable)ViewState["Schema"];
        dtSchema.Rows.Clear();
        gvDatabaseTable.DataSource = dtSchema;
        gvDatabaseTable.DataBind();
    }
    /// <summary>
    /// Copies the grid's current selections into the schema at once, so the next rebind or save
    /// sees them.
    /// </summary>
    protected void ddlFieldsName_SelectedIndexChanged(object sender, EventArgs e)
    {
        dtSchema = (DataTable)ViewState["Schema"];
        UpdateDtWithGridView(gvDatabaseTable, dtSchema);
        ViewState["Schema"] = dtSchema;
    }
    /// <summary>
    /// Does the same grid-to-schema copy when a filter checkbox changes.
    /// </summary>
    protected void dataFilter_CheckedChanged(object sender, EventArgs e)
    {
        dtSchema = (DataTable)ViewState["Schema"];
        UpdateDtWithGridView(gvDatabaseTable, dtSchema);
        ViewState["Schema"] = dtSchema;
    }

    protected void btnUploadCancel_Click(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Fills each grid row's controls from the dtSchema row at the same index, so dtSchema must be
    /// the table that was just bound.
    /// </summary>
    protected void gvDatabaseTable_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            DropDownList ddlValue = (DropDownList)e.Row.FindControl("constantValue");

            if (ddlValue != null)
            {
                // Reads the comma-separated constant choices for this column from Process_Master;
                // single quotes in the name are doubled to stay inside the SQL literal.
                String strTemp = FunctionClassObj.ExecuteScalarString("SELECT Combo_Value FROM Process_Master WHERE Field_Name = '" + dtSchema.Rows[e.Row.RowIndex]["tableFieldName"].ToString().Replace("'", "''") + "'");
                if (!string.IsNullOrEmpty(strTemp))
                {
                    // The placeholder goes first, so "A,B" becomes the items "--Select--", "A" and
                    // "B".
                    strTemp = "--Select--," + strTemp;
                    string[] strValues = strTemp.Split(',');

                    // Split always returns at least one entry, so this test passes whenever the
                    // list was read.
                    if (strValues.Length > 0)
                    {
                        ddlValue.DataSource = strValues;
                        ddlValue.DataBind();
                        // Restores the constant chosen earlier for this row.
                        ddlValue.SelectedValue = dtSchema.Rows[e.Row.RowIndex]["constantValue"].ToString();
                    }
                    ddlValue.Visible = true;
                }
                else
                {
                    // Columns with no choices in Process_Master hide the constant dropdown.
                    ddlValue.Visible = false;
                }
            }

            // Lists the file headers with "No Mapping" on top; when no file has been uploaded,
            // only "No Mapping" is offered.
            DropDownList ddlFields = (DropDownList)e.Row.FindControl("fileFieldName");

            if (ddlFields != null && ViewState["FileFields"] != null)
            {
                dtFileFields = (DataTable)ViewState["FileFields"];
                ddlFields.DataSource = dtFileFields;
                ddlFields.DataTextField = "valueField";
                ddlFields.DataValueField = "valueField";
                ddlFields.DataBind();
                ddlFields.Items.Insert(0, "No Mapping");
                ddlFields.Items[0].Value = "No Mapping";

                try
                {
                    bool blnfind = false;
                    string strDVFieldName = dtSchema.Rows[e.Row.RowIndex]["tableFieldName"].ToString();
                    string strActualvalue = string.Empty;

                    // Preselects by the same header rule as btnUploadOk_Click; the selection comes
                    // from this match, not from the row's stored fileFieldName.
                    for (int i = 0; i < dtFileFields.Rows.Count; i++)
                    {
                        string strHeader = dtFileFields.Rows[i]["valueField"].ToString().ToLower().Replace(" ", "_").Trim();

                        if (strDVFieldName.ToLower().Trim() == strHeader)
                        {
                            blnfind = true;
                            strActualvalue = dtFileFields.Rows[i]["valueField"].ToString().ToLower().Trim();
                            break;
                        }
                    }

                    if (blnfind)
                        ddlFields.SelectedValue = strActualvalue;
                    else
                        ddlFields.SelectedValue = "No Mapping";
                }
                catch
                {
                    // Any failure while selecting leaves the row at "No Mapping".
                    ddlFields.SelectedValue = "No Mapping";
                }
            }


            CheckBox chkFilter = (CheckBox)e.Row.FindControl("dataFilter");
            if (chkFilter != null)
            {
                //********check for data filter fields***************
                if (dtSchema.Rows[e.Row.RowIndex]["dataFilter"].ToString() == "True")
                {
                    // A row already marked as a data filter is shown checked and locked.
                    chkFilter.Checked = true;
                    chkFilter.Enabled = false;
                }
                else
                {
                    chkFilter.Checked = false;
                    chkFilter.Enabled = true;
                }
            }

            CheckBox chkNoMapping = (CheckBox)e.Row.FindControl("NoMapping");
            if (chkNoMapping != null)
            {
                // This only ever sets the checkbox; a new control starts unchecked, so rows not
                // marked stay clear.
                if (dtSchema.Rows[e.Row.RowIndex]["NoMapping"].ToString() == "True")
                {
                    chkNoMapping.Checked = true;
                }
            }
        }
    }
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        // Opens samplefile.aspx in a popup window through a client script block.
        ScriptManager.RegisterClientScriptBlock(this, GetType(), "", "window.open('samplefile.aspx','samplefile','channelmode=yes,resizable=yes,titlebar=yes,scrollbars=yes,width=750,height=250')", true);
    }

    /// <summary>
    /// Shows the error panel with the text; Page_Load hides it again on the next request.
    /// </summary>
    public void DisplayError(string error)
    {
        ShowError.Visible = true;
        ErrorMessage.Text = error;
    }

    /// <summary>
    /// Shows the success panel; Page_Load hides it on every request.
    /// </summary>
    public override void DisplayMessage(string message)
    {
        ShowMessage.Visible = true;
        lblMessage.Text = message;
    }

    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        // Opens duplicateData.aspx in the same named popup window as the sample file link.
        ScriptManager.RegisterClientScriptBlock(this, GetType(), "", "window.open('duplicateData.aspx','samplefile','channelmode=yes,resizable=yes,titlebar=yes,scrollbars=yes,width=750,height=250')", true);
    }
    #endregion

    protected void imgBtnCancel_Click(object sender, ImageClickEventArgs e)
    {
        // Cancel clears the selections and the mapping grid through reset.
        reset();
    }

    /// <summary>
    /// Reads the grid into the schema before importing, so edits made without a postback are kept;
    /// nothing is imported while the source type is "--Select--".
    /// </summary>
    protected void imgBtnSave_Click(object sender, ImageClickEventArgs e)
    {
        dtSchema = (DataTable)ViewState["Schema"];
        UpdateDtWithGridView(gvDatabaseTable, dtSchema);
        ViewState["Schema"] = dtSchema;
        if (ImportFromType.SelectedValue != "--Select--")
            importData();
    }
    /// <summary>
    /// Accepts only month/day/year with slashes. Text after the first space is dropped, so a
    /// trailing time is ignored. Anything other than three parts returns false.
    /// </summary>
    public bool IsDate(string sDate)
    {
        if (sDate.Trim() == "")
        {
            return false;
        }

        if (sDate.IndexOf(' ') > 0)
            sDate = sDate.Substring(0, sDate.IndexOf(' '));
        string[] dates;
        char[] delimiter = new char[] { '/' };
        dates = sDate.Split(delimiter);
        if (dates.GetLength(0) != 3)
        {
            return false;
        }
        bool flag = true;
        try
        {
            // Builds a DateTime from the values StringToInt gives for year, month and day; if they
            // do not form a valid date, such as month 13, the constructor throws and the result is
            // false.
            DateTime DateTime = new DateTime(FunctionClassObj.StringToInt(dates[2]), FunctionClassObj.StringToInt(dates[0]),
                    FunctionClassObj.StringToInt(dates[1]));
        }
        catch
        {
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]".
    /// </summary>
    private static string QuoteIdentifier(string name)
    {
        return "[" + name.Replace("]", "]]") + "]";
    }

    /// <summary>
    /// Splits on '/' and joins the first three parts again in the same order. It is called only
    /// after IsDate has passed, so there are three parts, and a trailing time stays on the last
    /// part.
    /// </summary>
    public string ConvertMdy(string dmy)
    {
        if (dmy == "")
        {
            return dmy;
        }
        string[] strval;
        string returnString;
        char[] delimiter = new char[] { '/' };
        strval = dmy.Split(delimiter);
        returnString = strval[0] + "/" + strval[1] + "/" + strval[2];
        return returnString;
    }
}
