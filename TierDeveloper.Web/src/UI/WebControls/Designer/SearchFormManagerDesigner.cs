/*
 * Builds the SearchFormManager smart-tag panel. ActionLists adds one list whose three items run
 * the binding editor, the initialization editor and an About box. Both collections are built on
 * first request and cached, so later requests return the same objects. Each menu method creates a
 * new editor on this designer and passes it the component, so the edit runs inside the transaction
 * that FormManagerEditor handles.
 */
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Windows.Forms;

namespace TierDeveloper.Web.UI.WebControls.Designer
{
    /// <summary>
    /// Designer of SearchFormManager: smart-tag entries "Configure Binding" (the criteria fields)
    /// and "Initializing" (SearchFormInitializeEditor), as on the other form managers.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class SearchFormManagerDesigner : FormManagerDesigner
    {
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (_actionLists == null)
                {
                    _actionLists = new DesignerActionListCollection();
                    // The base lists are added first, so the standard control entries stay ahead
                    // of these items.
                    _actionLists.AddRange(base.ActionLists);
                    _actionLists.Add(new ActionList(this));
                }
                return _actionLists;
            }
        }

        public class ActionList : DesignerActionList
        {
            private SearchFormManagerDesigner _parent;
            private DesignerActionItemCollection _items;

            public ActionList(SearchFormManagerDesigner parent)
                : base(parent.Component)
            {
                _parent = parent;
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                if (_items == null)
                {
                    _items = new DesignerActionItemCollection();
                    // DesignerActionMethodItem finds the method by this name on the action list,
                    // so each string must match a private method below. Passing true also lists
                    // the item as a designer verb.
                    _items.Add(new DesignerActionMethodItem(this, "ConfigureBinding", "Configure Binding", true));
                    _items.Add(new DesignerActionMethodItem(this, "Initializing", "Initializing", true));
                    _items.Add(new DesignerActionMethodItem(this, "About", "About", true));
                }
                return _items;
            }

            private void ConfigureBinding()
            {
                // This EditComponent overload passes no owner window to the dialog.
                new FieldBindingEditor(_parent).EditComponent(_parent.Component);
            }

            private void Initializing()
            {
                new SearchFormInitializeEditor(_parent).EditComponent(_parent.Component);
            }

            private void About()
            {
                MessageBox.Show("       Version:  1.1       ", "About SearchFormManager");
            }
        }
    }
}
