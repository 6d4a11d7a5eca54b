namespace WindowsFormsExample
{
    partial class CategoryForm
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
            this.dgCategories = new System.Windows.Forms.DataGridView();
            this.colCategoryId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSourceEx1 = new TierDeveloper.Windows.Forms.BindingSourceEx();
            ((System.ComponentModel.ISupportInitialize)(this.dgCategories)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceEx1)).BeginInit();
            this.SuspendLayout();
            // 
            // dgCategories
            // 
            this.dgCategories.AllowUserToAddRows = false;
            this.dgCategories.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCategoryId,
            this.colName});
            this.dgCategories.DataSource = this.bindingSourceEx1;
            this.dgCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgCategories.Name = "dgCategories";
            this.dgCategories.ReadOnly = true;
            this.dgCategories.TabIndex = 0;
            // 
            // colCategoryId
            // 
            this.colCategoryId.DataPropertyName = "CategoryId";
            this.colCategoryId.HeaderText = "No.";
            this.colCategoryId.Name = "colCategoryId";
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            // 
            // bindingSourceEx1
            // 
            this.bindingSourceEx1.DisplayMember = "Name";
            this.bindingSourceEx1.DomainObject = typeof(Sample.Business.Category);
            this.bindingSourceEx1.Form = this;
            this.bindingSourceEx1.Method = " GetAll()";
            this.bindingSourceEx1.PersistenceObject = typeof(Sample.Business.CategoryPersistence);
            this.bindingSourceEx1.ValueMember = "CategoryId";
            // 
            // CategoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 200);
            this.Controls.Add(this.dgCategories);
            this.Name = "CategoryForm";
            this.Text = "Categories";
            ((System.ComponentModel.ISupportInitialize)(this.dgCategories)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceEx1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgCategories;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCategoryId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private TierDeveloper.Windows.Forms.BindingSourceEx bindingSourceEx1;
    }
}
