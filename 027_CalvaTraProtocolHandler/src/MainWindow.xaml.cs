/*
 * Turns a wellania-software: link into a request to a locally running client, or registers this
 * program as the handler for that link scheme. The constructor reads the command-line arguments.
 * With a --url argument, it maps the link's app, ledger and id query values to a table code and
 * record id, sends one GET to localhost on the configured port, and exits. Without one, it writes
 * the handler registration to the registry and exits. No window is shown in either path.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using static System.Net.WebRequestMethods;

namespace CalvaTra.ProtocolHandler
{
    public partial class MainWindow : Window
    {
        #region Properties
        readonly string server = "http://localhost:";
        /// <summary>
        /// The first element is the executable path, which the parsing in the constructor skips.
        /// </summary>
        private List<string> cmdArgs = Environment.GetCommandLineArgs().ToList();
        #endregion
        #region Constructor


        public MainWindow()
        {
            // Read from the user-scoped setting, whose default is 5015.
            string port = Properties.Settings.Default.port.ToString();

            // Each argument is split at its first '=' and the rest is rejoined, so '=' signs
            // inside the link's query survive. Keys are lowercased. An argument with no '=' gets
            // an empty value.
            IEnumerable<KeyValuePair<string, string>> args = cmdArgs.Skip(1).Select(p => new KeyValuePair<string, string>(p.Split('=')[0].ToLower(), string.Join("=", p.Split('=').Skip(1))));
            // When no --url argument exists, FirstOrDefault yields a default pair whose Value is
            // null, which the next check uses to tell the two modes apart.
            KeyValuePair<string, string> urlArg = args.FirstOrDefault(a => a.Key == "--url");
            if (urlArg.Value != null)
            {
                // Any failure in parsing, mapping or the request ends in a single message box.
                try
                {
                //URI
                Uri protocalUsed = new Uri(urlArg.Value);
                NameValueCollection param = System.Web.HttpUtility.ParseQueryString(protocalUsed.Query);

                string cramTable = ToCramTable(param["app"], param["ledger"]);
                if (cramTable == null) throw new ArgumentException("Unknown app: " + param["app"]);
                string cramID = param["id"];
                if (param["app"].ToLower() == "ledgers")
                {
                    // Ledger ids carry one decimal place and are scaled to an integer, so "12.3"
                    // becomes 123. The int cast truncates any further digits, so "12.34" also
                    // becomes 123.
                    cramID = ((int)(Convert.ToDecimal(cramID) * 10)).ToString();
                }
                    // Sending the request is what asks the client to open the record. GetResponse
                    // throws a WebException when nothing listens on the port or the status is an
                    // error, and that exception lands in the catch below.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(server + port + "/S" + cramTable + ":" + cramID);
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                }
                catch (Exception ex)
                {
                    // The two carriage returns put a blank line between the error and the hint.
                    MessageBox.Show(ex.Message + "\r\rIs your WELLANIA client running?");

                }

                // Return right after shutdown so the link path never falls through to
                // registration.
                Application.Current.Shutdown();
                return;
            }

            try
            {
                // The --silent argument only suppresses the success message.
                Register_Protocol(args.Any(a => a.Key == "--silent"));
            }
            catch (Exception)
            {
                // Writing under HKEY_LOCAL_MACHINE needs elevation. Any exception during
                // registration, including a denied write, leads here.
                MessageBox.Show($"Try running this application as administrator to properly register the protocol handler or call it with valid arguments.", "Run as Admin", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            Application.Current.Shutdown();
        }
        #endregion
        private void Register_Protocol(bool silent)
        {
            // Windows replaces %1 with the full link. The quotes keep paths and links containing
            // spaces as single arguments.
            string appPath = $"\"{Process.GetCurrentProcess().MainModule.FileName}\" --url=\"%1\"";

            // An empty value name sets the key's default value. The "URL Protocol" value on the
            // next line marks the key as a URL scheme handler.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\wellania-software", string.Empty, "URL:wellania-software", RegistryValueKind.String);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\wellania-software", "URL Protocol", "wellania-software", RegistryValueKind.String);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\wellania-software\shell\open\command", string.Empty, appPath, RegistryValueKind.String);

            // Capabilities plus the RegisteredApplications entry list the program among the
            // registered applications for the scheme.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\wellania-software\Capabilities\URLAssociations", "wellania-software", "wellania-software", RegistryValueKind.String);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\RegisteredApplications", "wellania-software", @"SOFTWARE\wellania-software\Capabilities", RegistryValueKind.String);

            // Creates an empty key for the scheme under each Office version from 11.0 to 16.0.
            // This adds the scheme to Office's trusted protocols for all applications. Each
            // returned key is disposed at once because only its existence matters.
            using (RegistryKey software = Registry.CurrentUser.OpenSubKey("Software"))
            using (RegistryKey cu = software
            .OpenSubKey(@"Policies\Microsoft", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.CreateSubKey))
            {
            cu.CreateSubKey(@"Office\11.0\Common\Security\Trusted Protocols\All Applications\wellania-software:").Dispose();
            cu.CreateSubKey(@"Office\12.0\Common\Security\Trusted Protocols\All Applications\wellania-software:").Dispose();
            cu.CreateSubKey(@"Office\14.0\Common\Security\Trusted Protocols\All Applications\wellania-software:").Dispose();
            cu.CreateSubKey(@"Office\15.0\Common\Security\Trusted Protocols\All Applications\wellania-software:").Dispose();
            cu.CreateSubKey(@"Office\16.0\Common\Security\Trusted Protocols\All Applications\wellania-software:").Dispose();
            }


            if (!silent)
            {
                MessageBox.Show("WELLANIA Software protocol handler registration successful!");
            }
        }
        /// <summary>
        /// Lowercases the app name and maps it to a one-character table code. An unknown name
        /// returns null, which the caller turns into an ArgumentException.
        /// </summary>
        private string ToCramTable(string app, string ledger)
        {
            switch (app.ToLower())
            {
                case "assemblies":
                    return "A";
                case "time-cards":
                    return "T";
                case "bills":
                    return "B";
                case "items":
                    return "I";
                case "names":
                    return "N";
                case "cabinets":
                    return "s";
                case "payments":
                    return "D";
                case "invoices":
                    return "R";
                case "cabinet-orders":
                    return "+";
                case "customer-types":
                    return "Y";
                case "cabinet-shop-orders":
                    return "]";
                case "investment-accounts":
                    return "[";
                case "customers":
                    return "C";
                case "employees":
                    return "E";
                case "employers":
                    return "F";
                case "materials":
                    return "M";
                case "paychecks":
                    return "P";
                case "gl-accounts":
                    return "G";
                case "sales-leads":
                    return "[";
                case "salespeople":
                    return "S";
                case "job-classes":
                    return "j";
                case "work-orders":
                    return "o";
                case "payroll-categories":
                    return "K";
                case "sales-lead-sources":
                    return "$";
                case "stock-adjustments":
                    return "=";
                case "loan-transactions":
                    return "+";
                case "vendors":
                    return "V";
                case "ledgers":
                    // The ledger number is offset to a lowercase letter, so ledger 1 gives 'a' and
                    // ledger 3 gives 'c'.
                    return ((char)(Convert.ToInt16(ledger) + 96)).ToString();
                case "investment-transactions":
                    return "$";
                case "postal-codes":
                    return "Z";
                case "loan-lenders":
                    return "r";
                case "loan-accounts":
                    return "]";
                case "loan-statuses":
                    return "U";
                case "cabinet-shop-order-units":
                    return "U";
                case "jobs":
                    return "J";
                case "purchase-orders":
                    return "O";
                case "quotes":
                    return "Q";
                case "cabinet-formulas":
                    return "X";
                case "sales-lead-status-reasons":
                    return "?";
            }
            return null;
        }

    }
}
