/*
 * A list box that is shown as a drop-down and lets the user pick a System.Drawing HatchStyle. The
 * constructor fills the list with every hatch style and selects the starting one, with _filling
 * set so that no change event is raised while it builds. After that, each new selection is
 * reported through HatchStyleChanged with the chosen style. The host must set IWFES before a click
 * or Enter can close the drop-down, because OnClick and OnKeyDown only act when it is non-null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MWHatchStyleEventArgs = TierDeveloper.Windows.Forms.MWHatchStyleEventArgs;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Drop-down of EditorHatchStyle: lists every hatch style with a swatch drawn in the given
    /// colours. Moving the selection raises HatchStyleChanged; a click or Enter closes the drop-down.
    /// </summary>
    public class EditorHatchStyleUI : ListBox
    {
        public delegate void MWHatchStyleEventHandler(object sender, MWHatchStyleEventArgs e);

        public event MWHatchStyleEventHandler HatchStyleChanged;

        private Color _foreColor;
        private Color _backColor;
        private bool _filling;
        private IWindowsFormsEditorService _iwfes;
        private ITypeDescriptorContext _itdc;

        public EditorHatchStyleUI(HatchStyle hatchStyle, Color foreColor, Color backColor)
        {
            _foreColor = foreColor;
            _backColor = backColor;
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 18;
            Height = 12 * ItemHeight;
            BorderStyle = BorderStyle.None;
            // _filling stays true until the starting selection is made, so OnSelectedIndexChanged
            // stays silent during construction.
            _filling = true;
            // Enum.GetValues can return one value several times when names are aliases. Contains
            // compares boxed values, so each distinct style is listed once.
            foreach (HatchStyle hs in Enum.GetValues(typeof(HatchStyle)))
                if (!Items.Contains(hs))
                    Items.Add(hs);
            HatchStyle = hatchStyle;
            _filling = false;
        }

        public IWindowsFormsEditorService IWFES
        {
            get { return _iwfes; }
            set { _iwfes = value; }
        }

        public ITypeDescriptorContext ITDC
        {
            get { return _itdc; }
            set { _itdc = value; }
        }

        public HatchStyle HatchStyle
        {
            // With nothing selected, the getter reports HatchStyle.Min instead of failing on a
            // null cast.
            get { return SelectedItem == null ? HatchStyle.Min : (HatchStyle)SelectedItem; }
            set { SelectedItem = value; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!_filling && SelectedItem != null && HatchStyleChanged != null)
                HatchStyleChanged(this, new MWHatchStyleEventArgs(HatchStyle));
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index of -1 arrives when the list is empty or nothing is drawn, so there is no
            // item to paint.
            if (e.Index < 0)
                return;
            e.DrawBackground();
            HatchStyle hs = (HatchStyle)Items[e.Index];
            // With 18-pixel rows the swatch is 30 by 14 pixels, inset 2 pixels, and the name
            // starts 4 pixels to its right.
            Rectangle swatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 30, e.Bounds.Height - 4);
            using (HatchBrush brush = new HatchBrush(hs, _foreColor, _backColor))
                e.Graphics.FillRectangle(brush, swatch);
            e.Graphics.DrawRectangle(Pens.Black, swatch);
            using (Brush text = new SolidBrush(e.ForeColor))
                e.Graphics.DrawString(hs.ToString(), e.Font, text, swatch.Right + 4, e.Bounds.Y + 2);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (IWFES != null)
                IWFES.CloseDropDown();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Reporting Enter as an input key makes it reach OnKeyDown instead of being handled as
            // a dialog key.
            return keyData == Keys.Return || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Return && IWFES != null)
                IWFES.CloseDropDown();
        }
    }
}
