/*
 * Builds a navigation menu from rows of the Menu_Master table on the first load of the page,
 * choosing which menu groups to show from the user id kept in session. A query fills the dtTemp
 * table, and fixed Home and System rows are then added around the query rows. The table is bound
 * to Menu1: three of its columns name the menu levels, and three bindings copy link, icon and
 * separator values onto each item. Postbacks skip the whole rebuild.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MenuControl_MenuControl : System.Web.UI.UserControl
{
    FunctionClass FunctionClassObj = new FunctionClass();
    protected void Page_Load(object sender, EventArgs e)
    {
        // The menu is built only on the first request, so on postback the items are not rebuilt
        // here.
        if (!IsPostBack)
        {

            // Clearing first drops any existing items, so the menu holds only the rows bound
            // below.
            Menu1.Items.Clear();

            //The MENU here is made dynamically with database fields::


            //Form_Url holds only the page name, like Customer_Master.aspx.
            //The query prefixes it with "../" and the Menu_Type folder to make it like
            //../Master/Customer_Master.aspx
            if (Convert.ToString(Session["UserId"]) == "1")
            {


                // Convert.ToString turns a missing session value into an empty string, so a
                // request with no user id takes the else branch. Sub_Menu_Type takes Sub_Menu_Name
                // when present and Menu_Name otherwise, and Menu_Name is then nulled. For example,
                // a Master row named Customer with no sub menu gives Sub_Menu_Type Customer, a
                // null Menu_Name and Form_Url ../Master/Customer_Master.aspx.
                dtTemp = FunctionClassObj.GetData("SELECT Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Master' THEN '../Master/' + Form_Url ELSE '../' + menu_type + '/' + Form_Url END Form_Url,Left_icon_Path,ISeperator FROM Menu_Master WHERE Show_In_Menu = 1 and (Menu_Type = 'Bill Management' or Menu_Type='Master') and Menu_Name!='Pay Bill' and Menu_Name!='My Profile' ORDER BY Menu_Master.Sub_Menu_Type,Order_No");

                // Insert the Home row at the top and the System rows at the end
                DataRow dr1 = dtTemp.NewRow();
                // The row is placed at index 0 before its fields are set, and since it is the same
                // object the values still reach the table. Home stays first whatever the ORDER BY
                // returns.
                dtTemp.Rows.InsertAt(dr1, 0);
                dr1["Menu_Type"] = "Home";
                dr1["Sub_Menu_Type"] = "Home";
                dr1["Menu_Name"] = DBNull.Value;
                dr1["Form_Url"] = "~/Home.aspx";
                dr1["Left_icon_Path"] = "~/Images/MenuIcons/update_softwares.png";
                dr1["ISeperator"] = false;


                // Each added row follows the query's column shape, with a null Menu_Name like
                // query rows that have no sub menu.
                dr1 = dtTemp.NewRow();
                dr1["Menu_Type"] = "System";
                dr1["Sub_Menu_Type"] = "Update Software";
                dr1["Menu_Name"] = DBNull.Value;
                dr1["Form_Url"] = "~/Updates/Default.aspx";
                dr1["Left_icon_Path"] = "~/Images/MenuIcons/update_softwares.png";
                dr1["ISeperator"] = false;

                // Rows.Add appends, so these System rows come after all query rows, in the order
                // added.
                dtTemp.Rows.Add(dr1);

                dr1 = dtTemp.NewRow();
                dr1["Menu_Type"] = "System";
                dr1["Sub_Menu_Type"] = "Change Password";
                dr1["Menu_Name"] = DBNull.Value;
                dr1["Form_Url"] = "~/ChangePassword.aspx";
                dr1["Left_icon_Path"] = "~/Images/MenuIcons/business_people_01.png";
                dr1["ISeperator"] = false;

                dtTemp.Rows.Add(dr1);


                dr1 = dtTemp.NewRow();
                dr1["Menu_Type"] = "System";
                dr1["Sub_Menu_Type"] = "Logout";
                dr1["Menu_Name"] = DBNull.Value;
                dr1["Form_Url"] = "~/LoginMessage.aspx";
                dr1["Left_icon_Path"] = "";
                dr1["ISeperator"] = false;


                dtTemp.Rows.Add(dr1);



            }
            else
            {
                // Other users get only the Bill Management group, with no menu names excluded.
                dtTemp = FunctionClassObj.GetData("SELECT Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Master' THEN '../Master/' + Form_Url ELSE '../' + menu_type + '/' + Form_Url END Form_Url,Left_icon_Path,ISeperator FROM Menu_Master WHERE Show_In_Menu = 1 and Menu_Type = 'Bill Management' ORDER BY Menu_Master.Sub_Menu_Type,Order_No");


                // Insert the Home row at the top and the Logout row at the end
                DataRow dr1 = dtTemp.NewRow();
                dtTemp.Rows.InsertAt(dr1, 0);
                dr1["Menu_Type"] = "Home";
                dr1["Sub_Menu_Type"] = "Home";
                dr1["Menu_Name"] = DBNull.Value;
                dr1["Form_Url"] = "~/Home.aspx";
                dr1["Left_icon_Path"] = "~/Images/MenuIcons/update_softwares.png";
                dr1["ISeperator"] = false;

                dr1 = dtTemp.NewRow();
                dr1["Menu_Type"] = "System";
                dr1["Sub_Menu_Type"] = "Logout";
                dr1["Menu_Name"] = DBNull.Value;
                dr1["Form_Url"] = "~/LoginMessage.aspx";
                dr1["Left_icon_Path"] = "";
                dr1["ISeperator"] = false;


                dtTemp.Rows.Add(dr1);
            }


            Menu1.DataSource = dtTemp; // Our Data source is filled from dtTemp Table
            // The pipe-separated columns give the levels of the menu, from the top group down to
            // the sub item.
            Menu1.DataFields =  "Menu_Type|Sub_Menu_Type|Menu_Name"; // These keywords are the columns of the dtTemp Datatable which contain menu master fields

            // Each binding copies one column onto one property of every bound item.
            EO.Web.DataBinding dbinding = new EO.Web.DataBinding();
            EO.Web.DataBinding dbinding1 = new EO.Web.DataBinding();
            EO.Web.DataBinding dbinding2 = new EO.Web.DataBinding();

            dbinding.DataField = "Form_Url";
            dbinding.Property = "NavigateUrl";

            dbinding1.DataField = "Left_icon_Path";
            dbinding1.Property = "LeftIcon-Url";

            dbinding2.DataField = "ISeperator";
            dbinding2.Property = "IsSeparator";


            Menu1.EnableKeyboardNavigation = true;

            Menu1.Bindings.Add(dbinding);
            Menu1.Bindings.Add(dbinding1);
            Menu1.Bindings.Add(dbinding2);



            // DataBind comes after the data source, field list and bindings are set, because it
            // reads all of them.
            Menu1.DataBind();


        }
    }

    /// <summary>
    /// Holds the table built in Page_Load, so both branches fill one variable that is then bound.
    /// </summary>
    private DataTable dtTemp;
}
