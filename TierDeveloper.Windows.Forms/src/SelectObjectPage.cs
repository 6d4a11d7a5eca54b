/*
 * Builds a three-level tree of assembly, namespace and public class from the assembly list it is
 * given, lets the user pick one class, and reports every selection to the hosting wizard.
 * Construction stores the preselected type, the list and the page kind, and the Load event then
 * builds the tree, filtered first because the hide checkbox starts checked. Toggling that checkbox
 * rebuilds the tree with or without assemblies whose names begin with System or Microsoft.
 * Choosing a node stores its Type tag and tells the wizard whether the choice is a class, while a
 * double-click presses the wizard's Next or Finish button. Adding references through a dialog
 * reloads the list from elRefManager and pushes it to the sibling page, which is found by
 * reflection on the parent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// One class serves two wizard pages, and the PageType passed in decides the title, the image,
    /// the wizard callback and which button a double-click presses.
    /// </summary>
    public class SelectObjectPage : InteriorWizardPage
    {
        #region Designer Variables
        /// <summary>
        /// Owns the image list so that Dispose releases it along with the page.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnAddRef;
        private System.Windows.Forms.TreeView tvAssemblies;
        private System.Windows.Forms.CheckBox chkHideSome;
        private System.Windows.Forms.ImageList imageList1;
        #endregion

        #region Variable Declarations
        /// <summary>
        /// Holds the chosen class. It starts as the type passed to the constructor, and AfterSelect
        /// overwrites it on every selection, setting it to null when the chosen node carries no
        /// Type.
        /// </summary>
        private Type _selectedObjectType;
        /// <summary>
        /// Both tree builders enumerate this list, so it must be assigned before the page loads or
        /// before PopulateAssemblies is called.
        /// </summary>
        private IList<Assembly> _assemblies;
        /// <summary>
        /// Tells the two page kinds apart: DomainObjectPage versus any other value, which the
        /// constructor and the handlers treat as the persistence page.
        /// </summary>
        private PageType _pageType;
        #endregion

        #region Designer Code

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose, and base.Dispose
            // always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectObjectPage));
            this.btnAddRef = new System.Windows.Forms.Button();
            this.tvAssemblies = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.chkHideSome = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_headerPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_titleLabel
            // 
            this.m_titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_titleLabel.Location = new System.Drawing.Point(88, 19);
            this.m_titleLabel.Size = new System.Drawing.Size(389, 32);
            this.m_titleLabel.Text = "Select the Domain Object You Wish to Bind to";
            // 
            // m_subtitleLabel
            // 
            this.m_subtitleLabel.BackColor = System.Drawing.SystemColors.Control;
            this.m_subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_subtitleLabel.Location = new System.Drawing.Point(13, 71);
            this.m_subtitleLabel.Size = new System.Drawing.Size(550, 26);
            this.m_subtitleLabel.Text = "In which assembly is the domain object located? (If your object does not appear, cancel the wizard and rebuild the project that contains your object. )";
            // 
            // m_headerPanel
            // 
            this.m_headerPanel.Size = new System.Drawing.Size(576, 68);
            // 
            // m_headerPicture
            // 
            this.m_headerPicture.Image = global::TierDeveloper.Windows.Forms.Properties.Resources.domain_objects2;
            this.m_headerPicture.Location = new System.Drawing.Point(3, 3);
            this.m_headerPicture.Size = new System.Drawing.Size(67, 53);
            // 
            // m_headerSeparator
            // 
            this.m_headerSeparator.Location = new System.Drawing.Point(3, 58);
            this.m_headerSeparator.Size = new System.Drawing.Size(576, 10);
            this.m_headerSeparator.Visible = false;
            this.m_headerSeparator.Enter += new System.EventHandler(this.m_headerSeparator_Enter);
            // 
            // btnAddRef
            // 
            this.btnAddRef.Location = new System.Drawing.Point(451, 109);
            this.btnAddRef.Name = "btnAddRef";
            this.btnAddRef.Size = new System.Drawing.Size(112, 23);
            this.btnAddRef.TabIndex = 15;
            this.btnAddRef.Text = "Add Reference...";
            this.btnAddRef.UseVisualStyleBackColor = true;
            this.btnAddRef.Click += new System.EventHandler(this.btnAddRef_Click);
            // 
            // tvAssemblies
            // 
            this.tvAssemblies.HideSelection = false;
            this.tvAssemblies.ImageIndex = 0;
            this.tvAssemblies.ImageList = this.imageList1;
            this.tvAssemblies.Location = new System.Drawing.Point(16, 109);
            this.tvAssemblies.Name = "tvAssemblies";
            this.tvAssemblies.SelectedImageIndex = 0;
            this.tvAssemblies.Size = new System.Drawing.Size(429, 221);
            this.tvAssemblies.TabIndex = 14;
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
            // chkHideSome
            // 
            this.chkHideSome.AutoSize = true;
            this.chkHideSome.Checked = true;
            this.chkHideSome.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkHideSome.Location = new System.Drawing.Point(16, 341);
            this.chkHideSome.Name = "chkHideSome";
            this.chkHideSome.Size = new System.Drawing.Size(269, 17);
            this.chkHideSome.TabIndex = 16;
            this.chkHideSome.Text = "Hide assemblies that begin with Microsoft or System";
            this.chkHideSome.UseVisualStyleBackColor = true;
            this.chkHideSome.CheckedChanged += new System.EventHandler(this.chkHideSome_CheckedChanged);
            // 
            // SelectObjectPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkHideSome);
            this.Controls.Add(this.btnAddRef);
            this.Controls.Add(this.tvAssemblies);
            this.Name = "SelectObjectPage";
            this.Load += new System.EventHandler(this.SelectDomainObject_Load);
            this.Controls.SetChildIndex(this.m_headerPanel, 0);
            this.Controls.SetChildIndex(this.m_headerSeparator, 0);
            this.Controls.SetChildIndex(this.m_titleLabel, 0);
            this.Controls.SetChildIndex(this.m_subtitleLabel, 0);
            this.Controls.SetChildIndex(this.m_headerPicture, 0);
            this.Controls.SetChildIndex(this.tvAssemblies, 0);
            this.Controls.SetChildIndex(this.btnAddRef, 0);
            this.Controls.SetChildIndex(this.chkHideSome, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_headerPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Default Constructor

        /// <summary>
        /// Builds only the controls. Assemblies is left unset here and must be assigned before Load
        /// runs.
        /// </summary>
        public SelectObjectPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Default constructor for the SelectObjectPage
        /// </summary>
        /// <param name="selObject">The selected object (default set to the passed in SeleObject</param>
        public SelectObjectPage(Type selObject, IList<Assembly> assemblies, PageType pageType)
        {
            InitializeComponent();

            this.SelectedObject = selObject;
            this.Assemblies = assemblies;
            _pageType = pageType;

            // Only the persistence page swaps its header text and picture. The domain page keeps
            // the designer's defaults.
            if (pageType == PageType.PersistentObjectPage)
            {
                // Change labels and image here
                this.m_titleLabel.Text ="Select the Persistence Object";
                this.m_subtitleLabel.Text = "In which assembly is the persistence object located? (If your object does not appear, cancel the wizard and rebuild the project that contains your object. )";
                this.m_headerPicture.Image = global::TierDeveloper.Windows.Forms.Properties.Resources.peristence_objects;
            }
        }
        #endregion

        #region Default Load Event, calls methods to set and configure Drop down lists

        private void SelectDomainObject_Load(object sender, EventArgs e)
        {
                tvAssemblies.Nodes.Clear();
                // Building the tree at load time means the tree reflects the values assigned
                // before the page is shown, including any preselected type.
                PopulateAssemblies();
                this.BringToFront();
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Read/Write selected object
        /// </summary>
        public Type SelectedObject
        {
            get { return _selectedObjectType; }
            set { _selectedObjectType = value; }
        }

        /// <summary>
        /// Assemblies available for selecting domain objects
        /// </summary>
        public IList<Assembly> Assemblies
        {
            get { return _assemblies; }
            set { _assemblies = value; }
        }

        /// <summary>
        /// Read/Write PageType
        /// </summary>
        public PageType PageType
        {
            get { return _pageType; }
            set { _pageType = value; }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Find a Type in the specified assembly
        /// WARNING:  TYPE MUST MATCH THE CASE OF THE PARAM P
        /// </summary>
        /// <param name="asmbly">The assembly you are looking through</param>
        /// <param name="p">The name of the Type (class) we are looking for</param>
        /// <returns>The type found</returns>
        private Type GetObject(Assembly asmbly, string p)
        {
            // GetTypes loads every type in the assembly, so a type that cannot load makes it throw
            // and no match is returned.
            Type[] types = asmbly.GetTypes();
            foreach (Type t in types)
            {
                // Compares against the short Name, case-sensitively, with no namespace. The first
                // match in GetTypes order wins, so "Order" matches a class named Order in any
                // namespace and never matches "order".
                if (t.Name == p)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an assembly
        /// </summary>
        /// <param name="asmName">Name of an assembly</param>
        /// <returns>Assembly</returns>
        private Assembly GetAssembly(string asmName)
        {
            foreach (Assembly assembly in _assemblies)
            {
                // An assembly matches when the Name of an AssemblyItem built from it equals
                // asmName. The first match is returned, and null is returned when none match.
                if (new AssemblyItem(assembly).Name == asmName)
                {
                    return assembly;
                }
            }
            return null;
        }

        /// <summary>
        /// Method to add all references in the system (not filtered)
        /// </summary>
        private void AddAllRef()
        {
            foreach (Assembly assembly in _assemblies)
            {
                // Create an Assembly node with the short Assembly name
                TreeNode parentAssemblyNode =
                    new TreeNode(assembly.GetName().Name);

                // Make sure the reference is known to the reference manager
                elRefManager.GetReference(assembly.Location);

                // Setup the image
                parentAssemblyNode.ImageIndex = 0;
                // Index 0 of the image list is the assembly bitmap. Index 1 is for namespaces, and
                // 2 and 3 are an object shown normally and when selected.
                parentAssemblyNode.SelectedImageIndex = 0;

                // If GetTypes throws here, the loop ends before the node is added below, so the
                // failing assembly gets no partial node. The exception goes on to
                // PopulateAssemblies.
                Type[] types = assembly.GetTypes();
                foreach (Type t in types)
                {
                    // Interfaces, structs, enums and nested or non-public classes are skipped. A
                    // nested public class has IsPublic false, so it never appears.
                    if (t.IsClass && t.IsPublic)
                    {
                        // The collection indexer looks up a child by its Name key, so setting Name
                        // on a new namespace node lets later types in the same namespace land
                        // under that same node.
                        TreeNode namespaceNode = parentAssemblyNode.Nodes[t.Namespace ?? "<global>"];

                        if (namespaceNode == null)
                        {
                            namespaceNode = new TreeNode();
                            namespaceNode.Name = t.Namespace ?? "<global>";
                            namespaceNode.Text = t.Namespace;
                            // Namespace nodes carry a string tag rather than a Type, which is how
                            // AfterSelect tells them apart from class nodes.
                            namespaceNode.Tag = t.Namespace;
                            namespaceNode.ImageIndex = 1;
                            namespaceNode.SelectedImageIndex = 1;
                            parentAssemblyNode.Nodes.Add(namespaceNode);
                        }

                        TreeNode objectNode = new TreeNode();
                        objectNode.Text = t.Name;
                        // The Type in the Tag is what AfterSelect stores as the selected object.
                        objectNode.Tag = t;
                        objectNode.ImageIndex = 2;
                        objectNode.SelectedImageIndex = 3;

                        namespaceNode.Nodes.Add(objectNode);

                        // While we are filling this out, let's make sure
                        // if the object type exists, that we have it
                        // selected
                        if (_selectedObjectType != null &&
                            _selectedObjectType == t)
                        {
                            // Marks the class node of the preselected type as the
                            // tree's selection, and EnsureVisible expands its parents and scrolls
                            // it into view.
                            this.tvAssemblies.SelectedNode = objectNode;
                            objectNode.EnsureVisible();
                        }
                    }
                }
                // Assembly nodes are added to the tree in list order, each one complete with its
                // namespaces and classes.
                tvAssemblies.Nodes.Add(parentAssemblyNode);
            }
        }

        private void SortAssemblies()
        {
            
        }

        /// <summary>
        /// Method to add filtered referrences (hides common sys assemblies)
        /// </summary>
        private void AddFilteredRef()
        {
            // Loop through assemblies
            foreach (Assembly assembly in _assemblies)
            {
                // Get the name of the assembly
                string asmbly = assembly.GetName().Name;
                
                // Check for the System assemblies (Prefix search)
                if (!asmbly.StartsWith("System") &&
                    !asmbly.StartsWith("Microsoft"))
                {
                    // Create an Assembly node with the short Assembly name
                    TreeNode parentAssemblyNode =
                        new TreeNode(asmbly);

                    // Get all the types in this assembly
                    Type[] types = assembly.GetTypes();

                    // Loop through the types
                    foreach (Type t in types)
                    {
                        // Restrict the type to public and class objects
                        if (t.IsPublic && t.IsClass)
                        {
                            // Get a leaf node with the Namespace for
                            // the property "Name"
                            TreeNode namespaceNode =
                                parentAssemblyNode.Nodes[t.Namespace ?? "<global>"];

                            // If the leaf node does not exist
                            if (namespaceNode == null)
                            {
                                // Create a new leaf node
                                namespaceNode = new TreeNode();
                                // Set the name property to the namespace
                                namespaceNode.Name = t.Namespace ?? "<global>";
                                // Set the text property to the namespace
                                namespaceNode.Text = t.Namespace;
                                // Set the tag property to the namespace
                                namespaceNode.Tag = t.Namespace;
                                // Set the image index
                                namespaceNode.ImageIndex = 1;
                                // Set the selected image index
                                namespaceNode.SelectedImageIndex = 1;
                                // Add namespace leaf node to the
                                // parent (assembly node)
                                parentAssemblyNode.Nodes.Add(namespaceNode);
                            }

                            // Add the type name as the leaf node
                            TreeNode objectNode =
                                new TreeNode();
                            // Only the short class name is shown. The namespace is visible from
                            // the parent node.
                            objectNode.Text = t.Name;

                            // Set the tag to the actual type
                            // (the user will be returned the actual
                            // type later, defined in the BVE designer
                            // as SelectedObject);
                            objectNode.Tag = t;
                            objectNode.ImageIndex = 2;
                            objectNode.SelectedImageIndex = 3;
                            // Classes appear under their namespace in GetTypes order, and no
                            // sorting is applied.
                            namespaceNode.Nodes.Add(objectNode);

                            // While we are now populating, we need to
                            // check if we already have a SelectedObject
                            // that is the same as the type we are about to
                            // populate, if this is the case, we need to mark
                            // the tree node as selected
                            if (_selectedObjectType != null &&
                                _selectedObjectType == t)
                            {
                                // The same preselection step as in the unfiltered builder, taken
                                // only when the preselected type lives in a visible assembly.
                                this.tvAssemblies.SelectedNode = objectNode;
                                objectNode.EnsureVisible();
                            }
                        }
                    }
                    // Add the Assembly node to the Treeview
                    tvAssemblies.Nodes.Add(parentAssemblyNode);
                }
            }
        }

        /// <summary>
        /// Populate the assemblies tree
        /// </summary>
        public void PopulateAssemblies()
        {
            // Any exception from either builder, such as a failing GetTypes, is shown as a message
            // box. The tree then keeps the assembly nodes added before the failure.
            try
            {
                // Clearing first makes each call a full rebuild, which the checkbox handler and
                // the reference dialog rely on.
                this.tvAssemblies.Nodes.Clear();
                // Determine to show all assemblies
                if (!this.chkHideSome.Checked)
                {
                    AddAllRef();
                }
                    // Add only the filtered namespaces
                else
                {
                    AddFilteredRef();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        #endregion

        private void chkHideSome_CheckedChanged(object sender, EventArgs e)
        {
            // Each toggle rebuilds the whole tree from the current Assemblies list.
            PopulateAssemblies();
        }

        #region Wizard Page Overrides

        protected internal override string OnWizardNext()
        {
            // The navigation hooks return an empty string and Finish returns true, with no check
            // of the selection, which this page reports through AfterSelect instead.
            return "";
        }

        protected internal override string OnWizardBack()
        {
            return "";
        }

        protected internal override bool OnWizardFinish()
        {
            return true;
        }

        private void tvAssemblies_DoubleClick(object sender, EventArgs e)
        {
            // A double-click acts only when a class is currently stored, so double-clicking an
            // assembly or namespace node does nothing.
            if (_selectedObjectType != null)
            {
                ObjectSelectionWizard bse;

                // Check the page type
                if (_pageType == PageType.DomainObjectPage)
                {
                    // Get the parent
                    bse =
                        (ObjectSelectionWizard)this.tvAssemblies.Parent.Parent;

                    // Simulate clicking next
                    ((Button)bse.Controls["m_nextButton"]).PerformClick();
                }
                else
                {
                    // Get the parent
                    bse =
                    (ObjectSelectionWizard)this.tvAssemblies.Parent.Parent;

                    // Simulate clicking finish
                    ((Button)bse.Controls["m_finishButton"]).PerformClick();
                }


            }
        }

        /// <summary>
        /// Runs on every selection, whether made by the user or by code.
        /// </summary>
        private void tvAssemblies_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The wizard is reached as the tree's grandparent, the same assumption the
            // double-click handler makes.
            ObjectSelectionWizard bse = (ObjectSelectionWizard)tvAssemblies.Parent.Parent;

            bool validSelection = false;


            // Resolves the node's Tag. A class node yields its Type. On a namespace node the
            // string tag fails the cast, and on an assembly node the null tag fails at IsClass.
            // Either failure lands in the catch block.
            try
            {
                // Grab the Tag (type)
                Type selectedType = (Type)e.Node.Tag;

                // Only set the selected type if it is a class
                if (selectedType.IsClass)
                {
                    _selectedObjectType = selectedType;
                    validSelection = true;
                }
            }
            catch
            {
                // Not a type
                _selectedObjectType = null;
                // validSelection default is already set to false
            }
            finally
            {
                // The finally block always reports the outcome, so the wizard hears false for an
                // assembly or namespace node and true only for a class node.
                if (_pageType == PageType.DomainObjectPage)
                {
                    bse.DomainObjectSelected(validSelection);
                }
                else
                {
                    bse.PersistentObjectSelected(validSelection);
                }
            }
        }
        #endregion

        private void btnAddRef_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the dialog and the reference checks that follow it.
            Cursor.Current = Cursors.WaitCursor;

            using (SelectAssemblies selAssem = new SelectAssemblies())
            {
                DialogResult result = selAssem.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // A cancelled dialog, a null file list or an empty one leaves the tree
                    // untouched.
                    string[] files = selAssem.ItemsToADD;
                    if (files == null)
                        return;
                    if (files.Length < 1)
                        return;

                    // The returned count decides the branch: below zero shows a general error,
                    // above zero says the reference could not be added, and exactly zero refreshes
                    // the lists.
                    int exceptions = elRefManager.CheckReferences(null, files);

                    if (exceptions < 0)
                    {
                        MessageBox.Show("An error occurred adding this reference");
                    }
                    if (exceptions > 0)
                    {
                        MessageBox.Show("Could not add Reference. \nCheck its spelling and try again");
                    }
                    if (exceptions == 0)
                    {
                        this.tvAssemblies.Nodes.Clear();
                        // Replaces the list given to the constructor with the full set now held by
                        // elRefManager.
                        Assemblies = elRefManager.GetReferences();
                        // Each page refreshes its sibling: the persistence page updates the
                        // parent's DomainPage, and the domain page updates PersistencePage. Both
                        // are found by name through reflection, so the parent must expose those
                        // properties holding SelectObjectPage instances.
                        if (this.PageType != PageType.DomainObjectPage)
                        {
                            PropertyInfo pi = this.Parent.GetType().GetProperty("DomainPage");
                            SelectObjectPage dp = (SelectObjectPage)pi.GetValue(this.Parent, null);
                            dp.Assemblies = Assemblies;
                            MethodInfo mi = dp.GetType().GetMethod("PopulateAssemblies");
                            // Invoking PopulateAssemblies rebuilds the sibling's tree at once,
                            // with that page's own hide setting.
                            mi.Invoke(dp, null);
                        }
                        else
                        {
                            PropertyInfo pi = this.Parent.GetType().GetProperty("PersistencePage");
                            SelectObjectPage dp = (SelectObjectPage)pi.GetValue(this.Parent, null);
                            dp.Assemblies = Assemblies;
                            MethodInfo mi = dp.GetType().GetMethod("PopulateAssemblies");
                            mi.Invoke(dp, null);
                        }
                    }
                    // Runs after any accepted dialog with files, success or not. After a failure
                    // it rebuilds from the unchanged Assemblies list.
                    this.PopulateAssemblies();
                }
            }
            // The normal cursor comes back once the dialog and the refresh are done.
            Cursor.Current = Cursors.Default;
        }

        private void m_headerSeparator_Enter(object sender, EventArgs e)
        {
        }
    }
}
