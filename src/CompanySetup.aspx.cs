/*
 * Backs an admin page that edits the first row of the Company table: company details and logo,
 * outgoing e-mail account, SMS API text and payment gateway values. On the first request it checks
 * the user's rights for this page and fills the controls from that row. Both save buttons run
 * Save, which validates any uploaded logo through SaveCheck, writes one UPDATE keyed by the id
 * held in lblCompanyId, stores the logo file, logs the active tab and reloads the controls. Both
 * cancel buttons only reload from the database, and two test buttons send a test e-mail with the
 * stored settings or a test SMS with the on-screen authentication string.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;

public partial class CompanySetup : MyDataPage
{
   # region "Form Events"

    /// <summary>
    /// This event is triggered when Page Load and displaying all the records display 
    /// from database
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                // The page's file name, its name without extension and the session user id are
                // passed, along with the three rights labels by ref.
                IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]),ref lblAddRight, ref lblEditRight, ref lblDelRight);
                // Loading only when not posting back keeps the user's edits in view state, so the
                // save handlers read what was typed and not fresh database values.
                DisplayCompanyData();
            }
        }
        catch (Exception er)
        {
            Master.DisplayError(er.Message);
        }
        // This sits outside both the try and the IsPostBack check, so it runs on every request,
        // including after a load error.
        Master.registerpostback(imgBtnSave);
    }

    /// <summary>
    /// This function is used to display the records
    /// </summary>
    public void DisplayCompanyData()
    {
        // Only the first row is shown. With no rows the controls keep their current values and
        // lblCompanyId is not set, and Save later appends that label to its WHERE clause.
        dtTemp = FunctionClassObj.GetData("SELECT * FROM Company");

        if (dtTemp.Rows.Count > 0)
        {
            lblCompanyId.Text = dtTemp.Rows[0]["Company_Id"].ToString();
            txtCompanyName.Text = dtTemp.Rows[0]["Company_Name"].ToString();
            Product_Name.Text = dtTemp.Rows[0]["Product_Name"].ToString();
            Company_Address.Text = dtTemp.Rows[0]["Company_Address"].ToString();
            Contact_No.Text = dtTemp.Rows[0]["Contact_No"].ToString();
            Email_Id.Text = dtTemp.Rows[0]["Email_Id"].ToString();
            Website.Text = dtTemp.Rows[0]["Website"].ToString();
            CompanyLogo.ImageUrl = dtTemp.Rows[0]["Company_Logo"].ToString();
            Company_EMailId.Text = dtTemp.Rows[0]["Company_EMailId"].ToString();
            // The _Old boxes receive the same stored port and server values as the editable boxes.
            SMTP_Port_Old.Text = SMTP_Port.Text = dtTemp.Rows[0]["SMTP_Port"].ToString();
            FunctionClassObj.SelectValue(ref Enable_SSL, dtTemp.Rows[0]["Enable_SSL"].ToString());
            EMail_Server_Old.Text=EMail_Server.Text = dtTemp.Rows[0]["EMail_Server"].ToString();
            Authentication_String.Text = dtTemp.Rows[0]["Authentication_String"].ToString();
            txtsms_complaint_entry.Text = dtTemp.Rows[0]["sms_complaint_entry"].ToString();
            txtBillPaymentReceiving.Text = dtTemp.Rows[0]["sms_BillPayment_Receiving"].ToString();
            txtUserID.Text = dtTemp.Rows[0]["PG_UserID"].ToString();
            txtProductID.Text = dtTemp.Rows[0]["PG_ProductID"].ToString();
            txtPortNo.Text = dtTemp.Rows[0]["PG_PortNo"].ToString();
            FunctionClassObj.SelectValue(ref chkEnableGetawaySettings, dtTemp.Rows[0]["PG_Enable_Setting"].ToString());
            txtGetawayCharges.Text = dtTemp.Rows[0]["PG_GetawayCharges"].ToString();
        }
    }

    /// <summary>
    /// This event is fired when Save button is clicked and saving the record int database 
    /// and updating the record and also logging the process
    /// </summary>
    protected void imgBtnSave_Click(object sender, ImageClickEventArgs e)
    {
        Save();
    }
    public bool SaveCheck()
    {
        // Without an upload there is nothing to check, so true is returned and Save keeps the
        // current logo.
        if (FileUploadLogo.HasFile)
        {
            string strLogoExtension = Path.GetExtension(FileUploadLogo.PostedFile.FileName).ToLowerInvariant();
            // The comparison is case-insensitive after ToLowerInvariant: LOGO.JPG gives .jpg and
            // passes, while .png fails.
            bool blnLogoExtension = strLogoExtension == ".gif" || strLogoExtension == ".jpg" || strLogoExtension == ".jpeg";

            // Both the extension and the content type sent with the upload must match. image/pjpeg
            // is accepted alongside image/jpeg.
            if (blnLogoExtension && (FileUploadLogo.PostedFile.ContentType == "image/pjpeg" || FileUploadLogo.PostedFile.ContentType == "image/gif" || FileUploadLogo.PostedFile.ContentType == "image/jpeg"))
            {
                // Decoding the stream checks the real format, since the file name and content type
                // come from the client. Data that is not an image makes FromStream throw, and
                // Save's catch shows that message.
                System.Drawing.Image imgLogoSize = System.Drawing.Image.FromStream(FileUploadLogo.PostedFile.InputStream);

                if (!imgLogoSize.RawFormat.Equals(ImageFormat.Gif) && !imgLogoSize.RawFormat.Equals(ImageFormat.Jpeg))
                {
                    imgLogoSize.Dispose();
                    Master.DisplayError("Only GIF or JPEG files are allowed for Company Logo.");
                    return false;
                }

                // The limits are in pixels: a 200x55 logo passes, while one 201 wide or 56 high
                // fails.
                if (imgLogoSize.Height > 55 || imgLogoSize.Width > 200)
                {
                    imgLogoSize.Dispose();
                    Master.DisplayError("Maximum size height and width of the uploaded logo must be : x = 200,y = 55 ");
                    return false;
                }
                // Every path disposes the image before leaving, so the decoded bitmap is released
                // whatever the outcome.
                imgLogoSize.Dispose();
            }
            else
            {
                Master.DisplayError("Only GIF or JPEG files are allowed for Company Logo.");
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// This event is fired when cancel button is clicked and diplaying the records data
    /// </summary>
    protected void imgBtnCancel_Click(object sender, ImageClickEventArgs e)
    {
        DisplayCompanyData();
    }
    
    /// <summary>
    /// This event is fired when Linkbutton "Save" is clicked, saving the record and 
    /// updating the record details into data base log the process
    /// </summary>
    protected void lnkSave_Click(object sender, EventArgs e)
    {

        Save();
    }

    /// <summary>
    /// This event is fired when Link button cancel is clicked and displaying all the records 
    /// data from data base
    /// </summary>
    protected void lnkCancel_Click(object sender, EventArgs e)
    {
        DisplayCompanyData();
    }
    public void Save()
    {
        try
        {
            // Nothing is written unless SaveCheck passes, and SaveCheck shows its own error.
            if (SaveCheck())
            {
                string strQryCompany="";
                // A blank password box means keep the stored password. The current value is read
                // back and written again, so leaving the box empty does not replace it with an
                // empty string.
                if (EMail_Password.Text.Trim() == "")
                    EMail_Password.Text = FunctionClassObj.ExecuteScalarString("SELECT EMail_Password FROM Company");
                if (txtPassword.Text.Trim() == "")
                    txtPassword.Text = FunctionClassObj.ExecuteScalarString("SELECT PG_Password FROM Company");

                // The statement is built by concatenation, and single quotes are stripped from
                // each text value, so a name typed as O'Neil is saved as ONeil.
                strQryCompany = "UPDATE Company Set Company_Name='" + txtCompanyName.Text.Trim().Replace("'", "");
                strQryCompany += "',Product_Name='" + Product_Name.Text.Trim().Replace("'", "");
                strQryCompany += "',Contact_No='" + Contact_No.Text.Trim().Replace("'", "");
                strQryCompany += "',Email_Id='" + Email_Id.Text.Trim().Replace("'", "");
                strQryCompany += "',Website='" + Website.Text.Trim().Replace("'", "");
                strQryCompany += "',Company_Address='" + Company_Address.Text.Trim().Replace("'", "");
                strQryCompany += "',Company_EMailId='" + Company_EMailId.Text.Trim().Replace("'", "");
                strQryCompany += "', EMail_Password='" + EMail_Password.Text.Trim().Replace("'", "");
                strQryCompany += "',EMail_Server='" + EMail_Server.Text.Trim().Replace("'", "");
                // The port goes through StringToDecimal instead of quote stripping.
                strQryCompany += "',SMTP_Port='" + FunctionClassObj.StringToDecimal(SMTP_Port.Text.Trim());
                // Checkbox states are written as the text of a .NET bool, True or False, inside
                // quotes.
                strQryCompany += "',Enable_SSl='" + Enable_SSL.Checked;
                strQryCompany += "',Authentication_String='" + Authentication_String.Text.Trim().Replace("'", "");
                strQryCompany += "',sms_complaint_entry='" + txtsms_complaint_entry.Text.Trim().Replace("'", "");
                strQryCompany += "',sms_BillPayment_Receiving='" + txtBillPaymentReceiving.Text.Trim().Replace("'", "");
                strQryCompany += "',PG_UserID='" + txtUserID.Text.Trim().Replace("'", "");
                strQryCompany += "',PG_Password='" + txtPassword.Text.Trim().Replace("'", "");
                strQryCompany += "',PG_ProductID='" + txtProductID.Text.Trim().Replace("'", "");
                strQryCompany += "',PG_PortNo='" + txtPortNo.Text.Trim().Replace("'", "");
                strQryCompany += "',PG_Enable_Setting='" + chkEnableGetawaySettings.Checked;
                strQryCompany += "',PG_GetawayCharges='" + txtGetawayCharges.Text.Trim().Replace("'", "");
                // The id is appended unquoted, so the label must still hold the numeric id loaded
                // by DisplayCompanyData.
                strQryCompany += "' WHERE Company_Id=" + lblCompanyId.Text;
 
                
             

                FunctionClassObj.ExecuteCommand(strQryCompany);

                // The file is saved only after the main UPDATE has run without throwing.
                if (FileUploadLogo.HasFile)
                {
                    // The name is fixed to Company_Logo plus the uploaded extension, e.g.
                    // Company_Logo.jpg, so a later upload with the same extension replaces the
                    // earlier file in ~/images.
                    string strImageName = "Company_Logo" + Path.GetExtension(FileUploadLogo.PostedFile.FileName);
                    FileUploadLogo.SaveAs(Server.MapPath("~/images/" + strImageName));
                    // This UPDATE has no WHERE clause, so the path is set on every Company row.
                    FunctionClassObj.ExecuteCommand("UPDATE Company SET Company_Logo = '~/images/" + strImageName + "'");
                }

                // Only the tab active at save time is logged, although the UPDATE writes the
                // fields of every tab. An index other than 0, 1 or 2 adds no log entry.
                if (TabContainer1.ActiveTabIndex == 0)
                {
                    AddUserLog("Company Setup : Company Set Up Changed");
                }

                if (TabContainer1.ActiveTabIndex == 1)
                {
                    AddUserLog("Company Setup : Email Account Setting Changed");
                }

                if (TabContainer1.ActiveTabIndex == 2)
                {
                    AddUserLog("Company Setup : SMS API Setting Changed");
                }

                // Registers a script that reloads the frame named menu in the parent window after
                // the response loads.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "RefreshScript", "parent.frames['menu'].location.reload();", true);
                // Reloading shows the stored values, including the new logo path.
                DisplayCompanyData();
                Master.DisplayMessage("Record Updated Sucessfully.");
            }
        }
        catch (Exception er)
        {
            Master.DisplayError(er.Message);
        }
    }
    #endregion
    protected void btnsendTestemail_Click(object sender, EventArgs e)
    { try
        {
        // Only an exactly empty box is rejected. Whitespace passes and is trimmed to an empty
        // address before sending.
        if (txtSendEmail.Text == "")
        {
            Master.DisplayError("Please enter the valied email id.");
        }
        else
        {
         // The test uses the saved settings from the first Company row, not the values on screen,
         // so edits must be saved before they can be tested.
         dtMain = FunctionClassObj.GetData("SELECT Company_EMailId,EMail_Server,EMail_Password,SMTP_Port,Enable_SSl, Company_Logo FROM Company");
                            string Body = "Test Email, Please ignore this email";
                            string Subject = "Test Email";
                            // The company address is both the sender and the login user.
                            // Convert.ToBoolean accepts the text True or False and throws on other
                            // text, which lands in the catch.
                            string mailsend = FunctionClassObj.SendMail(txtSendEmail.Text.Trim().Replace("'",""), dtMain.Rows[0]["Company_EMailId"].ToString(), Subject , Server.HtmlDecode(Body), dtMain.Rows[0]["EMail_Server"].ToString(),true, dtMain.Rows[0]["Company_EMailId"].ToString(), dtMain.Rows[0]["EMail_Password"].ToString(), dtMain.Rows[0]["SMTP_Port"].ToString(), Convert.ToBoolean( dtMain.Rows[0]["Enable_SSL"].ToString()));
                            // Success is detected only by an exact match on SendMail's result
                            // text. Any other string is shown as an error.
                            if (mailsend == "E-Mail has been sent successfully.")
                            {
                                Master.DisplayMessage(mailsend);
                             }
                            else
                            {
                                Master.DisplayError(mailsend);
                                return;
                              }
        }
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    protected void btnTestSMSApi_Click(object sender, EventArgs e)
    {
        try
        {
        // Unlike the e-mail test, this uses the authentication string now in the text box, whether
        // it has been saved or not.
        if (txtmobile.Text != "" && txtSMSText.Text.Trim() != "")
        {
            string SMSStatus = FunctionClassObj.SendSMS(Authentication_String.Text.Trim().Replace("'", ""), txtmobile.Text, Server.HtmlEncode(txtSMSText.Text.Trim().Replace("'", "")));
            // Success is any result containing Message Submitted, and on success nothing is shown.
            if (!SMSStatus.Contains("Message Submitted"))
            {

                Master.DisplayError(SMSStatus);
                return;

            }
        }
        else
        {
            Master.DisplayError("Please enter the valied mobile number.");
        }

        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
}
