/*
 * Stand-in for the Crystal Reports Windows Forms viewer (CrystalDecisions.Windows.Forms) and its
 * Visual Studio designer: the viewer shows its report's title and the report's data in a
 * read-only grid (first table of a DataSet, a DataTable or a list).
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private object _reportSource;
        private readonly Label _title = new Label();
        private readonly DataGridView _grid = new DataGridView();

        public CrystalReportViewer()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _title.Dock = DockStyle.Top;
            Controls.Add(_grid);
            Controls.Add(_title);
        }

        /// <summary>A ReportDocument, or the path of a report file.</summary>
        [DefaultValue(null)]
        public object ReportSource
        {
            get { return _reportSource; }
            set
            {
                ReportDocument old = _reportSource as ReportDocument;
                if (old != null)
                    old.DataSourceChanged -= new EventHandler(Report_DataSourceChanged);
                _reportSource = value;
                ReportDocument report = value as ReportDocument;
                if (report != null)
                    report.DataSourceChanged += new EventHandler(Report_DataSourceChanged);
                RefreshReport();
            }
        }

        /// <summary>The grid the report's rows are shown in.</summary>
        [Browsable(false)]
        public DataGridView ReportGrid
        {
            get { return _grid; }
        }

        public void RefreshReport()
        {
            ReportDocument report = _reportSource as ReportDocument;
            string file = report != null ? report.FileName : _reportSource as string;
            _title.Text = file != null ? Path.GetFileNameWithoutExtension(file) : string.Empty;
            object data = report != null ? report.DataSource : null;
            if (data is DataSet)
                data = ((DataSet)data).Tables.Count > 0 ? ((DataSet)data).Tables[0] : null;
            _grid.DataSource = data;
        }

        private void Report_DataSourceChanged(object sender, EventArgs e)
        {
            RefreshReport();
        }
    }
}

namespace CrystalDecisions.VSDesigner.Windows.Forms
{
    /// <summary>Designer of the viewer in the Visual Studio forms designer.</summary>
    public class ReportViewerDesigner : ControlDesigner
    {
    }
}
