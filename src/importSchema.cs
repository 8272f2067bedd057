/*
 * Builds an empty DataTable with seven named columns; no column type is given, so each holds
 * strings.
 */
using System.Web;
using System.Data;

public class importSchema
{
    /// <summary>
    /// Holds no rows; the constructor only defines its columns.
    /// </summary>
    public DataTable dtSchema = new DataTable();
    public importSchema()
	{
            dtSchema.Columns.Add("NoMapping");
            dtSchema.Columns.Add("tableFieldName");
            dtSchema.Columns.Add("fileFieldName");
            dtSchema.Columns.Add("constantValue");
            dtSchema.Columns.Add("Field_Type");
            dtSchema.Columns.Add("Field_Length");
            dtSchema.Columns.Add("dataFilter");
	}
}
