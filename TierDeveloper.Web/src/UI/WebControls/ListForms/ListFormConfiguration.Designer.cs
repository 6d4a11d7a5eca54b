namespace TierDeveloper.Web.UI.WebControls.ListForms
{
    partial class ListFormConfiguration
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListFormConfiguration));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.tabBinding = new System.Windows.Forms.TabControl();
            this.tabFields = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer8 = new System.Windows.Forms.SplitContainer();
            this.label2 = new System.Windows.Forms.Label();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tvFields = new TierDeveloper.Web.UI.WebControls.MWTreeView();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.panel7 = new System.Windows.Forms.Panel();
            this.btnFldAdd = new System.Windows.Forms.Button();
            this.chkShowAll = new System.Windows.Forms.CheckBox();
            this.splitContainer7 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.dgFields = new System.Windows.Forms.DataGridView();
            this.colProperty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colControl = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colName1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel6 = new System.Windows.Forms.Panel();
            this.btnFldDown = new System.Windows.Forms.Button();
            this.btnFldRemove = new System.Windows.Forms.Button();
            this.btnFldUp = new System.Windows.Forms.Button();
            this.tabCommands = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitContainer9 = new System.Windows.Forms.SplitContainer();
            this.label3 = new System.Windows.Forms.Label();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.dgCommands = new System.Windows.Forms.DataGridView();
            this.colCmdName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCmdLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCmdType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCmdTarget = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCmdTargetProp = new System.Windows.Forms.DataGridViewButtonColumn();
            this.colCmdDependent = new System.Windows.Forms.DataGridViewButtonColumn();
            this.panel8 = new System.Windows.Forms.Panel();
            this.btnCmdRemove = new System.Windows.Forms.Button();
            this.btnCmdAdd = new System.Windows.Forms.Button();
            this.btnFldNConvention = new System.Windows.Forms.Button();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblPersistenceObject = new System.Windows.Forms.Label();
            this.lblDomainObject = new System.Windows.Forms.Label();
            this.txtPersistObject = new System.Windows.Forms.TextBox();
            this.txtDomainObject = new System.Windows.Forms.TextBox();
            this.btnDomainBrowse = new System.Windows.Forms.Button();
            this.btnPersistBrowse = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.splitContainer6 = new System.Windows.Forms.SplitContainer();
            this.panel9 = new System.Windows.Forms.Panel();
            this.lblPersistenceNamespace = new System.Windows.Forms.Label();
            this.lblPrNamespace = new System.Windows.Forms.Label();
            this.lblDmNamespace = new System.Windows.Forms.Label();
            this.lblDomainNamespace = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblCmbTraget = new System.Windows.Forms.Label();
            this.cmbTargetGrid = new System.Windows.Forms.ComboBox();
            this.tabBinding.SuspendLayout();
            this.tabFields.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer8.Panel1.SuspendLayout();
            this.splitContainer8.Panel2.SuspendLayout();
            this.splitContainer8.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel7.SuspendLayout();
            this.splitContainer7.Panel1.SuspendLayout();
            this.splitContainer7.Panel2.SuspendLayout();
            this.splitContainer7.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgFields)).BeginInit();
            this.panel6.SuspendLayout();
            this.tabCommands.SuspendLayout();
            this.panel2.SuspendLayout();
            this.splitContainer9.Panel1.SuspendLayout();
            this.splitContainer9.Panel2.SuspendLayout();
            this.splitContainer9.SuspendLayout();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCommands)).BeginInit();
            this.panel8.SuspendLayout();
            this.panel3.SuspendLayout();
            this.splitContainer5.Panel1.SuspendLayout();
            this.splitContainer5.Panel2.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            this.splitContainer6.Panel1.SuspendLayout();
            this.splitContainer6.Panel2.SuspendLayout();
            this.splitContainer6.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(404, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 22);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(321, 5);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 22);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabBinding
            // 
            this.tabBinding.Controls.Add(this.tabFields);
            this.tabBinding.Controls.Add(this.tabCommands);
            this.tabBinding.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabBinding.Location = new System.Drawing.Point(0, 0);
            this.tabBinding.Margin = new System.Windows.Forms.Padding(10);
            this.tabBinding.Name = "tabBinding";
            this.tabBinding.SelectedIndex = 0;
            this.tabBinding.Size = new System.Drawing.Size(842, 357);
            this.tabBinding.TabIndex = 8;
            // 
            // tabFields
            // 
            this.tabFields.Controls.Add(this.panel1);
            this.tabFields.Location = new System.Drawing.Point(4, 22);
            this.tabFields.Name = "tabFields";
            this.tabFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabFields.Size = new System.Drawing.Size(834, 331);
            this.tabFields.TabIndex = 0;
            this.tabFields.Text = "Fields";
            this.tabFields.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(828, 325);
            this.panel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer8);
            this.splitContainer1.Panel1MinSize = 157;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer7);
            this.splitContainer1.Size = new System.Drawing.Size(828, 325);
            this.splitContainer1.SplitterDistance = 187;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer8
            // 
            this.splitContainer8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer8.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer8.IsSplitterFixed = true;
            this.splitContainer8.Location = new System.Drawing.Point(0, 0);
            this.splitContainer8.Name = "splitContainer8";
            this.splitContainer8.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer8.Panel1
            // 
            this.splitContainer8.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer8.Panel1.Controls.Add(this.label2);
            this.splitContainer8.Panel1MinSize = 15;
            // 
            // splitContainer8.Panel2
            // 
            this.splitContainer8.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer8.Size = new System.Drawing.Size(187, 325);
            this.splitContainer8.SplitterDistance = 15;
            this.splitContainer8.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(3, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Available Fields";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.tvFields);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.panel7);
            this.splitContainer2.Panel2.Controls.Add(this.chkShowAll);
            this.splitContainer2.Size = new System.Drawing.Size(187, 306);
            this.splitContainer2.SplitterDistance = 274;
            this.splitContainer2.TabIndex = 0;
            // 
            // tvFields
            // 
            this.tvFields.AllowOutOfFocusRubberbandSelection = true;
            this.tvFields.CheckedNodes = ((System.Collections.Hashtable)(resources.GetObject("tvFields.CheckedNodes")));
            this.tvFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvFields.HideSelection = false;
            this.tvFields.ImageIndex = 0;
            this.tvFields.ImageList = this.images;
            this.tvFields.Location = new System.Drawing.Point(0, 0);
            this.tvFields.Name = "tvFields";
            this.tvFields.RubberbandGradientBlend = new TierDeveloper.Web.UI.WebControls.MWRubberbandGradientBlend[0];
            this.tvFields.RubberbandGradientColorBlend = new TierDeveloper.Web.UI.WebControls.MWRubberbandGradientColorBlend[0];
            this.tvFields.RubberbandSelection = TierDeveloper.Windows.Forms.RubberbandSelectionMode.RubberbandDashed;
            this.tvFields.SelectedImageIndex = 0;
            this.tvFields.SelNodes = ((System.Collections.Hashtable)(resources.GetObject("tvFields.SelNodes")));
            this.tvFields.Size = new System.Drawing.Size(187, 274);
            this.tvFields.TabIndex = 1;
            this.tvFields.DoubleClick += new System.EventHandler(this.tvFields_DoubleClick);
            this.tvFields.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvFields_MouseDown);
            this.tvFields.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvFields_ItemDrag);
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            this.images.Images.SetKeyName(0, "text.bmp");
            this.images.Images.SetKeyName(1, "checkbox.bmp");
            this.images.Images.SetKeyName(2, "datatime.bmp");
            this.images.Images.SetKeyName(3, "photo.bmp");
            this.images.Images.SetKeyName(4, "detailsource.bmp");
            this.images.Images.SetKeyName(5, "listsource.bmp");
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.btnFldAdd);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel7.Location = new System.Drawing.Point(98, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(89, 28);
            this.panel7.TabIndex = 4;
            // 
            // btnFldAdd
            // 
            this.btnFldAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFldAdd.Location = new System.Drawing.Point(9, 3);
            this.btnFldAdd.Name = "btnFldAdd";
            this.btnFldAdd.Size = new System.Drawing.Size(80, 22);
            this.btnFldAdd.TabIndex = 2;
            this.btnFldAdd.Text = "Add";
            this.btnFldAdd.UseVisualStyleBackColor = true;
            this.btnFldAdd.Click += new System.EventHandler(this.btnFldAdd_Click);
            // 
            // chkShowAll
            // 
            this.chkShowAll.AutoSize = true;
            this.chkShowAll.Location = new System.Drawing.Point(5, 3);
            this.chkShowAll.Name = "chkShowAll";
            this.chkShowAll.Size = new System.Drawing.Size(67, 17);
            this.chkShowAll.TabIndex = 3;
            this.chkShowAll.Text = "Show All";
            this.chkShowAll.UseVisualStyleBackColor = true;
            this.chkShowAll.CheckedChanged += new System.EventHandler(this.chkShowAll_CheckedChanged);
            // 
            // splitContainer7
            // 
            this.splitContainer7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer7.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer7.IsSplitterFixed = true;
            this.splitContainer7.Location = new System.Drawing.Point(0, 0);
            this.splitContainer7.Name = "splitContainer7";
            this.splitContainer7.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer7.Panel1
            // 
            this.splitContainer7.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer7.Panel1.Controls.Add(this.label1);
            this.splitContainer7.Panel1MinSize = 15;
            // 
            // splitContainer7.Panel2
            // 
            this.splitContainer7.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer7.Size = new System.Drawing.Size(637, 325);
            this.splitContainer7.SplitterDistance = 15;
            this.splitContainer7.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(5, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mapped Fields";
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer3.IsSplitterFixed = true;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.dgFields);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.panel6);
            this.splitContainer3.Size = new System.Drawing.Size(637, 306);
            this.splitContainer3.SplitterDistance = 274;
            this.splitContainer3.TabIndex = 0;
            // 
            // dgFields
            // 
            this.dgFields.AllowDrop = true;
            this.dgFields.AllowUserToAddRows = false;
            this.dgFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgFields.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colProperty,
            this.colType,
            this.colControl,
            this.colName1});
            this.dgFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFields.Location = new System.Drawing.Point(0, 0);
            this.dgFields.MultiSelect = false;
            this.dgFields.Name = "dgFields";
            this.dgFields.RowHeadersWidth = 25;
            this.dgFields.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgFields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgFields.Size = new System.Drawing.Size(637, 274);
            this.dgFields.TabIndex = 0;
            this.dgFields.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgFields_UserDeletingRow);
            this.dgFields.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFields_CellClick);
            this.dgFields.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFields_CellValueChanged);
            this.dgFields.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgFields_DragEnter);
            this.dgFields.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgFields_DragDrop);
            // 
            // colProperty
            // 
            this.colProperty.HeaderText = "Property";
            this.colProperty.MaxInputLength = 100;
            this.colProperty.Name = "colProperty";
            this.colProperty.ReadOnly = true;
            this.colProperty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colProperty.Width = 150;
            // 
            // colType
            // 
            this.colType.HeaderText = "Type";
            this.colType.Name = "colType";
            this.colType.ReadOnly = true;
            this.colType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colType.Width = 125;
            // 
            // colControl
            // 
            this.colControl.HeaderText = "Column Type";
            this.colControl.Items.AddRange(new object[] {
            "BoundField"});
            this.colControl.Name = "colControl";
            this.colControl.Width = 150;
            // 
            // colName1
            // 
            this.colName1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName1.HeaderText = "Column Header";
            this.colName1.Name = "colName1";
            this.colName1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.btnFldDown);
            this.panel6.Controls.Add(this.btnFldRemove);
            this.panel6.Controls.Add(this.btnFldUp);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(338, 28);
            this.panel6.TabIndex = 3;
            // 
            // btnFldDown
            // 
            this.btnFldDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnFldDown.Image = global::TierDeveloper.Web.Properties.Resources.down_icon;
            this.btnFldDown.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.btnFldDown.Location = new System.Drawing.Point(238, 3);
            this.btnFldDown.Name = "btnFldDown";
            this.btnFldDown.Size = new System.Drawing.Size(22, 22);
            this.btnFldDown.TabIndex = 2;
            this.btnFldDown.UseVisualStyleBackColor = true;
            this.btnFldDown.Click += new System.EventHandler(this.btnFldDown_Click);
            // 
            // btnFldRemove
            // 
            this.btnFldRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnFldRemove.Image = global::TierDeveloper.Web.Properties.Resources.delete_icon;
            this.btnFldRemove.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnFldRemove.Location = new System.Drawing.Point(3, 3);
            this.btnFldRemove.Name = "btnFldRemove";
            this.btnFldRemove.Size = new System.Drawing.Size(80, 22);
            this.btnFldRemove.TabIndex = 2;
            this.btnFldRemove.Text = "Remove ";
            this.btnFldRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFldRemove.UseVisualStyleBackColor = true;
            this.btnFldRemove.Click += new System.EventHandler(this.btnFldRemove_Click);
            // 
            // btnFldUp
            // 
            this.btnFldUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnFldUp.Image = global::TierDeveloper.Web.Properties.Resources.up_icon;
            this.btnFldUp.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.btnFldUp.Location = new System.Drawing.Point(212, 3);
            this.btnFldUp.Name = "btnFldUp";
            this.btnFldUp.Size = new System.Drawing.Size(22, 22);
            this.btnFldUp.TabIndex = 2;
            this.btnFldUp.UseVisualStyleBackColor = true;
            this.btnFldUp.Click += new System.EventHandler(this.btnFldUp_Click);
            // 
            // tabCommands
            // 
            this.tabCommands.Controls.Add(this.panel2);
            this.tabCommands.Location = new System.Drawing.Point(4, 22);
            this.tabCommands.Name = "tabCommands";
            this.tabCommands.Padding = new System.Windows.Forms.Padding(3);
            this.tabCommands.Size = new System.Drawing.Size(834, 331);
            this.tabCommands.TabIndex = 1;
            this.tabCommands.Text = "Commands";
            this.tabCommands.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer9);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(828, 325);
            this.panel2.TabIndex = 1;
            // 
            // splitContainer9
            // 
            this.splitContainer9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer9.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer9.IsSplitterFixed = true;
            this.splitContainer9.Location = new System.Drawing.Point(0, 0);
            this.splitContainer9.Name = "splitContainer9";
            this.splitContainer9.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer9.Panel1
            // 
            this.splitContainer9.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer9.Panel1.Controls.Add(this.label3);
            this.splitContainer9.Panel1MinSize = 15;
            // 
            // splitContainer9.Panel2
            // 
            this.splitContainer9.Panel2.Controls.Add(this.splitContainer4);
            this.splitContainer9.Size = new System.Drawing.Size(828, 325);
            this.splitContainer9.SplitterDistance = 15;
            this.splitContainer9.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(1, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(132, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Mapped Commands";
            // 
            // splitContainer4
            // 
            this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer4.IsSplitterFixed = true;
            this.splitContainer4.Location = new System.Drawing.Point(0, 0);
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer4.Panel1
            // 
            this.splitContainer4.Panel1.Controls.Add(this.dgCommands);
            // 
            // splitContainer4.Panel2
            // 
            this.splitContainer4.Panel2.Controls.Add(this.panel8);
            this.splitContainer4.Size = new System.Drawing.Size(828, 306);
            this.splitContainer4.SplitterDistance = 274;
            this.splitContainer4.TabIndex = 0;
            // 
            // dgCommands
            // 
            this.dgCommands.AllowUserToAddRows = false;
            this.dgCommands.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgCommands.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCmdName,
            this.colCmdLabel,
            this.colCmdType,
            this.colCmdTarget,
            this.colCmdTargetProp,
            this.colCmdDependent});
            this.dgCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgCommands.Location = new System.Drawing.Point(0, 0);
            this.dgCommands.MultiSelect = false;
            this.dgCommands.Name = "dgCommands";
            this.dgCommands.RowHeadersWidth = 25;
            this.dgCommands.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgCommands.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgCommands.Size = new System.Drawing.Size(828, 274);
            this.dgCommands.TabIndex = 0;
            this.dgCommands.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgCommands_UserDeletingRow);
            this.dgCommands.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCommands_CellClick);
            this.dgCommands.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCommands_CellValueChanged);
            this.dgCommands.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCommands_CellContentClick);
            // 
            // colCmdName
            // 
            this.colCmdName.HeaderText = "Control Name";
            this.colCmdName.Name = "colCmdName";
            this.colCmdName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCmdName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colCmdName.Width = 150;
            // 
            // colCmdLabel
            // 
            this.colCmdLabel.HeaderText = "Control Label";
            this.colCmdLabel.Name = "colCmdLabel";
            this.colCmdLabel.Width = 150;
            // 
            // colCmdType
            // 
            this.colCmdType.HeaderText = "Control Type";
            this.colCmdType.Items.AddRange(new object[] {
            "LinkButton",
            "Button"});
            this.colCmdType.Name = "colCmdType";
            this.colCmdType.Width = 150;
            // 
            // colCmdTarget
            // 
            this.colCmdTarget.HeaderText = "Target";
            this.colCmdTarget.Items.AddRange(new object[] {
            "Form"});
            this.colCmdTarget.Name = "colCmdTarget";
            this.colCmdTarget.Width = 150;
            // 
            // colCmdTargetProp
            // 
            this.colCmdTargetProp.HeaderText = "*";
            this.colCmdTargetProp.Name = "colCmdTargetProp";
            this.colCmdTargetProp.Width = 25;
            // 
            // colCmdDependent
            // 
            this.colCmdDependent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCmdDependent.HeaderText = "Dependent";
            this.colCmdDependent.Name = "colCmdDependent";
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.btnCmdRemove);
            this.panel8.Controls.Add(this.btnCmdAdd);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(200, 28);
            this.panel8.TabIndex = 5;
            // 
            // btnCmdRemove
            // 
            this.btnCmdRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnCmdRemove.Image = global::TierDeveloper.Web.Properties.Resources.delete_icon;
            this.btnCmdRemove.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnCmdRemove.Location = new System.Drawing.Point(92, 3);
            this.btnCmdRemove.Name = "btnCmdRemove";
            this.btnCmdRemove.Size = new System.Drawing.Size(80, 22);
            this.btnCmdRemove.TabIndex = 4;
            this.btnCmdRemove.Text = "Remove ";
            this.btnCmdRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCmdRemove.UseVisualStyleBackColor = true;
            this.btnCmdRemove.Click += new System.EventHandler(this.btnCmdRemove_Click);
            // 
            // btnCmdAdd
            // 
            this.btnCmdAdd.Location = new System.Drawing.Point(5, 3);
            this.btnCmdAdd.Name = "btnCmdAdd";
            this.btnCmdAdd.Size = new System.Drawing.Size(80, 22);
            this.btnCmdAdd.TabIndex = 3;
            this.btnCmdAdd.Text = "Add";
            this.btnCmdAdd.UseVisualStyleBackColor = true;
            this.btnCmdAdd.Click += new System.EventHandler(this.btnCmdAdd_Click);
            // 
            // btnFldNConvention
            // 
            this.btnFldNConvention.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFldNConvention.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnFldNConvention.Image = global::TierDeveloper.Web.Properties.Resources.naming_conventions_icon;
            this.btnFldNConvention.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFldNConvention.Location = new System.Drawing.Point(5, 5);
            this.btnFldNConvention.Name = "btnFldNConvention";
            this.btnFldNConvention.Size = new System.Drawing.Size(142, 23);
            this.btnFldNConvention.TabIndex = 2;
            this.btnFldNConvention.Text = "Naming Convention...";
            this.btnFldNConvention.UseVisualStyleBackColor = true;
            this.btnFldNConvention.Click += new System.EventHandler(this.btnFldNConvention_Click);
            // 
            // colName
            // 
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lblPersistenceObject
            // 
            this.lblPersistenceObject.AutoSize = true;
            this.lblPersistenceObject.Location = new System.Drawing.Point(21, 40);
            this.lblPersistenceObject.Name = "lblPersistenceObject";
            this.lblPersistenceObject.Size = new System.Drawing.Size(96, 13);
            this.lblPersistenceObject.TabIndex = 7;
            this.lblPersistenceObject.Text = "Persistence Object";
            // 
            // lblDomainObject
            // 
            this.lblDomainObject.AutoSize = true;
            this.lblDomainObject.Location = new System.Drawing.Point(22, 41);
            this.lblDomainObject.Name = "lblDomainObject";
            this.lblDomainObject.Size = new System.Drawing.Size(77, 13);
            this.lblDomainObject.TabIndex = 6;
            this.lblDomainObject.Text = "Domain Object";
            // 
            // txtPersistObject
            // 
            this.txtPersistObject.Location = new System.Drawing.Point(149, 37);
            this.txtPersistObject.Name = "txtPersistObject";
            this.txtPersistObject.ReadOnly = true;
            this.txtPersistObject.Size = new System.Drawing.Size(203, 20);
            this.txtPersistObject.TabIndex = 4;
            // 
            // txtDomainObject
            // 
            this.txtDomainObject.Location = new System.Drawing.Point(131, 38);
            this.txtDomainObject.Name = "txtDomainObject";
            this.txtDomainObject.ReadOnly = true;
            this.txtDomainObject.Size = new System.Drawing.Size(203, 20);
            this.txtDomainObject.TabIndex = 5;
            // 
            // btnDomainBrowse
            // 
            this.btnDomainBrowse.Location = new System.Drawing.Point(340, 38);
            this.btnDomainBrowse.Name = "btnDomainBrowse";
            this.btnDomainBrowse.Size = new System.Drawing.Size(24, 21);
            this.btnDomainBrowse.TabIndex = 11;
            this.btnDomainBrowse.Text = "...";
            this.btnDomainBrowse.UseVisualStyleBackColor = true;
            this.btnDomainBrowse.Click += new System.EventHandler(this.btnDomainBrowse_Click);
            // 
            // btnPersistBrowse
            // 
            this.btnPersistBrowse.Location = new System.Drawing.Point(358, 38);
            this.btnPersistBrowse.Name = "btnPersistBrowse";
            this.btnPersistBrowse.Size = new System.Drawing.Size(24, 21);
            this.btnPersistBrowse.TabIndex = 11;
            this.btnPersistBrowse.Text = "...";
            this.btnPersistBrowse.UseVisualStyleBackColor = true;
            this.btnPersistBrowse.Click += new System.EventHandler(this.btnPersistBrowse_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer5);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(842, 473);
            this.panel3.TabIndex = 12;
            // 
            // splitContainer5
            // 
            this.splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer5.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer5.IsSplitterFixed = true;
            this.splitContainer5.Location = new System.Drawing.Point(0, 0);
            this.splitContainer5.Name = "splitContainer5";
            this.splitContainer5.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer5.Panel1
            // 
            this.splitContainer5.Panel1.Controls.Add(this.splitContainer6);
            // 
            // splitContainer5.Panel2
            // 
            this.splitContainer5.Panel2.Controls.Add(this.panel5);
            this.splitContainer5.Panel2.Controls.Add(this.panel4);
            this.splitContainer5.Size = new System.Drawing.Size(842, 473);
            this.splitContainer5.SplitterDistance = 437;
            this.splitContainer5.TabIndex = 0;
            // 
            // splitContainer6
            // 
            this.splitContainer6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer6.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer6.IsSplitterFixed = true;
            this.splitContainer6.Location = new System.Drawing.Point(0, 0);
            this.splitContainer6.Name = "splitContainer6";
            this.splitContainer6.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer6.Panel1
            // 
            this.splitContainer6.Panel1.Controls.Add(this.panel9);
            this.splitContainer6.Panel1.Controls.Add(this.lblDmNamespace);
            this.splitContainer6.Panel1.Controls.Add(this.lblDomainNamespace);
            this.splitContainer6.Panel1.Controls.Add(this.txtDomainObject);
            this.splitContainer6.Panel1.Controls.Add(this.btnDomainBrowse);
            this.splitContainer6.Panel1.Controls.Add(this.lblDomainObject);
            // 
            // splitContainer6.Panel2
            // 
            this.splitContainer6.Panel2.Controls.Add(this.tabBinding);
            this.splitContainer6.Size = new System.Drawing.Size(842, 437);
            this.splitContainer6.SplitterDistance = 76;
            this.splitContainer6.TabIndex = 0;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.lblPersistenceNamespace);
            this.panel9.Controls.Add(this.lblPrNamespace);
            this.panel9.Controls.Add(this.txtPersistObject);
            this.panel9.Controls.Add(this.lblPersistenceObject);
            this.panel9.Controls.Add(this.btnPersistBrowse);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel9.Location = new System.Drawing.Point(410, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(432, 76);
            this.panel9.TabIndex = 18;
            // 
            // lblPersistenceNamespace
            // 
            this.lblPersistenceNamespace.AutoSize = true;
            this.lblPersistenceNamespace.Location = new System.Drawing.Point(21, 17);
            this.lblPersistenceNamespace.Name = "lblPersistenceNamespace";
            this.lblPersistenceNamespace.Size = new System.Drawing.Size(64, 13);
            this.lblPersistenceNamespace.TabIndex = 13;
            this.lblPersistenceNamespace.Text = "Namespace";
            // 
            // lblPrNamespace
            // 
            this.lblPrNamespace.AutoSize = true;
            this.lblPrNamespace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrNamespace.Location = new System.Drawing.Point(146, 19);
            this.lblPrNamespace.Name = "lblPrNamespace";
            this.lblPrNamespace.Size = new System.Drawing.Size(0, 13);
            this.lblPrNamespace.TabIndex = 17;
            // 
            // lblDmNamespace
            // 
            this.lblDmNamespace.AutoSize = true;
            this.lblDmNamespace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDmNamespace.Location = new System.Drawing.Point(128, 19);
            this.lblDmNamespace.Name = "lblDmNamespace";
            this.lblDmNamespace.Size = new System.Drawing.Size(0, 13);
            this.lblDmNamespace.TabIndex = 16;
            // 
            // lblDomainNamespace
            // 
            this.lblDomainNamespace.AutoSize = true;
            this.lblDomainNamespace.Location = new System.Drawing.Point(22, 17);
            this.lblDomainNamespace.Name = "lblDomainNamespace";
            this.lblDomainNamespace.Size = new System.Drawing.Size(64, 13);
            this.lblDomainNamespace.TabIndex = 12;
            this.lblDomainNamespace.Text = "Namespace";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.btnFldNConvention);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(150, 32);
            this.panel5.TabIndex = 3;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnApply);
            this.panel4.Controls.Add(this.btnOk);
            this.panel4.Controls.Add(this.lblCmbTraget);
            this.panel4.Controls.Add(this.cmbTargetGrid);
            this.panel4.Controls.Add(this.btnCancel);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(273, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(569, 32);
            this.panel4.TabIndex = 21;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(487, 5);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 22);
            this.btnApply.TabIndex = 20;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblCmbTraget
            // 
            this.lblCmbTraget.AutoSize = true;
            this.lblCmbTraget.Location = new System.Drawing.Point(11, 11);
            this.lblCmbTraget.Name = "lblCmbTraget";
            this.lblCmbTraget.Size = new System.Drawing.Size(60, 13);
            this.lblCmbTraget.TabIndex = 19;
            this.lblCmbTraget.Text = "Target Grid";
            // 
            // cmbTargetGrid
            // 
            this.cmbTargetGrid.Items.AddRange(new object[] {
            "Create New"});
            this.cmbTargetGrid.Location = new System.Drawing.Point(76, 6);
            this.cmbTargetGrid.Name = "cmbTargetGrid";
            this.cmbTargetGrid.Size = new System.Drawing.Size(152, 21);
            this.cmbTargetGrid.TabIndex = 18;
            // 
            // ListFormConfiguration
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(842, 473);
            this.Controls.Add(this.panel3);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(850, 500);
            this.Name = "ListFormConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "List Form Manager";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OnHelpClicked);
            this.Load += new System.EventHandler(this.FieldBindingConfiguration_Load);
            this.tabBinding.ResumeLayout(false);
            this.tabFields.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer8.Panel1.ResumeLayout(false);
            this.splitContainer8.Panel1.PerformLayout();
            this.splitContainer8.Panel2.ResumeLayout(false);
            this.splitContainer8.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.splitContainer7.Panel1.ResumeLayout(false);
            this.splitContainer7.Panel1.PerformLayout();
            this.splitContainer7.Panel2.ResumeLayout(false);
            this.splitContainer7.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgFields)).EndInit();
            this.panel6.ResumeLayout(false);
            this.tabCommands.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.splitContainer9.Panel1.ResumeLayout(false);
            this.splitContainer9.Panel1.PerformLayout();
            this.splitContainer9.Panel2.ResumeLayout(false);
            this.splitContainer9.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            this.splitContainer4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgCommands)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.splitContainer5.Panel1.ResumeLayout(false);
            this.splitContainer5.Panel2.ResumeLayout(false);
            this.splitContainer5.ResumeLayout(false);
            this.splitContainer6.Panel1.ResumeLayout(false);
            this.splitContainer6.Panel1.PerformLayout();
            this.splitContainer6.Panel2.ResumeLayout(false);
            this.splitContainer6.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TabControl tabBinding;
        private System.Windows.Forms.Button btnFldDown;
        private System.Windows.Forms.Button btnFldUp;
        private System.Windows.Forms.Button btnFldRemove;
        private System.Windows.Forms.Button btnFldAdd;
        private System.Windows.Forms.TabPage tabCommands;
        private System.Windows.Forms.DataGridView dgCommands;
        private System.Windows.Forms.Label lblPersistenceObject;
        private System.Windows.Forms.Label lblDomainObject;
        private System.Windows.Forms.TextBox txtPersistObject;
        private System.Windows.Forms.TextBox txtDomainObject;
        private System.Windows.Forms.Button btnCmdRemove;
        private System.Windows.Forms.Button btnCmdAdd;
        private System.Windows.Forms.Button btnDomainBrowse;
        private System.Windows.Forms.Button btnPersistBrowse;
        private System.Windows.Forms.TabPage tabFields;
        private System.Windows.Forms.Button btnFldNConvention;
        private System.Windows.Forms.DataGridView dgFields;
        private TierDeveloper.Web.UI.WebControls.MWTreeView tvFields;
        private System.Windows.Forms.ImageList images;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private System.Windows.Forms.SplitContainer splitContainer6;
        private System.Windows.Forms.CheckBox chkShowAll;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.Label lblDomainNamespace;
        private System.Windows.Forms.Label lblPersistenceNamespace;
        private System.Windows.Forms.Label lblPrNamespace;
        private System.Windows.Forms.Label lblDmNamespace;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.SplitContainer splitContainer8;
        private System.Windows.Forms.SplitContainer splitContainer7;
        private System.Windows.Forms.SplitContainer splitContainer9;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Label lblCmbTraget;
        private System.Windows.Forms.ComboBox cmbTargetGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProperty;
        private System.Windows.Forms.DataGridViewTextBoxColumn colType;
        private System.Windows.Forms.DataGridViewComboBoxColumn colControl;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName1;
        private System.Windows.Forms.DataGridViewComboBoxColumn colCmdName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCmdLabel;
        private System.Windows.Forms.DataGridViewComboBoxColumn colCmdType;
        private System.Windows.Forms.DataGridViewComboBoxColumn colCmdTarget;
        private System.Windows.Forms.DataGridViewButtonColumn colCmdTargetProp;
        private System.Windows.Forms.DataGridViewButtonColumn colCmdDependent;
    }
}
