/*
 * Collects the designer-sited controls under a parent, suggests where to place a new label,
 * control or command button below the existing ones, and fills DataGridView combo columns and
 * cells with control names chosen by type. Every public helper starts by calling GetFormControls,
 * so each call walks the whole control tree again and no state is kept between calls apart from
 * the layout constants. ControlItem wraps a control so that lists display its Name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace TierDeveloper.Windows.Forms.Validators 
{
    class ValidatorsCommon
    {
        #region Form Utility
        #region Constants
        /// <summary>
        /// Layout constants in pixels. They are used as starting minimums for the Y and X scans and
        /// as the gaps added to the results.
        /// </summary>
        private const int HORIZONTAL_START = 20;
        private const int VERTICAL_START = 10;
        private const int LABEL_CONTROL_DISTANT = 80;
        private const int COMMAND_COMMAND_DISTANCE = 100;
        private const int VERTICAL_DISTANCE = 25;
        #endregion

        #region Public Functions
        /// <summary>
        /// Walks the tree depth-first, with each parent listed before its children. Only controls
        /// whose Site is set are kept, but the children of unsited containers are still searched,
        /// so a sited control inside an unsited panel is still returned.
        /// </summary>
        public static List<Control> GetFormControls(Control pParent)
        {
            List<Control> lstControls = new List<Control>();
            foreach (Control item in pParent.Controls)
            {
                if (item.Site != null)
                {
                    lstControls.Add(item);
                }
                if (item.Controls.Count > 0)
                {
                    lstControls.AddRange(GetFormControls(item));
                }
            }
            return lstControls;
        }

        #region control, command position
        /// <summary>
        /// Both points share a Y one row gap below the lowest collected control. For example, if
        /// the lowest control is at Y=60, the label goes to (20,85) and the control to (100,85).
        /// With no control below Y=10, Y becomes 35.
        /// </summary>
        public static void GetControlPosition(Control pParent, out Point lPoint, out Point cPoint)
        {
            int maxVPoint = GetMaxVerticalPosition(pParent);
            lPoint = new Point(HORIZONTAL_START, maxVPoint + VERTICAL_DISTANCE);
            cPoint = new Point(COMMAND_COMMAND_DISTANCE, maxVPoint + VERTICAL_DISTANCE);
        }

        public static void GetCommandPosition(Control pParent, out Point cPoint)
        {
            cPoint = GetMaxCommandPosition(pParent);
        }
        #endregion

        #region Validators

        /// <summary>
        /// Returns true when the name is already taken. The comparison is exact and case-sensitive,
        /// so "button1" and "Button1" do not match.
        /// </summary>
        public static bool GetUniqueControlName(Control pParentControl, string pControlName)
        {
            List<Control> controlList = GetFormControls(pParentControl);
            foreach (Control item in controlList)
            {
                if (item.Name.ToString() == pControlName)
                    return true;
            }

            return false;
        }
        #endregion
        #endregion

        #region ComboBoxColumn
        /// <summary>
        /// When bControl is true, only controls whose exact type is LinkLabel or Button are listed,
        /// so subclasses of those types are skipped. Any exception is shown in a message box
        /// instead of being thrown, and items added before the failure stay in the column.
        /// </summary>
        public static void ComboBoxFillControls(DataGridViewComboBoxColumn pCbc, Control pParentControl, bool bControl)
        {
            try
            {
                List<Control> controlList = GetFormControls(pParentControl);
                if (bControl)
                {
                    foreach (Control item in controlList)
                    {
                        if (item.GetType() == typeof(LinkLabel) || item.GetType() == typeof(Button))
                            pCbc.Items.Add(item.Name.ToString());
                    }
                }
                else
                {
                    foreach (Control item in controlList)
                    {
                        pCbc.Items.Add(item.Name.ToString());
                    }
                }
            }
            catch (Exception excep)
            {
                MessageBox.Show(excep.Message);
            }
        }
        /// <summary>
        /// Returns the first match in depth-first order, or null when no control has the name or an
        /// exception was shown.
        /// </summary>
        public static Control GetFormControl(Control pParentControl, string szControlName)
        {
            try
            {
                List<Control> controlList = GetFormControls(pParentControl);
                foreach (Control item in controlList)
                {
                    if (item.Name.ToString() == szControlName)
                        return item;
                }
            }
            catch (Exception excep)
            {
                MessageBox.Show(excep.Message);
            }
            return null;
        }
        #endregion

        #region Combo Cell
        /// <summary>
        /// Lists LinkLabel and Button names in tree order, without grouping them by type.
        /// </summary>
        private static void FillCommands(DataGridViewComboBoxCell pDgCell, Control pParentControl)
        {
            try
            {
                List<Control> controlList = GetFormControls(pParentControl);
                foreach (Control item in controlList)
                {
                    if (item.GetType() == typeof(LinkLabel) || item.GetType() == typeof(Button))
                        pDgCell.Items.Add(item.Name.ToString());
                }
            }
            catch (Exception excep)
            {
                MessageBox.Show(excep.Message);
            }
        }
        /// <summary>
        /// Matching on the type string is case-sensitive, so "linkLabel" must be lowercase. An
        /// unrecognised string returns an empty cell.
        /// </summary>
        public static DataGridViewComboBoxCell FillComboCell(Control pParentControl, string pControlType)
        {
            DataGridViewComboBoxCell cboCell = new DataGridViewComboBoxCell();
            switch (pControlType)
            {
                case "TextBox":
                    {
                        FillControls(cboCell, typeof(TextBox), pParentControl);
                        break;
                    }
                case "ComboBox": 
                    {
                        FillControls(cboCell, typeof(ComboBox), pParentControl);
                        break;
                    }
                case "Bool": 
                    {
                        FillControls(cboCell, typeof(CheckBox), pParentControl);
                        break;
                    }
                case "Command":
                    {
                        // Two passes are made here, so all Button names come before all LinkLabel
                        // names.
                        FillControls(cboCell, typeof(Button), pParentControl);
                        FillControls(cboCell, typeof(LinkLabel), pParentControl);
                        break;
                    }
                case "Binary":
                    {
                        FillControls(cboCell, typeof(PictureBox), pParentControl);
                        break;
                    }
                case "DateTime":
                    {
                        FillControls(cboCell, typeof(DateTimePicker), pParentControl);
                        break;
                    }
                case "Button":
                    {
                        FillControls(cboCell, typeof(Button), pParentControl);
                        break;
                    }
                case "linkLabel":
                    {
                        FillControls(cboCell, typeof(LinkLabel), pParentControl);
                        break;
                    }
            }


            return cboCell;
        }

        /// <summary>
        /// Matching is on the exact runtime type, so derived control types are not included.
        /// </summary>
        private static void FillControls(DataGridViewComboBoxCell pDGCell, Type pControlType, Control pParentControl)
        {
            try
            {
                List<Control> controlList = GetFormControls(pParentControl);
                foreach (Control item in controlList)
                {
                    if (item.GetType() == pControlType)
                        pDGCell.Items.Add(item.Name.ToString());
                }
            }
            catch (Exception excep)
            {
                MessageBox.Show(excep.Message);
            }

        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Starts from VERTICAL_START, so the result is never below 10, even when the parent has no
        /// controls.
        /// </summary>
        private static int GetMaxVerticalPosition(Control pParent)
        {
            List<Control> controls = GetFormControls(pParent);
            int maxVPoint = VERTICAL_START;
            foreach (Control item in controls)
            {
                if (item.Location.Y > maxVPoint)
                {
                    maxVPoint = item.Location.Y;
                }
            }
            return maxVPoint;
        }

        /// <summary>
        /// The result depends on the order of the controls, because the threshold rises as the scan
        /// goes on. A control counts only if its Y is at or below the running maximum. A button on
        /// that row pushes X to 100 past itself, and any other control pushes Y a row down. For
        /// example, a TextBox at Y=40 gives Y=65. A Button that follows at (20,70) gives Y=70 and
        /// X=120, which places the next command to its right.
        /// </summary>
        private static Point GetMaxCommandPosition(Control pParent)
        {
            List<Control> controls = GetFormControls(pParent);
            int maxHPoint = HORIZONTAL_START;
            int maxVPoint = VERTICAL_START;
            foreach (Control item in controls)
            {
                if (item.Location.Y >= maxVPoint)
                {
                    maxVPoint = item.Location.Y;

                    if (item.GetType() == typeof(Button))
                    {
                        if (item.Location.X >= maxHPoint)
                        {
                            maxHPoint = item.Location.X + COMMAND_COMMAND_DISTANCE;
                        }
                    }
                    else
                        maxVPoint += VERTICAL_DISTANCE;
                }

            }
            return new Point(maxHPoint, maxVPoint);
        }
        #endregion
        #endregion


    }

    class ControlItem
    {
        private Control _control;
        
        /// <summary>
        /// No null check is made here, so ToString would throw if a null control were passed.
        /// </summary>
        public ControlItem(Control pControl)
        {
            _control = pControl;
        }

        /// <summary>
        /// Lets list and combo controls that hold ControlItem objects show the control's name.
        /// </summary>
        public override string ToString()
        {
            return _control.Name;
        }

        public Control Control
        {
            get
            {
                return _control;
            }
        }
    }
}
