namespace WindowsFormsExample
{
    partial class CustomerReportForm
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
            this.reportFormManager1 = new TierDeveloper.Windows.Forms.ReportFormManager();
            ((System.ComponentModel.ISupportInitialize)(this.reportFormManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // reportFormManager1
            // 
            this.reportFormManager1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportFormManager1.Name = "reportFormManager1";
            this.reportFormManager1.PersistenceObject = typeof(Sample.Business.CustomerPersistence);
            this.reportFormManager1.ReportSource = "Customers.rpt";
            this.reportFormManager1.TabIndex = 0;
            // 
            // CustomerReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.reportFormManager1);
            this.Name = "CustomerReportForm";
            this.Text = "Customer report";
            ((System.ComponentModel.ISupportInitialize)(this.reportFormManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TierDeveloper.Windows.Forms.ReportFormManager reportFormManager1;
    }
}
