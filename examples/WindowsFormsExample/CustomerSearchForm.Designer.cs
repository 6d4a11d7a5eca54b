namespace WindowsFormsExample
{
    partial class CustomerSearchForm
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
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.dgResults = new System.Windows.Forms.DataGridView();
            this.colCustomerId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnEdit = new System.Windows.Forms.Button();
            this.searchFormManager1 = new TierDeveloper.Windows.Forms.SearchFormManager();
            this.listFormManager1 = new TierDeveloper.Windows.Forms.ListFormManager();
            ((System.ComponentModel.ISupportInitialize)(this.dgResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchFormManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listFormManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(110, 20);
            this.lblName.Text = "Name starts with";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(128, 12);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(200, 20);
            this.txtName.TabIndex = 0;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(334, 10);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "&Search";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(415, 10);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "&Clear";
            // 
            // dgResults
            // 
            this.dgResults.AllowUserToAddRows = false;
            this.dgResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCustomerId,
            this.colName,
            this.colEmail});
            this.dgResults.Location = new System.Drawing.Point(12, 45);
            this.dgResults.Name = "dgResults";
            this.dgResults.ReadOnly = true;
            this.dgResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgResults.Size = new System.Drawing.Size(478, 220);
            this.dgResults.TabIndex = 3;
            // 
            // colCustomerId
            // 
            this.colCustomerId.DataPropertyName = "CustomerId";
            this.colCustomerId.HeaderText = "No.";
            this.colCustomerId.Name = "colCustomerId";
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            // 
            // colEmail
            // 
            this.colEmail.DataPropertyName = "Email";
            this.colEmail.HeaderText = "Email";
            this.colEmail.Name = "colEmail";
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(12, 272);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 4;
            this.btnEdit.Text = "&Edit";
            // 
            // searchFormManager1
            // 
            this.searchFormManager1.CommandDescriptors.AddRange(new TierDeveloper.Windows.Forms.CommandDescriptor[] {
            new TierDeveloper.Windows.Forms.SearchCommandDescriptor(this.btnSearch, this.searchFormManager1, typeof(Sample.Business.CustomerPersistence), "TDBindingList<Customer> Search(String)", new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(string), this.txtName)}, new TierDeveloper.Windows.Forms.SearchCommandDescriptor[0], new TierDeveloper.Windows.Forms.ListControlDescriptor(this.listFormManager1, typeof(Sample.Business.Customer))),
            new TierDeveloper.Windows.Forms.SearchCommandDescriptor(this.btnClear, "ResetFormMethod", this.searchFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0], new TierDeveloper.Windows.Forms.SearchCommandDescriptor[0])});
            this.searchFormManager1.DomainObject = typeof(Sample.Business.Customer);
            this.searchFormManager1.FieldDescriptors.AddRange(new TierDeveloper.Windows.Forms.FieldDescriptor[] {
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.txtName, "Name")});
            this.searchFormManager1.ParentForm = this;
            this.searchFormManager1.PersistenceObject = typeof(Sample.Business.CustomerPersistence);
            // 
            // listFormManager1
            // 
            this.listFormManager1.CommandDescriptors.AddRange(new TierDeveloper.Windows.Forms.CommandDescriptor[] {
            new TierDeveloper.Windows.Forms.ListCommandDescriptor(this.btnEdit, "WindowsFormsExample.CustomerEditForm", this.listFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(int), this.colCustomerId)}, new TierDeveloper.Windows.Forms.CommandDescriptor[0], "Customer Get(Int32)", typeof(Sample.Business.CustomerPersistence))});
            this.listFormManager1.DomainObject = typeof(Sample.Business.Customer);
            this.listFormManager1.FieldDescriptors.AddRange(new TierDeveloper.Windows.Forms.FieldDescriptor[] {
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colCustomerId, "CustomerId"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colName, "Name"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colEmail, "Email")});
            this.listFormManager1.ParentControl = this;
            this.listFormManager1.ParentForm = this;
            this.listFormManager1.PersistenceObject = typeof(Sample.Business.CustomerPersistence);
            this.listFormManager1.TargetGrid = this.dgResults;
            // 
            // CustomerSearchForm
            // 
            this.AcceptButton = this.btnSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(502, 305);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.dgResults);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Name = "CustomerSearchForm";
            this.Text = "Search customers";
            ((System.ComponentModel.ISupportInitialize)(this.dgResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchFormManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listFormManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.DataGridView dgResults;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCustomerId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEmail;
        private System.Windows.Forms.Button btnEdit;
        private TierDeveloper.Windows.Forms.SearchFormManager searchFormManager1;
        private TierDeveloper.Windows.Forms.ListFormManager listFormManager1;
    }
}
