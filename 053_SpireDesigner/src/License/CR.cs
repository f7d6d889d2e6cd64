/*
 * Supplies the component-model license provider, which gets a key and checks it with
 * LicenseUtil.ValidateLicenseKey. At runtime the key comes from the license context; at design
 * time it comes from the current user's registry entries. A valid key is wrapped in
 * RegisteredLicense, and at design time it is also saved back into the context. A failed check
 * returns null.
 */
using System;
using System.Security;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Microsoft.Win32;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Spire.Designer.License
{
	internal class LicenseConstants
	{
		public static readonly string ProductName = "Spire.Designer";
		public static readonly string Version = "1.2";
		public static readonly string AboutText = "(About Spire.Designer)";
		public static readonly string PurchaseUrl = "http://www.e-norsavex.com/designer/designerpurchase.htm";

		public static readonly string RegistryPath = @"Software\e-norsavex\Spire.Designer\1.2\";
		public static readonly string LicenseValueName = "License";
		public static readonly string RegNameValue = "RegName";
		public static readonly string RegKeyValue = "RegKey";

		public static readonly RegistryKey CurrentUserKey = Registry.CurrentUser;
	}

	internal class RegisteredLicense : System.ComponentModel.License
	{
		private string _key = string.Empty;

		public RegisteredLicense(string key)
		{
			_key = key;
		}

		public override void Dispose()
		{
		}

		public override string LicenseKey
		{
			get
			{
				return _key;
			}
		}
	}

	public class FormDesignerLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Static, so the design-time license dialog opens at most once per application domain,
		/// however many checks fail.
		/// </summary>
		private static bool licenseDialogShown = false;
		private const string keyString = "";
		public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			string licenseKey = string.Empty;
			if (context.UsageMode == LicenseUsageMode.Runtime)
			{
				// The runtime branch never reads the registry and never shows a dialog.
				licenseKey = context.GetSavedLicenseKey(type, null);
				if (LicenseUtil.ValidateLicenseKey(licenseKey))
				{
					return new RegisteredLicense(licenseKey);
				}
				else
				{
					return null;
				}
			}
			else
			{
				licenseKey = LicenseUtil.ReadStoredKey(LicenseConstants.CurrentUserKey, keyString);
				if (LicenseUtil.ValidateLicenseKey(licenseKey))
				{
					// Saving the key here lets the runtime branch later find it through
					// GetSavedLicenseKey.
					context.SetSavedLicenseKey(type, licenseKey);
					return new RegisteredLicense(licenseKey);
				}
				if (!licenseDialogShown)
				{
					licenseDialogShown = true;
					Spire.Designer.Forms.LicenseInfoForm.ShowLicenseDialog(true);
				}
				return null;
			}
		}
	}
}
