/*
 * Declares the sources a parameter value can come from, numbered 0 to 5.
 */
namespace TierDeveloper.Windows.Forms
{
	using System.Windows.Forms;

	public enum ParameterType
	{
		eDomainObject,
		eCollectionObject,
		eFromControl,
		eListControl,
		eFromFunction,
		eHardCoded
	}
}
