/*
 * Provides design-time support for form manager components, and tells the designer's code
 * serializer how to rebuild edit command descriptors. FormManagerDesigner is the shared base. Its
 * Initialize copies the component's Mode into FormManager.DesignTime, BindingManager attaches the
 * designer's root control as the manager's ParentControl on first use, and Dispose detaches the
 * handler that BindingManager added. EditFormManagerDesigner turns its three verbs into calls to
 * component editors, each of which receives BindingManager. EditCommandDescriptorTypeConverter
 * turns a descriptor into an InstanceDescriptor by pairing a constructor signature with argument
 * values, both chosen by the same switch on target type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;

using System.Windows.Forms;
using System.Windows.Forms.Design;

using TierDeveloper.Windows.Forms.Base.Designer;

namespace TierDeveloper.Windows.Forms.Designer
{
    #region FormManagerDesigner

    /// <summary>
    /// Implements IServiceProvider through the public GetService below, so an instance can be
    /// handed to code that expects a service provider.
    /// </summary>
    public abstract class FormManagerDesigner : ComponentDesigner, IServiceProvider
    {
        #region Declarations

        /// <summary>
        /// Backs this class's Verbs; each derived designer declares its own collection and
        /// overrides Verbs to return it.
        /// </summary>
        private DesignerVerbCollection _verbs = new DesignerVerbCollection();

        #endregion Declarations

        #region Methods

        /// <summary>
        /// Verb handlers whose bodies come from the derived class, which also decides which of them
        /// it registers as verbs.
        /// </summary>
        protected abstract void OnConfigureBinding(object sender, EventArgs e);
        protected abstract void OnInitialization(object sender, EventArgs e);
        protected abstract void OnAbout(object sender, EventArgs e);

        /// <summary>
        /// Exposes the protected ComponentDesigner.GetService publicly, which satisfies
        /// IServiceProvider; it hides the base method rather than overriding it.
        /// </summary>
        public new object GetService(Type pServiceType)
        {
            return base.GetService(pServiceType);
        }

        protected void ParentControlChanged(object sender, ControlEventArgs e)
        {

        }

        [Obsolete]
        public override void OnSetComponentDefaults()
        {
            FormManager dataManager = (FormManager) this.Component;
            // Takes the first component in the site's container and casts it to Form, so it throws
            // InvalidCastException when that component is not a Form, and fails when the component
            // has no site.
            dataManager.ParentForm = (Form) this.Component.Site.Container.Components[0];
        }

        public override void Initialize(IComponent component)
        {
            // base.Initialize must run first because it stores the component that this.Component
            // returns.
            base.Initialize(component);
            FormManager dataManager = (FormManager) this.Component;
            // DesignTime is set through the type name, so it is one value shared by all form
            // managers, and the designer initialized last decides it.
            FormManager.DesignTime = dataManager.Mode;
        }

        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal detaches the handler; the finalizer path passes false and
            // skips this.
            if (disposing)
            {
                // Uses 'as' so that disposal cannot throw on a non-FormManager component, then
                // removes the ControlAdded handler that BindingManager attached; removing a
                // handler that was never added does nothing.
                FormManager dataManager = this.Component as FormManager;
                if (dataManager != null && dataManager.ParentControl != null)
                    dataManager.ParentControl.ControlAdded -= new ControlEventHandler(ParentControlChanged);
            }
            base.Dispose(disposing);
        }

        #endregion Methods

        #region Properties

        public override DesignerVerbCollection Verbs
        {
            get
            {
                return this._verbs;				
            }
        }

        public FormManager BindingManager
        {
            get 
            {
                FormManager dataManager = (FormManager) this.Component;
                // Component is null before Initialize has run; the cast then yields null and this
                // exception is thrown.
                if (dataManager == null)
                    throw new Exception("Unable to get Binding Manager");

                // Runs only while ParentControl is unset, so the root is attached and the handler
                // subscribed at most once per manager; a ParentControl assigned elsewhere gets no
                // handler here.
                if (dataManager.ParentControl == null)
                {
                    IDesignerHost iDesHost = (IDesignerHost)GetService(typeof(IDesignerHost));
                    // The host's root component is the form or user control being designed; the
                    // cast throws if it is not a Control.
                    dataManager.ParentControl = (Control)iDesHost.RootComponent;
                    dataManager.ParentControl.ControlAdded += new ControlEventHandler(ParentControlChanged);
                }

                return dataManager;
            }
        }

        #endregion Properties
    }

    #endregion FormManagerDesigner

    #region EditFormManager
    public class EditFormManagerDesigner : FormManagerDesigner
    {
        #region Declarations

        private DesignerVerbCollection _verbs = new DesignerVerbCollection();

        #endregion Declarations

        /// <summary>
        /// The order of these Add calls is the order in which the designer lists the verbs.
        /// </summary>
        public EditFormManagerDesigner()
        {
            this._verbs.Add(new DesignerVerb("Configure Binding", new EventHandler(this.OnConfigureBinding)));
            this._verbs.Add(new DesignerVerb("Initialization", new EventHandler(this.OnInitialization)));
            this._verbs.Add(new DesignerVerb("About", new EventHandler(this.OnAbout)));
        }

        /// <summary>
        /// Hides the base's public GetService again; both reach the same ComponentDesigner service
        /// lookup.
        /// </summary>
        public new object GetService(Type pServiceType)
        {
            return base.GetService(pServiceType);
        }

        #region Methods

        protected override void OnConfigureBinding(object sender, EventArgs e)
        {
            EditCtrlFieldBindingEditor dlg = new EditCtrlFieldBindingEditor(this);

            // Reading BindingManager here attaches the root control as ParentControl before the
            // dialog opens; the one-argument EditComponent supplies no owner window.
            dlg.EditComponent(BindingManager);
        }

        protected override void OnInitialization(object sender, EventArgs e)
        {
            // EditCtrlInitializationEditor adds nothing to FormManagerInitializationEditor, so
            // this runs its transaction-wrapped Initialization dialog.
            EditCtrlInitializationEditor dlg = new EditCtrlInitializationEditor();

            dlg.EditComponent(BindingManager);
        }

        protected override void OnAbout(object sender, EventArgs e)
        {
            MessageBox.Show("       Version:  1.1" + "\n" + "       Copyright © Alachisoft 2000-2008       ", "About EditFormManager");
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Casts to EditFormManager, so attaching this designer to any other FormManager throws
            // InvalidCastException once the base setup has run.
            EditFormManager overloadedBinder = (EditFormManager)this.Component;
            FormManager.DesignTime = overloadedBinder.Mode;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Returns this class's own filled collection instead of the base field.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                return this._verbs;        
            }
        }

        #endregion Properties
    } 
    #endregion EditFormManager

    #region CommandDescriptorTypeConverter

    #region EditCommandDescriptorTypeConverter

    /// <summary>
    /// Lets the code serializer write an EditCommandDescriptor as a constructor call. ConvertTo
    /// picks a constructor by the types from GetConstructorParameterTypes and fills it with
    /// GetConstructorParameterValues, so both methods must cover the same cases with matching
    /// positions.
    /// </summary>
    public class EditCommandDescriptorTypeConverter : CommandDescriptorTypeConverter
    {
        /// <summary>
        /// bIncludeMethod matters only for Form, and operationType only for PersistenceMethod.
        /// </summary>
        protected override Type[] GetConstructorParameterTypes(eTargetType tType, bool bIncludeMethod, EOperation operationType)
        {
            switch (tType)
            {
                case eTargetType.Form:

                    // With the method included, the primary method definition string and a
                    // persistence Type are appended: 7 parameters instead of 5.
                    if (bIncludeMethod)
                        return new Type[] {	typeof(Control),
							  typeof(String),
							  typeof(EditFormManager),
							  typeof(ParameterDescriptor[]),
                              typeof(EditCommandDescriptor[]),
					          typeof(String),
					          typeof(Type) };
                    else
                        return new Type[] {	typeof(Control),
							  typeof(String),
							  typeof(EditFormManager),
							  typeof(ParameterDescriptor[]),
							  typeof(EditCommandDescriptor[])};
                case eTargetType.PersistenceMethod:
                    // Save adds a second ParameterDescriptor[] for the secondary method, giving 8
                    // parameters against 7 for any other operation.
                    if (operationType == EOperation.Save)
                        return new Type[] { typeof(Control),
                              typeof(EditFormManager),
					          typeof(String),
					          typeof(String),
					          typeof(EOperation),
					          typeof(ParameterDescriptor[]),
					          typeof(ParameterDescriptor[]),
							  typeof(EditCommandDescriptor[])};
                    else
                        return new Type[] {	typeof(Control),
							  typeof(EditFormManager),
					          typeof(String),
					          typeof(String),
					          typeof(EOperation),
					          typeof(ParameterDescriptor[]),
						      typeof(EditCommandDescriptor[])};
                // The string slot is filled with the literal "ResetFormMethod" by
                // GetConstructorParameterValues, not from the descriptor.
                case eTargetType.ClearForm:
                    return new Type[] {	typeof(Control),
							  typeof(string),
							  typeof(EditFormManager),
					          typeof(ParameterDescriptor[]),
					          typeof(EditCommandDescriptor[])};

                // Only the control is passed; no binding manager or parameters are serialized.
                case eTargetType.None:
                    return new Type[] { typeof(Control) };
                

                // Any other target type gets 6 parameters and no dependent commands.
                default:
                    return new Type[] {	typeof(Control),
							  typeof(EditFormManager),
					          typeof(String),
					          typeof(String),
					          typeof(EOperation),
					          typeof(ParameterDescriptor[])};
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is EditCommandDescriptor && destinationType == typeof(InstanceDescriptor))
            {
                EditCommandDescriptor eDesc = (EditCommandDescriptor)value;
                // AutoPopulate is what selects the longer Form signature.
                Type[] constuctorParamTypes = this.GetConstructorParameterTypes(eDesc.TargetType, eDesc.AutoPopulate, eDesc.OperationType);
                object[] constructorParam = this.GetConstructorParameterValues(eDesc);
                Type eType = value.GetType();
                // Looks on the runtime type of the value for a public constructor with these
                // parameter types, so a subclass of EditCommandDescriptor needs the same
                // constructors to be serialized this way.
                ConstructorInfo cInfo = eType.GetConstructor(constuctorParamTypes);

                // isComplete true tells the serializer that the constructor call alone recreates
                // the object; without a matching constructor the base converter handles the value.
                if (cInfo != null)
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(cInfo, constructorParam, true);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The returned arguments must line up position by position with
        /// GetConstructorParameterTypes for the same descriptor.
        /// </summary>
        protected object[] GetConstructorParameterValues(EditCommandDescriptor cmdDescriptor)
        {
            // The collections are copied into arrays sized to their Count because the constructors
            // take arrays; an empty collection gives a zero-length array.
            ParameterDescriptor[] prmDescr = new ParameterDescriptor[cmdDescriptor.ParameterDescriptors.Count];
            cmdDescriptor.ParameterDescriptors.CopyTo(prmDescr);
            EditCommandDescriptor[] arrDepCmdDesr = new EditCommandDescriptor[cmdDescriptor.DependentCommandDescriptors.Count];
            cmdDescriptor.DependentCommandDescriptors.CopyTo(arrDepCmdDesr);

            switch (cmdDescriptor.TargetType)
            {
                case eTargetType.Form:
                    if (cmdDescriptor.AutoPopulate)
                        return new object[] { cmdDescriptor.Control,
								  cmdDescriptor.PrimaryTarget,
								  cmdDescriptor.BindingMgr,
								  prmDescr,
                                  arrDepCmdDesr,
								  cmdDescriptor.PrimaryMethodDefinition,
								  cmdDescriptor.TargetFormPersistence};
                    else
                        return new object[] { cmdDescriptor.Control,
								  cmdDescriptor.PrimaryTarget,
                                  cmdDescriptor.BindingMgr,
								  prmDescr,
								  arrDepCmdDesr};
                case eTargetType.PersistenceMethod:
                    if (cmdDescriptor.OperationType == EOperation.Save)
                    {
                        // Only the Save case passes the secondary method's parameters, so only it
                        // copies them.
                        ParameterDescriptor[] prmDescrSec = new ParameterDescriptor[cmdDescriptor.SecondaryMethodParameterDescriptors.Count];
                        cmdDescriptor.SecondaryMethodParameterDescriptors.CopyTo(prmDescrSec);
                        
                        return new object[] { cmdDescriptor.Control,
                                  cmdDescriptor.BindingMgr,
								  cmdDescriptor.PrimaryMethodDefinition,
								  cmdDescriptor.SecondaryMethodDefinition,
								  cmdDescriptor.OperationType,
								  prmDescr,
								  prmDescrSec,
								  arrDepCmdDesr};
                    }
                    else
                        return new object[] { cmdDescriptor.Control,
                                  cmdDescriptor.BindingMgr,
                                  cmdDescriptor.PrimaryMethodDefinition,
								  cmdDescriptor.SecondaryMethodDefinition,
						          cmdDescriptor.OperationType,
						          prmDescr,
								  arrDepCmdDesr};
                case eTargetType.ClearForm:
                    return new object[] { cmdDescriptor.Control,
							        "ResetFormMethod",
					                cmdDescriptor.BindingMgr,
					                prmDescr,
					                arrDepCmdDesr};
                case eTargetType.None:
                    return new object[] { cmdDescriptor.Control };

                default:
                    return new object[] { cmdDescriptor.Control,
                                  cmdDescriptor.BindingMgr,
                                  cmdDescriptor.PrimaryMethodDefinition,
								  cmdDescriptor.SecondaryMethodDefinition,
						          cmdDescriptor.OperationType,
						          prmDescr};
            }
        }
    }

    #endregion EditCommandDescriptorTypeConverter

    #endregion CommandDescriptorTypeConverter
}
