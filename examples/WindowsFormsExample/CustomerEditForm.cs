using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsExample
{
    /// <summary>
    /// One customer (EditFormManager): Save inserts a new customer and updates a loaded one,
    /// Delete removes it, New clears the form, Details opens it read-only (for managers only).
    /// A picture picked in the list on the right becomes the customer's photo.
    /// </summary>
    public partial class CustomerEditForm : Form
    {
        private Hashtable _hashTable;

        public CustomerEditForm()
        {
            InitializeComponent();
            foreach (Color color in new Color[] { Color.SteelBlue, Color.IndianRed, Color.SeaGreen })
            {
                Bitmap picture = new Bitmap(32, 32);
                using (Graphics g = Graphics.FromImage(picture))
                {
                    g.Clear(color);
                    g.FillEllipse(Brushes.White, 8, 4, 16, 16);
                }
                imageList1.Images.Add(picture);
            }
            lstPictures.ImageList = imageList1;
        }

        /// <summary>"Method" and "prm0", "prm1"... given by the command that opens this form.</summary>
        public Hashtable HashTable
        {
            get { return _hashTable; }
            set { _hashTable = value; }
        }

        private void lstPictures_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = lstPictures.SelectedIndex;
            tdPhoto.Image = index >= 0 && index < imageList1.Images.Count ? imageList1.Images[index] : null;
        }
    }
}
