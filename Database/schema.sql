-- The site's own SQL Server database (T-SQL): schema and seed rows. The TDS stand-in (stubs/tds) loads it at its first start.
CREATE TABLE Company (
    Company_Id int IDENTITY(1,1),
    Company_Name varchar(100),
    Product_Name varchar(100),
    Company_Address varchar(500),
    Contact_No varchar(50),
    Email_Id varchar(100),
    Website varchar(100),
    Company_Logo varchar(200),
    Tool_Bar_Option varchar(20),
    Company_EMailId varchar(100),
    EMail_Password varchar(100),
    EMail_Server varchar(100),
    SMTP_Port int,
    Enable_SSL bit,
    Authentication_String varchar(100),
    sms_complaint_entry varchar(500),
    sms_BillPayment_Receiving varchar(500),
    PG_UserID varchar(50),
    PG_Password varchar(50),
    PG_ProductID varchar(50),
    PG_PortNo varchar(10),
    PG_Enable_Setting bit,
    PG_GetawayCharges decimal(18,2),
    Last_Updated_On datetime,
    Updated_By varchar(50),
    SW_Title varchar(100)
);

CREATE TABLE User_Master (
    User_Id int,
    Login_Id varchar(50),
    User_Name varchar(100),
    Login_Password varbinary(8000),
    User_Type varchar(20),
    User_Status varchar(10)
);

CREATE TABLE Menu_Master (
    Form_Id int IDENTITY(1,1),
    Form_Url varchar(100),
    Menu_Name varchar(100),
    Menu_Type varchar(50),
    Sub_Menu_Name varchar(100) NULL,
    Sub_Menu_Type int,
    Order_No int,
    Show_In_Menu bit,
    Left_Icon_Path varchar(200),
    ISeperator bit
);

CREATE TABLE User_Rights (
    User_Id varchar(30),
    Form_Id int,
    Add_Right bit,
    Edit_Right bit,
    Delete_Right bit
);

CREATE TABLE User_Log (
    Log_Id int IDENTITY(1,1),
    User_Id varchar(30),
    Log_Text varchar(500),
    IP_Address varchar(50),
    Log_Date datetime DEFAULT GETDATE()
);

CREATE TABLE Transaction_Log_Master (
    Log_Id int IDENTITY(1,1),
    User_ID varchar(30),
    TDateTime datetime DEFAULT GETDATE(),
    Payment_Getaway_TID varchar(50),
    Payment_Status varchar(50),
    Bank_TID varchar(50),
    Paid_Amount decimal(18,2),
    Bank_Name varchar(100),
    Payment_Channel varchar(50),
    Card_Number varchar(30),
    Customer_Name varchar(100),
    Customer_Email_ID varchar(100),
    Customer_Mobile_No varchar(20),
    Billing_Address varchar(500),
    Reason varchar(500),
    IsTransactionSynchronize bit DEFAULT 0
);

CREATE TABLE State_Master (State_Id int IDENTITY(1,1), State_Name varchar(30), State_Zone varchar(20), time_stamp timestamp);
CREATE TABLE City_Master (City_Id int IDENTITY(1,1), City_Name varchar(60), State_Id int, time_stamp timestamp);
CREATE TABLE Lab_Master (Lab_Id int IDENTITY(1,1), Lab_Name varchar(100), State_Id int, City_Id int, time_stamp timestamp);
CREATE TABLE Medical_Specialists_Master (Specialists_Id int IDENTITY(1,1), Specialists_Name varchar(100), State_Id int, City_Id int, time_stamp timestamp);
CREATE TABLE Patient_Master (Patient_Id int IDENTITY(1,1), Patient_Name varchar(100), State_Id int, City_Id int, Lab_City_Id int, time_stamp timestamp);
CREATE TABLE Process_Master (Field_Name varchar(100), Combo_Value varchar(500));

