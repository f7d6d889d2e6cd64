// Finds the font file of an installed System.Drawing font, so the TrueType fonts can read and
// embed it: fontconfig (fc-match) where it is installed (Mono on Linux), else the Windows font
// list in the registry.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

internal static class SystemFontFile
{
    internal static byte[] GetFontData(Font font)
    {
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        string path = FindFontFile(font);
        if (path == null || !File.Exists(path))
        {
            throw new LanvoDex.Exceptions.PdfException("The font file of '" + font.Name + "' was not found.");
        }
        return File.ReadAllBytes(path);
    }

    private static string FindFontFile(Font font)
    {
        string path = FindWithFontconfig(font);
        if (path == null && Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            path = FindInWindowsRegistry(font);
        }
        return path;
    }

    private static string FindWithFontconfig(Font font)
    {
        string pattern = font.FontFamily.Name;
        if (font.Bold)
        {
            pattern += ":weight=bold";
        }
        if (font.Italic)
        {
            pattern += ":slant=italic";
        }
        try
        {
            ProcessStartInfo info = new ProcessStartInfo("fc-match", "-f \"%{file}\" \"" + pattern + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.CreateNoWindow = true;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output.Length > 0 ? output : null;
            }
        }
        catch (System.ComponentModel.Win32Exception)
        {
            return null;
        }
    }

    private static string FindInWindowsRegistry(Font font)
    {
        string name = font.FontFamily.Name;
        if (font.Bold && font.Italic)
        {
            name += " Bold Italic";
        }
        else if (font.Bold)
        {
            name += " Bold";
        }
        else if (font.Italic)
        {
            name += " Italic";
        }
        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts"))
        {
            if (key == null)
            {
                return null;
            }
            object file = key.GetValue(name + " (TrueType)") ?? key.GetValue(font.FontFamily.Name + " (TrueType)");
            if (file == null)
            {
                return null;
            }
            string path = file.ToString();
            return Path.IsPathRooted(path) ? path : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), path);
        }
    }
}
