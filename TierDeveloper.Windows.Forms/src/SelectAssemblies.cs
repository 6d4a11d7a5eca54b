/*
 * Builds the list of references chosen in an add-reference dialog with three tabs: assemblies
 * loaded from the GAC folder, other projects of the solution read through EnvDTE, and a browse
 * page that lists folders and .dll files. The Load handler fills all three tabs. Clicks on each
 * list write full paths or project names into itemsToADD, which callers read through ItemsToADD
 * after the dialog closes with OK. The browse page tracks its location in three places: the
 * selected node of a tree shown in a drop-down combo, a Back stack of TreeNodes, and
 * lastSelectedNode. Every navigation path must keep those three and the list view in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Text;
using TierDeveloper.Windows.Forms;
namespace TierDeveloper.Windows.Forms
{
    public partial class SelectAssemblies : Form
    {
        /// <summary>
        /// Assemblies collected by RecurseDirs, one per file that loads.
        /// </summary>
        ArrayList _asms = new ArrayList();
        /// <summary>
        /// The browse-page node the user was last at. PushInStach pushes it onto stkPaths before
        /// replacing it. Code that selects a node itself sets this field first, so that the
        /// AfterSelect handler sees no change and does not push again.
        /// </summary>
        System.Windows.Forms.TreeNode lastSelectedNode;
        /// <summary>
        /// Back history of TreeNodes, popped by btnBack_Click. Nodes in it may since have been
        /// removed from the tree by ClearAllOtherOpenedNodes, which is why Back rebuilds detached
        /// nodes from their path.
        /// </summary>
        System.Collections.Stack stkPaths = new System.Collections.Stack();
        /// <summary>
        /// Drop-down combo that hosts the folder tree; its TreeView's SelectedNode is the location
        /// whose contents listView1 shows.
        /// </summary>
        MyTreeViewCombo treeCombo;
        /// <summary>
        /// The entry in treeCombo showing the current location, rebuilt from the node's text on
        /// each move. The numbers chosen for it match positions in the images list, where 0 is
        /// keyed desktop.bmp, 3 drive.bmp and 4 cd.bmp.
        /// </summary>
        ImageComboBoxItem selectedIndexItem = new ImageComboBoxItem();
        
        /// <summary>
        /// System image lists at three sizes; only the small one feeds listView1 and the icon
        /// lookups in EnumerateDirectory.
        /// </summary>
        private SysImageList sysilsExtraLarge;
        private SysImageList sysilsLarge;
        private SysImageList sysilsSmall;

        /// <summary>
        /// -9 marks "not looked up yet"; EnumerateDirectory fills it from the first folder it lists
        /// and reuses it afterwards.
        /// </summary>
        int _folderIconIndex = -9;
        /// <summary>
        /// Bare file names of the current browse selection, used to build the text of cmbFileNames.
        /// </summary>
        string[] itemsToShow;
        /// <summary>
        /// The dialog's result: full file paths from the .NET or Browse tabs, or project names from
        /// the Projects tab. Whichever list was clicked last overwrites it, and it stays null if
        /// nothing was picked.
        /// </summary>
        string[] itemsToADD;

        public SelectAssemblies()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads every .dll found two directory levels under the GAC folder and adds one row per
        /// assembly with name, version, culture name and path. The Assembly goes into Tag so
        /// lvAssemblies_Click can read its Location.
        /// </summary>
        void FillList()
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                string src = Environment.SystemDirectory;
                int index = src.LastIndexOf("\\");
                // Drops the last path segment of the system directory. For example,
                // "C:\Windows\System32" becomes "C:\Windows", giving the search root
                // "C:\Windows\Assembly\GAC".
                src = src.Substring(0, index);
                src = src + "\\Assembly\\GAC";
                string[] dirs = System.IO.Directory.GetDirectories(src);
                foreach (string dir in dirs)
                {
                    string[] dirs2 = System.IO.Directory.GetDirectories(dir);
                    foreach (string dir2 in dirs2)
                    {
                        string[] files = System.IO.Directory.GetFiles(dir2, "*.dll");
                        foreach (string file in files)
                        {
                            // A file that fails to load is skipped and the loop goes on; only an
                            // error reaching the folders themselves gets to the message box below.
                            try
                            {
                                Assembly asm = Assembly.LoadFrom(file);
                                AssemblyName asmb =  asm.GetName();

                                ListViewItem item = new ListViewItem(new string[] { asm.GetName().Name,
                                asm.GetName().Version.ToString(),
                                asm.GetName().CultureInfo.Name,
                                file});
                                item.Tag = asm;
                                this.lvAssemblies.Items.Add(item);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message, "Exception");
            }
        }

        private void lvAssemblies_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Rebuilds itemsToADD from every selected row, using each Assembly's Location rather than
        /// the displayed Path column. With no focused item, reading Index throws, the index becomes
        /// -1, and the previous result is kept.
        /// </summary>
        private void lvAssemblies_Click(object sender, EventArgs e)
        {
            int index;
            try
            {
                index = lvAssemblies.FocusedItem.Index;
            }
            catch
            {
                index = -1;
            }

            if (index < 0)
                return;

            this.itemsToADD = new string[lvAssemblies.SelectedItems.Count];
            for (int i = 0; i < lvAssemblies.SelectedItems.Count; i++)
            {
                Assembly asm = (Assembly)lvAssemblies.SelectedItems[i].Tag;
                this.itemsToADD[i] = asm.Location;
            }
        }

        void FillProjects()
        {
            // Reads the projects through the DTE object returned by elRefManager.GetDTE.
            EnvDTE80.DTE2 dte = elRefManager.GetDTE();
            if (dte == null) // no Visual Studio in this process: no projects to list
                return;
            EnvDTE.Projects prjs = dte.Solution.Projects;

            foreach (EnvDTE.Project prj in prjs)
            {
                if (dte.ActiveWindow.Project == prj) // skip current project.
                    continue;

                // Projects whose Properties is null are left out. The others show their name and
                // "FullPath" property, with the Project in Tag so lvProjects_Click can return its
                // Name.
                EnvDTE.Properties props = prj.Properties;
                if (props != null)
                {
                    ListViewItem item = new ListViewItem(new string[] { prj.Name, props.Item("FullPath").Value.ToString() });
                    item.Tag = prj;
                    this.lvProjects.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Walks a UI hierarchy to a fixed depth. Called with level 0, it descends one step, adds
        /// the names of the items found at level 1, and goes no deeper.
        /// </summary>
        void RecurseUI(EnvDTE.UIHierarchyItems UIH, StringBuilder sb, int level)
        {
            foreach (EnvDTE.UIHierarchyItem UIH2 in UIH)
            {
                if (level == 1)
                    this.lvProjects.Items.Add(new ListViewItem(new string[]{UIH2. Name}));

                if (level < 1)
                    RecurseUI(UIH2.UIHierarchyItems, sb, level + 1);
            }
        }
        
        /// <summary>
        /// Depth-first over a folder tree, loading every file as an assembly and adding those that
        /// load to _asms; files that fail to load are passed over.
        /// </summary>
        void RecurseDirs(String dir)
        {
            Assembly asm;
            String[] files = Directory.GetFiles(dir);
            for (int i = 0; i < files.Length; i++)
            {
                asm = null;
                try
                {
                    asm = Assembly.LoadFrom(files[i]);
                }
                catch
                {
                }
                if (asm != null)
                    this._asms.Add(asm);
            }

            String[] dirs = Directory.GetDirectories(dir);
            for (int i = 0; i < dirs.Length; i++)
            {
                RecurseDirs(dirs[i]);
            }
        }

        private void comboDrive_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lvProjects_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Same selection pattern as lvAssemblies_Click, but it stores project names, which is what
        /// ItemsToADD returns for the Projects tab.
        /// </summary>
        private void lvProjects_Click(object sender, EventArgs e)
        {
            int index;
            try
            {
                index = lvProjects.FocusedItem.Index;
            }
            catch
            {
                index = -1;
            }

            if (index < 0)
                return;

            this.itemsToADD = new string[lvProjects.SelectedItems.Count];
            for (int i = 0; i < lvProjects.SelectedItems.Count; i++)
            {
                EnvDTE.Project prj = (EnvDTE.Project)lvProjects.SelectedItems[i].Tag;
                this.itemsToADD[i] = prj.Name;
            }
        }

        /// <summary>
        /// Builds the browse page. It creates the system image lists and a TreeView wrapped in
        /// MyTreeViewCombo, then selects the tree's first node and lists its folder. The first
        /// top-level node's Tag must be a DirectoryInfo, since the cast below is unchecked.
        /// </summary>
        void FillBrowsePage()
        {

            sysilsSmall = new SysImageList(SysImageListSize.smallIcons);
            sysilsLarge = new SysImageList(SysImageListSize.largeIcons);
            comboBox2.SelectedIndex = 0;
            sysilsExtraLarge = new SysImageList(SysImageListSize.extraLargeIcons);

            System.Windows.Forms.TreeView tv = new System.Windows.Forms.TreeView();
            tv.Size = new System.Drawing.Size(215, 120);

            SysImageListHelper.SetListViewImageList(this.listView1, sysilsSmall, false);
            SysImageListHelper.SetListViewImageList(this.listView1, sysilsSmall, false); 

            tv.ImageList = this.images;

            tv.BeforeExpand += new TreeViewCancelEventHandler(this.trwFileExplorer_BeforeExpand);
            tv.AfterSelect += new TreeViewEventHandler(this.tv_AfterSelect);
            tv.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tv_NodeMouseClick);
            tv.NodeMouseHover += new TreeNodeMouseHoverEventHandler(this.tv_NodeMouseHover);

            // treeCombo takes comboBox3's size and location; comboBox3 is hidden in the designer
            // and only marks the spot.
            this.treeCombo = new MyTreeViewCombo(tv);
            this.treeCombo.ImageList = this.images;
            this.treeCombo.Size = this.comboBox3.Size;
            this.treeCombo.Location = this.comboBox3.Location;
            this.treeCombo.MouseDown += new MouseEventHandler(this.treeCombo_MouseDown);

            this.treeCombo.CreateTree();

            this.treeCombo.TreeView.SelectedNode = this.treeCombo.TreeView.Nodes[0];

            DirectoryInfo dirInfo = (DirectoryInfo)this.treeCombo.TreeView.SelectedNode.Tag;

            // Appends small closed and open folder icons after the images the designer loaded, in
            // the list shared by the tree and treeCombo.
            this.images.Images.Add(IconReader.GetFolderIcon(IconReader.IconSize.Small, IconReader.FolderType.Closed));
            this.images.Images.Add(IconReader.GetFolderIcon(IconReader.IconSize.Small, IconReader.FolderType.Open));

            this.EnumerateDirectory(dirInfo.FullName);

            // Seeds treeCombo with one entry for the starting node, so it shows a location before
            // any navigation.
            this.selectedIndexItem = new ImageComboBoxItem(0, this.treeCombo.TreeView.SelectedNode.Text, 0);
            this.treeCombo.Items.Add(this.selectedIndexItem);
            this.treeCombo.SelectedItem = this.selectedIndexItem;

            this.tabPage4.Controls.Add(this.treeCombo);

        }

        /// <summary>
        /// Hover highlight: resets colors on every node recursively, then paints the hovered node
        /// with the system highlight colors.
        /// </summary>
        void tv_NodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            TreeNode newNode = e.Node;
            if (newNode != null)
            {
                this.UnHighlightNodes(this.treeCombo.TreeView.Nodes);
                newNode.BackColor = System.Drawing.SystemColors.Highlight;
                newNode.ForeColor = System.Drawing.SystemColors.HighlightText;
            }
        
        }

        /// <summary>
        /// Adds five top-level nodes named and labelled "2" through "6" to treeCombo's tree, then
        /// shows the tree and selects the first node.
        /// </summary>
        void CreateTree()
        {
            for (int i = 2; i < 7; i++)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.Text = i.ToString();
                treeNode.Name = i.ToString();
                this.treeCombo.TreeView.Nodes.Add(treeNode);

            }
            this.treeCombo.TreeView.Visible = true;
            this.treeCombo.TreeView.SelectedNode = this.treeCombo.TreeView.Nodes[0];
        }

        /// <summary>
        /// Clicking the node that is already current changes no selection and raises no
        /// AfterSelect, which is where the drop-down is otherwise closed. This handler closes it
        /// for that case.
        /// </summary>
        private void tv_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {

            if (e.Node == this.lastSelectedNode)
                this.treeCombo.dropDown.Close();
        }

        private void tv_Click(object sender, EventArgs e)
        {
            this.SetFocus();
        }

        /// <summary>
        /// Clicking the combo toggles the drop-down tree through SetFocus.
        /// </summary>
        private void treeCombo_MouseDown(object sender, MouseEventArgs e)
        {
            this.SetFocus();
        }

        /// <summary>
        /// Navigation handler for the drop-down tree. It records the previous node for Back, swaps
        /// the treeCombo entry and lists the new location. Folder nodes lose their children after
        /// listing; drive nodes prune the tree so only the chosen drive's path stays open.
        /// </summary>
        private void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Must run before the rest: it compares e.Node with lastSelectedNode, pushes the old
            // value onto stkPaths when they differ, then moves lastSelectedNode to e.Node.
            this.PushInStach(e);

            // Every node Tag must be a DirectoryInfo or a DriveInfo; any other type takes the else
            // branch, where the DriveInfo cast throws.
            if (e.Node.Tag.GetType() == typeof(DirectoryInfo))
            {

                this.treeCombo.dropDown.Close();

                this.treeCombo.Items.Remove(this.selectedIndexItem);
                if (e.Node.Text == "Desktop")
                {
                    this.selectedIndexItem = new ImageComboBoxItem(0, e.Node.Text, 0);
                }
                else
                    this.selectedIndexItem = new ImageComboBoxItem(8, e.Node.Text, 0);
                this.treeCombo.Items.Add(this.selectedIndexItem);
                this.treeCombo.Text = e.Node.Text;

                // For a DirectoryInfo, Tag.ToString() is the path it was built with; for a
                // DriveInfo it is the Name, such as "C:\".
                this.EnumerateDirectory(e.Node.Tag.ToString());
                // Children are dropped after listing; folders opened later are added back one at a
                // time by AddNode or TraverseTreeNodes.
                e.Node.Nodes.Clear();
            }
            else
            {
                this.treeCombo.dropDown.Close();
                this.treeCombo.Items.Remove(this.selectedIndexItem);
                DriveInfo drive = (DriveInfo)e.Node.Tag;
                if (drive.DriveType == DriveType.CDRom)
                    this.selectedIndexItem = new ImageComboBoxItem(4, e.Node.Text, 0);
                else
                    this.selectedIndexItem = new ImageComboBoxItem(3, e.Node.Text, 0);
                this.treeCombo.Items.Add(this.selectedIndexItem);
                this.treeCombo.Text = e.Node.Text;

                this.EnumerateDirectory(e.Node.Tag.ToString());

                ClearAllOtherOpenedNodes(e.Node);

                // Stops here when there was no previous node or it was Desktop. Otherwise it walks
                // up from lastSelectedNode, removing each node until it reaches one whose Tag is a
                // DriveInfo.
                if ((this.lastSelectedNode == null)
                || (this.lastSelectedNode.Text == "Desktop"))
                    return;

                while (this.lastSelectedNode.Tag.GetType() != typeof(DriveInfo))
                {
                    TreeNode parentNode = this.lastSelectedNode.Parent;
                    this.lastSelectedNode.Remove();
                    this.lastSelectedNode = parentNode;
                }

                this.treeCombo.TreeView.Refresh();
            }
        }

        private void trwFileExplorer_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
        }

        /// <summary>
        /// Turns a click on a file row into the result. It fills itemsToADD with full paths, and
        /// cmbFileNames with the single name or with every name in quotes.
        /// </summary>
        private void listView1_Click(object sender, EventArgs e)
        {
            int index;
            try
            {
                index = listView1.FocusedItem.Index;
            }
            catch
            {
                index = -1;
            }

            if (index < 0)
                return;

            string nodeSelectedPath = "";
            

            TreeNode currentNode = this.treeCombo.TreeView.SelectedNode;
            
            if (currentNode.Tag.GetType() == typeof(DirectoryInfo))
            {
                DirectoryInfo dirInfo = (DirectoryInfo)currentNode.Tag;
                nodeSelectedPath = dirInfo.FullName;
            }
            else
            {
                DriveInfo drive = (DriveInfo)currentNode.Tag;
                nodeSelectedPath = drive.Name;
            }


            // EnumerateDirectory lists folders first, so with 3 subfolders, rows 0 to 2 are
            // folders and rows 3 onward are files. The folder count is read again from disk, so
            // the disk must still match the listing.
            if (index > Directory.GetDirectories(nodeSelectedPath).Length - 1)
            {
                string rootFolder = "";
                rootFolder = GetRootPath();

                this.itemsToADD = new string[this.listView1.SelectedItems.Count];
                itemsToShow = new string[this.listView1.SelectedItems.Count];
                for (int i = 0; i < this.listView1.SelectedItems.Count; i++)
                {
                    this.itemsToADD[i] = rootFolder + this.listView1.SelectedItems[i].Text;
                    itemsToShow[i] = this.listView1.SelectedItems[i].Text;
                }

                if (this.itemsToADD.Length == 1)
                {
                    this.cmbFileNames.Text = itemsToShow[0];
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < itemsToShow.Length; i++)
                    {
                        // Names are joined with no separator, as in "a.dll""b.dll", the form
                        // GetManualPath splits apart again.
                        sb.Append("\"" + itemsToShow[i] + "\"");
                    }
                    this.cmbFileNames.Text = sb.ToString();
                }

                // Setting cmbFileNames.Text above raised TextChanged and set the flag. Clearing it
                // here marks the text as coming from the list, so btnOk_Click does not reparse it.
                _manuallyEditedPath = false;
                
            }

        }

        /// <summary>
        /// Returns the current location with a trailing backslash, for joining with file names. A
        /// drive's Name already ends in one ("C:\"), while a folder's FullName does not, so
        /// "C:\Lib" becomes "C:\Lib\".
        /// </summary>
        private string GetRootPath()
        {
            string rootFolder = "";

            if (this.treeCombo.TreeView.SelectedNode.Tag.GetType() == typeof(DriveInfo))
            {

                rootFolder = ((DriveInfo)this.treeCombo.TreeView.SelectedNode.Tag).Name;

            }
            else
            {
                rootFolder = ((DirectoryInfo)this.treeCombo.TreeView.SelectedNode.Tag).FullName + "\\";
            }

            return rootFolder;
        }

        /// <summary>
        /// Multi-select form of listView1_Click. It counts the selected rows past the folder block
        /// and copies only those. Example: with 2 folders and rows 1, 3 and 4 selected, count is 2
        /// and the paths for rows 3 and 4 are stored; row 1 is a folder and is ignored. If no file
        /// is selected, the previous result stays.
        /// </summary>
        private void listView1_MouseUp(object sender, MouseEventArgs e)
        {

            if (listView1.SelectedItems.Count < 1)
                return;

            int index;

            string nodeSelectedPath = "";
            TreeNode currentNode = this.treeCombo.TreeView.SelectedNode;

            if (currentNode.Tag.GetType() == typeof(DirectoryInfo))
            {
                DirectoryInfo dirInfo = (DirectoryInfo)currentNode.Tag;
                nodeSelectedPath = dirInfo.FullName;
            }
            else
            {
                DriveInfo drive = (DriveInfo)currentNode.Tag;
                nodeSelectedPath = drive.Name;
            }

            int count = 0;

            foreach (ListViewItem lvi in this.listView1.SelectedItems)
            {
                index = lvi.Index;

                if (index > Directory.GetDirectories(nodeSelectedPath).Length - 1)
                    count++;
            }

            if (count < 1)
                return;

            string rootFolder = "";

            
            rootFolder = GetRootPath();
            
            int j = 0;

            this.itemsToADD = new string[count];
            itemsToShow = new string[count];
            for (int i = 0; i < this.listView1.SelectedItems.Count; i++)
            {
                if (this.listView1.SelectedItems[i].Index > Directory.GetDirectories(nodeSelectedPath).Length - 1)
                {
                    this.itemsToADD[j] = rootFolder + this.listView1.SelectedItems[i].Text;
                    itemsToShow[j] = this.listView1.SelectedItems[i].Text;
                    j++;
                }
            }

            if (itemsToADD.Length == 1)
            {
                cmbFileNames.Text = itemsToShow[0];
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < itemsToShow.Length; i++)
                {
                    sb.Append("\"" + itemsToShow[i] + "\"");
                }
                this.cmbFileNames.Text = sb.ToString();
            }
            _manuallyEditedPath = false;
            
        }

        /// <summary>
        /// Double-clicking a folder row opens it, first pushing the current node so Back returns to
        /// it. Double-clicking a file row closes with OK, using the itemsToADD already filled by
        /// the click handlers.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {

            int index;
            try
            {
                index = listView1.FocusedItem.Index;
            }
            catch
            {
                index = -1;
            }

            if (index < 0)
                return;

            string nodeSelectedPath = "";
            TreeNode currentNode = this.treeCombo.TreeView.SelectedNode;
            if (currentNode.Tag.GetType() == typeof(DirectoryInfo))
            {
                DirectoryInfo dirInfo = (DirectoryInfo)currentNode.Tag;
                nodeSelectedPath = dirInfo.FullName;
            }
            else
            {
                DriveInfo drive = (DriveInfo)currentNode.Tag;
                nodeSelectedPath = drive.Name;
            }

            if (index <= Directory.GetDirectories(nodeSelectedPath).Length - 1)
            {
                object clickedFolder = this.listView1.FocusedItem.Tag;
                if (clickedFolder.GetType() == typeof(DirectoryInfo))
                {
                    this.stkPaths.Push(this.treeCombo.TreeView.SelectedNode);
                    DirectoryInfo dirInfo = (DirectoryInfo)clickedFolder;
                    this.BrowseFolder(dirInfo, true);
                    return;
                }
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Lists dirInfo and, when addNodeToNode is true, adds it as a child node and makes it
        /// current. False is passed when TraverseTreeNodes has already placed the node. Back is
        /// enabled only if the stack has entries; Up is always enabled.
        /// </summary>
        private void BrowseFolder(DirectoryInfo dirInfo, bool addNodeToNode)
        {

            EnumerateDirectory(dirInfo.FullName);

            if (addNodeToNode)
                AddNode(dirInfo);

            if (stkPaths.Count > 0)
                btnBack.Enabled = true;

            btnUp.Enabled = true;
        }

        /// <summary>
        /// Adds dirInfo under the current node and selects it. lastSelectedNode is set before
        /// SelectedNode, so the AfterSelect handler sees no change and pushes nothing; the caller
        /// has already pushed the node being left.
        /// </summary>
        private void AddNode(DirectoryInfo dirInfo)
        {
            TreeNode childNode = new TreeNode();
            childNode.Name = dirInfo.Name;
            childNode.Text = dirInfo.Name;
            childNode.Tag = dirInfo;
            childNode.ImageIndex = 8;
            childNode.SelectedImageIndex = 8;
            this.treeCombo.TreeView.SelectedNode.Nodes.Add(childNode);
            this.treeCombo.TreeView.Refresh();
            this.lastSelectedNode = childNode;
            this.treeCombo.TreeView.SelectedNode = childNode;
            this.treeCombo.Items.Remove(this.selectedIndexItem);
            this.selectedIndexItem = new ImageComboBoxItem(8, this.treeCombo.TreeView.SelectedNode.Text, 0);
            this.treeCombo.Items.Add(this.selectedIndexItem);
            this.treeCombo.SelectedItem = selectedIndexItem;

        }

        /// <summary>
        /// Pops the previous location and returns to it. Assigning SelectedNode below raises
        /// AfterSelect, whose PushInStach can push the node being left. cnt records the stack size
        /// after the pop so that this extra push can be undone.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            TreeNode pathNode = (TreeNode)this.stkPaths.Pop();
            int cnt = stkPaths.Count;

            string nodeSelectedPath = "";

            if (pathNode.Tag.GetType() == typeof(DirectoryInfo))
            {
                nodeSelectedPath = ((DirectoryInfo)pathNode.Tag).FullName;
            }
            else
            {
                nodeSelectedPath = ((DriveInfo)pathNode.Tag).Name;
            }


            // A node with no TreeView was removed from the tree by pruning. It is rebuilt from its
            // path by TraverseTreeNodes, which also sets selectedIndexItem.
            if (pathNode.TreeView == null)
            {
                pathNode = TraverseTreeNodes(nodeSelectedPath);
            }
            else if (pathNode.Text == "Desktop")
                this.selectedIndexItem = new ImageComboBoxItem(0, this.treeCombo.TreeView.SelectedNode.Text, 0);
            else
                this.selectedIndexItem = new ImageComboBoxItem(3, this.treeCombo.TreeView.SelectedNode.Text, 0);

            pathNode.Nodes.Clear();

            string fullPath = "";

            if (pathNode.Tag.GetType() == typeof(DriveInfo))
                fullPath = ((DriveInfo)pathNode.Tag).Name;
            else if (pathNode.Tag.GetType() == typeof(DirectoryInfo))
                fullPath = ((DirectoryInfo)pathNode.Tag).FullName;

            treeCombo.TreeView.SelectedNode = pathNode;

            // Removes the entry that AfterSelect pushed during the assignment above, so going Back
            // does not add to its own history.
            if (stkPaths.Count > cnt)
                stkPaths.Pop();

            EnumerateDirectory(fullPath);
            this.treeCombo.Items.Add(this.selectedIndexItem);
            this.treeCombo.SelectedItem = selectedIndexItem;
            this.treeCombo.Text = this.treeCombo.TreeView.SelectedNode.Text;

            
            
            if (stkPaths.Count == 0)
                btnBack.Enabled = false;

            // Up stays enabled unless the node is at the top level.
            btnUp.Enabled = !(pathNode.Parent == null);
            return;
        }

        /// <summary>
        /// Finds or recreates the node for a full path. For "C:\Tools\Lib" the segments are "C:",
        /// "Tools" and "Lib": it looks up the top-level node named "C:\", then each folder by Name.
        /// Missing nodes are created with a DirectoryInfo built from the parent's FullPath plus the
        /// folder name. The result is selected, scrolled into view, and all other branches are
        /// pruned.
        /// </summary>
        private TreeNode TraverseTreeNodes(string fullPath)
        {
            string nodeSelectedPath = "";
            
            nodeSelectedPath = fullPath;

            string[] folders = nodeSelectedPath.Split(new char[] { '\\' });
            int idx = 0;
            TreeNode loadNode = null;

            String folder = folders[idx++].ToString() + "\\";
            // The top-level node is looked up by its Name key, so root nodes must be named like
            // "C:\" for the walk to start.
            loadNode = this.treeCombo.TreeView.Nodes[folder];
            if (loadNode != null)
            {
                while (idx < folders.Length)
                {
                    folder = folders[idx++].ToString();
                    if (loadNode.Nodes[folder] != null)
                    {
                        loadNode = loadNode.Nodes[folder];
                    }
                    else
                    {
                        TreeNode childNode = new TreeNode();
                        childNode.Name = folder;
                        childNode.Text = folder;
                        if(childNode.Text == "Desktop")
                        {
                            childNode.ImageIndex= 0;
                            childNode.SelectedImageIndex= 0;
                        }
                        else
                        {
                            childNode.ImageIndex= 7;
                            childNode.SelectedImageIndex= 7;
                        }
                        childNode.Tag = new DirectoryInfo(loadNode.FullPath + "\\" + folder);
                        
                        loadNode.Nodes.Add(childNode);
                        loadNode = childNode;
                    }
                }
            }
            treeCombo.TreeView.SelectedNode = loadNode;
            treeCombo.TreeView.Refresh();
            this.selectedIndexItem = new ImageComboBoxItem(8, this.treeCombo.TreeView.SelectedNode.Text, 0);
            loadNode.EnsureVisible();
            ClearAllOtherOpenedNodes(loadNode);

            return loadNode;
        }


        /// <summary>
        /// Prunes the tree to one open path. For a top-level node, it clears the children of every
        /// top-level node, itself included. Otherwise it walks up from rootNode removing every
        /// sibling at each level, then clears the children of the other top-level nodes.
        /// </summary>
        private void ClearAllOtherOpenedNodes(TreeNode rootNode)
        {
            if (rootNode.Parent == null)
            {
                foreach (TreeNode node in rootNode.TreeView.Nodes)
                {
                    node.Nodes.Clear();
                }
                return;
            }
            while (rootNode.Parent != null)
            {
                for (int n = rootNode.Parent.Nodes.Count - 1; n >= 0; n--)
                {
                    TreeNode node = rootNode.Parent.Nodes[n];
                    if (node != rootNode)
                    {
                        node.Nodes.Clear();
                        node.Remove();
                    }
                }
                rootNode = rootNode.Parent;
            }

            foreach (TreeNode node in rootNode.TreeView.Nodes)
            {
                if(node != rootNode)
                    node.Nodes.Clear();
            }
        }

        /// <summary>
        /// Moves to the parent of the current node. lastSelectedNode is pushed for Back, then set
        /// to the parent before SelectedNode is assigned, so AfterSelect does not push a second
        /// time.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            TreeNode parentNode = this.treeCombo.TreeView.SelectedNode.Parent;

            if (parentNode == null)
                return;

            this.stkPaths.Push(lastSelectedNode);

            if (parentNode.Tag.GetType() == typeof(DirectoryInfo))
            {
                DirectoryInfo dirInfo = (DirectoryInfo)parentNode.Tag;
                EnumerateDirectory(dirInfo.FullName);

                this.lastSelectedNode = parentNode;

                this.treeCombo.TreeView.SelectedNode = parentNode;
                this.treeCombo.Items.Remove(this.selectedIndexItem);
                if (parentNode.Text == "Desktop")
                    this.selectedIndexItem = new ImageComboBoxItem(0, this.treeCombo.TreeView.SelectedNode.Text, 0);
                else
                    this.selectedIndexItem = new ImageComboBoxItem(8, this.treeCombo.TreeView.SelectedNode.Text, 0);
            }
            else
            {
                DriveInfo drive = (DriveInfo)parentNode.Tag;
                EnumerateDirectory(drive.Name);
                this.lastSelectedNode = parentNode;
                this.treeCombo.TreeView.SelectedNode = parentNode;
                this.treeCombo.Items.Remove(this.selectedIndexItem);
                this.selectedIndexItem = new ImageComboBoxItem(3, this.treeCombo.TreeView.SelectedNode.Text, 0);
            }

            this.treeCombo.Items.Add(this.selectedIndexItem);
            this.treeCombo.SelectedItem = selectedIndexItem;

            this.lastSelectedNode = parentNode;

            // A top-level parent has nothing above it, so Up is turned off.
            if (parentNode.Parent == null)
                this.btnUp.Enabled = false;

            this.ClearAllOtherOpenedNodes(this.treeCombo.TreeView.SelectedNode);
        }

        /// <summary>
        /// Records navigation. When the node differs from lastSelectedNode, the old node goes onto
        /// stkPaths and Back is enabled; reselecting the same node records nothing. The first
        /// selection only sets lastSelectedNode.
        /// </summary>
        void PushInStach(TreeViewEventArgs e)
        {
            if (this.lastSelectedNode != null)
            {
                if (e.Node != this.lastSelectedNode)
                {
                    this.stkPaths.Push(lastSelectedNode);
                    this.btnBack.Enabled = true;
                }
            }
            this.lastSelectedNode = e.Node;
        }

        /// <summary>
        /// Refills listView1 with sorted subfolders followed by sorted .dll files of chemin; an
        /// empty chemin means the current node's location. The extension test is case-sensitive, so
        /// ".DLL" files are not shown. An exception leaves the list as far as it had got. The click
        /// handlers rely on the folders-first order.
        /// </summary>
        public void EnumerateDirectory(String chemin)
        {

            listView1.Items.Clear();
            try
            {
                if (chemin == "")
                {
                    if (this.treeCombo.TreeView.SelectedNode.Tag.GetType() == typeof(DirectoryInfo))
                    {
                        DirectoryInfo removedDir0 = (DirectoryInfo)this.treeCombo.TreeView.SelectedNode.Tag;
                        chemin = removedDir0.FullName;
                    }
                    else
                    {
                        DriveInfo removedDir0 = (DriveInfo)this.treeCombo.TreeView.SelectedNode.Tag;
                        chemin = removedDir0.Name;
                    }
                }
                string[] chemins = Directory.GetDirectories(chemin);

                Array.Sort(chemins);

                foreach (string s in chemins)
                {
                    DirectoryInfo removedDir = new DirectoryInfo(s);
                    {
                        // The icon index is looked up once, for the first folder ever listed, and
                        // reused for all later folders.
                        if (_folderIconIndex == -9)
                            _folderIconIndex = sysilsSmall.IconIndex(s, true);

                        ListViewItem lvi = new ListViewItem(removedDir.Name, _folderIconIndex);
                        lvi.Tag = removedDir;
                        listView1.Items.Add(lvi);
                    }

                }


                string[] files = Directory.GetFiles(chemin);
                Array.Sort(files);
                foreach (string file1 in files)
                {
                    FileInfo removedFile = new FileInfo(file1);
                    if (removedFile.Extension == ".dll")
                    {
                        ListViewItem lvi = new ListViewItem(removedFile.Name, sysilsSmall.IconIndex(file1, true));
                        lvi.Tag = removedFile;
                        listView1.Items.Add(lvi);
                    }
                }

            }
            catch
            { }
        }

        /// <summary>
        /// Toggles the drop-down. If it is not focused, it opens with the current node scrolled
        /// into view, highlighted and focused; otherwise it closes.
        /// </summary>
        private void SetFocus()
        {
            if (!this.treeCombo.dropDown.Focused)
            {
                this.treeCombo.ShowDropDown();
                this.treeCombo.TreeView.SelectedNode.EnsureVisible();
                this.UnHighlightNodes(this.treeCombo.TreeView.Nodes);
                this.treeCombo.TreeView.SelectedNode.BackColor = System.Drawing.SystemColors.Highlight;
                this.treeCombo.TreeView.SelectedNode.ForeColor = System.Drawing.SystemColors.HighlightText;

                this.treeCombo.TreeView.Focus();
            }
            else
            {
                this.treeCombo.dropDown.Close();
            }
        }

        /// <summary>
        /// Resets the colors of every node at every depth.
        /// </summary>
        private void UnHighlightNodes(TreeNodeCollection treeNodes)
        {
            foreach (TreeNode node in treeNodes)
            {
                node.BackColor = System.Drawing.SystemColors.Window;
                node.ForeColor = System.Drawing.SystemColors.ControlText;
                UnHighlightNodes(node.Nodes);
            }
        }

        /// <summary>
        /// Clears and refills all three tabs each time the form loads.
        /// </summary>
        private void SelectAssemblies_Load(object sender, EventArgs e)
        {

            this.lvProjects.Items.Clear();
            this.lvAssemblies.Items.Clear();
            this.FillList();
            this.FillProjects();
            this.FillBrowsePage();

        }

        /// <summary>
        /// Decides whether OK closes the dialog. A selected folder with an empty file name opens
        /// that folder instead. A selection on the .NET or Projects list closes at once. On the
        /// Browse tab, typed text is parsed by GetManualPath, and a false result keeps the dialog
        /// open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            bool returnTrue = true;

            if (this.listView1.SelectedItems.Count > 0 && cmbFileNames.Text == "")
            {
                // Only the last selected row is examined.
                object clickedFolder = this.listView1.SelectedItems[this.listView1.SelectedItems.Count - 1].Tag;
                if (clickedFolder.GetType() == typeof(DirectoryInfo))
                {
                    this.stkPaths.Push(this.treeCombo.TreeView.SelectedNode);
                    DirectoryInfo dirInfo = (DirectoryInfo)clickedFolder;
                    this.BrowseFolder(dirInfo, true);
                    return;
                }
            }

            // These lists are checked before the Browse tab, so any selection in them closes the
            // dialog with the current itemsToADD.
            if (this.lvAssemblies.SelectedItems.Count > 0)
            {
                if (returnTrue)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    return;
                }
            }
            else if (this.lvProjects.SelectedItems.Count > 0)
            {
                if (returnTrue)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    return;
                }

            }
            else if(!tabPage4.Visible)
            {
                return;
            }

            if(tabPage4.Visible && _manuallyEditedPath)
            {
                returnTrue = GetManualPath();
            }

            if (returnTrue)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }


            
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Set by every change to the cmbFileNames text, including changes made in code. The list
        /// handlers clear it after writing the box, so true means the text was typed.
        /// </summary>
        bool _manuallyEditedPath = false;
        private void cmbFileNames_TextChanged(object sender, EventArgs e)
        {
            this._manuallyEditedPath = true;
        }

        /// <summary>
        /// Turns typed text into the result. Text starting with a quote is split into names joined
        /// to the current folder. A folder path, absolute or relative, is opened and false returned
        /// so the dialog stays open. A relative file name becomes the only item; anything else
        /// shows a message and returns false.
        /// </summary>
        private bool GetManualPath()
        {
            string rootFolder = GetRootPath();

            if (cmbFileNames.Text.StartsWith("\""))
            {
                int beginIndex = 0;
                int i = 0;
                StringBuilder sb = new StringBuilder();
                // Each pass takes the text from one quote up to the next. For "a.dll""b.dll" the
                // pieces are "a.dll, ", "b.dll and ", which trim to a.dll, empty, b.dll and empty;
                // the empty ones vanish in the split on ';' below.
                while (beginIndex < this.cmbFileNames.Text.Length)
                {
                    int endIndex = cmbFileNames.Text.IndexOf("\"", beginIndex + 1);
                    if (endIndex < 0)
                        endIndex = cmbFileNames.Text.Length;
                    string s = cmbFileNames.Text.Substring(beginIndex, endIndex - beginIndex);
                    beginIndex += s.Length;
                    s = s.Trim(new char[] { '\"' });
                    sb.Append(s);
                    sb.Append(";");
                }

                // The array is sized by the name count, but only names that exist as files in the
                // current folder are stored, and the array is then trimmed to those. True
                // is returned either way.
                string[] items = sb.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                this.itemsToADD = new string[items.Length];
                foreach (string item in items)
                {
                    if (File.Exists(rootFolder + item))
                    {
                        this.itemsToADD[i++] = rootFolder + item;
                    }

                }
                Array.Resize(ref this.itemsToADD, i);
                return true;

            }
            else
            {
                string path = cmbFileNames.Text;
                DirectoryInfo dInfo = null;
                // The text is tried first as an absolute folder path, then as a folder relative to
                // the current location.
                if (Directory.Exists(path))
                {
                    dInfo = new DirectoryInfo(path);
                }
                else
                    if (Directory.Exists(rootFolder + path))
                    {
                        dInfo = new DirectoryInfo(rootFolder + path);
                    }

                if (dInfo != null)
                {
                    // The folder's drive root, such as "C:\", must match a top-level node's Name.
                    // When none does, false is returned and the dialog stays open.
                    TreeNode rootNode = GetRootNode(dInfo.Root.Name);
                    if (rootNode != null)
                    {
                        this.stkPaths.Push(this.treeCombo.TreeView.SelectedNode);
                        int cnt = this.stkPaths.Count;
                        TraverseTreeNodes(dInfo.FullName);
                        if (this.stkPaths.Count > cnt)
                            this.stkPaths.Pop();
                        this.BrowseFolder(dInfo, false);
                        return false;
                    }
                    return false;
                }
                else
                {
                    path = rootFolder + path;
                    if (File.Exists(path))
                    {
                        this.itemsToADD = new string[1];
                        this.itemsToADD[0] = path;

                    }
                    else
                    {
                        MessageBox.Show(path + "\nFile not found. \nPlease verify that correct file name was given.");
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Linear search of the top-level nodes by exact Name; returns null when none matches.
        /// </summary>
        private TreeNode GetRootNode(string p)
        {
            foreach (TreeNode node in this.treeCombo.TreeView.Nodes)
            {
                if (node.Name == p)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Read by the caller after the dialog returns OK. It holds paths or project names
        /// depending on the tab used, or null when nothing was chosen.
        /// </summary>
        public string[] ItemsToADD
        {
            get
            {
                return this.itemsToADD;
            }
        }

    }
}
