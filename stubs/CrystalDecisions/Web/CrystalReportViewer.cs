// Stand-in for CrystalDecisions.Web.CrystalReportViewer: renders a ReportDocument's file name, parameters and data rows as HTML.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        public object ReportSource { get; set; }
        public bool ReuseParameterValuesOnRefresh { get; set; }
        public bool AutoDataBind { get; set; }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        private static string Cell(object value)
        {
            byte[] bytes = value as byte[];
            return bytes != null ? "(" + bytes.Length + " bytes)" : HttpUtility.HtmlEncode(Convert.ToString(value));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ReportDocument report = ReportSource as ReportDocument;
            if (report == null || report.FileName == null)
            {
                return;
            }
            writer.Write("<h3>Report: " + HttpUtility.HtmlEncode(report.FileName.Substring(report.FileName.LastIndexOfAny(new[] { '/', '\\' }) + 1)) + "</h3><ul>");
            foreach (KeyValuePair<string, object> p in report.ParameterValues)
            {
                writer.Write("<li>" + HttpUtility.HtmlEncode(p.Key) + " = " + Cell(p.Value) + "</li>");
            }
            writer.Write("</ul>");
            DataTable table = report.DataTable;
            if (table == null)
            {
                return;
            }
            writer.Write("<table border=\"1\"><tr>");
            foreach (DataColumn c in table.Columns)
            {
                writer.Write("<th>" + HttpUtility.HtmlEncode(c.ColumnName) + "</th>");
            }
            writer.Write("</tr>");
            foreach (DataRow row in table.Rows)
            {
                writer.Write("<tr>");
                foreach (object value in row.ItemArray)
                {
                    writer.Write("<td>" + Cell(value) + "</td>");
                }
                writer.Write("</tr>");
            }
            writer.Write("</table>");
        }
    }
}
