/*
 * Finds a default HTML page and loads it into a WinForms WebBrowser. The HasPage getter checks
 * three sources in order: a Default.html file beside the executing assembly, a base64 string under
 * the appSettings key "Default.html", and a manifest resource whose name ends in Default.html. It
 * records the first hit in one of pageUrl, pageData or pageName and caches the result. Navigate
 * reads only those fields, so it shows a page only after HasPage has been read and returned true.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace MellaRio.Demos
{
    /// <summary>
    /// default.htmlata file representation
    /// </summary>
    internal class DefaultPage
    {
        /// <summary>
        /// Full path of a Default.html found on disk; when set, Navigate loads the page by path
        /// instead of streaming it.
        /// </summary>
        string pageUrl;
        byte[] pageData;
        /// <summary>
        /// Stream given to the browser by the last Navigate, kept so the next call can dispose it
        /// before replacing it.
        /// </summary>
        Stream pageStream;
        string pageName;
        /// <summary>
        /// Gets a value indicating whether this <see cref="DefaultPage"/> has page.
        /// </summary>
        /// <value><c>true</c> if has page; otherwise, <c>false</c>.</value>
        public bool HasPage
        {
            get
            {
                // The search runs only once; later reads return the cached answer, whether true or
                // false.
                if (hasDefaultPage != null)
                    return hasDefaultPage.Value;

                // The directory searched is that of the assembly containing this class.
                Assembly entry = Assembly.GetExecutingAssembly();
                FileInfo info = new FileInfo(entry.Location);
                //Check executable directory
                FileInfo fileInfo = new FileInfo(Path.Combine(info.Directory.FullName, "Default.html"));
                if (fileInfo.Exists)
                {
                    pageUrl = fileInfo.FullName;
                    hasDefaultPage = true;
                    return true;
                }
                //Check app.config
                string s = ConfigurationManager.AppSettings["Default.html"];
                // An invalid base64 value makes Convert.FromBase64String throw FormatException
                // before the cache is set, so the next read searches again.
                if (!string.IsNullOrEmpty(s))
                {
                    //Parse string
                    pageData = Convert.FromBase64String(s);
                    hasDefaultPage = true;
                    return true;
                }

                //Check resources
                string[] resources = entry.GetManifestResourceNames();
                if (resources != null && resources.Length > 0)
                {
                    foreach (string name in resources)
                    {
                        // Matches a resource named exactly "Default.html" or ending in
                        // ".Default.html", such as "MellaRio.Demos.Default.html". The first match
                        // wins.
                        if (Regex.IsMatch(name, @"(^|\.)Default\.html$"))
                        {
                            pageName = name;
                            hasDefaultPage = true;
                            return true;
                        }
                    }
                }
                hasDefaultPage = false;
                return false;
            }
        }

        /// <summary>
        /// Navigates the specified browser.
        /// </summary>
        /// <param name="browser">The browser.</param>
        public void Navigate(WebBrowser browser)
        {
            if (!string.IsNullOrEmpty(pageUrl))
            {
                browser.Navigate(pageUrl);
            }
            else
            {
                // Releases the stream from an earlier call before a new one takes its place.
                if (pageStream != null)
                {
                    pageStream.Dispose();
                    pageStream.Close();
                }

                // At most one of pageData and pageName is set by HasPage, so this order only picks
                // the source that was found.
                if (pageData != null)
                {
                    pageStream = new MemoryStream(pageData);
                    browser.DocumentStream = pageStream;
                }
                else if (!string.IsNullOrEmpty(pageName))
                {
                    Assembly entry = Assembly.GetExecutingAssembly();
                    pageStream = entry.GetManifestResourceStream(pageName);
                    browser.DocumentStream = pageStream;
                }
            }
        }
        /// <summary>
        /// Null means no search has run yet; HasPage fills it on first read.
        /// </summary>
        bool? hasDefaultPage = null;
    }
}
