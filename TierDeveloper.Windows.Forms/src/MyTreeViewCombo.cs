// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Entry of an image combo box: text drawn after an image of the combo's ImageList, indented
    /// by Indent steps.
    /// </summary>
    public class ImageComboBoxItem
    {
        /// <summary>
        /// A value of -1 means no image; OnDrawItem skips the image for any index outside the
        /// combo's ImageList and draws only text.
        /// </summary>
        private int _imageIndex = -1;
        private string _text = "";
        private int _indent;

        public ImageComboBoxItem()
        {
        }

        public ImageComboBoxItem(int imageIndex, string text, int indent)
        {
            _imageIndex = imageIndex;
            _text = text;
            _indent = indent;
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
        }

        public string Text
        {
            get { return _text; }
        }

        public int Indent
        {
            get { return _indent; }
        }

        public override string ToString()
        {
            return _text;
        }
    }

    /// <summary>
    /// Combo box whose drop-down is a folder tree (Desktop, then one node per drive) instead of a
    /// list; the entries shown in the box itself are ImageComboBoxItems.
    /// </summary>
    public class MyTreeViewCombo : ComboBox
    {
        private TreeView _treeView;
        private ImageList _imageList;
        /// <summary>The drop-down that hosts the tree.</summary>
        public ToolStripDropDown dropDown;

        public MyTreeViewCombo(TreeView treeView)
        {
            _treeView = treeView;
            // Owner drawing routes every entry through OnDrawItem, and a height of 1 keeps the
            // combo's own list as small as allowed, since choosing happens in the tree that
            // dropDown hosts.
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
            DropDownHeight = 1;

            ToolStripControlHost host = new ToolStripControlHost(_treeView);
            host.AutoSize = false;
            host.Size = _treeView.Size;
            dropDown = new ToolStripDropDown();
            dropDown.AutoSize = true;
            dropDown.Items.Add(host);
        }

        public TreeView TreeView
        {
            get { return _treeView; }
        }

        public ImageList ImageList
        {
            get { return _imageList; }
            set { _imageList = value; }
        }

        /// <summary>
        /// Fills the tree: "Desktop" (a DirectoryInfo), then each ready drive named by its root
        /// (a DriveInfo).
        /// </summary>
        public void CreateTree()
        {
            _treeView.Nodes.Clear();
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Falls back to the user profile when the desktop path is empty or does not exist, so
            // the Desktop node always carries a directory path.
            if (string.IsNullOrEmpty(desktop) || !Directory.Exists(desktop))
                desktop = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            TreeNode desktopNode = new TreeNode("Desktop", 0, 0);
            desktopNode.Name = "Desktop";
            // Tags differ by node kind, DirectoryInfo here and DriveInfo for drives, so code
            // reading a Tag must check its type.
            desktopNode.Tag = new DirectoryInfo(desktop);
            _treeView.Nodes.Add(desktopNode);

            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                bool ready;
                // IsReady and DriveType can throw, for example on a drive that is removed; any
                // exception counts as not ready, and RAM and unknown drives are skipped as well.
                try { ready = drive.IsReady && drive.DriveType != DriveType.Ram && drive.DriveType != DriveType.Unknown; }
                catch { ready = false; }
                if (!ready)
                    continue;
                int image = drive.DriveType == DriveType.CDRom ? 4 : 3;
                TreeNode driveNode = new TreeNode(drive.Name, image, image);
                // The node key matches its root text, so a drive node can be looked up by key
                // through the tree's Nodes collection.
                driveNode.Name = drive.Name;
                driveNode.Tag = drive;
                _treeView.Nodes.Add(driveNode);
            }
        }

        /// <summary>Opens the tree below the box.</summary>
        public void ShowDropDown()
        {
            // Widens the tree to at least the box's width and never narrows it: a tree 150 wide
            // under a box 200 wide becomes 200, while a tree 300 wide stays 300.
            _treeView.Width = Math.Max(_treeView.Width, Width);
            // The point is in the box's own coordinates, so a y of Height places the drop-down
            // directly under the box's bottom edge.
            dropDown.Show(this, new Point(0, Height));
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // An index of -1 has no item, so only the background and focus rectangle are drawn.
            if (e.Index >= 0)
            {
                object item = Items[e.Index];
                ImageComboBoxItem imageItem = item as ImageComboBoxItem;
                // Each indent step is 10 pixels, so Indent 2 with Bounds.Left 5 starts at x 25.
                int x = e.Bounds.Left + (imageItem == null ? 0 : imageItem.Indent * 10);
                if (imageItem != null && _imageList != null && imageItem.ImageIndex >= 0 && imageItem.ImageIndex < _imageList.Images.Count)
                {
                    _imageList.Draw(e.Graphics, x, e.Bounds.Top, imageItem.ImageIndex);
                    // With a 16-pixel image at x 25, the text then starts at 43, leaving a 2-pixel
                    // gap.
                    x += _imageList.ImageSize.Width + 2;
                }
                using (Brush brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(item.ToString(), e.Font, brush, x, e.Bounds.Top);
            }
            e.DrawFocusRectangle();
            // Calling the base raises the DrawItem event, so attached handlers still run after the
            // custom painting.
            base.OnDrawItem(e);
        }
    }
}
