// Stand-in for CrystalDecisions.CrystalReports.Engine.ReportDocument: keeps the report file name, parameters and data (no layout is read).
using System;
using System.Collections.Generic;
using System.Data;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        public string FileName { get; private set; }
        public List<KeyValuePair<string, object>> ParameterValues { get; } = new List<KeyValuePair<string, object>>();
        public DataTable DataTable { get; private set; }

        public void Load(string filename)
        {
            FileName = filename;
        }

        public void SetDataSource(object dataSet)
        {
            DataSet ds = dataSet as DataSet;
            DataTable = ds != null ? (ds.Tables.Count > 0 ? ds.Tables[0] : null) : (DataTable)dataSet;
        }

        public void SetParameterValue(string name, object val)
        {
            ParameterValues.RemoveAll(p => p.Key == name);
            ParameterValues.Add(new KeyValuePair<string, object>(name, val));
        }

        public void Close()
        {
            FileName = null;
            DataTable = null;
            ParameterValues.Clear();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
