// Stand-in for the Crystal Reports engine (SAP's runtime is Windows only and not served).
// It keeps what the pages hand it: the report file's name, the data set and the parameters.
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        public string FileName { get; private set; }

        public DataSet DataSource { get; private set; }

        public IList<KeyValuePair<string, object>> Parameters
        {
            get { return parameters; }
        }

        /// <summary>The .rpt templates are not read; only the report's name is kept.</summary>
        public void Load(string filename)
        {
            FileName = Path.GetFileName(filename);
        }

        public void SetDataSource(DataSet dataSet)
        {
            DataSource = dataSet;
        }

        public void SetParameterValue(string name, object val)
        {
            parameters.RemoveAll(p => p.Key == name);
            parameters.Add(new KeyValuePair<string, object>(name, val));
        }

        /// <summary>Lets go of what the report holds.</summary>
        public void Close()
        {
            FileName = null;
            DataSource = null;
            parameters.Clear();
        }
    }
}
