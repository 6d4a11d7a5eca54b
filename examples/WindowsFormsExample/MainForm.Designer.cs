namespace WindowsFormsExample
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuCustomers = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRetail = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCategories = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuReport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuManager1 = new TierDeveloper.Windows.Forms.MenuManager(this.components);
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCustomers,
            this.mnuCategories,
            this.mnuReport,
            this.mnuExit});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(784, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // mnuCustomers
            // 
            this.mnuCustomers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuList,
            this.mnuRetail,
            this.mnuNew,
            this.mnuView,
            this.mnuSearch});
            this.mnuCustomers.Name = "mnuCustomers";
            this.mnuCustomers.Text = "&Customers";
            // 
            // mnuList
            // 
            this.mnuList.Name = "mnuList";
            this.mnuList.Text = "&List";
            // 
            // mnuRetail
            // 
            this.mnuRetail.Name = "mnuRetail";
            this.mnuRetail.Text = "&Retail customers";
            // 
            // mnuNew
            // 
            this.mnuNew.Name = "mnuNew";
            this.mnuNew.Text = "&New customer";
            // 
            // mnuView
            // 
            this.mnuView.Name = "mnuView";
            this.mnuView.Text = "&Details";
            // 
            // mnuSearch
            // 
            this.mnuSearch.Name = "mnuSearch";
            this.mnuSearch.Text = "&Search";
            // 
            // mnuCategories
            // 
            this.mnuCategories.Name = "mnuCategories";
            this.mnuCategories.Text = "C&ategories";
            // 
            // mnuReport
            // 
            this.mnuReport.Name = "mnuReport";
            this.mnuReport.Text = "&Report";
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // menuManager1
            // 
            this.menuManager1.CommandDescriptors.AddRange(new TierDeveloper.Windows.Forms.MenuCommandDescriptor[] {
            new TierDeveloper.Windows.Forms.MenuCommandDescriptor(this.mnuList, this, "WindowsFormsExample.CustomerListForm", this.menuManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0], new TierDeveloper.Windows.Forms.MenuCommandDescriptor[0], "TDBindingList<Customer> GetAll()", typeof(Sample.Business.CustomerPersistence)),
            new TierDeveloper.Windows.Forms.MenuCommandDescriptor(this.mnuRetail, this, "WindowsFormsExample.CustomerListForm", this.menuManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(int), "1")}, new TierDeveloper.Windows.Forms.MenuCommandDescriptor[0], "TDBindingList<Customer> GetByCategory(Nullable<Int32>)", typeof(Sample.Business.CustomerPersistence)),
            new TierDeveloper.Windows.Forms.MenuCommandDescriptor(this.mnuNew, this, "WindowsFormsExample.CustomerEditForm", this.menuManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0], new TierDeveloper.Windows.Forms.MenuCommandDescriptor[0]),
            new TierDeveloper.Windows.Forms.MenuCommandDescriptor(this.mnuView, this, "WindowsFormsExample.CustomerViewForm", this.menuManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0], new TierDeveloper.Windows.Forms.MenuCommandDescriptor[0]),
            new TierDeveloper.Windows.Forms.MenuCommandDescriptor(this.mnuSearch, this, "WindowsFormsExample.CustomerSearchForm", this.menuManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0], new TierDeveloper.Windows.Forms.MenuCommandDescriptor[0]),
            new TierDeveloper.Windows.Forms.MenuCommandDescriptor(this.mnuCategories, this, "WindowsFormsExample.CategoryForm", this.menuManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0], new TierDeveloper.Windows.Forms.MenuCommandDescriptor[0]),
            new TierDeveloper.Windows.Forms.MenuCommandDescriptor(this.mnuReport, this, "WindowsFormsExample.CustomerReportForm", this.menuManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0], new TierDeveloper.Windows.Forms.MenuCommandDescriptor[0], "DataSet GetDataSet()", typeof(Sample.Business.CustomerPersistence))});
            this.menuManager1.ParentForm = this;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Customers";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuCustomers;
        private System.Windows.Forms.ToolStripMenuItem mnuList;
        private System.Windows.Forms.ToolStripMenuItem mnuRetail;
        private System.Windows.Forms.ToolStripMenuItem mnuNew;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuSearch;
        private System.Windows.Forms.ToolStripMenuItem mnuCategories;
        private System.Windows.Forms.ToolStripMenuItem mnuReport;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private TierDeveloper.Windows.Forms.MenuManager menuManager1;
    }
}
