// Stand-in for SolidWorksTools.File from the SolidWorks API SDK: the bitmap helper the add-in calls.
// It writes an embedded image resource to a temporary file for the host and deletes those files on Dispose.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SolidWorksTools.File
{
    public class BitmapHandler : IDisposable
    {
        private readonly List<string> files = new List<string>();

        /// <summary>Returns the path of the written file, or an empty string when the assembly holds no such resource.</summary>
        public string CreateFileFromResourceBitmap(string resourceName, Assembly assembly)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return "";
                var path = Path.Combine(Path.GetTempPath(), resourceName);
                using (var file = System.IO.File.Create(path))
                    stream.CopyTo(file);
                files.Add(path);
                return path;
            }
        }

        public void Dispose()
        {
            foreach (var path in files)
            {
                try { System.IO.File.Delete(path); }
                catch (IOException) { }
            }
            files.Clear();
        }
    }
}
