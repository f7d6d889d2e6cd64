using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Windows;
using System.Windows.Interop;

namespace direct_print_configurator
{
    public partial class MainWindow : Window
    {
        private string configPath;
        private JsonDocument? configJson;
        private string originalUrl = "";

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public MainWindow()
        {
            InitializeComponent();

            // The app reads appsettings.json from the installation folder.
            configPath = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory, 
                "appsettings.json"
            );

            // Load our config if file exists
            if (File.Exists(configPath))
            {
                LoadConfig();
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
            // The handle is read in Loaded, after the window has been created, rather than in the
            // constructor.
            Loaded += (s, e) =>
            {
                IntPtr hWnd = new WindowInteropHelper(this).Handle;
                SetForegroundWindow(hWnd);
            };
        }

        private void LoadConfig()
        {
            try
            {
                string jsonText = File.ReadAllText(configPath);
                configJson = JsonDocument.Parse(jsonText);

                if (configJson.RootElement.TryGetProperty("Kestrel", out JsonElement kestrel)
                    && kestrel.TryGetProperty("Endpoints", out JsonElement endpoints)
                    && endpoints.TryGetProperty("Http", out JsonElement http)
                    && http.TryGetProperty("Url", out JsonElement urlElement))
                {
                    // GetString throws if Url is not a JSON string, and the catch reports it; a
                    // JSON null becomes an empty string.
                    originalUrl = urlElement.GetString() ?? "";
                    if (Uri.TryCreate(originalUrl, UriKind.Absolute, out Uri? parsed))
                    {
                        txtAddress.Text = parsed.Host;
                        txtPort.Text = parsed.Port.ToString();
                    }
                    else
                    {
                        txtAddress.Text = originalUrl;
                        txtPort.Text = "";
                    }
                }
                else
                {
                    MessageBox.Show("Could not find 'Kestrel:Endpoints:Http:Url' in config.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading config: " + ex.Message);
            }
            finally
            {
                // The finally runs on success and on failure, so configJson never keeps a live
                // document after loading.
                configJson?.Dispose();
                configJson = null;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var rawText = File.ReadAllText(configPath);
                using var doc = JsonDocument.Parse(rawText);
                var root = doc.RootElement.Clone();

                string newHostname = txtAddress.Text.Trim();
                string newPort = txtPort.Text.Trim();

                // Only emptiness is checked after trimming. The port text goes into the URL
                // unchanged, and the http scheme is always used whatever the file held before.
                if (string.IsNullOrEmpty(newHostname) || string.IsNullOrEmpty(newPort))
                {
                    MessageBox.Show("Address and port are required.");
                    return;
                }

                string newAddress = $"http://{newHostname}:{newPort}";
                var jsonNode = JsonNode.Parse(rawText);
                jsonNode!["Kestrel"]!["Endpoints"]!["Http"]!["Url"] = newAddress;

                string updatedJsonText = jsonNode.ToJsonString(new JsonSerializerOptions
                {
                    WriteIndented = true
                });

                File.WriteAllText(configPath, updatedJsonText);
                MessageBox.Show("Configuration updated, please restart your service.");
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                // Any failure, including an unparsable file or a missing Kestrel path, shows a
                // message and leaves the window open for another try.
                MessageBox.Show("Error saving config: " + ex.Message);
            }
        }
    }
}
