/*
 * Tracks a control's last normal-state position and size, its splitter distance, and its checkbox
 * state by handling the control's own events. The wasMoved, wasResized and wasClicked flags show
 * which values have really been captured since the object was created. The stored fields are
 * public so that other code can read and restore them.
 */
using System;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.Utility
{
    public class Properties
    {
        public bool RestoreLocation;
        public bool RestoreColumnsWidth;
        public bool RestoreCheckBox;
        public int m_normalLeft;
        public int m_normalTop;
        public int m_normalWidth;
        public int m_normalHeight;
        public bool m_isChecked;
        public int m_spliterDistance;
        public bool m_wasResized;
        public bool m_wasMoved;
        private bool m_isForm;
        public bool m_wasClicked;
        public Control m_parent;
        public string m_subRegPath;

        public Properties(object o)
        {
            // Location is restored by default only when the control is a BaseForm.
            this.RestoreLocation = o is BaseForm;
            this.RestoreColumnsWidth = true;
            this.RestoreCheckBox = false;
            // Throws an InvalidCastException if o is not a Control.
            this.m_parent = (Control)o;
            this.m_isForm = o is BaseForm;
            // Forms use an empty sub-path, and other controls use their Name.
            this.m_subRegPath = o is BaseForm ? string.Empty : this.m_parent.Name;
            // These subscriptions keep this object reachable for as long as the control is alive.
            this.m_parent.Resize += new EventHandler(this.OnResize);
            this.m_parent.Move += new EventHandler(this.OnMove);
            if (o is CheckBox)
                this.m_parent.Click += new EventHandler(this.OnClicked);
            if (!(o is SplitContainer))
                return;
            ((SplitContainer)this.m_parent).SplitterMoved += new SplitterEventHandler(this.OnSplitterMove);
        }

        private void OnClicked(object sender, EventArgs e)
        {
            if (!(sender is CheckBox))
                return;
            this.m_wasClicked = true;
            this.m_isChecked = ((CheckBox)sender).Checked;
        }

        private void OnResize(object sender, EventArgs e)
        {
            // A minimized or maximized form is skipped. For example, maximizing an 800×600 form
            // leaves the stored 800×600.
            if (this.m_isForm && ((Form)this.m_parent).WindowState != FormWindowState.Normal)
                return;
            this.m_wasResized = true;
            this.m_normalWidth = this.m_parent.Width;
            this.m_normalHeight = this.m_parent.Height;
        }

        private void OnSplitterMove(object sender, EventArgs e)
        {
            if (!(this.m_parent is SplitContainer))
                return;
            // Splitter moves share the resized flag.
            this.m_wasResized = true;
            this.m_spliterDistance = ((SplitContainer)this.m_parent).SplitterDistance;
        }

        private void OnMove(object sender, EventArgs e)
        {
            if (this.m_isForm && ((Form)this.m_parent).WindowState != FormWindowState.Normal)
                return;
            this.m_wasMoved = true;
            this.m_normalLeft = this.m_parent.Left;
            this.m_normalTop = this.m_parent.Top;
        }
    }
}
