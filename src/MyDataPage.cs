using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Base of the data pages: one record of TableName at a time (currentPosition, 1-based, in
/// TableOrderBy order), the tool bar commands, user rights, user log and export.
/// </summary>
public class MyDataPage : System.Web.UI.Page
{
    protected FunctionClass FunctionClassObj = new FunctionClass();
    protected DataTable dtTemp = new DataTable();
    protected DataTable dtMain = new DataTable();
    protected string TableName;
    protected string TableOrderBy;
    protected int currentPosition;
    protected int rowId;

    #region Records

    /// <summary>Keeps currentPosition within 1..the record count (0 when there is none).</summary>
    int KeepPositionInRange()
    {
        int count = FunctionClassObj.ExecuteScalar("SELECT COUNT(1) FROM " + TableName);
        currentPosition = count == 0 ? 0 : Math.Max(1, Math.Min(currentPosition, count));
        return count;
    }

    public void GetData()
    {
        dtMain = FunctionClassObj.GetData("SELECT * FROM (SELECT *, CONVERT(bigint, time_stamp) Row_Id, ROW_NUMBER() OVER (ORDER BY " + TableOrderBy + ") Row_No FROM " + TableName + ") t WHERE Row_No = @pos", "@pos", currentPosition);
    }

    public virtual void DisplayData()
    {
    }

    public virtual void ClearData()
    {
    }

    /// <summary>The base handles Delete only: deletes record rowId and shows the record now at the position.</summary>
    public virtual void MyRefresh(string command)
    {
        if (command != "Delete")
        {
            return;
        }
        FunctionClassObj.ExecuteCommand("DELETE FROM " + TableName + " WHERE CONVERT(bigint, time_stamp) = @rowId", "@rowId", rowId);
        KeepPositionInRange();
        GetData();
        DisplayData();
    }

    public void MyButtonClick(string command)
    {
        switch (command)
        {
            case "First":
            case "Previous":
            case "Next":
            case "Last":
                if (command == "First") currentPosition = 1;
                else if (command == "Previous") currentPosition--;
                else if (command == "Next") currentPosition++;
                else currentPosition = int.MaxValue;
                KeepPositionInRange();
                GetData();
                DisplayData();
                break;
            case "Add":
                ClearData();
                break;
            case "Cancel":
                GetData();
                DisplayData();
                break;
        }
        MyRefresh(command);
    }

    public void cancel()
    {
        MyButtonClick("Cancel");
    }

    #endregion

    #region Rights, log, messages

    /// <summary>
    /// Fills the three labels with "True"/"False" from the user's rights on the page (the admin has
    /// all); a user without rights to the page goes to unauthorize.aspx.
    /// </summary>
    public bool IsAuthenticatedUser(string fileName, string formName, string userId, ref Label addRight, ref Label editRight, ref Label deleteRight)
    {
        if (userId == "1")
        {
            addRight.Text = editRight.Text = deleteRight.Text = "True";
            return true;
        }
        DataTable rights = FunctionClassObj.GetData("SELECT r.Add_Right, r.Edit_Right, r.Delete_Right FROM User_Rights r INNER JOIN Menu_Master m ON m.Form_Id = r.Form_Id WHERE r.User_Id = @userId AND LOWER(m.Form_Url) = LOWER(@fileName)", "@userId", userId, "@fileName", fileName);
        if (rights.Rows.Count == 0)
        {
            Session["LastPage"] = Request.RawUrl;
            Response.Redirect("~/unauthorize.aspx");
            return false;
        }
        addRight.Text = FunctionClassObj.StringToBool(rights.Rows[0]["Add_Right"].ToString()).ToString();
        editRight.Text = FunctionClassObj.StringToBool(rights.Rows[0]["Edit_Right"].ToString()).ToString();
        deleteRight.Text = FunctionClassObj.StringToBool(rights.Rows[0]["Delete_Right"].ToString()).ToString();
        return true;
    }

    public void AddUserLog(string text)
    {
        FunctionClassObj.ExecuteCommand("INSERT INTO User_Log (User_Id, Log_Text, IP_Address, Log_Date) VALUES (@userId, @text, @ip, GETDATE())",
            "@userId", Convert.ToString(Session["UserId"]), "@text", text, "@ip", Convert.ToString(Session["IPAddress"]));
    }

    public virtual void DisplayMessage(string text)
    {
        ((ReportMaster)Master).DisplayMessage(text);
    }

    #endregion

    #region Export and grids

    /// <summary>Grids are rendered outside the form for print and export.</summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    /// <summary>Sends the rendered control as an Excel or Word attachment and ends the response.</summary>
    public void ExportData(Control control, string fileName, string type)
    {
        StringWriter writer = new StringWriter();
        control.RenderControl(new HtmlTextWriter(writer));
        Response.Clear();
        Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
        Response.ContentType = type == "Word" ? "application/msword" : "application/vnd.ms-excel";
        Response.Write(writer.ToString());
        Response.End();
    }

    /// <summary>Copies each grid row's NoMapping, fileFieldName, constantValue and dataFilter back into the table.</summary>
    public void UpdateDtWithGridView(GridView grid, DataTable table)
    {
        for (int i = 0; i < grid.Rows.Count && i < table.Rows.Count; i++)
        {
            GridViewRow row = grid.Rows[i];
            CheckBox noMapping = row.FindControl("NoMapping") as CheckBox;
            DropDownList fileField = row.FindControl("fileFieldName") as DropDownList;
            DropDownList constant = row.FindControl("constantValue") as DropDownList;
            CheckBox dataFilter = row.FindControl("dataFilter") as CheckBox;
            if (noMapping != null) table.Rows[i]["NoMapping"] = noMapping.Checked.ToString();
            if (fileField != null) table.Rows[i]["fileFieldName"] = fileField.SelectedValue;
            if (constant != null) table.Rows[i]["constantValue"] = constant.SelectedValue;
            if (dataFilter != null) table.Rows[i]["dataFilter"] = dataFilter.Checked.ToString();
        }
        table.AcceptChanges();
    }

    #endregion
}
