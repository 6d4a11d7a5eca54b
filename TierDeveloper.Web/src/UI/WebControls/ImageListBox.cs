/*
 * An owner-drawn list box with one row per image of an assigned ImageList, each labelled with its
 * index, followed by a trailing "(none)" row drawn with a small outlined square icon. The
 * constructor builds that icon in memory and switches the control to fixed-height owner drawing.
 * Assigning ImageList rebuilds the items and the row height, and OnDrawItem then decides per row
 * whether to paint an image or the icon. Items are plain integers, so an item's value is also its
 * image index.
 */
using System;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace TierDeveloper.Web.UI.WebControls {
    [ToolboxItem(false)]
    public sealed class ImageListBox : ListBox {
        ImageList imageList;
        Icon oIcon;

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public ImageListBox() {
            // init the image icon
            int hi = 16;
            // This renders a 16x16 bitmap with a black 15x15 outline and turns it into an icon. A
            // clone is kept so the unmanaged handle from GetHicon can be released at once.
            Bitmap ico = new Bitmap(hi, hi);
            Graphics graphic = Graphics.FromImage(ico);
            graphic.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle rect = new Rectangle(0, 0, ico.Width - 1, ico.Height - 1);
            graphic.DrawRectangle(new Pen(new SolidBrush(Color.Black)), rect);
            graphic.FillRectangle(new SolidBrush(Color.Transparent), rect);
            IntPtr hIcon = ico.GetHicon();
            using (Icon tmpIcon = Icon.FromHandle(hIcon)) oIcon = (Icon)tmpIcon.Clone();
            // TypeLoadException is swallowed so that a failed user32 call does not stop
            // construction. The cloned icon stays usable either way.
            try { DestroyIcon(hIcon); }
            catch (TypeLoadException) { }
            graphic.Dispose();
            ico.Dispose();
            ListBoxIcon = oIcon;
            // This is the default row height until an ImageList with images is assigned.
            this.ItemHeight = 25;
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Icon ListBoxIcon {
            get { return oIcon; }
            set { oIcon = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ImageList ImageList {
            get { return imageList; }
            set {
                imageList = value;
                // A null or empty list leaves a single "(none)" item and keeps the current
                // ItemHeight. For example, with three 32x32 images the items become 0, 1, 2,
                // "(none)" and ItemHeight becomes 42.
                if (imageList == null || imageList.Images.Count == 0) {
                    Items.Clear();
                    Items.Add("(none)");
                }
                if (imageList != null && imageList.Images.Count > 0) {
                    // load the image index
                    Items.Clear();
                    this.ItemHeight = imageList.ImageSize.Height + 10;
                    for (int i = 0; i < imageList.Images.Count; i++) Items.Add(i);
                    Items.Add("(none)");
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e) {
            base.OnDrawItem(e);
            // Rows outside the item range are ignored, which covers the index of -1 sent when
            // there is nothing to draw.
            if (e.Index >= 0 && Items.Count > 0 && e.Index < Items.Count) {
                e.DrawBackground();
                e.DrawFocusRectangle();

                // The last row is always "(none)", so it and the no-image case get the icon, with
                // text at x+19, just past the 16-pixel icon.
                if (ImageList == null || ImageList.Images.Count == 0 || e.Index == Items.Count - 1) {
                    e.Graphics.DrawIcon(oIcon, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 5, oIcon.Width, oIcon.Height));
                    using (SolidBrush brush = new SolidBrush(e.ForeColor)) e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, e.Bounds.X + 16 + 3, e.Bounds.Y + 5);
                    return;
                }

                if (e.Index < Items.Count - 1) {
                    // The image index equals the row index because the setter added the indices in
                    // order. The fetched image is disposed after drawing.
                    using (Image img = ImageList.Images[e.Index]) e.Graphics.DrawImage(img, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 5, ImageList.ImageSize.Width, ImageList.ImageSize.Height));
                }
                else {
                    e.Graphics.DrawIcon(oIcon, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 5, oIcon.Width, oIcon.Height));
                }

                // The text is the item's ToString, so image rows read "0", "1" and so on, placed 3
                // pixels to the right of the image width.
                using (SolidBrush brush = new SolidBrush(e.ForeColor)) e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, e.Bounds.X + ImageList.ImageSize.Width + 3, e.Bounds.Y + 5);
            }
        }
    }
}
