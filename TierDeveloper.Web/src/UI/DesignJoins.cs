/*
 * Thin subclasses that expose the Windows Forms design-time tree view, rubber-band blends, object
 * selection dialogs, property editor and base form under the TierDeveloper.Web namespaces. They
 * add no members and only forward their constructor arguments to the base classes.
 */
using System;
using System.ComponentModel.Design;

// The design-time classes both UI parts use are written once in 005 (TierDeveloper.Windows.Forms);
// these one-line subclasses give them the names 004's dialogs use.
namespace TierDeveloper.Web.UI.WebControls
{
    public class MWTreeView : TierDeveloper.Windows.Forms.MWTreeView { }

    public class MWRubberbandGradientBlend : TierDeveloper.Windows.Forms.MWRubberbandGradientBlend { }

    public class MWRubberbandGradientColorBlend : TierDeveloper.Windows.Forms.MWRubberbandGradientColorBlend { }

    public class ObjectSelectionWizard : TierDeveloper.Windows.Forms.ObjectSelectionWizard
    {
        public ObjectSelectionWizard(ITypeDiscoveryService typeDiscoveryService) : base(typeDiscoveryService) { }
    }
}

namespace TierDeveloper.Web.UI.Dialogs
{
    using TierDeveloper.Web.UI.WebControls;

    public class ObjectSelection : TierDeveloper.Windows.Forms.Dialogs.ObjectSelection
    {
        /// <summary>
        /// The enum cast keeps the numeric value, so each web PageType member selects the Windows
        /// Forms member with the same number. Reordering either enum would open the wrong page.
        /// </summary>
        public ObjectSelection(PageType pageType)
            : base((TierDeveloper.Windows.Forms.PageType)pageType) { } // same members, same order
    }

    public class PropertyEditor : TierDeveloper.Windows.Forms.Dialogs.PropertyEditor
    {
        public PropertyEditor(object selectedObject) : base(selectedObject) { }
    }
}

namespace TierDeveloper.Web.Utility
{
    public class BaseForm : TierDeveloper.Windows.Forms.Utility.BaseForm
    {
        public BaseForm() { }

        public BaseForm(string registryPath) : base(registryPath) { }
    }
}
