/*
 * Runs a single-record editor for the State_Master table, with state name and zone fields, plus a
 * search tab that lists matching rows in a grid. The record being viewed is tracked by labels that
 * persist between postbacks: lblCurrentPosition (1-based position in State_Name order),
 * lblUniqueId (State_Id), lblRowId and lblMode ("Add", "Edit" or empty). Toolbar buttons and links
 * pass a command name to the inherited MyButtonClick, and MyRefresh below handles those names.
 * Each step that changes the position sets currentPosition, then calls GetData to fill dtMain and
 * DisplayData to copy its first row into the form. ButtonEnableDisable runs last on every path so
 * the toolbar matches lblMode.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Web.UI.WebControls.Expressions;
using System.Xml.Serialization;
using System.Xml.Schema;
using AjaxControlToolkit;

public partial class State_Master : MyDataPage
{
    /// <summary>
    /// Runs on every request, before any click handler, so currentPosition and the table settings
    /// are ready for the handlers. Any exception, such as a non-numeric position label, is shown
    /// through the master page instead of being thrown.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            TableName = "State_Master";
            TableOrderBy = "State_Name";

            // The position lives in a label rather than a field, because fields are rebuilt on
            // each request while label text survives the postback.
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);

            if (!IsPostBack)
            {
                // The user's add, edit and delete rights are looked up once and written into three
                // labels as text; later checks compare that text with "False".
                IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);

                GetData();
                DisplayData();

                Tool_Bar_Option.Text = FunctionClassObj.ExecuteScalarString("SELECT TOP 1 Tool_Bar_Option FROM Company");

                // With an empty table the mode is cleared, so ButtonEnableDisable falls to its
                // default case and only Add stays enabled.
                if (dtMain.Rows.Count <= 0)
                {
                    lblMode.Text = "";
                }
            }
            // Registered on every request, postbacks included, not only on the first load.
            Master.registerpostback(printExcel);
            Master.registerpostback(printWord);
            ButtonEnableDisable(lblMode.Text);
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }

    /// <summary>
    /// Copies the first row of dtMain into the form and hidden labels; Row_Id goes to lblRowId for
    /// the timestamp and delete steps. An empty dtMain clears the form.
    /// </summary>
    public override void DisplayData()
    {
        if (dtMain.Rows.Count > 0)
        {
            lblUniqueId.Text = dtMain.Rows[0]["State_Id"].ToString();
            State_Name.Text = dtMain.Rows[0]["State_Name"].ToString();
            FunctionClassObj.SelectValue(ref State_Zone, dtMain.Rows[0]["State_Zone"].ToString());

            lblRowId.Text = dtMain.Rows[0]["Row_Id"].ToString();
        }
        else
        {
            ClearData();
        }
    }

    /// <summary>
    /// The zone list is reset to its first item, so it needs at least one item.
    /// </summary>
    public override void ClearData()
    {
        lblUniqueId.Text = State_Name.Text = string.Empty;
        State_Zone.SelectedIndex = 0; 
    }

    /// <summary>
    /// Handles the command names sent by the toolbar; every case that does not return ends by
    /// refreshing the toolbar for the new mode.
    /// </summary>
    public override void MyRefresh(string command)
    {
        switch (command)
        {
            // Without add rights the request is cancelled and the method returns before the
            // toolbar refresh at the end.
            case "Add":
                if (lblAddRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    cancel();
                    return;
                }
                lblMode.Text = "Add";
                State_Name.Focus();
                break;
            // Deletion is refused while City_Master, Lab_Master, Medical_Specialists_Master or
            // Patient_Master rows still point to this State_Id; only the first match found is
            // reported.
            case "Delete":
                if (lblDelRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    return;
                }

                if (FunctionClassObj.ExecuteScalar("SELECT Count(1) FROM City_Master WHERE State_Id=" + lblUniqueId.Text) > 0)
                {
                    Master.DisplayError("First delete city associated with state.");
                    return;
                }

                if (FunctionClassObj.ExecuteScalar("SELECT Count(1) FROM Lab_Master WHERE State_Id=" + lblUniqueId.Text) > 0)
                {
                    Master.DisplayError("First delete lab associated with state.");
                    return;
                }

                if (FunctionClassObj.ExecuteScalar("SELECT Count(1) FROM Medical_Specialists_Master WHERE State_Id=" + lblUniqueId.Text) > 0)
                {
                    Master.DisplayError("First delete medical specialists associated with state.");
                    return;
                }

                if (FunctionClassObj.ExecuteScalar("SELECT Count(1) FROM Patient_Master WHERE State_Id=" + lblUniqueId.Text) > 0)
                {
                    Master.DisplayError("First delete patient associated with state.");
                    return;
                }

                // rowId is taken from the label, and the log entry is written before the inherited
                // delete runs.
                rowId = Convert.ToInt32(lblRowId.Text);
                AddUserLog("State Name " + State_Name.Text + " Deleted");
                base.MyRefresh("Delete");
                Master.DisplayMessage("Record deleted sucessfully!!");

                // If the delete leaves no rows, mode, row id and position are reset to their empty
                // values, so the toolbar falls back to Add only.
                if (dtMain.Rows.Count == 0)
                {
                    lblMode.Text = "";
                    lblRowId.Text = "0";
                    lblCurrentPosition.Text = "0";
                    Master.DisplayError("No record to delete.");
                }
                break;
            case "Save":
                // The right being checked depends on the mode: add rights in Add mode, edit rights
                // otherwise. An empty mode passes this check and then returns without a message.
                if ((lblMode.Text == "Add" ? lblAddRight.Text : lblEditRight.Text) == "False")
                {
                    Master.DisplayError("Access Denied.");
                    return;
                }
                if (lblMode.Text == "")
                {
                    return;
                }
                if (!SaveCheck())
                {
                    return;
                }
                // The insert or update runs only while the first tab is active; the message and
                // position steps after this block run either way.
                if (TabContainer1.ActiveTabIndex == 0)
                {
                    if (lblMode.Text == "Add")
                    {
                        // The INSERT and SELECT SCOPE_IDENTITY() go in one batch, so the new
                        // State_Id comes back as the scalar result and is kept in lblUniqueId.
                        // Apostrophes are doubled so names such as O'Neil stay inside the string
                        // literal.
                        lblUniqueId.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO " + TableName + " (State_Name,State_Zone) Values('" + State_Name.Text.Trim().Replace("'", "''") + "','" + State_Zone.SelectedValue.Replace("'", "''") + "');SELECT SCOPE_IDENTITY()");

                        AddUserLog("State_Name " + State_Name.Text.Replace("'", "") + " Added");
                    }
                    else
                    {
                        FunctionClassObj.ExecuteCommand("UPDATE " + TableName + " SET State_Name='" + State_Name.Text.Trim().Replace("'", "''") + "',State_Zone='" + State_Zone.SelectedValue.Replace("'", "''") + "' WHERE State_Id = " + lblUniqueId.Text);
                        
                        AddUserLog("State_Name " + State_Name.Text.Replace("'", "") + " Edited");
                    }
                }
                Master.DisplayMessage("Record saved sucessfully!!");
                // Finds the saved row's 1-based position in State_Name order. For example, with
                // states Assam, Bihar and Goa, saving Goa gives 3, and GetData then reloads that
                // row in Edit mode.
                currentPosition = FunctionClassObj.ExecuteScalar("SELECT Row_No FROM (SELECT *,Row_Number() OVER (ORDER BY " + TableOrderBy + ") AS Row_No FROM " + TableName + ") AS " + TableName + " WHERE State_Id = '" + lblUniqueId.Text + "'");
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                lblMode.Text = "Edit";
                GetData();
                DisplayData();
               break;
            case "Cancel":
                // Cancel only resets the mode; the form is refilled by the DisplayData call
                // already made in Page_Load.
                if (dtMain.Rows.Count > 0)
                    lblMode.Text = "Edit";
                else
                    lblMode.Text = "";
                break;
            case "First":
            case "Next":
            case "Previous":
            case "Last":
                // The navigation cases only store currentPosition back into the label; nothing in
                // this method changes it, so the inherited code must move it before this call.
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                break;                
        }
        ButtonEnableDisable(lblMode.Text);
    }

    /// <summary>
    /// Checks that must pass before a save. A record is refused if another user has changed it
    /// since it was loaded (timestamp check on rowId, Edit mode only) or if another row already has
    /// the same trimmed name. The mode and rowId are passed to CheckExisting along with the name
    /// filter.
    /// </summary>
    private bool SaveCheck()
    {
        rowId = Convert.ToInt32(lblRowId.Text);
        if (lblMode.Text == "Edit" && !FunctionClassObj.CheckTimeStamp(TableName, rowId))
        {
            Master.DisplayError("Record already Edited/Deleted by some other user.");
            return false;
        }
        if (FunctionClassObj.CheckExisting(TableName, "State_Name = '" + State_Name.Text.Trim().Replace("'", "''") + "'", lblMode.Text, rowId))
        {
            Master.DisplayError("Record already Exists.");
            return false;
        }
        return true;
    }

    protected void imgBtnAdd_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Add");
    }

    protected void imgBtnSave_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Save");
    }

    protected void imgBtnCancel_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Cancel");
    }

    protected void imgBtnDelete_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Delete");
    }

    protected void imgBtnFirst_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("First");
    }

    protected void imgBtnPrevious_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Previous");
    }

    protected void imgBtnNext_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Next");
    }

    protected void imgBtnLast_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Last");
    }
    /// <summary>
    /// Shows or hides the search panel.
    /// </summary>
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        if (Panel2.Visible == true)
        {
            Panel2.Visible = false;
        }
        else
        {
            Panel2.Visible = true;
        }
    }

    /// <summary>
    /// A single handler serves all text links; it compares the sender's ID with each link and sends
    /// the matching command, the same as the image buttons. The search link toggles the panel the
    /// same way ImageButton1 does.
    /// </summary>
    protected void lnkNew_Click(object sender, EventArgs e)
    {
        LinkButton b = (LinkButton)sender;

        if (b.ID == lnkNew.ID)
        {
            MyButtonClick("Add");
        }
        if (b.ID == lnkSave.ID)
        {
            MyButtonClick("Save");
        }
        if (b.ID == lnkCancel.ID)
        {
            MyButtonClick("Cancel");
        }
        if (b.ID == lnkDelete.ID)
        {
            MyButtonClick("Delete");
        }
        if (b.ID == lnkFirst.ID)
        {
            MyButtonClick("First");
        }
        if (b.ID == lnkPrevious.ID)
        {
            MyButtonClick("Previous");
        }
        if (b.ID == lnkNext.ID)
        {
            MyButtonClick("Next");
        }
        if (b.ID == lnkLast.ID)
        {
            MyButtonClick("Last");
        }
        if (b.ID == lnkSearch.ID)
        {
            if (Panel2.Visible == true)
            {
                Panel2.Visible = false;
            }
            else
            {
                Panel2.Visible = true;
            }
        }
    }
    /// <summary>
    /// Sets the toolbar for a mode. Tool_Bar_Option "Text" shows only the link panel, "Image" shows
    /// only the image panel, and any other value shows both. Add mode allows only Save and Cancel,
    /// Edit allows everything, and any other mode allows only Add. Disabled image buttons switch to
    /// the image files whose names end in "1".
    /// </summary>
    public void ButtonEnableDisable(string Mode)
    {
        if (Tool_Bar_Option.Text == "Text")
        {
            PnlText.Visible = true;
            PnlIMage.Visible = false;
        }
        else if (Tool_Bar_Option.Text == "Image")
        {
            PnlText.Visible = false;
            PnlIMage.Visible = true;
        }
        else
        {
            PnlText.Visible = true;
            PnlIMage.Visible = true;
        }
        switch (Mode)
        {
            case "Add":
                // Starting an add moves to the edit tab and hides the search panel, so the blank
                // form is in view.
                TabContainer1.ActiveTabIndex = 0;
                Panel2.Visible = false;
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = imgBtnCancel.Enabled = true;
                imgBtnAdd.Enabled = lnkNew.Enabled = lnkDelete.Enabled = lnkFirst.Enabled = imgBtnDelete.Enabled = imgBtnFirst.Enabled = false;
                imgBtnPrevious.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = false;
                imgBtnAdd.ImageUrl = "~/images/add1.png";
                imgBtnDelete.ImageUrl = "~/images/delete1.png";
                imgBtnFirst.ImageUrl = "~/images/previous1.png";
                imgBtnPrevious.ImageUrl = "~/images/right1.png";
                imgBtnNext.ImageUrl = "~/images/left1.png";
                imgBtnLast.ImageUrl = "~/images/last1.png";
                break;
            case "Edit":
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = lnkNew.Enabled = lnkDelete.Enabled = imgBtnCancel.Enabled = imgBtnAdd.Enabled = imgBtnDelete.Enabled = true;
                imgBtnFirst.Enabled = lnkFirst.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled = imgBtnPrevious.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = true;
                imgBtnSave.ImageUrl = "~/images/save.png";
                imgBtnCancel.ImageUrl = "~/images/cancel.gif";
                imgBtnAdd.ImageUrl = "~/images/add.png";
                imgBtnDelete.ImageUrl = "~/images/delete2.png";
                imgBtnFirst.ImageUrl = "~/images/previous.png";
                imgBtnPrevious.ImageUrl = "~/images/right.png";
                imgBtnNext.ImageUrl = "~/images/left.png";
                imgBtnLast.ImageUrl = "~/images/last.png";
                break;
            default:
                imgBtnAdd.Enabled = lnkNew.Enabled = true;
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = lnkDelete.Enabled = imgBtnCancel.Enabled = imgBtnDelete.Enabled = false;
                imgBtnFirst.Enabled = lnkFirst.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled = imgBtnPrevious.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = false;
                imgBtnSave.ImageUrl = "~/images/save1.png";
                imgBtnCancel.ImageUrl = "~/images/cancel1.gif";
                imgBtnDelete.ImageUrl = "~/images/delete1.png";
                imgBtnFirst.ImageUrl = "~/images/previous1.png";
                imgBtnPrevious.ImageUrl = "~/images/right1.png";
                imgBtnNext.ImageUrl = "~/images/left1.png";
                imgBtnLast.ImageUrl = "~/images/last1.png";
                break;
        }
    }

    protected void BtnSearch_Click(object sender, EventArgs e)
    {
        searchRecords();
    }
    /// <summary>
    /// Makes the second search value required only when a second search field has been chosen.
    /// </summary>
    protected void ddSearch1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddSearch1.SelectedValue != "--Select--")
        {
            RequiredFieldValidator2.Enabled = true;
        }
        else
        {
            RequiredFieldValidator2.Enabled = false;
        }
    }
    protected void TabContainer1_ActiveTabChanged(object sender, EventArgs e)
    {
        // Opening the search tab clears the first search value and runs an unfiltered search, so
        // the grid lists every row.
        if (TabContainer1.ActiveTabIndex == 1)
        {
                txtSearch.Text = string.Empty;
                searchRecords();
        }
        
    }
    /// <summary>
    /// Builds and runs the search-grid query. Each ddSearch item other than "--Select--" stands for
    /// a column: the first character of its value marks the type ("n" is numeric) and the rest is
    /// the column expression, aliased by the item's text. For example, value "sState_Name" with
    /// text "Name" becomes "State_Name AS [Name]". SrNo is numbered over the whole table in
    /// TableOrderBy order before any filter, so it matches the positions used by navigation.
    /// </summary>
    public void searchRecords()
    {
        try
        {
            string tbl = string.Empty;

            int searchFields = 0;
            for (int i = 0; i < ddSearch.Items.Count; i++)
            {
                if (ddSearch.Items[i].Value != "--Select--")
                {
                    if (tbl == string.Empty)
                        tbl = ddSearch.Items[i].Value.Substring(1) + " AS [" + ddSearch.Items[i].Text + "]";
                    else
                        tbl = tbl + ", " + ddSearch.Items[i].Value.Substring(1) + " AS [" + ddSearch.Items[i].Text + "]";
                    searchFields = searchFields + 1;
                }
            }
            string cmdText = "SELECT * FROM (SELECT row_number() OVER (ORDER BY " + TableOrderBy + " ) as SrNo, " + tbl + " FROM " + TableName + ") AS " + TableName;
            // "WHERE 1=1" lets each condition be added with a leading connective. The filter uses
            // the bracketed aliases, which only exist in the outer query.
            cmdText = cmdText + " WHERE 1=1 ";
            // The second condition is nested inside this block, so it is added only when the first
            // search text and field are both set.
            if (txtSearch.Text != "" && ddSearch.SelectedValue != "--Select--")
            {
                cmdText = cmdText + " AND [" + ddSearch.SelectedItem.Text + "]";
                // A non-numeric value for a numeric field stops the search; the current record is
                // reloaded and the form shown again.
                if (ddSearch.SelectedValue.Substring(0,1) == "n" && FunctionClassObj.IsDecimal(txtSearch.Text.Trim()) == false)
                {
                    Master.DisplayError("Search Value should be Numeric");
                    currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
                    GetData();
                    DisplayData();
                    txtSearch.Focus();
                    return;
                }
                if(Search_Opr1.SelectedValue=="Start With")
                {
                    cmdText = cmdText + " Like '" + txtSearch.Text.Trim().Replace("'", "") + "%' ";
                }
                else if (Search_Opr1.SelectedValue == "End With")
                {
                    cmdText = cmdText + " Like '%" + txtSearch.Text.Trim().Replace("'", "") + "' ";
                }
                else if (Search_Opr1.SelectedValue == "Like")
                {
                    cmdText = cmdText + " Like '%" + txtSearch.Text.Trim().Replace("'", "") + "%' ";
                }
                else
                {
                    // Any other operator value is placed as written between the column and the
                    // quoted value; "=" gives, for example, "[Name]= 'Goa'". Apostrophes are
                    // removed from the value here, not doubled.
                    cmdText = cmdText + Search_Opr1.SelectedValue + " '" + txtSearch.Text.Trim().Replace("'", "") + "' ";
                }
                if (ddSearch1.SelectedValue != "--Select--")
                {
                    // The radio list's value is placed between the two conditions as their
                    // connective.
                    cmdText = cmdText + RadioButtonList1.SelectedValue + " [" + ddSearch1.SelectedItem.Text + "]";
                    if (ddSearch1.SelectedValue.Substring(0, 1) == "n" && FunctionClassObj.IsDecimal(txtSearch1.Text.Trim()) == false)
                    {
                        Master.DisplayError("Search Value should be Numeric");
                        currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
                        GetData();
                        DisplayData();
                        txtSearch1.Focus();
                        return;
                    }
                    if (Search_Opr2.SelectedValue == "Start With")
                    {
                        cmdText = cmdText + " Like '" + txtSearch1.Text.Trim().Replace("'", "") + "%' ";
                    }
                    else if (Search_Opr2.SelectedValue == "End With")
                    {
                        cmdText = cmdText + " Like '%" + txtSearch1.Text.Trim().Replace("'", "") + "' ";
                    }
                    else if (Search_Opr2.SelectedValue == "Like")
                    {
                        cmdText = cmdText + " Like '%" + txtSearch1.Text.Trim().Replace("'", "") + "%' ";
                    }
                    else
                    {
                        cmdText = cmdText + Search_Opr2.SelectedValue + " '" + txtSearch1.Text.Trim().Replace("'", "") + "' ";
                    }
                }
            }
            dtTemp = FunctionClassObj.GetData(cmdText);

            if (dtTemp.Rows.Count == 0)
            {
                Master.DisplayError("No Record Found.");
            }
            else
            {
                // The first row's SrNo becomes the current position, so the form shows the first
                // match. With no match the position label is left as it was.
                lblCurrentPosition.Text = dtTemp.Rows[0]["SrNo"].ToString();
                lblMode.Text = "Edit";
                dgvSearchGrid.DataSource = dtTemp;
                dgvSearchGrid.DataBind();
            }
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            GetData();
            DisplayData();
            // Keeps the search tab in view after the form is reloaded behind it.
            TabContainer1.ActiveTabIndex = 1;
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// For the grid's "Edit" command, the text of the row's second cell is parsed as the position,
    /// so that cell must hold SrNo. The row is then loaded and the view switches back to the form
    /// tab.
    /// </summary>
    protected void dgvSearchGrid_ItemCommand(object source, DataGridCommandEventArgs e)
    {
        if (e.CommandName == "Edit")
        {
            lblCurrentPosition.Text = e.Item.Cells[1].Text;
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            GetData();
            DisplayData();
            TabContainer1.ActiveTabIndex = 0;
            Panel2.Visible = false;
        }
    }
    /// <summary>
    /// Hides the first grid column, renders the grid to HTML, and stores the HTML in
    /// Session["PrintMe"]. The PrintOpen() script registered here then runs on the client.
    /// </summary>
    protected void printButton_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        System.IO.StringWriter stringWrite = new System.IO.StringWriter();
        System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
        dgvSearchGrid.RenderControl(htmlWrite);
        Session["PrintMe"] = stringWrite.ToString();
        System.Web.UI.ScriptManager.RegisterClientScriptBlock(Page, GetType(), "", "PrintOpen()", true);
    }
    /// <summary>
    /// Hides the first grid column before exporting the grid to Excel through the inherited
    /// ExportData.
    /// </summary>
    protected void printExcel_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "UserMaster.xls", "Excel");
    }
    /// <summary>
    /// Same as the Excel export, but the format is Word with a .doc file name.
    /// </summary>
    protected void printWord_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "UserMaster.doc", "Word");
    }
}
