using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms
{
    /// <summary>
    /// Picture box for a binary (image) field: the edit form manager binds Image to the field;
    /// the binding turns the field's bytes into a picture and a new picture (loaded by a double
    /// click, or set by the form) back into bytes (PNG) at once.
    /// </summary>
    [ToolboxItem(true), Category("IxteVik WinControls")]
    public class TDPictureBox : Control
    {
        private PictureBox _pictureBox;
        private object _fieldImage;

        public TDPictureBox()
        {
            _pictureBox = new PictureBox();
            _pictureBox.Dock = DockStyle.Fill;
            _pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            _pictureBox.BorderStyle = BorderStyle.FixedSingle;
            _pictureBox.DoubleClick += new EventHandler(PictureBox_DoubleClick);
            Controls.Add(_pictureBox);
            // The field is written when the picture changes (see Image), not when focus leaves.
            CausesValidation = false;
            DataBindings.CollectionChanged += new CollectionChangeEventHandler(DataBindings_CollectionChanged);
        }

        private void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            Binding binding = e.Element as Binding;
            if (e.Action != CollectionChangeAction.Add || binding == null || binding.PropertyName != "Image")
                return;
            binding.Format -= new ConvertEventHandler(Binding_Format);
            binding.Format += new ConvertEventHandler(Binding_Format);
            binding.Parse -= new ConvertEventHandler(Binding_Parse);
            binding.Parse += new ConvertEventHandler(Binding_Parse);
        }

        private void Binding_Format(object sender, ConvertEventArgs e)
        {
            if (e.Value is byte[])
                e.Value = Image.FromStream(new MemoryStream((byte[])e.Value));
            else if (e.Value == DBNull.Value)
                e.Value = null;
            // The binding sets Image to this next: that value comes from the field, not the user.
            _fieldImage = e.Value;
        }

        private void Binding_Parse(object sender, ConvertEventArgs e)
        {
            if (e.Value is Image && e.DesiredType == typeof(byte[]))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    ((Image)e.Value).Save(stream, ImageFormat.Png);
                    e.Value = stream.ToArray();
                }
            }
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
                if (!ReferenceEquals(value, _fieldImage))
                    foreach (Binding binding in DataBindings)
                        if (binding.PropertyName == "Image")
                            binding.WriteValue();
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
