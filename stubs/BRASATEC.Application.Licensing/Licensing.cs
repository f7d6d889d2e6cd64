// Stand-in for the account sign-in and licensing service: nobody is ever signed in and no licence
// is held, so the simulator's unlicensed paths run. Signing in reports that the service is not
// available; no key or account is made.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace BRASATEC.Application.Licensing
{
	public static class Licensing
	{
		public class SignInEventArgs : EventArgs
		{
			public string UserName { get; set; }
		}

		public class LicensingErrorEventArgs : EventArgs
		{
			public string ErrorMessage { get; set; }
		}

		public static event EventHandler<SignInEventArgs> UserSignedIn { add { } remove { } }
		public static event EventHandler UserSignedOut;
		public static event EventHandler<LicensingErrorEventArgs> LicensingError;

		public static bool IsUserSignedIn { get { return false; } }
		public static string UserName { get { return null; } }
		public static DateTime? SignInExpiration { get { return null; } }
		public static CultureInfo Locale { get { return CultureInfo.CurrentCulture; } }

		/// <summary>Whether the signed-in user's current licence is for the product with this code: never.</summary>
		public static bool IsCurrentProduct(string productCode) { return false; }

		/// <summary>The size (edition) of the signed-in user's current licence: none.</summary>
		public static string LicenseSize { get { return null; } }

		/// <summary>Always fails: the sign-in service is not available.</summary>
		public static void SignIn(Window owner)
		{
			LicensingError?.Invoke(null, new LicensingErrorEventArgs { ErrorMessage = "The sign-in service is not available, so no licence can be checked." });
		}

		public static void SignOut()
		{
			UserSignedOut?.Invoke(null, EventArgs.Empty);
		}
	}

	/// <summary>The user's licences: none.</summary>
	public class LicenseListWindow : Window
	{
		public LicenseListWindow()
		{
			Title = "Licenses";
			SizeToContent = SizeToContent.WidthAndHeight;
			Content = new TextBlock { Text = "No licenses: you are not signed in.", Margin = new Thickness(20) };
		}
	}
}
