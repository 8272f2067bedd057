/*
 * Typed DataSet holding one table, Complaint, whose columns ViewBill.AddTable builds from the
 * type-coded list.
 */
using System.Data;

/// <summary>Typed DataSet of the complaint register report.</summary>
public class ComplaintRegister : DataSet
{
    public ComplaintRegister()
    {
        DataSetName = "ComplaintRegister";
        ViewBill.AddTable(this, "Complaint", "SlNo:i CompNo:i Date:d Phone_no Party_Name CompaintType LineMan Status RepairDate:d image_stream:b");
    }

    public DataTable _Complaint
    {
        get { return Tables["Complaint"]; }
    }
}