INSERT INTO Company (Company_Name, Product_Name, Company_Address, Contact_No, Email_Id, Website, Company_Logo, Tool_Bar_Option,
    Company_EMailId, EMail_Password, EMail_Server, SMTP_Port, Enable_SSL, Authentication_String, sms_complaint_entry, sms_BillPayment_Receiving,
    PG_UserID, PG_Password, PG_ProductID, PG_PortNo, PG_Enable_Setting, PG_GetawayCharges, Last_Updated_On, Updated_By, SW_Title)
VALUES ('Example Telecom Billing', 'Telephone Billing', '1 Exchange Road', '0000000000', 'office@localhost', 'http://127.0.0.1:8080/', '~/images/logo.jpg', 'Both',
    'billing@localhost', 'mailpass', '127.0.0.1', 2525, 0, 'LOCAL-SMS-KEY',
    'Dear ##user##, complaint no ##comno## regarding ##comphead## received.',
    'Dear ##user##, payment of Rs.##Payamt## received, ref ##TID## by ##paymenttype##.',
    'testuser', 'testpass', 'TEST', '443', 0, 2.00, GETDATE(), 'Admin', 'Telephone Billing');

INSERT INTO User_Master (User_Id, Login_Id, User_Name, Login_Password, User_Type, User_Status)
VALUES (1, 'Admin', 'Administrator', ENCRYPTBYPASSPHRASE('YOUR_PASSPHRASE', 'admin123'), 'Admin', 'Active');
INSERT INTO User_Master (User_Id, Login_Id, User_Name, Login_Password, User_Type, User_Status)
VALUES (2, 'Clerk', 'Office Clerk', ENCRYPTBYPASSPHRASE('YOUR_PASSPHRASE', 'clerk123'), 'User', 'Active');

INSERT INTO Menu_Master (Form_Url, Menu_Name, Menu_Type, Sub_Menu_Type, Order_No, Show_In_Menu, Left_Icon_Path, ISeperator) VALUES
    ('BillRegister.aspx', 'Bill Register', 'Bill Management', 1, 1, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('CallReports.aspx', 'Call Reports', 'Bill Management', 1, 2, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('ComplaintEntry.aspx', 'Complaint Entry', 'Bill Management', 1, 3, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('MyProfile.aspx', 'My Profile', 'Bill Management', 1, 4, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('PayBill.aspx', 'Pay Bill', 'Bill Management', 1, 5, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('statemaster.aspx', 'State Master', 'Master', 2, 1, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('CityMaster.aspx', 'City Master', 'Master', 2, 2, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('CompanySetup.aspx', 'Company Setup', 'Master', 2, 3, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('ImportMaster.aspx', 'Import Master', 'Master', 2, 4, 1, '~/Images/MenuIcons/business_people_01.png', 0),
    ('TransactionLog.aspx', 'Transaction Log', 'Master', 2, 5, 1, '~/Images/MenuIcons/business_people_01.png', 0);

INSERT INTO User_Rights (User_Id, Form_Id, Add_Right, Edit_Right, Delete_Right)
SELECT '2', Form_Id, 1, 1, 0 FROM Menu_Master WHERE Form_Url = 'CityMaster.aspx';

INSERT INTO State_Master (State_Name, State_Zone) VALUES ('Gujarat', 'West');
INSERT INTO State_Master (State_Name, State_Zone) VALUES ('Maharashtra', 'West');
INSERT INTO State_Master (State_Name, State_Zone) VALUES ('Punjab', 'North');
INSERT INTO City_Master (City_Name, State_Id) SELECT 'Ahmedabad', State_Id FROM State_Master WHERE State_Name = 'Gujarat';
INSERT INTO City_Master (City_Name, State_Id) SELECT 'Surat', State_Id FROM State_Master WHERE State_Name = 'Gujarat';
INSERT INTO City_Master (City_Name, State_Id) SELECT 'Pune', State_Id FROM State_Master WHERE State_Name = 'Maharashtra';
