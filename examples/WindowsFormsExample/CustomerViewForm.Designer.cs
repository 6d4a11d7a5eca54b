namespace WindowsFormsExample
{
    partial class CustomerViewForm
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
            this.lblId = new System.Windows.Forms.Label();
            this.txtId = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblNameValue = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblEmailValue = new System.Windows.Forms.Label();
            this.lblBalance = new System.Windows.Forms.Label();
            this.lblBalanceValue = new System.Windows.Forms.Label();
            this.chkActive = new System.Windows.Forms.CheckBox();
            this.btnShow = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.numericValidator1 = new TierDeveloper.Windows.Forms.Validators.NumericValidator(this.components);
            this.readOnlyFormManager1 = new TierDeveloper.Windows.Forms.ReadOnlyFormManager();
            ((System.ComponentModel.ISupportInitialize)(this.readOnlyFormManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblId
            // 
            this.lblId.Location = new System.Drawing.Point(12, 15);
            this.lblId.Name = "lblId";
            this.lblId.Size = new System.Drawing.Size(80, 20);
            this.lblId.Text = "No.";
            // 
            // txtId
            // 
            this.txtId.Location = new System.Drawing.Point(100, 12);
            this.txtId.Name = "txtId";
            this.txtId.Size = new System.Drawing.Size(100, 20);
            this.txtId.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 45);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(80, 20);
            this.lblName.Text = "Name";
            // 
            // lblNameValue
            // 
            this.lblNameValue.Location = new System.Drawing.Point(100, 45);
            this.lblNameValue.Name = "lblNameValue";
            this.lblNameValue.Size = new System.Drawing.Size(200, 20);
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(12, 75);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(80, 20);
            this.lblEmail.Text = "Email";
            // 
            // lblEmailValue
            // 
            this.lblEmailValue.Location = new System.Drawing.Point(100, 75);
            this.lblEmailValue.Name = "lblEmailValue";
            this.lblEmailValue.Size = new System.Drawing.Size(200, 20);
            // 
            // lblBalance
            // 
            this.lblBalance.Location = new System.Drawing.Point(12, 105);
            this.lblBalance.Name = "lblBalance";
            this.lblBalance.Size = new System.Drawing.Size(80, 20);
            this.lblBalance.Text = "Balance";
            // 
            // lblBalanceValue
            // 
            this.lblBalanceValue.Location = new System.Drawing.Point(100, 105);
            this.lblBalanceValue.Name = "lblBalanceValue";
            this.lblBalanceValue.Size = new System.Drawing.Size(200, 20);
            // 
            // chkActive
            // 
            this.chkActive.Enabled = false;
            this.chkActive.Location = new System.Drawing.Point(100, 132);
            this.chkActive.Name = "chkActive";
            this.chkActive.Size = new System.Drawing.Size(200, 20);
            this.chkActive.Text = "Active";
            // 
            // btnShow
            // 
            this.btnShow.Location = new System.Drawing.Point(210, 10);
            this.btnShow.Name = "btnShow";
            this.btnShow.Size = new System.Drawing.Size(75, 23);
            this.btnShow.TabIndex = 1;
            this.btnShow.Text = "&Show";
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(12, 165);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "&Edit";
            // 
            // numericValidator1
            // 
            this.numericValidator1.ControlToValidate = this.txtId;
            this.numericValidator1.ErrorMessage = "Invalid numeric vlaue.";
            // 
            // readOnlyFormManager1
            // 
            this.readOnlyFormManager1.CommandDescriptors.AddRange(new TierDeveloper.Windows.Forms.CommandDescriptor[] {
            new TierDeveloper.Windows.Forms.ReadOnlyCommandDescriptor(this.btnShow, this.readOnlyFormManager1, "void Load(Customer)", new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(Sample.Business.Customer))}),
            new TierDeveloper.Windows.Forms.ReadOnlyCommandDescriptor(this.btnEdit, "WindowsFormsExample.CustomerEditForm", this.readOnlyFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(int), this.txtId)}, new TierDeveloper.Windows.Forms.ReadOnlyCommandDescriptor[0], "Customer Get(Int32)", typeof(Sample.Business.CustomerPersistence))});
            this.readOnlyFormManager1.DomainObject = typeof(Sample.Business.Customer);
            this.readOnlyFormManager1.FieldDescriptors.AddRange(new TierDeveloper.Windows.Forms.FieldDescriptor[] {
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.txtId, "CustomerId", this.numericValidator1),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.lblNameValue, "Name"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.lblEmailValue, "Email"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.lblBalanceValue, "Balance"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.chkActive, "Active")});
            this.readOnlyFormManager1.ParentForm = this;
            this.readOnlyFormManager1.PersistenceObject = typeof(Sample.Business.CustomerPersistence);
            // 
            // CustomerViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 200);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnShow);
            this.Controls.Add(this.chkActive);
            this.Controls.Add(this.lblBalanceValue);
            this.Controls.Add(this.lblBalance);
            this.Controls.Add(this.lblEmailValue);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblNameValue);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtId);
            this.Controls.Add(this.lblId);
            this.Name = "CustomerViewForm";
            this.Text = "Customer details";
            ((System.ComponentModel.ISupportInitialize)(this.readOnlyFormManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblId;
        private System.Windows.Forms.TextBox txtId;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblNameValue;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblEmailValue;
        private System.Windows.Forms.Label lblBalance;
        private System.Windows.Forms.Label lblBalanceValue;
        private System.Windows.Forms.CheckBox chkActive;
        private System.Windows.Forms.Button btnShow;
        private System.Windows.Forms.Button btnEdit;
        private TierDeveloper.Windows.Forms.Validators.NumericValidator numericValidator1;
        private TierDeveloper.Windows.Forms.ReadOnlyFormManager readOnlyFormManager1;
    }
}
