// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Event data of MWCancelEventHandler: a cancellable event about one tree node.
    /// </summary>
    public class MWCancelEventArgs : CancelEventArgs
    {
        private TreeNode _node;

        public MWCancelEventArgs(TreeNode node)
        {
            _node = node;
        }

        public TreeNode Node
        {
            get { return _node; }
        }
    }

    /// <summary>
    /// Event data of MWHatchStyleEventHandler: the hatch style just chosen.
    /// </summary>
    public class MWHatchStyleEventArgs : System.EventArgs
    {
        private HatchStyle _newHatchStyle;

        public MWHatchStyleEventArgs(HatchStyle newHatchStyle)
        {
            _newHatchStyle = newHatchStyle;
        }

        public HatchStyle NewHatchStyle
        {
            get { return _newHatchStyle; }
        }
    }

    /// <summary>
    /// Event data of MWPropertyEventHandler: the name of the property that changed.
    /// </summary>
    public class MWPropertyEventArgs : System.EventArgs
    {
        private string _propertyName;

        public MWPropertyEventArgs(string propertyName)
        {
            _propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }
    }

    /// <summary>
    /// Event data of MWRubberbandClearEventHandler: the area whose rubber band is erased.
    /// </summary>
    public class MWRubberbandClearEventArgs : System.EventArgs
    {
        private Rectangle _rectangle;

        public MWRubberbandClearEventArgs(Rectangle rectangle)
        {
            _rectangle = rectangle;
        }

        public Rectangle Rectangle
        {
            get { return _rectangle; }
        }
    }

    /// <summary>
    /// Event data of MWRubberbandPaintEventHandler: where and with what the rubber band is drawn.
    /// </summary>
    public class MWRubberbandPaintEventArgs : System.EventArgs
    {
        private Graphics _graphics;
        private Rectangle _rectangle;

        public MWRubberbandPaintEventArgs(Graphics graphics, Rectangle rectangle)
        {
            _graphics = graphics;
            _rectangle = rectangle;
        }

        public Graphics Graphics
        {
            get { return _graphics; }
        }

        public Rectangle Rectangle
        {
            get { return _rectangle; }
        }
    }
}
