/*
 * Wraps a Control so that a list shows its Name through ToString, while Control returns the
 * wrapped control.
 */
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Utility
{
	internal class ControlItem
	{

		private Control _control;

		public ControlItem(Control pControl)
		{
			_control = pControl;
		}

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
