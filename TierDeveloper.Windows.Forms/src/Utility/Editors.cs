/*
 * Defines two item classes that the property grid shows through PropertiesDeluxeTypeConverter;
 * each lets a designer pick a persistence method and its parameters for a CommandDescriptor. Each
 * property names a provider method through PropertyAttributesProvider, and those methods set the
 * display name, visibility and order at display time, so later properties appear only once earlier
 * ones have a value. Choosing a persistence type fills the static Targets.TargetList that the
 * Targets converter offers. Choosing a method copies it into the CommandDescriptor and passes it
 * to Common.SplitMethodDefinition.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Web.UI;
using TierDeveloper.Windows.Forms.Validators;
using TierDeveloper.Windows.Forms.Base.Designer;


namespace TierDeveloper.Windows.Forms.Utility
{
      #region Editor
        /// <summary>
        /// Shows three properties in order: Persistence Object (1), then Method Name (2) once a
        /// type is set, then Method Parameters (3) once a method is chosen. CommandDescriptor and
        /// FormControl are hidden from the grid and the serializer, so the code that creates the
        /// item must assign them.
        /// </summary>
        [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
        public class BulkControlItem
        {
            Type _persistanceObject;
            string _methodDefinition;
            DescritporCollection<ParameterDescriptor> _primaryMethodParams;
            CommandDescriptor _commandDescriptor;
            FormManager _formMgr;

            public BulkControlItem() { }

            [
                DefaultValue(null),
                Description("Select the Domain Object"),
                Editor(typeof(ClassTypeEditor), typeof(UITypeEditor)),
                Category("Data"),
                TypeConverter(typeof(TierDeveloper.Windows.Forms.Designer.ClassTypeConverter)),
                PropertyAttributesProvider("ShowPersistenceObject")
            ]
            public Type PersistanceObject
            {
                get { return _persistanceObject; }
                // Refreshes the shared Targets.TargetList with the custom methods of the new type,
                // so the MethodDefinition dropdown lists them; setting null leaves the previous
                // list in place.
                set
                {
                    _persistanceObject = value;
                    if (_persistanceObject != null)
                    {
                        Targets.TargetList = Common.GetCustomMethods(_persistanceObject);
                    }
                }
            }

            [
               DefaultValue(""),
               Description("Specify method Parameters"),
               Editor(typeof(BulkItemTypeEditor), typeof(UITypeEditor)),
               Category("Data"),
                PropertyAttributesProvider("ShowParameters")
           ]
            public DescritporCollection<ParameterDescriptor> PrimaryMethodParameters
            {
                get{ return _primaryMethodParams; }
                set { _primaryMethodParams = value; }
            }

            [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public CommandDescriptor CommandDescriptor
            {
                get { return _commandDescriptor; }
                set { _commandDescriptor = value; }
            }
            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public FormManager FormControl
            {
                get { return _formMgr; }
                set { _formMgr = value; }
            }

            [
              DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
              DefaultValue(""),
              Description("Select a target from the list"),
              TypeConverter(typeof(Targets)),
              Category("Data"),
              PropertyAttributesProvider("ShowPersistenceMethod")
            ]
            public string MethodDefinition
            {
                get { return _methodDefinition; }
                // Only a non-null value that differs from the descriptor's current
                // PrimaryMethodDefinition is copied and split, so assigning the same method again
                // leaves the descriptor as it is. CommandDescriptor must already be set when a
                // non-null value arrives, because the comparison reads it.
                set 
                {
                    _methodDefinition = value;
                    if (_methodDefinition != null && _methodDefinition != CommandDescriptor.PrimaryMethodDefinition)
                    {
                        CommandDescriptor.PrimaryMethodDefinition = _methodDefinition;
                        Common.SplitMethodDefinition(PersistanceObject, CommandDescriptor, false);
                    }
                }
            }

            /// <summary>
            /// Provider for PrimaryMethodParameters: the property is visible in the Data category
            /// at position 3 only while MethodDefinition is non-null.
            /// </summary>
            public void ShowParameters(PropertyAttributes attributes)
            {
                if (MethodDefinition != null)
                {
                    attributes.DisplayName = "Method Parameters";
                    attributes.Category = "Data";
                    attributes.IsBrowsable = true;
                    attributes.Order = 3;
                }
                else
                    attributes.IsBrowsable = false;
            }
            /// <summary>
            /// Provider for PersistanceObject: always visible, listed first as Persistence Object.
            /// </summary>
            public void ShowPersistenceObject(PropertyAttributes attributes)
            {
                attributes.DisplayName = "Persistence Object";
                attributes.IsBrowsable = true;
                attributes.Order = 1;
            }
            /// <summary>
            /// Provider for MethodDefinition: hidden until PersistanceObject is chosen, then shown
            /// second as Method Name.
            /// </summary>
            public void ShowPersistenceMethod(PropertyAttributes attributes)
            {
                if (PersistanceObject != null)
                {
                    attributes.DisplayName = "Method Name";
                    attributes.IsBrowsable = true;
                    attributes.Order = 2;
                }
                else
                    attributes.IsBrowsable = false;
            }
        }

      
        /// <summary>
        /// Follows the same method-and-parameters pattern for a list control but has no type
        /// property of its own. The method list comes from whatever last filled Targets.TargetList,
        /// and splitting uses FormControl.PersistenceObject. FormControl and CommandDescriptor must
        /// therefore both be assigned before PrimaryMethod is set to a non-null value.
        /// </summary>
        [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
        public class TargetItemForListControl
        {
            DescritporCollection<ParameterDescriptor> _primaryMethodParams;
            CommandDescriptor _commandDescriptor;
            string _primaryMethod;
            FormManager _formMgr;

            public TargetItemForListControl() { }
            [
               
                Browsable(true),
            DefaultValue(""),
                Description("Select a target from the list"),
                TypeConverter(typeof(Targets)),
                Category("Methods"),
                PropertyAttributesProvider("BeforeLoadingPrimaryMethod")
            ]
            public string PrimaryMethod
            {
                get { return _primaryMethod; }
                // Mirrors MethodDefinition above: null or an unchanged value only updates the
                // field, and anything else is copied into the descriptor and split against the
                // form manager's persistence type.
                set
                {
                    _primaryMethod = value;
                    if (_primaryMethod != null && _primaryMethod != CommandDescriptor.PrimaryMethodDefinition)
                    {
                        CommandDescriptor.PrimaryMethodDefinition = _primaryMethod;
                        Common.SplitMethodDefinition(FormControl.PersistenceObject, CommandDescriptor, false);
                    }
                }
            }

            [
                DefaultValue(""),
                Description("Specify method Parameters"),
                Editor(typeof(CustomParameterTypeEditor), typeof(UITypeEditor)),
                Category("Methods"),
                PropertyAttributesProvider("ShowPrimaryMethodParameters")
            ]
            public DescritporCollection<ParameterDescriptor> PrimaryMethodParameters
            {
                get { return _primaryMethodParams; }
                set { _primaryMethodParams = value; }
            }
            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public FormManager FormControl
            {
                get { return _formMgr; }
                set { _formMgr = value; }
            }

            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public CommandDescriptor CommandDescriptor
            {
                get { return _commandDescriptor; }
                set { _commandDescriptor = value; }
            }

            /// <summary>
            /// Shows the parameters entry only after a method is picked; unlike the BulkControlItem
            /// providers, it sets no category or order.
            /// </summary>
            public void ShowPrimaryMethodParameters(PropertyAttributes attributes)
            {
                if (this.PrimaryMethod != null)
                {
                    attributes.DisplayName = "Method Parameters";
                   
                    attributes.IsBrowsable = true;
                }
                else
                    attributes.IsBrowsable = false;
            }
           
            /// <summary>
            /// Always shows PrimaryMethod, under the name Method.
            /// </summary>
            public void BeforeLoadingPrimaryMethod(PropertyAttributes attributes)
            {
                attributes.DisplayName = "Method";
                attributes.IsBrowsable = true;
            }
        }

        #endregion Editor


     
}
