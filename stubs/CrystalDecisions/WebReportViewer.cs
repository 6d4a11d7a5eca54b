/*
 * Stand-in for the Crystal Reports ASP.NET viewer and report source (CrystalDecisions.Web) and the
 * viewer's designer: the viewer renders its report source's data (first table of a DataSet, a
 * DataTable or a list) as an HTML table under the report's title.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    /// <summary>The report file a CrystalReportSource loads (markup: &lt;Report FileName="..." /&gt;).</summary>
    public class Report
    {
        public string FileName { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class CrystalReportSource : Control
    {
        private readonly Report _report = new Report();
        private ReportDocument _document;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Report Report
        {
            get { return _report; }
        }

        public ReportDocument ReportDocument
        {
            get
            {
                if (_document == null)
                {
                    _document = new ReportDocument();
                    if (!string.IsNullOrEmpty(_report.FileName))
                        _document.Load(Context.Server.MapPath(_report.FileName));
                }
                return _document;
            }
        }
    }

    public class CrystalReportViewer : WebControl
    {
        public CrystalReportViewer() : base(HtmlTextWriterTag.Div) { }

        /// <summary>ID of the CrystalReportSource whose report is shown.</summary>
        [DefaultValue("")]
        public string ReportSourceID { get; set; }

        /// <summary>A ReportDocument shown instead of ReportSourceID's.</summary>
        [Browsable(false)]
        public object ReportSource { get; set; }

        [DefaultValue(false)]
        public bool AutoDataBind { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ReportDocument report = ReportSource as ReportDocument;
            if (report == null && !string.IsNullOrEmpty(ReportSourceID))
            {
                CrystalReportSource source = NamingContainer.FindControl(ReportSourceID) as CrystalReportSource;
                if (source != null)
                    report = source.ReportDocument;
            }
            if (report == null)
                return;
            if (report.FileName != null)
                writer.Write("<h3>" + HttpUtility.HtmlEncode(Path.GetFileNameWithoutExtension(report.FileName)) + "</h3>");
            object data = report.DataSource;
            if (data is DataSet)
                data = ((DataSet)data).Tables.Count > 0 ? ((DataSet)data).Tables[0] : null;
            GridView grid = new GridView();
            grid.ID = ID + "_report";
            grid.DataSource = data is DataTable ? data : data as IEnumerable;
            grid.DataBind();
            grid.RenderControl(writer);
        }
    }
}

namespace CrystalDecisions.Web.Design
{
    /// <summary>Designer of the ASP.NET viewer in the Visual Studio web designer.</summary>
    public class ReportViewerDesigner : System.Web.UI.Design.ControlDesigner
    {
    }
}
