namespace WindowsFormsExample
{
    partial class CustomerListForm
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
            this.dgCustomers = new System.Windows.Forms.DataGridView();
            this.colCustomerId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBalance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDetails = new System.Windows.Forms.Button();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.listFormManager1 = new TierDeveloper.Windows.Forms.ListFormManager();
            ((System.ComponentModel.ISupportInitialize)(this.dgCustomers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listFormManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // dgCustomers
            // 
            this.dgCustomers.AllowUserToAddRows = false;
            this.dgCustomers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgCustomers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCustomerId,
            this.colName,
            this.colEmail,
            this.colBalance,
            this.colActive});
            this.dgCustomers.Location = new System.Drawing.Point(12, 12);
            this.dgCustomers.Name = "dgCustomers";
            this.dgCustomers.ReadOnly = true;
            this.dgCustomers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgCustomers.Size = new System.Drawing.Size(560, 300);
            this.dgCustomers.TabIndex = 0;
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
            // colBalance
            // 
            this.colBalance.DataPropertyName = "Balance";
            this.colBalance.HeaderText = "Balance";
            this.colBalance.Name = "colBalance";
            // 
            // colActive
            // 
            this.colActive.DataPropertyName = "Active";
            this.colActive.HeaderText = "Active";
            this.colActive.Name = "colActive";
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.Location = new System.Drawing.Point(12, 320);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(80, 23);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "&Edit";
            // 
            // btnDetails
            // 
            this.btnDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDetails.Location = new System.Drawing.Point(98, 320);
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.Size = new System.Drawing.Size(80, 23);
            this.btnDetails.TabIndex = 2;
            this.btnDetails.Text = "&Details";
            // 
            // btnNew
            // 
            this.btnNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNew.Location = new System.Drawing.Point(184, 320);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(80, 23);
            this.btnNew.TabIndex = 3;
            this.btnNew.Text = "&New";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRefresh.Location = new System.Drawing.Point(270, 320);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(80, 23);
            this.btnRefresh.TabIndex = 4;
            this.btnRefresh.Text = "&Refresh";
            // 
            // listFormManager1
            // 
            this.listFormManager1.CommandDescriptors.AddRange(new TierDeveloper.Windows.Forms.CommandDescriptor[] {
            new TierDeveloper.Windows.Forms.ListCommandDescriptor(this.btnEdit, "WindowsFormsExample.CustomerEditForm", this.listFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(int), this.colCustomerId)}, new TierDeveloper.Windows.Forms.CommandDescriptor[0], "Customer Get(Int32)", typeof(Sample.Business.CustomerPersistence)),
            new TierDeveloper.Windows.Forms.ListCommandDescriptor(this.btnDetails, "WindowsFormsExample.CustomerViewForm", this.listFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(int), this.colCustomerId)}, new TierDeveloper.Windows.Forms.CommandDescriptor[0], "Customer Get(Int32)", typeof(Sample.Business.CustomerPersistence)),
            new TierDeveloper.Windows.Forms.ListCommandDescriptor(this.btnNew, "WindowsFormsExample.CustomerEditForm", this.listFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0]),
            new TierDeveloper.Windows.Forms.ListCommandDescriptor(this.btnRefresh, this.listFormManager1, "TDBindingList<Customer> GetAll()", new TierDeveloper.Windows.Forms.ParameterDescriptor[0])});
            this.listFormManager1.DomainObject = typeof(Sample.Business.Customer);
            this.listFormManager1.FieldDescriptors.AddRange(new TierDeveloper.Windows.Forms.FieldDescriptor[] {
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colCustomerId, "CustomerId"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colName, "Name"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colEmail, "Email"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colBalance, "Balance"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.colActive, "Active")});
            this.listFormManager1.InitializationDescriptor = new TierDeveloper.Windows.Forms.ControlInitializationDescriptor(this.btnRefresh, new TierDeveloper.Windows.Forms.ParameterDescriptor[0]);
            this.listFormManager1.ParentControl = this;
            this.listFormManager1.ParentForm = this;
            this.listFormManager1.PersistenceObject = typeof(Sample.Business.CustomerPersistence);
            this.listFormManager1.TargetGrid = this.dgCustomers;
            // 
            // CustomerListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 355);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.btnDetails);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.dgCustomers);
            this.Name = "CustomerListForm";
            this.Text = "Customers";
            ((System.ComponentModel.ISupportInitialize)(this.dgCustomers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listFormManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgCustomers;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCustomerId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBalance;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colActive;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDetails;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnRefresh;
        private TierDeveloper.Windows.Forms.ListFormManager listFormManager1;
    }
}
