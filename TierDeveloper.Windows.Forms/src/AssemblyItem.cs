/*
 * Wraps an Assembly for list controls, which display it by the simple assembly name that ToString
 * returns.
 */
namespace TierDeveloper.Windows.Forms
{
	using System.Reflection;
	using System.Windows.Forms;

	internal class AssemblyItem
	{
		private Assembly mAssembly;

		public AssemblyItem(Assembly pAssembly)
		{
			mAssembly = pAssembly;
		}

		public Assembly Assembly
		{
			get { return mAssembly; }
		}

		public string Name 
		{
			get { return mAssembly.GetName().Name; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
