/*
 * Shows a modal tree of the supplied assemblies, grouped as assembly, then namespace, then public
 * class, and lets the developer pick one class as the domain or persistence object. The caller
 * sets Assemblies, and optionally SelectedObject to preselect a class, before showing the form.
 * Load builds the tree, and the hide checkbox rebuilds it with or without assemblies whose names
 * begin with System or Microsoft. Selecting a class node records its Type and the name of its root
 * assembly node and enables OK; selecting any other node clears the choice. After an OK result the
 * caller reads SelectedObject and SelectedAssembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Dialogs
{
	/// <summary>
	/// Summary description for ObjectSelection.
	/// </summary>
	public class ObjectSelection : BaseForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblTitlebar;
		private System.Windows.Forms.Label lblSubTitlebar;
		private System.Windows.Forms.CheckBox chkHideSome;
		private System.Windows.Forms.TreeView tvAssemblies;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Type _selectedObject;
		private string _selectedAssembly;
		private PageType _pageType;

		private IList<Assembly> _assemblies;
		#region Utility methods
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectSelection));
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblTitlebar = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblSubTitlebar = new System.Windows.Forms.Label();
			this.chkHideSome = new System.Windows.Forms.CheckBox();
			this.tvAssemblies = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.lblTitlebar);
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Location = new System.Drawing.Point(0, -1);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(552, 68);
			this.panel1.TabIndex = 1;
			// 
			// lblTitlebar
			// 
			this.lblTitlebar.AutoSize = true;
			this.lblTitlebar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitlebar.Location = new System.Drawing.Point(105, 25);
			this.lblTitlebar.Name = "lblTitlebar";
			this.lblTitlebar.Size = new System.Drawing.Size(378, 20);
			this.lblTitlebar.TabIndex = 1;
			this.lblTitlebar.Text = "Select the Domain Object You Wish to Bind to";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(3, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(83, 62);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// lblSubTitlebar
			// 
			this.lblSubTitlebar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSubTitlebar.Location = new System.Drawing.Point(12, 75);
			this.lblSubTitlebar.Name = "lblSubTitlebar";
			this.lblSubTitlebar.Size = new System.Drawing.Size(524, 36);
			this.lblSubTitlebar.TabIndex = 2;
			this.lblSubTitlebar.Text = "In which assembly is the domain object located? (If your object does not appear" +
				", cancel the wizard and rebuild the project that contains your object. )";


			// 
			// chkHideSome
			// 
			this.chkHideSome.AutoSize = true;
			this.chkHideSome.Checked = true;
			this.chkHideSome.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkHideSome.Location = new System.Drawing.Point(15, 339);
			this.chkHideSome.Name = "chkHideSome";
			this.chkHideSome.Size = new System.Drawing.Size(269, 17);
			this.chkHideSome.TabIndex = 17;
			this.chkHideSome.Text = "Hide assemblies that begin with Microsoft or System";
			this.chkHideSome.UseVisualStyleBackColor = true;
			this.chkHideSome.CheckedChanged += new System.EventHandler(this.chkHideSome_CheckedChanged);
			// 
			// tvAssemblies
			// 
			this.tvAssemblies.HideSelection = false;
			this.tvAssemblies.ImageIndex = 0;
			this.tvAssemblies.ImageList = this.imageList1;
			this.tvAssemblies.Location = new System.Drawing.Point(15, 108);
			this.tvAssemblies.Name = "tvAssemblies";
			this.tvAssemblies.SelectedImageIndex = 0;
			this.tvAssemblies.Size = new System.Drawing.Size(521, 221);
			this.tvAssemblies.TabIndex = 18;
			this.tvAssemblies.DoubleClick += new System.EventHandler(this.tvAssemblies_DoubleClick);
			this.tvAssemblies.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvAssemblies_AfterSelect);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "assembly.bmp");
			this.imageList1.Images.SetKeyName(1, "namespace.bmp");
			this.imageList1.Images.SetKeyName(2, "object.bmp");
			this.imageList1.Images.SetKeyName(3, "objectselected.bmp");
			// 
			// btnOK
			// 
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(379, 339);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 19;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(461, 339);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 20;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ObjectSelection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(548, 373);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tvAssemblies);
			this.Controls.Add(this.chkHideSome);
			this.Controls.Add(this.lblSubTitlebar);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(556, 400);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(556, 400);
			this.Name = "ObjectSelection";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Object";
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OnHelpClicked);
			this.Load += new System.EventHandler(this.ObjectSelection2_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The page type changes only the caption texts; the tree and the selection logic are the
		/// same for both kinds of object.
		/// </summary>
		public ObjectSelection(PageType pageType)
			: base(@"FormManager\ObjectSelection")
		{
			InitializeComponent();
			_pageType = pageType;
			if (_pageType == PageType.PersistentObjectPage)
			{
				lblTitlebar.Text = "Select the Persistence Object";
				lblSubTitlebar.Text = "In which assembly is the persistence object located? (If your object does not appear, cancel the wizard and rebuild the project that contains your object. )";
			}
		}

		/// <summary>
		/// Opens with the given class preselected.
		/// </summary>
		public ObjectSelection(PageType pageType, Type selectedObject)
			: this(pageType)
		{
			_selectedObject = selectedObject;
		}

		public Type SelectedObject
		{
			get
			{
				return _selectedObject;
			}
			set
			{
				_selectedObject = value;
			}
		}

		public string SelectedAssembly
		{
			get
			{
				return _selectedAssembly;
			}
			set
			{
				_selectedAssembly = value;
			}
		}

		public PageType PageType
		{
			get
			{
				return _pageType;
			}
			set
			{
				_pageType = value;
			}
		}


		/// <summary>
		/// Must be set before the form loads, because both tree builders enumerate it without a
		/// null check; any exception they raise is shown in a message box by PopulateAssemblies.
		/// </summary>
		public IList<Assembly> Assemblies
		{
			get
			{
				return _assemblies;
			}
			set
			{
				_assemblies = value;
			}
		}

		private void ObjectSelection2_Load(object sender, EventArgs e)
		{
			tvAssemblies.Nodes.Clear();
			PopulateAssemblies();
			BringToFront();
		}

		/// <summary>
		/// Each class node's Tag holds its Type and each namespace node's Tag holds the namespace
		/// string, which is how AfterSelect tells class nodes from other nodes. A class whose
		/// FullName matches the preselected SelectedObject becomes the selected node.
		/// </summary>
		private void AddAllRef()
		{
			TreeNode selectNode = null;

			foreach (Assembly asmb in Assemblies)
			{
				TreeNode tn = new TreeNode(asmb.GetName().Name);
				tn.ImageIndex = 0;
				tn.SelectedImageIndex = 0;
				// When some of an assembly's types cannot be loaded, only the types that did
				// load are listed.
				Type[] types = GetLoadableTypes(asmb);
				foreach (Type t in types)
				{
					if (t.IsPublic && t.IsClass)
					{
						// Namespace nodes are looked up by key, which is their Name, so all
						// classes of one namespace share a single node; for example, two types in
						// N.Data produce one N.Data node with two children.
						TreeNode tnSpace = tn.Nodes[t.Namespace ?? "<global>"];

						// no namespace node found, create one
						if (tnSpace == null)
						{
							tnSpace = new TreeNode();
							tnSpace.Name = t.Namespace ?? "<global>";
							tnSpace.Text = t.Namespace;
							tnSpace.Tag = t.Namespace;
							tnSpace.ImageIndex = 1;
							tnSpace.SelectedImageIndex = 1;
							tn.Nodes.Add(tnSpace);
						}

						TreeNode tnClass = new TreeNode();
						tnClass.Text = t.Name;
						tnClass.Tag = t;
						tnClass.ImageIndex = 2;
						tnClass.SelectedImageIndex = 3;
						tnSpace.Nodes.Add(tnClass);

						if (_selectedObject != null)
						{

							if (_selectedObject.FullName == t.FullName)
							{
								selectNode = tnClass;
							}
						}
					}
				}
				tvAssemblies.Nodes.Add(tn);
			}

			if (selectNode != null)
			{
				tvAssemblies.SelectedNode = selectNode;
				selectNode.EnsureVisible();
			}
		}

		private void AddFilteredRef()
		{
			TreeNode selectNode = null;

			foreach (Assembly asmb in Assemblies)
			{
				string name = asmb.GetName().Name;
				// The prefix test is case-sensitive and matches any name that merely starts with
				// those words, so an assembly named SystemTools is hidden as well.
				if (!name.StartsWith("System") && !name.StartsWith("Microsoft"))
				{
					TreeNode tn = new TreeNode(name);
					Type[] types = GetLoadableTypes(asmb);
					foreach (Type t in types)
					{
						if (t.IsPublic && t.IsClass)
						{
							TreeNode tnSpace = tn.Nodes[t.Namespace ?? "<global>"];

							// no namespace node found, create one
							if (tnSpace == null)
							{
								tnSpace = new TreeNode();
								tnSpace.Name = t.Namespace ?? "<global>";
								tnSpace.Text = t.Namespace;
								tnSpace.Tag = t.Namespace;
								tnSpace.ImageIndex = 1;
								tnSpace.SelectedImageIndex = 1;
								tn.Nodes.Add(tnSpace);
							}

							TreeNode tnClass = new TreeNode();
							tnClass.Text = t.Name;
							tnClass.Tag = t;
							tnClass.ImageIndex = 2;
							tnClass.SelectedImageIndex = 3;
							tnSpace.Nodes.Add(tnClass);

							if (_selectedObject != null)
							{

								if (_selectedObject.FullName == t.FullName)
								{
									selectNode = tnClass;
								}
							}
						}
					}
					tvAssemblies.Nodes.Add(tn);
				}
			}

			if (selectNode != null)
			{
				tvAssemblies.SelectedNode = selectNode;
				selectNode.EnsureVisible();
			}
		}

		private static Type[] GetLoadableTypes(Assembly asmb)
		{
			try
			{
				return asmb.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				List<Type> loaded = new List<Type>();
				foreach (Type t in ex.Types)
				{
					if (t != null)
					{
						loaded.Add(t);
					}
				}
				return loaded.ToArray();
			}
		}

		private void PopulateAssemblies()
		{
			try
			{
				// Clearing first makes a checkbox toggle replace the tree rather than append a
				// second copy of it.
				tvAssemblies.Nodes.Clear();
				if (!chkHideSome.Checked)
				{
					AddAllRef();
				}
				else
				{
					AddFilteredRef();
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}


		private void chkHideSome_CheckedChanged(object sender, System.EventArgs e)
		{
			PopulateAssemblies();
		}

		/// <summary>
		/// Closes with OK only while a class is the current selection, because AfterSelect clears
		/// the choice for any other node.
		/// </summary>
		private void tvAssemblies_DoubleClick(object sender, EventArgs e)
		{
			if (_selectedObject != null)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void tvAssemblies_AfterSelect(object sender, TreeViewEventArgs e)
		{
			bool isCorrect = false;
			try
			{
				// Namespace nodes carry a string and assembly nodes carry no Tag, so for them
				// either the cast or the IsClass call throws. The catch turns that into a cleared
				// selection, and finally disables OK.
				Type t = (Type)e.Node.Tag;

				//-- if it is a Class
				if (t.IsClass)
				{
					SelectedObject = t;
					isCorrect = true;

					TreeNode tn = e.Node;

					// Walks up to the root so that SelectedAssembly becomes the text of the
					// top-level node, which is the assembly's simple name.
					while(tn.Parent != null)
					{
						tn = tn.Parent;
					}
					SelectedAssembly = tn.Text;
				}

			}
			catch  
			{
				_selectedObject = null;
			}
			finally
			{
				btnOK.Enabled = isCorrect;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void OnHelpClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ShowHelp("ObjectSelectionDialog");
		}
	}

}
