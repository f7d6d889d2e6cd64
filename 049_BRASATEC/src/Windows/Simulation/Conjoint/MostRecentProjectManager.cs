/*
 * Keeps the most-recently-used project list, stored as path strings in
 * SimulatorApp.AppSettings.MostRecentlyUsed, newest first and capped at MaxItems entries. It wraps
 * those paths in RecentProjectInfo objects whose Label is just the file name.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// for convenience
    /// </summary>
    internal class RecentProjectInfo
    {
        public string FullPath { get; private set; }
        public string Label { get { return Path.GetFileName(FullPath); } }

        public RecentProjectInfo(string fullpath)
        {
            FullPath = fullpath;
        }
    }

    internal static class MostRecentProjectManager
    {
        private const int MaxItems = 10;

        public static RecentProjectInfo[] RecentProjects
        {
            get { return GetRecentProjects().Select(s => new RecentProjectInfo(s)).ToArray(); }
        }

        private static string[] GetRecentProjects()
        {
            return SimulatorApp.AppSettings.MostRecentlyUsed;
        }

        public static void AddRecentProject(string project)
        {
            if (string.IsNullOrEmpty(project))
            {
                return;
            }

            // Paths are compared without regard to case, so reopening a project moves its existing
            // entry to the front instead of adding a second one. With ten entries already stored,
            // adding a new path pushes the oldest one off the end.
            List<string> existing = GetRecentProjects().ToList();
            existing.RemoveAll(s => string.Compare(project, s, true) == 0);

            existing.Insert(0, project);

            SimulatorApp.AppSettings.MostRecentlyUsed = existing.Where((s, i) => i < MaxItems).ToArray();
        }

        public static void RemoveRecentProject(string project)
        {
            List<string> existing = GetRecentProjects().ToList();
            existing.RemoveAll(s => string.Compare(project, s, true) == 0);

            SimulatorApp.AppSettings.MostRecentlyUsed = existing.Where((s, i) => i < MaxItems).ToArray();
        }
    }
}
