/*
 * Rewrites the Kestrel HTTP endpoint URL in appsettings.json beside the executable from a hostname
 * and port passed in, with no user input. The constructor stores both values and, when the file
 * exists, runs Save at once, so the file is written and application shutdown requested before the
 * caller can show the window. A missing file or a failed write leaves the window open with an
 * error message instead.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;

namespace direct_print_configurator
{
    public partial class InstallationWindow : Window
    {
        private string configPath;
        private JsonDocument? configJson;
        private string originalUrl = "";
        private string argHostname;
        private string argPort;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public InstallationWindow(string hostname, string port)
        {
            InitializeComponent();
            configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json");

            argHostname = hostname;
            argPort = port;

            if (File.Exists(configPath))
            {
                // Save reads argHostname and argPort, so both must be assigned before this call.
                Save();
            }
            else
            {
                MessageBox.Show(
                    "Could not find appsettings.json in the application folder.",
                    "Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }

            Topmost = true;
            Activate();
            Focus();
            Loaded += (_, _) => SetForegroundWindow(new WindowInteropHelper(this).Handle);
        }

        private void Save()
        {
            try
            {
                var rawText = File.ReadAllText(configPath);
                using var doc = JsonDocument.Parse(rawText);
                var root = doc.RootElement.Clone();

                string newHostname = argHostname;
                string newPort = argPort;
                string newAddress = $"http://{newHostname}:{newPort}";

                // Indexing a missing level yields null and the next index throws, which the catch
                // reports. Setting Url replaces or adds only that property and keeps the rest of
                // the document.
                var jsonNode = JsonNode.Parse(rawText);
                jsonNode!["Kestrel"]!["Endpoints"]!["Http"]!["Url"] = newAddress;

                string updatedJsonText = jsonNode.ToJsonString(new JsonSerializerOptions
                {
                    WriteIndented = true
                });

                File.WriteAllText(configPath, updatedJsonText);

                // Close the application after updating the config
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving config: " + ex.Message);
            }
        }
    }
}
