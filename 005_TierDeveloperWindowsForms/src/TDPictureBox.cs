using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Picture box for a binary (image) field: the edit form manager binds Image to the field,
    /// and a double click lets the user load another picture from a file.
    /// </summary>
    [ToolboxItem(true), Category("IxteVik WinControls")]
    public class TDPictureBox : UserControl
    {
        private PictureBox _pictureBox;

        public TDPictureBox()
        {
            _pictureBox = new PictureBox();
            _pictureBox.Dock = DockStyle.Fill;
            _pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            _pictureBox.BorderStyle = BorderStyle.FixedSingle;
            _pictureBox.DoubleClick += new EventHandler(PictureBox_DoubleClick);
            Controls.Add(_pictureBox);
        }

        [Browsable(false)]
        public PictureBox DtPictureBox
        {
            get { return _pictureBox; }
        }

        [Bindable(true), DefaultValue(null)]
        public Image Image
        {
            get { return _pictureBox.Image; }
            set
            {
                _pictureBox.Image = value;
                OnImageChanged(EventArgs.Empty);
            }
        }

        public event EventHandler ImageChanged;

        protected virtual void OnImageChanged(EventArgs e)
        {
            if (ImageChanged != null)
                ImageChanged(this, e);
        }

        private void PictureBox_DoubleClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png|All files|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Image = Image.FromFile(dialog.FileName);
            }
        }
    }
}
