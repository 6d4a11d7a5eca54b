/*
 * Converts between a Type and its short "TypeName, AssemblyName" string so a property grid can
 * edit type-valued properties as text. ConvertFrom resolves the string and loads the named
 * assembly if needed. ConvertTo produces the same two-part form through SimpleQualifiedName, so
 * values round-trip.
 */
namespace TierDeveloper.Windows.Forms.Designer
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Globalization;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	public class ClassTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext pContext, Type pSourceType)
		{
			if (pSourceType == typeof(string))
				return true;
			return base.CanConvertFrom(pContext, pSourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext pContext, CultureInfo pCulture, object pValue)
		{
			// Convert from string to some object.
			if (pValue is string == false)
				return base.ConvertFrom(pContext, pCulture, pValue);

			// If pValue is null, return nothing
			if (pValue != null && (string)pValue != string.Empty)
			{
				Type selectedType = null;
				bool ignoreCase = true;
				bool fThrow = true;

				// Try load typeinfo from string value the PropertyGrid passed...
				try
				{
					// The string is tried first as written, case-insensitively and without
					// throwing. A null result falls through to loading the assembly by name.
					selectedType = Type.GetType((string)pValue, false, ignoreCase);
					if (selectedType == null)
					{
						// try split the string, and load the referenced assembly (if it can be found)
						string[] cl = ((string)pValue).Split(',');
						// For "MyNs.Customer, MyAsm", cl[0] is the type name and the trimmed cl[1]
						// is the assembly; any further comma parts are ignored.
						if (cl.Length >= 2)
						{
							Assembly asm = Assembly.Load(cl[1].Trim());
							if (asm != null)
							{
								selectedType = asm.GetType(cl[0].Trim(), fThrow, ignoreCase);
							}
						}
					}
				}
				catch (Exception)
				{
					if (fThrow == true)
						throw;
				}

				// An unresolved non-empty string always ends in an exception, never in a null
				// Type.
				if (selectedType == null)
				{
					if (fThrow == true)
						throw new Exception(string.Format("Unable to load type: {0}", pValue));
				}

				// Return type
				return selectedType;
			}
			else
			{
				// Null and empty strings map to null.
				return null;
			}
		}
		public override object ConvertTo(ITypeDescriptorContext pContext, CultureInfo pCulture, object pValue, Type pDestinationType)
		{
			// Convert from some object to string
			if (pDestinationType != typeof(string))
				return base.ConvertTo(pContext, pCulture, pValue, pDestinationType);

			// A destination type of of string! convert type (or whatever) to string!
			if (pValue != null)
			{
				if (pValue is string)
					return pValue;

				if (pValue is Type)
					return SimpleQualifiedName((Type)pValue);
			}

			// Null, and any value that is neither a string nor a Type, becomes an empty string.
			return string.Empty;
		}
		private string SimpleQualifiedName(Type pType)
		{
			// Cuts at the comma after the assembly name, so "NS.T, Asm, Version=..., Culture=..."
			// becomes "NS.T, Asm", which is the form ConvertFrom splits.
			string asmQualName = pType.AssemblyQualifiedName;
			// find the comma that follows the assembly name
			int iPos = asmQualName.IndexOf(',', pType.FullName.Length + 1);
			// return "classname, assemblyname", without specifics.
			return asmQualName.Substring(0, iPos);
		}
	}
}
