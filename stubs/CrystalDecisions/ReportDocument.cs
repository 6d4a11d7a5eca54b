/*
 * Stand-in for the Crystal Reports report engine (CrystalDecisions.CrystalReports.Engine,
 * CrystalDecisions.Shared): a ReportDocument remembers the report file it was loaded from (the
 * .rpt layout itself is not read; a relative name is also looked for next to the program) and holds the data set it is given, which the viewers show.
 */
using System;
using System.IO;

namespace CrystalDecisions.Shared
{
    public enum OpenReportMethod
    {
        OpenReportByDefault = 0,
        OpenReportByTempCopy = 1,
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    using CrystalDecisions.Shared;

    public class ReportDocument : IDisposable
    {
        private string _fileName;
        private object _dataSource;

        /// <summary>Raised when SetDataSource gives the report new data.</summary>
        public event EventHandler DataSourceChanged;

        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>The data given by SetDataSource (a DataSet, DataTable or list).</summary>
        public object DataSource
        {
            get { return _dataSource; }
        }

        public virtual void Load(string filename)
        {
            Load(filename, OpenReportMethod.OpenReportByDefault);
        }

        public virtual void Load(string filename, OpenReportMethod openMethod)
        {
            if (!File.Exists(filename) && !Path.IsPathRooted(filename))
                filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);
            if (!File.Exists(filename))
                throw new FileNotFoundException("Report file not found.", filename);
            _fileName = filename;
        }

        public virtual void SetDataSource(object val)
        {
            _dataSource = val;
            if (DataSourceChanged != null)
                DataSourceChanged(this, EventArgs.Empty);
        }

        public void Dispose()
        {
        }
    }
}
