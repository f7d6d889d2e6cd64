/*
 * Acts as the SolidWorks add-in entry point: SolidWorks calls ConnectToSW when it loads the add-in
 * and DisconnectFromSW when it unloads it, and subclasses supply ApplicationStartup and
 * ApplicationShutdown. ConnectToSW wraps the host object in the static SolidWorks property, reads
 * a year from the major version string and asks CheckSolidworksPluginStartup whether loading
 * should go on. That check looks in the machine and user registry for an enabled add-in titled
 * "SOLIDWORKS PCB <year>" and, if it finds one, lets the user cancel. On success the version, the
 * cookie and the callback registration are set before ApplicationStartup runs and
 * ConnectedToSolidWorks fires.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Clipboard = System.Windows.Clipboard;
using Microsoft.Win32;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
    [ComVisible(true), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible")]
    public abstract class SolidAddIn : SolidWorks.Interop.swpublished.ISwAddin
    {
        /// <summary>
        /// Both events start with an empty handler, so the Invoke calls in ConnectToSW and
        /// DisconnectFromSW never meet a null delegate, even with no subscribers.
        /// </summary>
        public static event Action ConnectedToSolidWorks = () => { };
        public static event Action DisconnectedFromSolidWorks = () => { }; 

        public static string Title { get; set; } = "";

        public static string Description { get; set; } = "";

        public abstract void ApplicationStartup();

        public abstract void ApplicationShutdown();

        /// <summary>
        /// Stays -1 until ConnectToSW succeeds, and becomes 0 when no year could be read from the
        /// version string but the startup check still passed.
        /// </summary>
        public static int SolidWorksVersion { get; private set; } = -1;

        /// <summary>
        /// Returns false only when an enabled incompatible add-in is found and the user answers No;
        /// every other path, including a missing registry key, returns true. A solidYear below
        /// 2000, such as the 0 left by a failed parse, widens the scan to every year from 2016
        /// through next year; otherwise only that one year is scanned, e.g. 2022 gives startYear
        /// 2022 and endYear 2022.
        /// </summary>
        private bool CheckSolidworksPluginStartup(int solidYear)
        {
            int startYear = solidYear < 2000 ? 2016 : solidYear;
            int endYear = solidYear < 2000 ? DateTime.Now.Year + 1 : solidYear;
            const string pluginName = "SOLIDWORKS PCB";
            foreach (int year in Enumerable.Range(startYear, endYear - startYear + 1))
            {
                var path = $@"SOFTWARE\SolidWorks\SOLIDWORKS {year}\Addins\";

                using (var keyAddins = Registry.LocalMachine.OpenSubKey(path))
                {
                    if (keyAddins != null)
                    {

                        foreach (var name in keyAddins.GetSubKeyNames())
                        {
                            // Each add-in subkey is reopened by full path to read its Title, and
                            // subkeys without a title are skipped.
                            using (var key = Registry.LocalMachine.OpenSubKey(path + name))
                            {
                                if (key != null)
                                {
                                    var title = key.GetValue("Title")?.ToString();
                                    if (!string.IsNullOrEmpty(title))
                                    {
                                        // The title is compared without regard to case against the
                                        // plugin name plus the year being scanned, e.g.
                                        // "SOLIDWORKS PCB 2022".
                                        var currentPluginName = $"{pluginName} {year}";
                                        if (title.Equals(currentPluginName, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            // The add-in's subkey name is looked up again under
                                            // the current user's AddInsStartup key, and only a
                                            // default value of exactly "1" counts as enabled.
                                            var pathStartup = $@"Software\SolidWorks\AddInsStartup\{name}";
                                            using (var keyStartup = Registry.CurrentUser.OpenSubKey(pathStartup, false))
                                            {
                                                if (keyStartup != null)
                                                {
                                                    var startupValue = keyStartup.GetValue("")?.ToString();
                                                    if (!string.IsNullOrEmpty(startupValue) && startupValue.Equals("1"))
                                                    {
                                                        var result = MessageBox.Show($"Incompatible Add-In detected: {currentPluginName}\rIt is recommended to disable it. You can do it in Tools \\ Add-Ins menu.\r\rDo you want to continue loading {"Melnotro CoDesigner"}?", "Melnotro CoDesigner", MessageBoxButtons.YesNo);
                                                        // The scan stops at the first enabled match: Yes
                                                        // lets loading continue, and No makes ConnectToSW
                                                        // return false.
                                                        return DialogResult.Yes == result;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return true;
        }

        public static SolidWorksApp SolidWorks { get; set; } = null;

        public void Callback(string arg)
        {

        }

        protected static int Cookie { get; set; }

        public bool ConnectToSW(object solidworksInstance, int cookie)
        {
            SolidWorks = SolidSDKObject<SolidWorks.Interop.sldworks.SldWorks>.CreateSolidObj<SolidWorksApp>(solidworksInstance as SolidWorks.Interop.sldworks.SldWorks);
            // Index 1 of GetVersionAndRevision is the major version string, and the regex takes
            // the first year from 2010 to 2029 in it. With no match, Value is empty, TryParse
            // fails and version stays 0, which the startup check treats as "scan all years".
            int.TryParse(Regex.Match(SolidWorks.GetVersionAndRevision()[1], @"20[12]\d")?.Value, out int version);
            // Returning here leaves SolidWorksVersion at -1 and Cookie unchanged, and skips
            // ApplicationStartup and the connect event.
            if (!CheckSolidworksPluginStartup(version))
            {
                return false;
            }

            SolidWorksVersion = version;
            Cookie = cookie;
            if (SolidWorks != null)
                SolidWorks.SetAddinCallbackInfo(0, this, Cookie);
            ApplicationStartup();
            ConnectedToSolidWorks.Invoke();
            return true;
        }

        /// <summary>
        /// This only raises DisconnectedFromSolidWorks; the static SolidWorks, Cookie and
        /// SolidWorksVersion keep their values.
        /// </summary>
        public bool DisconnectFromSW()
        {
            DisconnectedFromSolidWorks.Invoke();
            return true;
        }
    }
}
