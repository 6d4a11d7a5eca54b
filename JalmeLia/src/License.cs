using System; 
using Microsoft.Win32;

namespace JalmeLia
{
	/// <summary>
	/// TierDeveloper License Verification Class
	/// </summary>
	internal class License
	{
		public static void Verify()
		{
			// Machines without a recognised Visual Studio install skip the check entirely and
			// Verify returns normally.
			if(!CheckEnvirnment())
				return;
					
			try
			{
				// Zero from the native call means a licence was found; every other value is
				// treated as unlicensed.
				if(CheckLicenseInfo(EAppEdition.eEdDotNet)==0)
					return;
				else
					throw new System.Exception("This machine does not have a TierDeveloper Developer-Licence.\nPlease contact support@product-vendor.example for further information.");
			}
			catch
			{
				// Any failure here, including a missing or unloadable DyCommon.dll or the
				// exception thrown just above, surfaces as this same licence message, so the
				// original cause is not kept.
				throw new System.Exception("This machine does not have a TierDeveloper Developer-Licence.\nPlease contact support@product-vendor.example for further information..");
			}
		}

		/// <summary>
		/// Returns true only if one of the Visual Studio 7.0, 7.1, 8.0 or 9.0 keys has a non-empty
		/// InstallDir; keys that are absent or lack the value count as not installed.
		/// </summary>
		private static bool CheckEnvirnment()
		{			
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\7.0");
			if(regKey!=null)
				if(regKey.GetValue("InstallDir","").ToString().Length !=0)
					return true;
			
			regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\7.1");
			if(regKey!=null)
				if(regKey.GetValue("InstallDir","").ToString().Length !=0)
					return true;
				
			regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\8.0");
			if(regKey!=null)
				if(regKey.GetValue("InstallDir","").ToString().Length !=0)
					return true;
					
			regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\9.0");
			if(regKey!=null)
				if(regKey.GetValue("InstallDir","").ToString().Length !=0)
					return true;
					
			return false;
		}

		/// <summary>
		/// The numeric values cross into native code unchanged, so they must keep matching the
		/// numbering DyCommon.dll expects.
		/// </summary>
		private enum EAppEdition
		{			
			/// <summary>
			/// Enterprise Developer edition for Microsoft Visual C++
			/// </summary>
			eEdWindows		= 0x00,
			/// <summary>
			/// Enterprise Developer edition for J2SE
			/// </summary>
			eEdJava			= 0x01,
			/// <summary>
			/// Enterprise Developer edition for J2EE
			/// </summary>
			eEdJ2EE			= 0x02,
			/// <summary>
			/// Enterprise Developer edition for .Net
			/// </summary>
			eEdDotNet		= 0x03,
			/// <summary>
			/// Enterprise Developer edition for BEA WebLogic
			/// </summary>
			eEdWebLogic		= 0x04,
			/// <summary>
			/// Enterprise Developer edition for IBM WebSphere
			/// </summary>
			eEdWebSphere	= 0x05,
			/// <summary>
			/// Enterprise Developer edition for SunOne
			/// </summary>
			eEdIplanet		= 0x06,
			/// <summary>
			/// Enterprise Developer edition for JBoss
			/// </summary>
			eEdJBoss        = 0x07,
			/// <summary>
			/// Enterprise Developer edition for Microsoft Visual Basic.Net and SQL.Net
			/// </summary>
			eEdVBNetSql     = 0x08,
			/// <summary>
			/// Enterprise Developer edition for Microsoft C#.Net and SQL.Net
			/// </summary>
			eEdCSNetSql     = 0x09,
			/// <summary>
			/// Enterprise Developer edition for Oracle 9iAS
			/// </summary>
			eEdOracle9iAS   = 0x0A,
			/// <summary>
			/// Enterprise Developer edition for SunOne
			/// </summary>
			eEdSunOne       = 0x0B,
		};

		#region Native Calls

		[System.Runtime.InteropServices.DllImport("DyCommon.dll")]
		private static extern int CheckLicenseInfo(EAppEdition ed);

		#endregion

	}
}
