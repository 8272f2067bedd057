using System;
using System.Data;

/// <summary>Typed DataSet of the bill report: the columns of BillRegister's bill query and two images.</summary>
public class ViewBill : DataSet
{
    public ViewBill()
    {
        DataSetName = "ViewBill";
        AddTable(this, "ViewBill", "Bill_no:i From:d to:d Due_date:d Bill_dt:d slab amount:n phone_no local_pul:i std_pul:i isd_pul:i tot_mtr:i dis_mtr:i curr_mtr:i inter_call:i inc_call:i add_amt:n plan_acall:i plan_call:i MRent:n call_chrg:n call_det cli o_charges:n dis:n vas1_rem vas1_amt:n vas2_rem vas2_amt:n tax:n e_cess:n p_comm_amt:n sec_inc:n CrBillCharges:n o_label pr_b_amt:n pr_pmt:n pr_dis:n pr_bal:n amt_due:n amt_due_a:n pr_pmt_dt:d image_stream1:b image_stream2:b");
    }

    public DataTable _ViewBill
    {
        get { return Tables["ViewBill"]; }
    }

    /// <summary>Adds a table from "name[:type] ..." (n decimal, i int, d DateTime, b byte[], none string).</summary>
    internal static DataTable AddTable(DataSet ds, string tableName, string columns)
    {
        DataTable table = ds.Tables.Add(tableName);
        foreach (string column in columns.Split(' '))
        {
            string[] parts = column.Split(':');
            string type = parts.Length > 1 ? parts[1] : "";
            table.Columns.Add(parts[0], type == "n" ? typeof(decimal) : type == "i" ? typeof(int) : type == "d" ? typeof(DateTime) : type == "b" ? typeof(byte[]) : typeof(string));
        }
        return table;
    }
}
