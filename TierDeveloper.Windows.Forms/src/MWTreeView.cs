// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Tree view that keeps a set of selected nodes (SelNodes) besides the focused one, and the set
    /// of checked nodes (CheckedNodes). A click selects one node, Ctrl+click adds or removes a node,
    /// Shift+click selects the siblings between the focused node and the clicked one, and dragging
    /// over empty space selects the nodes a rubber band touches. Both sets are keyed by the node.
    /// </summary>
    public class MWTreeView : TreeView
    {
        private Hashtable _selNodes = new Hashtable();
        private Hashtable _checkedNodes = new Hashtable();
        private bool _allowOutOfFocusRubberbandSelection;
        private RubberbandSelectionMode _rubberbandSelection = RubberbandSelectionMode.RubberbandDashed;
        private MWRubberbandGradientBlend[] _gradientBlend = new MWRubberbandGradientBlend[0];
        private MWRubberbandGradientColorBlend[] _gradientColorBlend = new MWRubberbandGradientColorBlend[0];

        private bool _mouseSelecting;
        private bool _rubberband;
        private Point _rubberbandStart;
        private Rectangle _rubberbandFrame = Rectangle.Empty;

        #region Properties

        /// <summary>Selected nodes, keyed by node. Setting null keeps an empty set.</summary>
        public Hashtable SelNodes
        {
            get { return _selNodes; }
            set
            {
                PaintSelection(false);
                _selNodes = value ?? new Hashtable();
                PaintSelection(true);
            }
        }

        /// <summary>Checked nodes, keyed by node; kept in step with each node's Checked state.</summary>
        public Hashtable CheckedNodes
        {
            get { return _checkedNodes; }
            set { _checkedNodes = value ?? new Hashtable(); }
        }

        /// <summary>Whether a rubber band may start while the tree does not have the focus.</summary>
        public bool AllowOutOfFocusRubberbandSelection
        {
            get { return _allowOutOfFocusRubberbandSelection; }
            set { _allowOutOfFocusRubberbandSelection = value; }
        }

        /// <summary>How the rubber band is drawn; None turns rubber band selection off.</summary>
        public RubberbandSelectionMode RubberbandSelection
        {
            get { return _rubberbandSelection; }
            set { _rubberbandSelection = value; }
        }

        public MWRubberbandGradientBlend[] RubberbandGradientBlend
        {
            get { return _gradientBlend; }
            set { _gradientBlend = value; }
        }

        public MWRubberbandGradientColorBlend[] RubberbandGradientColorBlend
        {
            get { return _gradientColorBlend; }
            set { _gradientColorBlend = value; }
        }

        #endregion

        /// <summary>True when the node is in the given set of selected nodes.</summary>
        public bool IsSelectedNode(Hashtable selNodes, TreeNode node)
        {
            return selNodes != null && node != null && selNodes.ContainsKey(node);
        }

        #region Selection

        private void SelectNode(TreeNode node, bool selected)
        {
            if (node == null)
                return;
            if (selected)
                _selNodes[node] = node;
            else
                _selNodes.Remove(node);
            PaintNode(node, selected);
        }

        private void ClearSelNodes()
        {
            PaintSelection(false);
            _selNodes.Clear();
        }

        private void PaintSelection(bool selected)
        {
            if (_selNodes == null)
                return;
            foreach (TreeNode node in new ArrayList(_selNodes.Keys))
                PaintNode(node, selected);
        }

        private void PaintNode(TreeNode node, bool selected)
        {
            node.BackColor = selected ? SystemColors.Highlight : BackColor;
            node.ForeColor = selected ? SystemColors.HighlightText : ForeColor;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeNode node = GetNodeAt(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                if (node != null && node.Bounds.Contains(e.X, e.Y))
                {
                    _mouseSelecting = true;
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                        SelectNode(node, !_selNodes.ContainsKey(node));
                    else if ((ModifierKeys & Keys.Shift) == Keys.Shift && SelectedNode != null && SelectedNode.Parent == node.Parent)
                    {
                        ClearSelNodes();
                        int from = Math.Min(SelectedNode.Index, node.Index), to = Math.Max(SelectedNode.Index, node.Index);
                        TreeNodeCollection siblings = node.Parent == null ? Nodes : node.Parent.Nodes;
                        for (int i = from; i <= to; i++)
                            SelectNode(siblings[i], true);
                    }
                    else if (!_selNodes.ContainsKey(node))
                    {
                        ClearSelNodes();
                        SelectNode(node, true);
                    }
                }
                else if (_rubberbandSelection != RubberbandSelectionMode.None && (Focused || _allowOutOfFocusRubberbandSelection))
                {
                    if ((ModifierKeys & Keys.Control) != Keys.Control)
                        ClearSelNodes();
                    _rubberband = true;
                    _rubberbandStart = e.Location;
                    Capture = true;
                }
            }
            base.OnMouseDown(e);
            _mouseSelecting = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_rubberband)
            {
                DrawRubberband();
                _rubberbandFrame = Rectangle.FromLTRB(Math.Min(_rubberbandStart.X, e.X), Math.Min(_rubberbandStart.Y, e.Y),
                    Math.Max(_rubberbandStart.X, e.X), Math.Max(_rubberbandStart.Y, e.Y));
                DrawRubberband();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_rubberband)
            {
                DrawRubberband();
                _rubberband = false;
                Capture = false;
                SelectInFrame(Nodes, _rubberbandFrame);
                _rubberbandFrame = Rectangle.Empty;
            }
            base.OnMouseUp(e);
        }

        private void SelectInFrame(TreeNodeCollection nodes, Rectangle frame)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.IsVisible && node.Bounds.IntersectsWith(frame))
                    SelectNode(node, true);
                if (node.IsExpanded)
                    SelectInFrame(node.Nodes, frame);
            }
        }

        private void DrawRubberband()
        {
            if (_rubberbandFrame.IsEmpty || _rubberbandSelection == RubberbandSelectionMode.None)
                return;
            FrameStyle style = _rubberbandSelection == RubberbandSelectionMode.RubberbandDashed ? FrameStyle.Dashed : FrameStyle.Thick;
            ControlPaint.DrawReversibleFrame(RectangleToScreen(_rubberbandFrame), BackColor, style);
        }

        /// <summary>
        /// A selection made without the mouse (keyboard or code) makes the new node the only
        /// selected one, unless Ctrl is held.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (!_mouseSelecting && e.Node != null && (ModifierKeys & Keys.Control) != Keys.Control)
            {
                ClearSelNodes();
                SelectNode(e.Node, true);
            }
            base.OnAfterSelect(e);
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (e.Node.Checked)
                _checkedNodes[e.Node] = e.Node;
            else
                _checkedNodes.Remove(e.Node);
            base.OnAfterCheck(e);
        }

        #endregion
    }
}
