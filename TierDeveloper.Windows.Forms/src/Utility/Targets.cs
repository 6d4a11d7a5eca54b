/*
 * Two string converters give property grids a fixed drop-down list. Each reads a static array that
 * callers set through its static property, so every property using that converter shows the same
 * list.
 */
using System.ComponentModel;

namespace TierDeveloper.Windows.Forms.Utility
{
	public class Targets: StringConverter
	{
		/// <summary>
		/// This array is read on each GetStandardValues call, so set TargetList before the grid
		/// opens the list.
		/// </summary>
		private static string[] _tagetList;
		public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(_tagetList);
		}

		/// <summary>
		/// Returning true means only the listed values are accepted.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public static string[] TargetList
		{
			get{ return _tagetList;}
			set{_tagetList = value;}
		}
	}

	public class ControlTargets: StringConverter
	{
		/// <summary>
		/// This array is kept apart from TargetList.
		/// </summary>
		private static string[] _controlsList;
		public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(_controlsList);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public static string[] ControlList
		{
			get{ return _controlsList;}
			set{_controlsList = value;}
		}
	}
}
