/*
 * Exposes the platform directory separator and System.IO.Path lookups of a path's root, file name
 * and directory name, returning their results unchanged.
 */
using System.IO;

class PathHelper
{
    internal static char GetSeparatorChar()
    {
        return Path.DirectorySeparatorChar;
    }
    
    internal static string GetPathRoot(string path)
    {
        return Path.GetPathRoot(path);
    }
    
    internal static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }
    
    internal static string GetDirectoryName(string path)
    {
        return Path.GetDirectoryName(path);
    }
}
