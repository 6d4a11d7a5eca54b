/*
 * Supplies an owner-drawn list box that shows each image of an assigned ImageList as its own row,
 * followed by a final "(none)" row. Setting ImageList rebuilds the items by adding each image's
 * index as an item, and OnDrawItem then draws the image at that index beside its text. When there
 * are no images, and always for the last row, a small outlined placeholder icon is drawn instead.
 */
namespace TierDeveloper.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	// Custom ListBox that draws an image infront of the string
	[global::System.ComponentModel.ToolboxItem(false)]
	public sealed class ImageListBox : ListBox
	{
		// The underlying ImageList used in the control
		ImageList imageList;
		/// <summary>
		/// Placeholder icon for the "(none)" row and for the case of no images; it is built once in
		/// the constructor.
		/// </summary>
		Icon oIcon;
		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);
		// Called when Control is created - Override and initialize defaults
		// to control
		public ImageListBox() : base()
		{
			// Draws a one-pixel black outline on a 16x16 bitmap and makes an icon from it; the
			// Graphics and Bitmap are disposed once the icon handle exists.
			int iSize = 16;
			Bitmap b = new Bitmap(iSize, iSize);
			Graphics g = Graphics.FromImage(b);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			Rectangle r = new Rectangle(0, 0, b.Width - 1, b.Height - 1);
			g.DrawRectangle(new Pen(new SolidBrush(Color.Black)), r);
			g.FillRectangle(new SolidBrush(Color.Transparent), r);
			IntPtr hIcon = b.GetHicon();
			using (Icon tmpIcon = Icon.FromHandle(hIcon))
				oIcon = (Icon)tmpIcon.Clone();
			try { DestroyIcon(hIcon); }
			catch (TypeLoadException) { }
			g.Dispose();
			b.Dispose();
			ListBoxIcon = oIcon;
			// Set default sizes (height) of items for control
			// This is useful if not image list is provided
			this.ItemHeight = 25; // 25 px height
			// Let WinForms know that we will draw the items manually
			this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		}
		// Icon used in the Control
		[global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible) 
		 ,global::System.ComponentModel.Browsable(false)]
		public Icon ListBoxIcon
		{
			get { return oIcon; }
			set { oIcon = value; }
		}
		// Set the ImageList to be used in the Control
		[global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible) 
		 ,global::System.ComponentModel.Browsable(false)]
		public ImageList ImageList
		{
			get { return imageList; }
			set
			{
				imageList = value;
				// Then update the Items:
				if (imageList == null || imageList.Images.Count == 0)
				{
					// A missing or empty list still leaves a single "(none)" row, so there is
					// always at least one item.
					this.Items.Clear();
					this.Items.Add("(none)");
					return;
				}
				if (imageList != null && imageList.Images.Count > 0)
				{
					this.Items.Clear();
					// Rows are 10 px taller than the images, so 16 px images give 26 px rows.
					// Three images give the items 0, 1, 2 and "(none)".
					this.ItemHeight = imageList.ImageSize.Height + 10;
					for (int i = 0; i < imageList.Images.Count; i++)
						this.Items.Add(i);
					this.Items.Add("(none)");
				}
			}
		}

		// Override the OnDrawItem method, so that we take matters into our own hand
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Index can be -1, so these checks stop drawing before any Items lookup.
			base.OnDrawItem(e);
			// Abort if index is out of range:
			if (e.Index < 0)
				return;
			if (Items.Count <= 0)
				return;
			if (e.Index >= this.Items.Count)
				return;
			e.DrawBackground();
			e.DrawFocusRectangle();

			// If no ImageList is provided, or ImageList contains 0 images,
			// Draw default icon (i.e. no imagedata set)
			if (ImageList == null || ImageList.Images.Count == 0 || e.Index == Items.Count - 1)
			{
				// On this path the text starts at X+19, which leaves 16 px for the icon and a 3 px
				// gap.
				e.Graphics.DrawIcon(oIcon, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 5, oIcon.Width, oIcon.Height));
				using (SolidBrush textBrush = new SolidBrush(e.ForeColor))
					e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, textBrush, e.Bounds.X + 16 + 3, e.Bounds.Y + 5);
				return;
			}

			// Only rows before the final "(none)" row have a matching image, because item i was
			// added for image i.
			if (e.Index < Items.Count - 1)
				// Draw image:
				using (Image rowImage = ImageList.Images[e.Index])
					e.Graphics.DrawImage(rowImage, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 5, ImageList.ImageSize.Width, ImageList.ImageSize.Height));
			else
				e.Graphics.DrawIcon(oIcon, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 5, oIcon.Width, oIcon.Height));

			// Draw string:
			using (SolidBrush textBrush = new SolidBrush(e.ForeColor))
			using (Image textImage = ImageList.Images[e.Index])
				e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, textBrush, e.Bounds.X + textImage.Width + 3, e.Bounds.Y + 5);
		}
	} // class ImageListBox
}
