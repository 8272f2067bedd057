using System.Data;

/// <summary>Typed DataSet of the customer ledger report.</summary>
public class Ledger : DataSet
{
    public Ledger()
    {
        DataSetName = "Ledger";
        ViewBill.AddTable(this, "Ledger", "Date:d Particulars Bill_no:n Debit:n Credit:n Balance:n image_stream:b");
    }

    public DataTable _Ledger
    {
        get { return Tables["Ledger"]; }
    }
}
