namespace WindowsFormsExample
{
    partial class CustomerEditForm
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
            this.lblIdValue = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblBalance = new System.Windows.Forms.Label();
            this.txtBalance = new System.Windows.Forms.TextBox();
            this.lblBirthDate = new System.Windows.Forms.Label();
            this.dtpBirthDate = new System.Windows.Forms.DateTimePicker();
            this.lblCategory = new System.Windows.Forms.Label();
            this.cboCategory = new System.Windows.Forms.ComboBox();
            this.chkActive = new System.Windows.Forms.CheckBox();
            this.tdPhoto = new TierDeveloper.Windows.Forms.TDPictureBox();
            this.lstPictures = new TierDeveloper.Windows.Forms.ImageListBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnNew = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnDetails = new System.Windows.Forms.Button();
            this.requiredFieldValidator1 = new TierDeveloper.Windows.Forms.Validators.RequiredFieldValidator(this.components);
            this.regularExpressionValidator1 = new TierDeveloper.Windows.Forms.Validators.RegularExpressionValidator(this.components);
            this.numericRangeValidator1 = new TierDeveloper.Windows.Forms.Validators.NumericRangeValidator(this.components);
            this.listValidator1 = new TierDeveloper.Windows.Forms.Validators.ListValidator(this.components);
            this.editFormManager1 = new TierDeveloper.Windows.Forms.EditFormManager();
            ((System.ComponentModel.ISupportInitialize)(this.editFormManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblId
            // 
            this.lblId.Location = new System.Drawing.Point(12, 15);
            this.lblId.Name = "lblId";
            this.lblId.Size = new System.Drawing.Size(80, 20);
            this.lblId.Text = "No.";
            // 
            // lblIdValue
            // 
            this.lblIdValue.Location = new System.Drawing.Point(100, 15);
            this.lblIdValue.Name = "lblIdValue";
            this.lblIdValue.Size = new System.Drawing.Size(200, 20);
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 45);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(80, 20);
            this.lblName.Text = "Name";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(100, 42);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(200, 20);
            this.txtName.TabIndex = 0;
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(12, 75);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(80, 20);
            this.lblEmail.Text = "Email";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(100, 72);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(200, 20);
            this.txtEmail.TabIndex = 1;
            // 
            // lblBalance
            // 
            this.lblBalance.Location = new System.Drawing.Point(12, 105);
            this.lblBalance.Name = "lblBalance";
            this.lblBalance.Size = new System.Drawing.Size(80, 20);
            this.lblBalance.Text = "Balance";
            // 
            // txtBalance
            // 
            this.txtBalance.Location = new System.Drawing.Point(100, 102);
            this.txtBalance.Name = "txtBalance";
            this.txtBalance.Size = new System.Drawing.Size(200, 20);
            this.txtBalance.TabIndex = 2;
            // 
            // lblBirthDate
            // 
            this.lblBirthDate.Location = new System.Drawing.Point(12, 135);
            this.lblBirthDate.Name = "lblBirthDate";
            this.lblBirthDate.Size = new System.Drawing.Size(80, 20);
            this.lblBirthDate.Text = "Born";
            // 
            // dtpBirthDate
            // 
            this.dtpBirthDate.Location = new System.Drawing.Point(100, 132);
            this.dtpBirthDate.Name = "dtpBirthDate";
            this.dtpBirthDate.ShowCheckBox = true;
            this.dtpBirthDate.Size = new System.Drawing.Size(200, 20);
            this.dtpBirthDate.TabIndex = 3;
            // 
            // lblCategory
            // 
            this.lblCategory.Location = new System.Drawing.Point(12, 165);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(80, 20);
            this.lblCategory.Text = "Category";
            // 
            // cboCategory
            // 
            this.cboCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCategory.Location = new System.Drawing.Point(100, 162);
            this.cboCategory.Name = "cboCategory";
            this.cboCategory.Size = new System.Drawing.Size(200, 21);
            this.cboCategory.TabIndex = 4;
            // 
            // chkActive
            // 
            this.chkActive.Location = new System.Drawing.Point(100, 192);
            this.chkActive.Name = "chkActive";
            this.chkActive.Size = new System.Drawing.Size(200, 20);
            this.chkActive.TabIndex = 5;
            this.chkActive.Text = "Active";
            // 
            // tdPhoto
            // 
            this.tdPhoto.Location = new System.Drawing.Point(320, 12);
            this.tdPhoto.Name = "tdPhoto";
            this.tdPhoto.Size = new System.Drawing.Size(96, 96);
            this.tdPhoto.TabIndex = 6;
            // 
            // lstPictures
            // 
            this.lstPictures.Location = new System.Drawing.Point(320, 114);
            this.lstPictures.Name = "lstPictures";
            this.lstPictures.Size = new System.Drawing.Size(96, 98);
            this.lstPictures.TabIndex = 7;
            this.lstPictures.SelectedIndexChanged += new System.EventHandler(this.lstPictures_SelectedIndexChanged);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(12, 230);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(75, 23);
            this.btnNew.TabIndex = 8;
            this.btnNew.Text = "&New";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(93, 230);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 9;
            this.btnSave.Text = "&Save";
            // 
            // btnDelete
            // 
            this.btnDelete.CausesValidation = false;
            this.btnDelete.Location = new System.Drawing.Point(174, 230);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 10;
            this.btnDelete.Text = "&Delete";
            // 
            // btnDetails
            // 
            this.btnDetails.Location = new System.Drawing.Point(255, 230);
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.Size = new System.Drawing.Size(75, 23);
            this.btnDetails.TabIndex = 11;
            this.btnDetails.Text = "De&tails";
            // 
            // requiredFieldValidator1
            // 
            this.requiredFieldValidator1.ControlToValidate = this.txtName;
            this.requiredFieldValidator1.ErrorMessage = "Require field.";
            // 
            // regularExpressionValidator1
            // 
            this.regularExpressionValidator1.ControlToValidate = this.txtEmail;
            this.regularExpressionValidator1.ErrorMessage = "Invalid regular expression.";
            this.regularExpressionValidator1.ValidationExpression = "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$";
            // 
            // numericRangeValidator1
            // 
            this.numericRangeValidator1.ControlToValidate = this.txtBalance;
            this.numericRangeValidator1.ErrorMessage = "Value is out of range.";
            this.numericRangeValidator1.MinimumValue = 0D;
            // 
            // listValidator1
            // 
            this.listValidator1.ControlToValidate = this.cboCategory;
            this.listValidator1.DomainObject = typeof(Sample.Business.Category);
            this.listValidator1.Display = "Name";
            this.listValidator1.ErrorMessage = "Invalide list.";
            this.listValidator1.Method = "GetAll";
            this.listValidator1.PersistenceObject = typeof(Sample.Business.CategoryPersistence);
            this.listValidator1.Value = "CategoryId";
            // 
            // editFormManager1
            // 
            this.editFormManager1.CommandDescriptors.AddRange(new TierDeveloper.Windows.Forms.CommandDescriptor[] {
            new TierDeveloper.Windows.Forms.EditCommandDescriptor(this.btnNew, "ResetFormMethod", this.editFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[0]),
            new TierDeveloper.Windows.Forms.EditCommandDescriptor(this.btnSave, this.editFormManager1, "void Insert(Customer)", "void Update(Customer)", TierDeveloper.Windows.Forms.EOperation.Save, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(Sample.Business.Customer))}, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(Sample.Business.Customer))}, new TierDeveloper.Windows.Forms.EditCommandDescriptor[0]),
            new TierDeveloper.Windows.Forms.EditCommandDescriptor(this.btnDelete, this.editFormManager1, "void Delete(Customer)", null, TierDeveloper.Windows.Forms.EOperation.Delete, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(Sample.Business.Customer))}),
            new TierDeveloper.Windows.Forms.EditCommandDescriptor(this.btnDetails, "WindowsFormsExample.CustomerViewForm", this.editFormManager1, new TierDeveloper.Windows.Forms.ParameterDescriptor[] {
                        new TierDeveloper.Windows.Forms.ParameterDescriptor(typeof(int), this.lblIdValue)}, new TierDeveloper.Windows.Forms.EditCommandDescriptor[0], "Customer Get(Int32)", typeof(Sample.Business.CustomerPersistence))});
            this.editFormManager1.DomainObject = typeof(Sample.Business.Customer);
            this.editFormManager1.FieldDescriptors.AddRange(new TierDeveloper.Windows.Forms.FieldDescriptor[] {
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.lblIdValue, "CustomerId"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.txtName, "Name", this.requiredFieldValidator1),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.txtEmail, "Email", this.regularExpressionValidator1),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.txtBalance, "Balance", this.numericRangeValidator1),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.dtpBirthDate, "BirthDate"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.cboCategory, "CategoryId", this.listValidator1),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.chkActive, "Active"),
            new TierDeveloper.Windows.Forms.FieldDescriptor(this.tdPhoto, "Photo")});
            this.editFormManager1.ParentForm = this;
            this.editFormManager1.PersistenceObject = typeof(Sample.Business.CustomerPersistence);
            // 
            // CustomerEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 265);
            this.Controls.Add(this.btnDetails);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.lstPictures);
            this.Controls.Add(this.tdPhoto);
            this.Controls.Add(this.chkActive);
            this.Controls.Add(this.cboCategory);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.dtpBirthDate);
            this.Controls.Add(this.lblBirthDate);
            this.Controls.Add(this.txtBalance);
            this.Controls.Add(this.lblBalance);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblIdValue);
            this.Controls.Add(this.lblId);
            this.Name = "CustomerEditForm";
            this.Text = "Customer";
            ((System.ComponentModel.ISupportInitialize)(this.editFormManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblId;
        private System.Windows.Forms.Label lblIdValue;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label lblBalance;
        private System.Windows.Forms.TextBox txtBalance;
        private System.Windows.Forms.Label lblBirthDate;
        private System.Windows.Forms.DateTimePicker dtpBirthDate;
        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.ComboBox cboCategory;
        private System.Windows.Forms.CheckBox chkActive;
        private TierDeveloper.Windows.Forms.TDPictureBox tdPhoto;
        private TierDeveloper.Windows.Forms.ImageListBox lstPictures;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnDelete;
        [TierDeveloper.Windows.Forms.Security.Authorization("ShowCustomerDetails")]
        private System.Windows.Forms.Button btnDetails;
        private TierDeveloper.Windows.Forms.Validators.RequiredFieldValidator requiredFieldValidator1;
        private TierDeveloper.Windows.Forms.Validators.RegularExpressionValidator regularExpressionValidator1;
        private TierDeveloper.Windows.Forms.Validators.NumericRangeValidator numericRangeValidator1;
        private TierDeveloper.Windows.Forms.Validators.ListValidator listValidator1;
        private TierDeveloper.Windows.Forms.EditFormManager editFormManager1;
    }
}
