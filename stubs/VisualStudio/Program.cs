// Stand-in for `devenv "<project>.csproj" /build <config> /out "<log>"`: compiles the project's Compile items with mcs.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VisualStudio
{
    static class Program
    {
        /// <summary>
        /// Builds the project into &lt;project folder&gt;/bin/&lt;config&gt;/&lt;AssemblyName&gt;.exe (or .dll for a library),
        /// writes the compiler output to the /out file and returns the compiler's exit code (0 = built).
        /// </summary>
        static int Main(string[] args)
        {
            string project = Path.GetFullPath(args[0]);
            string config = args[Array.IndexOf(args, "/build") + 1];
            int outIndex = Array.IndexOf(args, "/out");
            string log = outIndex >= 0 ? args[outIndex + 1] : null;

            XDocument doc = XDocument.Load(project);
            Func<string, string[]> items = name => doc.Descendants().Where(e => e.Name.LocalName == name)
                .Select(e => (string)e.Attribute("Include")).Where(v => v != null).ToArray();
            Func<string, string> property = name => doc.Descendants().Where(e => e.Name.LocalName == name)
                .Select(e => e.Value).FirstOrDefault();

            string folder = Path.GetDirectoryName(project);
            string name = property("AssemblyName") ?? Path.GetFileNameWithoutExtension(project);
            string type = (property("OutputType") ?? "Library").ToLowerInvariant();
            string output = Path.Combine(folder, "bin", config);
            Directory.CreateDirectory(output);
            string file = Path.Combine(output, name + (type == "library" ? ".dll" : ".exe"));

            string arguments = "-nologo -target:" + type + " -out:\"" + file + "\""
                + string.Concat(items("Reference").Select(r => " -r:" + r.Split(',')[0] + ".dll"))
                + string.Concat(items("Compile").Select(c => " \"" + Path.Combine(folder, c.Replace('\\', '/')) + "\""));
            ProcessStartInfo start = new ProcessStartInfo("mcs", arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process mcs = Process.Start(start))
            {
                string text = mcs.StandardOutput.ReadToEnd() + mcs.StandardError.ReadToEnd();
                mcs.WaitForExit();
                if (log != null)
                    File.WriteAllText(log, "devenv " + string.Join(" ", args) + Environment.NewLine + text);
                return mcs.ExitCode;
            }
        }
    }
}
