/*
 * Embeds a collaboration UI in a COM-registered WinForms pane and then checks for updates. The MEF
 * imports must be filled before Initialize runs, because Initialize uses uiFactory and
 * CheckForUpdates uses the other three. The embedded control is created only when the factory also
 * implements IUiFactoryEx; the update check runs either way.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel.Composition;

using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [Guid(SwProductInfo.GUIDPanel)]
    [ProgId(PaneProgId)]
    public partial class MechatronicTaskPane : UserControl
    {
        // Defines our public symbol
        public const string PaneProgId = "Melnotro.Mechatronic.Solidworks.SWAddIn.Pane.Generic";

        /// <summary>
        /// Set by Initialize; nothing else in this class reads it.
        /// </summary>
        private MechatronicAddin addin;

        [Import]
        private IUiFactory uiFactory;

        [Import]
        private IUiViewsFactory uiViewsFactory;

        [Import]
        private ISwSettingselneTra settingselneTra;
            
        [Import]
        private IUiService uiService;
        
        public MechatronicTaskPane()
        {
            InitializeComponent();           
        }

        public void Initialize(MechatronicAddin addin)
        {
            this.addin = addin;
            var uiConfig = new CollaborationUiConfiguration
            {
                HostApplication = HostingApplicationType.Solidworks,
                RepositoryDomain = RepositoryDomain.Desktop
            };

            Control userControl = null;
            // If the factory lacks the extended interface, the pane stays empty.
            var uiFactoryEx = uiFactory as IUiFactoryEx;
            if (uiFactoryEx != null)
            {
                userControl = (Control)uiFactoryEx.CreateCollaborationUiEx(uiConfig, null, false);
                // Fill docking makes the embedded control resize with the pane.
                userControl.Dock = DockStyle.Fill;
                Controls.Add(userControl);
            }

            CheckForUpdates();
        }

        private void CheckForUpdates()
        {
            // The views factory gets the host process's main window handle before any update UI is
            // shown.
            uiViewsFactory.MainWindow = Process.GetCurrentProcess().MainWindowHandle;

            var ignoreVersion = settingselneTra.UpdateVersionToIgnore;

            // The ignored version is passed by ref, and whatever value the call leaves is written
            // straight back to the settings.
            var updateTask = uiService.DownloadUpdateWithUI(ref ignoreVersion);
            settingselneTra.UpdateVersionToIgnore = ignoreVersion;

            // The continuation reads t.Result inside ExceptionBarrier, so a faulted download
            // throws within the barrier rather than in an unobserved task.
            updateTask.ContinueWith(t => uiService.ExceptionBarrier(() =>
            {
                var mfilePath = t.Result;
                // Only a non-empty path is opened; UseShellExecute lets the shell choose the
                // program for the file.
                if (!string.IsNullOrEmpty(mfilePath))
                    Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = mfilePath });
            }));
        }
    }
}
