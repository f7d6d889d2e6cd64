/*
 * Hosts the simulator's main window in one of two modes. In standalone mode, WPF raises Startup
 * and Application_Startup does the setup: it shows a splash, loads settings, registers numeric
 * editor styles and optional replacement strings, and offers an update. It then opens MainWindow
 * on a project taken from the command line or the recent list. In embedded mode, a host calls
 * Connect, which sets externalconnectorapp so Startup does nothing, reuses a single explicitly
 * shut down instance, and shows MainWindow modally for the supplied project. AppSettings and
 * SimulationQueue are shared static state, and the queue is disposed and nulled by whichever of
 * ShutdownSimulatorApp or Application_Exit runs first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.IO;
using BRASATEC.Analysis.Simulation.Conjoint;
using System.Windows.Interop;
using BRASATEC.Windows.Application;
using Infragistics.Windows.Editors;
using System.Drawing;
using Infragistics.Windows.Themes;
using BRASATEC.Application;
using System.Windows.Markup;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for SimulatorApp.xaml
    /// </summary>
    public partial class SimulatorApp : System.Windows.Application
    {
        /// <summary>
        /// Private, so outside this class an instance is only ever created through Connect.
        /// </summary>
        private SimulatorApp()
        {
            InitializeComponent();
        }

        public static readonly string MessageBoxTitle = "Northwind Choice Simulator";
        public static readonly string OpenFileFilter = "Simulator Files (*.sim)|*.sim";
        public static readonly string NewFileFilter = "Utility Files (*.hbu)|*.hbu";
        public static readonly string SaveFileFilter = "Simulator Files (*.sim)|*.sim";
        public static readonly string CSVFileFilter = "CSV Files (*.csv)|*.csv";
        public static readonly string HelpFile = "SSCS.chm";

        /// <summary>
        /// Set by Application_Startup from a freshly loaded ApplicationSettings, or by Connect from
        /// the host. The editor styles, startup options and Application_Exit all read it, so it
        /// must be set before they run.
        /// </summary>
        public static ISimulatorSettings AppSettings = null;

        /// <summary>
        /// Both ShutdownSimulatorApp and Application_Exit check this for null before disposing it
        /// and then set it to null, so only the first of them disposes it.
        /// </summary>
        internal static AsyncActionQueue SimulationQueue = new AsyncActionQueue();
        /// <summary>
        /// Becomes true once Connect has run, which makes Application_Startup return at once so the
        /// standalone startup path is skipped inside a host.
        /// </summary>
        static bool externalconnectorapp = false;
        /// <summary>
        /// The single instance reused across Connect calls until ShutdownSimulatorApp clears it.
        /// </summary>
        static SimulatorApp simapp = null;

        /// <summary>
        /// Blocks until the main window closes, because it ends in ShowDialog. appmenuvisible
        /// controls the taskbar entry and is also passed to the view model. applicationsettings is
        /// dereferenced at the window-state step, so it must not be null.
        /// </summary>
        public static void Connect(bool appmenuvisible, String windowtitle, IConjointProject project, ISimulatorSettings applicationsettings, ShowHelpTopicHandler helphandler, Object parent)
        {
            externalconnectorapp = true;
            if (simapp == null)
            {
                simapp = new SimulatorApp();
                // Explicit shutdown keeps the instance alive after its main window closes, so the
                // host can call Connect again; only Shutdown, as in ShutdownSimulatorApp, ends it.
                simapp.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            }

            SimulatorApp.AppSettings = applicationsettings;

            if (helphandler != null)
            {
                HelpProvider.ShowHelpHandler = helphandler;
            }

            MainWindow w = new MainWindow();

            if (parent != null)
            {
                // A Windows Forms parent has no WPF Window, so ownership is set through its native
                // handle, which keeps the dialog above the host form.
                if (parent is System.Windows.Forms.Form)
                {
                    System.Windows.Forms.Form form = (parent as System.Windows.Forms.Form);
                    WindowInteropHelper windowInteropHelper = new WindowInteropHelper(w);
                    windowInteropHelper.Owner = form.Handle;
                }
                else if (parent is System.Windows.Window)
                {
                    w.Owner = (parent as System.Windows.Window);
                }
            }

            // Window placement is remembered under the key MainWindow only when the settings
            // supply a manager.
            if (AppSettings.WindowStateManager != null)
            {
                AppSettings.WindowStateManager.Attach("MainWindow", w);
            }

            w.ShowInTaskbar = appmenuvisible;

            ProjectViewModel p = ProjectViewModel.CreateFromInterface(appmenuvisible, windowtitle, project);
            w.DataContext = p;

            w.ShowDialog();
        }

        /// <summary>
        /// Shuts down and forgets the instance so that a later Connect builds a new one, then
        /// disposes the queue if Application_Exit has not already done so.
        /// </summary>
        public static void ShutdownSimulatorApp()
        {
            if (simapp != null)
            {
                simapp.Shutdown();
                simapp = null;
            }

            if (SimulationQueue!=null)
            {
                SimulationQueue.Dispose();
                SimulationQueue=null;
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // A host-created instance skips all standalone setup, because Connect has already
            // configured settings and the window.
            if (externalconnectorapp)
            {
                return;
            }

            try
            {
                // DPI defaults to 96 and is read from the desktop device context. It converts
                // PrimaryScreenWidth, which is in device-independent units, into pixels.
                double dpix = 96;
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                    dpix = g.DpiX;

                double width = System.Windows.SystemParameters.PrimaryScreenWidth * (dpix / 96.0);
                string filename = @"Resources\splash-1060x720.png";
                // Picks the largest splash image that is at most 30% of the screen width, and the
                // second test can override the first. At 1920 pixels, 1060/1920 ≈ 0.55 and
                // 795/1920 ≈ 0.41, so the 530 image is used. The 795 image needs a width from 2650
                // to about 3533 pixels, and the 1060 image needs about 3534 or more.
                if (1060 / width > 0.3)
                {
                    filename = @"Resources\splash-795x540.png";

                }

                if (795 / width > 0.3)
                {
                    filename = @"Resources\splash-530x360.png";


                }


                SplashScreen splash = new SplashScreen(filename);
                // Passing true makes the splash close on its own once the application has finished
                // loading.
                splash.Show(true);

                // Settings are loaded before the styles below, because those read the culture's
                // number format from them.
                ApplicationSettings ap = new ApplicationSettings();
                ap.Load();
                SimulatorApp.AppSettings = ap;

                HelpProvider.HelpFile = SimulatorApp.HelpFile;

                // Keyed by type, so it becomes the implicit style for every numeric editor in the
                // application. Its mask allows a sign, up to 10 integer digits and 5 fractional
                // digits.
                Style positive = new Style(typeof(Infragistics.Windows.Editors.XamNumericEditor), Infragistics.Windows.Themes.EditorsResourceSet<Infragistics.Windows.Themes.EditorsOffice2013.Locator>.XamNumericEditor);
                positive.Setters.Add(new Setter(ValueEditor.FormatProviderProperty, AppSettings.CurrentCulture.NumberFormat));
                positive.Setters.Add(new Setter(XamMaskedEditor.HorizontalContentAlignmentProperty, System.Windows.HorizontalAlignment.Right));
                positive.Setters.Add(new Setter(XamMaskedEditor.MaskProperty, "{double:-10.5}"));
                positive.Setters.Add(new Setter(XamMaskedEditor.TrimFractionalZerosProperty, true));
                positive.Setters.Add(new Setter(XamMaskedEditor.PromptCharProperty, Convert.ToChar(0)));
                positive.Setters.Add(new Setter(XamMaskedEditor.PadCharProperty, Convert.ToChar(0)));
                positive.Setters.Add(new Setter(XamMaskedEditor.SpinIncrementProperty, "0"));

                SimulatorApp.Current.Resources[typeof(Infragistics.Windows.Editors.XamNumericEditor)] = positive;

                // Same setup but with an unsigned mask, applied only where the key
                // PositiveNumericEditorStyle is requested.
                Style positive2 = new Style(typeof(Infragistics.Windows.Editors.XamNumericEditor), EditorsResourceSet<Infragistics.Windows.Themes.EditorsOffice2013.Locator>.XamNumericEditor);
                positive2.Setters.Add(new Setter(ValueEditor.FormatProviderProperty, AppSettings.CurrentCulture.NumberFormat));
                positive2.Setters.Add(new Setter(XamMaskedEditor.HorizontalContentAlignmentProperty, System.Windows.HorizontalAlignment.Right));
                positive2.Setters.Add(new Setter(XamMaskedEditor.MaskProperty, "{double:10.5}"));
                positive2.Setters.Add(new Setter(XamMaskedEditor.TrimFractionalZerosProperty, true));
                positive2.Setters.Add(new Setter(XamMaskedEditor.PromptCharProperty, Convert.ToChar(0)));
                positive2.Setters.Add(new Setter(XamMaskedEditor.PadCharProperty, Convert.ToChar(0)));
                positive2.Setters.Add(new Setter(XamMaskedEditor.SpinIncrementProperty, "0"));

                SimulatorApp.Current.Resources["PositiveNumericEditorStyle"] = positive2;

                // The mask allows up to 3 integer digits and 5 fractional digits, followed by a
                // literal percent sign.
                Style precent = new Style(typeof(Infragistics.Windows.Editors.XamNumericEditor), Infragistics.Windows.Themes.EditorsResourceSet<Infragistics.Windows.Themes.EditorsOffice2013.Locator>.XamNumericEditor);
                precent.Setters.Add(new Setter(ValueEditor.FormatProviderProperty, AppSettings.CurrentCulture.NumberFormat));
                precent.Setters.Add(new Setter(XamMaskedEditor.HorizontalContentAlignmentProperty, System.Windows.HorizontalAlignment.Right));
                precent.Setters.Add(new Setter(XamMaskedEditor.MaskProperty, "{double:3.5}%"));
                precent.Setters.Add(new Setter(XamMaskedEditor.TrimFractionalZerosProperty, true));
                precent.Setters.Add(new Setter(XamMaskedEditor.PromptCharProperty, Convert.ToChar(0)));
                precent.Setters.Add(new Setter(XamMaskedEditor.PadCharProperty, Convert.ToChar(0)));
                precent.Setters.Add(new Setter(XamMaskedEditor.SpinIncrementProperty, "0"));

                SimulatorApp.Current.Resources["PercentageNumericEditorStyle"] = precent;

                string output = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomLanguage.xaml");
                // When CustomLanguage.xaml sits beside the executable, it replaces the merged
                // dictionary loaded from StringResources.xaml. If no such dictionary is merged,
                // First throws, and the outer catch reports the error and shuts down.
                if (System.IO.File.Exists(output))
                {
                    using (FileStream fs = new FileStream(output, FileMode.Open, FileAccess.Read))
                    {
                        ResourceDictionary resourceDictionary = (ResourceDictionary)XamlReader.Load(fs);
                        ResourceDictionary toRemove = SimulatorApp.Current.Resources.MergedDictionaries.Where(x => x.Source.OriginalString == @"StringResources.xaml").First();
                        SimulatorApp.Current.Resources.MergedDictionaries.Remove(toRemove);
                        SimulatorApp.Current.Resources.MergedDictionaries.Add(resourceDictionary);
                    }
                }

                // The version comes from the assembly of the running executable.
                string currentVersion = System.Reflection.Assembly.LoadFile(
                    System.Windows.Forms.Application.ExecutablePath).GetName().Version.ToString();

                currentVersion = currentVersion.TrimEnd('0','1','2','3','4','5','6','7','8','9');
                currentVersion = currentVersion.TrimEnd('.');

                // The update window opens only when the check returns a result and CompareVersions
                // gives a positive value for the latest version against the current one.
                BRASATEC.Application.WebUpdateCheck.UpdateInfo ui = BRASATEC.Application.WebUpdateCheck.CheckForUpdate("SSCS", currentVersion);
                if(ui != null && BRASATEC.Application.WebUpdateCheck.CompareVersions(ui.Latest.Version, currentVersion) > 0)
                {
                    VersionUpdateWindow vuw = new VersionUpdateWindow();
                    vuw.ShowStartupOption = false;
                    vuw.Initialize(ui, BRASATEC.Application.WebUpdateCheckOptions.None, true);
                    vuw.ShowDialog();
                }

                // The first command-line argument names the project. Without one, and with
                // ReopenRecentFile as the startup option, the first entry of the recent list is
                // used instead.
                string[] args = e.Args;
                string strProject = string.Empty;


                if (args != null && args.Length > 0)
                    strProject = args[0];

                var recent = MostRecentProjectManager.RecentProjects.Select(p => p.FullPath).ToArray();

                if (string.IsNullOrEmpty(strProject) && AppSettings.StartupOption == StartupOption.ReopenRecentFile)
                {
                    if (recent.Length > 0)
                        strProject = recent[0];
                }

                // A path that does not exist, including the empty string, is cleared so the window
                // opens without a project.
                if (!File.Exists(strProject))
                    strProject = string.Empty;

                MainWindow window = new MainWindow();
                // Unlike Connect, this expects the settings to have a window-state manager.
                SimulatorApp.AppSettings.WindowStateManager.Attach("MainWindow", window);

                ProjectViewModel vm = ProjectViewModel.CreateNew(true, null);
                window.DataContext = vm;
                // Loading waits for Loaded so that the window and its application menu exist
                // first. If there is nothing to load or loading returns false, the menu is opened
                // so the user can pick a file. If loading throws, the error is reported along with
                // the path.
                window.Loaded += (object o, RoutedEventArgs re) =>
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(strProject))
                        {
                            if (vm.LoadFromSimulatorPackageFile(strProject, false))
                            {
                                vm.UpdateUtilityRunSummaries();
                            }
                            else
                            {
                                window.ApplicationMenu2010.IsOpen = true;
                            }
                        }
                        else
                        {
                            window.ApplicationMenu2010.IsOpen = true;
                        }
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(
                            string.Format("The following error occurred loading '{0}':\n{1}",
                                          strProject, x.Message), MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                };

                // Closing the main window ends the whole application.
                window.Closed += (object o, EventArgs re) =>
                {
                    Shutdown();
                };
                // ShowDialog blocks inside the Startup handler until the window closes.
                window.ShowDialog();
            }
            catch (Exception x)
            {
                // Any failure during startup is shown in a message window, after which the
                // application shuts down.
                Window w = new MessageWindow();
                w.Title = SimulatorApp.MessageBoxTitle;
                (w as MessageWindow).Message = x.Message;
                w.ShowDialog();
                Shutdown();
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Skipped when ShutdownSimulatorApp has already disposed the queue and set it to null.
            if (SimulationQueue!=null)
            {
                SimulationQueue.Dispose();
                SimulationQueue=null;
            }

            // Settings are saved only when they are an ApplicationSettings, which is the type
            // Application_Startup creates; settings of any other type passed through Connect are
            // not saved here.
            if (AppSettings is ApplicationSettings)
            {
                AppSettings.Save();
            }
        }
    }
}
