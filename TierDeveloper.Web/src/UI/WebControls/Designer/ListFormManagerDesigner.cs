/*
 * Adds a smart-tag panel to the designer of a list form manager. On first request, the ActionLists
 * getter builds a collection that holds the base designer's action lists followed by a nested
 * ActionList bound to this designer. That nested list offers three commands: two open editors on
 * the designed component, handing this designer to the editor, and the third shows an information
 * box. Both collections are built once and then reused, so later changes to the base lists do not
 * reach the panel.
 */
namespace TierDeveloper.Web.UI.WebControls.Designer
{
    using System.Collections.Generic;
    using System.Security.Permissions;
    using System.Web.UI.Design;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Web.UI;
    using TierDeveloper.Web.UI.WebControls;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Drawing.Design;

    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
#pragma warning disable 0618
    public class ListFormManagerDesigner : FormManagerDesigner
    {
        #region Properties
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The collection is built lazily and cached. The base lists are added first, so
                // inherited smart-tag entries appear above the entries added here.
                if (_actionLists == null)
                {
                    _actionLists = new DesignerActionListCollection();
                    _actionLists.AddRange(base.ActionLists);
                    _actionLists.Add(new ActionList(this));
                }
                return _actionLists;
            }
        }
        #endregion


        #region Nested classes
        public class ActionList : DesignerActionList
        {
            private ListFormManagerDesigner _parent;
            private DesignerActionItemCollection _items;

            public ActionList(ListFormManagerDesigner parent)
                : base(parent.Component)
            {
                _parent = parent;
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                if (_items == null)
                {
                    _items = new DesignerActionItemCollection();
                    // Each item names a private method of this class as a string that the designer
                    // framework finds by reflection. Renaming ConfigureBinding, Initializing or
                    // About without changing its string breaks that item. The final true also
                    // lists the command as a designer verb.
                    _items.Add(new DesignerActionMethodItem(this, "ConfigureBinding", "Configure Binding", true));
                    _items.Add(new DesignerActionMethodItem(this, "Initializing", "Initializing", true));
                    _items.Add(new DesignerActionMethodItem(this, "About", "About", true));

                }
                return _items;
            }
            private void ConfigureBinding()
            {
                // The editor gets the designer for context and edits the component the designer is
                // attached to.
                ListFormEditor editor = new ListFormEditor(_parent);
                editor.EditComponent(_parent.Component);
            }
            private void Initializing()
            {
                ListFormInitializeEditor editor = new ListFormInitializeEditor(_parent);
                editor.EditComponent(_parent.Component);
            }
            private void About()
            {
                // This only shows fixed text and changes nothing on the component.
                MessageBox.Show("       Version:  1.1\n       Copyright © Alachisoft 2000-2008       ", "About ListFormManager");
            }
        }
        #endregion
    }
}
