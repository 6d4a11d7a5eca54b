// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Event delegate signatures, each pairing the sender with its own MW-prefixed argument type.
    /// </summary>
    public delegate void MWCancelEventHandler(object sender, MWCancelEventArgs e);
    public delegate void MWHatchStyleEventHandler(object sender, MWHatchStyleEventArgs e);
    public delegate void MWPropertyEventHandler(object sender, MWPropertyEventArgs e);
    public delegate void MWRubberbandClearEventHandler(object sender, MWRubberbandClearEventArgs e);
    public delegate void MWRubberbandPaintEventHandler(object sender, MWRubberbandPaintEventArgs e);

    /// <summary>
    /// This is not a Flags enum: the bottom-and-side combinations are separate members numbered 0
    /// to 7 and cannot be built by ORing.
    /// </summary>
    public enum MouseClearSelNodes
    {
        None,
        Bottom,
        LeftSide,
        RightSide,
        BothSides,
        BottomAndLeftSide,
        BottomAndRightSide,
        BottomAndBothSides,
    }

    /// <summary>
    /// Values are explicit and skip 7 and 9, so casting 7 or 9 gives an unnamed value.
    /// </summary>
    public enum RubberbandSelectionMode
    {
        None = 0,
        RubberbandDashed = 1,
        RubberbandSolid = 2,
        SelectionFrame = 3,
        Frame = 4,
        Fill = 5,
        Hatch = 6,
        Gradient = 8,
        Custom = 10,
        Image = 11,
    }

    /// <summary>
    /// The modes are mutually exclusive plain values, not flags, numbered from Classic = 0.
    /// </summary>
    public enum TreeViewMultiSelect
    {
        /// <summary>Classic node selection.</summary>
        Classic,
        /// <summary>No multinode selection.</summary>
        NoMulti,
        /// <summary>Multinode selection.</summary>
        Multi,
        /// <summary>Multinode select nodes that share the same parent and are in the same level.</summary>
        MultiSameBranchAndLevel,
        /// <summary>Multinode select nodes that share the same parent.</summary>
        MultiSameBranch,
        /// <summary>Multinode select nodes that are in the same level.</summary>
        MultiSameLevel,
        /// <summary>
        /// The path and descendant modes continue the numbering from 6 to 10.
        /// </summary>
        MultiPathToParent,
        MultiPathToParents,
        SinglePathToParent,
        SinglePathToParents,
        MultiAllDescendants,
    }
}
