/*
 * Drives the admin's state and city masters through their image tool bar, search tab, print and
 * export. AdminDb checks effects no page shows, such as User_Log rows and user rights. Each test
 * creates records with names from Unique and deletes them again. Several tests open the same page
 * in two clients, so one session can see another's save or save against a stale copy. AdminDb
 * opens the site's SQLite files directly for these checks and for restoring data.
 */
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace BillingSite.Tests
{
    // The admin's state and city masters: tool bar, save rules, search tab, print and export.
    public class MasterTests
    {
        const string P = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// Also used by CompanySetupTests, and a failed sign-in fails the test here.
        /// </summary>
        internal static WebFormClient Admin(string page)
        {
            var web = new WebFormClient();
            Assert.True(web.SignIn("Admin", "admin123"));
            web.Get(page);
            return web;
        }

        /// <summary>
        /// The message label's inner text, or "" when no label is rendered, since a failed match
        /// yields an empty group.
        /// </summary>
        internal static string Message(WebFormClient web) => Regex.Match(web.Html, @"id=""lblMessage""[^>]*>(.*?)</span>").Groups[1].Value;

        /// <summary>
        /// The named text box's value attribute, with a missing box or value read as "".
        /// </summary>
        static string Name(WebFormClient web, string box = "State_Name") => web.Input(P + box, "value") ?? "";

        /// <summary>
        /// The search grid's table up to its first closing tag, and Singleline lets the match cross
        /// lines.
        /// </summary>
        static string Grid(WebFormClient web) => Regex.Match(web.Html, @"<table[^>]*dgvSearchGrid.*?</table>", RegexOptions.Singleline).Value;

        /// <summary>
        /// Ticks give each call a different name, so repeated runs don't collide with earlier
        /// records.
        /// </summary>
        static string Unique() => "Zzz" + DateTime.Now.Ticks;

        /// <summary>
        /// Tool bar buttons are image buttons named "imgBtn" plus the action, so "Save" clicks
        /// imgBtnSave.
        /// </summary>
        static void Tool(WebFormClient web, string button, Dictionary<string, string> fields = null) => web.ClickImage(P + "imgBtn" + button, fields);

        static void AddState(WebFormClient web, string name)
        {
            // Add clears the form first, so the Save that follows inserts a record instead of
            // updating the one shown.
            Tool(web, "Add");
            Tool(web, "Save", new() { [P + "State_Name"] = name, [P + "State_Zone"] = "South" });
            Assert.Equal("Record saved sucessfully!!", Message(web));
        }

        [Fact]
        public void StateMasterMovesAddsEditsAndDeletesThroughTheToolBar()
        {
            using var web = Admin("Master/statemaster.aspx");
            // The first record is Gujarat. Next, Previous, First and Last move through records in
            // the page's order, and a newly added state comes last.
            Assert.Equal("Gujarat", Name(web));
            Tool(web, "Next");
            Assert.Equal("Maharashtra", Name(web));
            Tool(web, "Previous");
            Assert.Equal("Gujarat", Name(web));

            string name = Unique();
            AddState(web, name);
            Assert.Equal(name, Name(web));
            Assert.Contains(@"selected=""selected"" value=""South""", web.Html);
            Tool(web, "First");
            Assert.Equal("Gujarat", Name(web));
            Tool(web, "Last");
            Assert.Equal(name, Name(web));

            // A Save without Add updates the record shown, and the zone carries over from the
            // form.
            Tool(web, "Save", new() { [P + "State_Name"] = name + "e" });
            Assert.Equal("Record saved sucessfully!!", Message(web));
            // A second session sees the edit, so it reached the database.
            using var other = Admin("Master/statemaster.aspx");
            Tool(other, "Last");
            Assert.Equal(name + "e", Name(other));

            Tool(other, "Delete");
            Assert.Equal("Record deleted sucessfully!!", Message(other));
            Tool(other, "Last");
            Assert.NotEqual(name + "e", Name(other));
            // Each action writes exactly one log row for user '1'. The delete entry reads "State
            // Name", while the add and edit entries read "State_Name".
            foreach (var log in new[] { "State_Name " + name + " Added", "State_Name " + name + "e Edited", "State Name " + name + "e Deleted" })
            {
                // SQLite returns COUNT as a 64-bit integer, hence 1L.
                Assert.Equal(1L, AdminDb.Scalar("SELECT COUNT(1) FROM User_Log WHERE User_Id = '1' AND Log_Text = @t", ("@t", log)));
            }
        }

        [Fact]
        public void StateMasterRefusesDuplicateAndStaleSaves()
        {
            using var web = Admin("Master/statemaster.aspx");
            string name = Unique();
            AddState(web, name);
            using var other = Admin("Master/statemaster.aspx");
            Tool(other, "Last");
            Assert.Equal(name, Name(other));
            try
            {
                // An unchanged save by web still counts as an edit. other loaded its copy before
                // that save, so other's save is refused as stale.
                Tool(web, "Save");
                Assert.Equal("Record saved sucessfully!!", Message(web));
                Tool(other, "Save", new() { [P + "State_Name"] = name + "x" });
                Assert.Equal("Record already Edited/Deleted by some other user.", Message(other));
                // Renaming to the name of another state is refused.
                Tool(web, "Save", new() { [P + "State_Name"] = "Gujarat" });
                Assert.Equal("Record already Exists.", Message(web));
            }
            finally
            {
                // Reloads the page and deletes the last state, the one this test added, and its
                // message is checked after the finally.
                web.Get("Master/statemaster.aspx");
                Tool(web, "Last");
                Tool(web, "Delete");
            }
            Assert.Equal("Record deleted sucessfully!!", Message(web));
        }

        [Fact]
        public void CityMasterSavesTheChosenStateAndBlocksDeletingThatState()
        {
            using var states = Admin("Master/statemaster.aspx");
            string state = Unique();
            AddState(states, state);
            using var web = Admin("Master/CityMaster.aspx");
            Assert.Equal("Ahmedabad", Name(web, "City_Name"));
            Tool(web, "Add");
            // The new state's id is read from the city form's state list, so the city can point at
            // it.
            string id = Regex.Match(web.Html, @"<option value=""(\d+)"">" + state + "</option>").Groups[1].Value;
            Assert.NotEqual("", id);
            Tool(web, "Save", new() { [P + "City_Name"] = state + "c", [P + "State_Id"] = id });
            Assert.Equal("Record saved sucessfully!!", Message(web));
            Assert.Equal(state + "c", Name(web, "City_Name"));
            // After saving, the list shows the chosen state as selected.
            Assert.Contains(@"<option selected=""selected"" value=""" + id + @""">" + state + "<", web.Html);

            // states still shows the new state. Deleting it fails while a city refers to it and
            // succeeds once that city is deleted.
            Tool(states, "Delete");
            Assert.Equal("First delete city associated with state.", Message(states));
            Tool(web, "Delete");
            Assert.Equal("Record deleted sucessfully!!", Message(web));
            Tool(states, "Delete");
            Assert.Equal("Record deleted sucessfully!!", Message(states));
        }

        [Fact]
        public void AddRightAloneSavesNewStatesAndCities()
        {
            // User '2' loses edit rights on all its rows and gains an add-only row for the state
            // master. The finally sets edit rights back to 1 and removes the state master rows.
            AdminDb.Scalar("UPDATE User_Rights SET Edit_Right = 0 WHERE User_Id = '2'");
            AdminDb.Scalar("INSERT INTO User_Rights (User_Id, Form_Id, Add_Right, Edit_Right, Delete_Right) SELECT '2', Form_Id, 1, 0, 0 FROM Menu_Master WHERE Form_Url = 'statemaster.aspx'");
            string state = Unique();
            try
            {
                using var web = new WebFormClient();
                Assert.True(web.SignIn("Clerk", "clerk123"));
                web.Get("Master/statemaster.aspx");
                AddState(web, state);
                // Saving the record already shown is an edit, so it needs the edit right the clerk
                // no longer has.
                Tool(web, "Save", new() { [P + "State_Name"] = state + "e" });
                Assert.Equal("Access Denied.", Message(web));
                web.Get("Master/CityMaster.aspx");
                Tool(web, "Add");
                // State id 1 is used here because the city only needs an existing state.
                Tool(web, "Save", new() { [P + "City_Name"] = state + "c", [P + "State_Id"] = "1" });
                Assert.Equal("Record saved sucessfully!!", Message(web));
            }
            finally
            {
                AdminDb.Scalar("UPDATE User_Rights SET Edit_Right = 1 WHERE User_Id = '2'");
                AdminDb.Scalar("DELETE FROM User_Rights WHERE User_Id = '2' AND Form_Id IN (SELECT Form_Id FROM Menu_Master WHERE Form_Url = 'statemaster.aspx')");
                // The added city and state are removed directly from the database.
                AdminDb.Scalar("DELETE FROM City_Master WHERE City_Name = @n", ("@n", state + "c"));
                AdminDb.Scalar("DELETE FROM State_Master WHERE State_Name = @n", ("@n", state));
            }
        }

        [Fact]
        public void StateSearchFiltersOpensRowsAndPrintsOrExportsTheGrid()
        {
            using var web = Admin("Master/statemaster.aspx");
            // Tab 1 is the search tab, and switching to it fills the grid.
            web.PostBack(P + "TabContainer1", "1");
            Assert.Contains(">Punjab<", Grid(web));
            web.ClickImage(P + "ImageButton1");
            // Each search posts both conditions and the AND/OR joining them. The defaults leave
            // the second condition unset as "--Select--".
            void Search(string field, string op, string text, string join = " AND ", string field2 = "--Select--", string op2 = "=", string text2 = "") =>
                web.Click(P + "BtnSearch", new Dictionary<string, string>
                {
                    [P + "ddSearch"] = field, [P + "Search_Opr1"] = op, [P + "txtSearch"] = text, [P + "RadioButtonList1"] = join,
                    [P + "ddSearch1"] = field2, [P + "Search_Opr2"] = op2, [P + "txtSearch1"] = text2,
                });
            Search("sState_Name", "Start With", "Guj");
            Assert.Contains(">Gujarat<", Grid(web));
            Assert.DoesNotContain(">Maharashtra<", Grid(web));
            Search("sState_Name", "End With", "tra");
            Assert.Contains(">Maharashtra<", Grid(web));
            Assert.DoesNotContain(">Gujarat<", Grid(web));
            // With AND, a state must be in zone West and have "aha" in its name. With OR, Punjab
            // joins through zone North alone.
            Search("sState_Zone", "=", "West", " AND ", "sState_Name", "Like", "aha");
            Assert.Contains(">Maharashtra<", Grid(web));
            Assert.DoesNotContain(">Gujarat<", Grid(web));
            Search("sState_Zone", "=", "North", " OR ", "sState_Name", "Like", "aha");
            Assert.Contains(">Maharashtra<", Grid(web));
            Assert.Contains(">Punjab<", Grid(web));
            Assert.DoesNotContain(">Gujarat<", Grid(web));
            // A search on nState_Id with "abc" is refused with a message instead of running.
            Search("nState_Id", "=", "abc");
            Assert.Equal("Search Value should be Numeric", Message(web));

            Search("sState_Name", "=", "Punjab");
            // The first row's select link opens that record with tab 0 active, as the escaped '0'
            // in the active tab's link shows.
            web.PostBack(P + "dgvSearchGrid$ctl01$ctl00");
            Assert.Equal("Punjab", Name(web));
            Assert.Matches(@"ajax__tab_active""><a [^>]*&#39;0&#39;\)", web.Html);

            web.PostBack(P + "TabContainer1", "1");
            web.ClickImage(P + "printButton");
            // The print click writes PrintOpen() twice into the page, plus a window.open of
            // /PrintPage.aspx. PrintPage then shows the last search's rows without the select
            // column.
            Assert.Equal(2, Regex.Matches(web.Html, @"PrintOpen\(\)").Count);
            Assert.Contains("window.open('/PrintPage.aspx'", web.Html);
            web.Get("PrintPage.aspx");
            Assert.Contains("<td>Punjab</td>", web.Html);
            Assert.DoesNotContain(">Select<", web.Html);
            foreach (var (button, file) in new[] { ("printExcel", "UserMaster.xls"), ("printWord", "UserMaster.doc") })
            {
                // Each export starts from a fresh load, so the grid is unfiltered and includes
                // Gujarat, and it comes back as an attachment with its own file name.
                web.Get("Master/statemaster.aspx");
                web.PostBack(P + "TabContainer1", "1");
                web.ClickImage(P + button);
                Assert.Equal("attachment; filename=" + file, web.Header("Content-Disposition"));
                Assert.Contains("<td>Gujarat</td>", web.Html);
            }
        }
    }

    // The site's SQLite data, for effects no page shows and for restoring what a test changed.
    internal static class AdminDb
    {
        public static object Scalar(string sql, params (string, object)[] args) => Run("billing.db", sql, args);

        // The stand-in's FoxPro data, for rows that no page adds.
        public static object Fox(string sql) => Run("foxdata.db", sql);

        static object Run(string file, string sql, params (string, object)[] args)
        {
            // Each call opens its own connection, and Pooling=False makes Dispose close the file,
            // so no connection stays open on it between calls.
            using var con = new SqliteConnection("Data Source=" + Path.Combine(WebFormClient.RepoRoot, ".run", "db", file) + ";Pooling=False");
            con.Open();
            using var cmd = con.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value);
            // Returns the first column of the first row, or null for UPDATE, DELETE and INSERT,
            // which tests also run through Scalar and Fox.
            return cmd.ExecuteScalar();
        }
    }
}
