/*
 * Builds the demo category list from the appSettings keys CategoryList, demopath and htmlpath.
 * Relative paths are resolved against the configuration file's directory, or the current directory
 * when that file does not exist. Without CategoryList the result is a single category with no
 * Name. With it, the three settings are split on ';' and paired by position.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace MellaRio.Demos
{
    internal class DemoCategory
    {
        /// <summary>
        /// Left null when no CategoryList setting exists.
        /// </summary>
        public string Name { get; set; }

        public string DemoPath { get; set; }

        public string HtmlPath { get; set; }

        /// <summary>
        /// Gets all demo categories.
        /// </summary>
        /// <returns></returns>
        public static IList<DemoCategory> GetAllDemoCategories()
        {
            string categoryList = ConfigurationManager.AppSettings["CategoryList"];
            string demopath = ConfigurationManager.AppSettings["demopath"];
            string htmlpath = ConfigurationManager.AppSettings["htmlpath"];

            //configuration file directory
            FileInfo info = new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // Fallback base directory used when the configuration file is not found on disk.
            string baseDirectory = Directory.GetCurrentDirectory();

            if (info.Exists)
            {
                baseDirectory = info.DirectoryName;
            }

            if (categoryList == null) //single demo category
            {
                // An empty path or one starting with '.' is treated as relative. Path.Combine with
                // an empty string gives baseDirectory itself, so "" becomes the config directory
                // and ".\demos" becomes <base>\.\demos. Other values, such as absolute paths, are
                // kept as given.
                if (demopath == string.Empty || demopath.StartsWith("."))
                {
                    demopath = Path.Combine(baseDirectory, demopath);
                }

                if (htmlpath == string.Empty || htmlpath.StartsWith("."))
                {
                    htmlpath = Path.Combine(baseDirectory, htmlpath);
                }

                
                return new List<DemoCategory>()
                               {
                                   new DemoCategory()
                                       {
                                           DemoPath = demopath,
                                           HtmlPath = htmlpath
                                       }
                               };
            }
            else //with categories
            {
                // Entries are matched by index: CategoryList "Basic;Charts" with demopath
                // ".\basic;D:\charts" gives Basic → <base>\.\basic and Charts → D:\charts. Both
                // demopath and htmlpath need at least as many entries as CategoryList.
                string[] names = categoryList.Split(';');
                string[] dps = demopath.Split(';');
                string[] hps = htmlpath.Split(';');

                List<DemoCategory> demoCategories = new List<DemoCategory>();

                // The number of categories comes from CategoryList; extra path entries are
                // ignored.
                for (int i = 0; i < names.Length; i++)
                {
                    demopath = dps[i];

                    if (demopath == string.Empty || demopath.StartsWith("."))
                    {
                        demopath = Path.Combine(baseDirectory, demopath);
                    }

                    htmlpath = hps[i];

                    if (htmlpath == string.Empty || htmlpath.StartsWith("."))
                    {
                        htmlpath = Path.Combine(baseDirectory, htmlpath);
                    }
                    
                    demoCategories.Add(new DemoCategory()
                                           {
                                               Name = names[i],
                                               DemoPath = demopath,
                                               HtmlPath = htmlpath
                                           });
                }

                return demoCategories;
            }
        }
    }
}
