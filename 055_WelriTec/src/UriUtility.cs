using System;
using System.IO;
using System.Text;

internal class UriUtility
{
    private const string ReservedChars = " <>{}|^[]`\"%";
    private static readonly char[] UnsafeChars = new char[] { ' ', '<', '>', '{', '}', '|', '^', '[', ']', '`', '"' };
    private static readonly char[] PathSeparators = new char[] { '/', '\\' };

    private UriUtility()
    {
    }

    public static string ResolvePath(string baseUriPath, string path)
    {
        if (!isAbsolutePath(path))
        {
            return CombinePath(baseUriPath, path);
        }
        return path;
    }

    public static string ResolveFixedPath(string baseUriPath, string path)
    {
        path = FixUriPath(path);
        if (!isAbsolutePath(path))
        {
            return CombinePath(baseUriPath, path);
        }
        return path;
    }

    /// <summary>
    /// Gets the path without fragment.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>Path without fragment</returns>
    public static string GetPathWithoutFragment(string path)
    {
        int pos = path.IndexOf('#');
        if (pos >= 0)
        {
            return path.Substring(0, pos);
        }
        else
        {
            return path;
        }
    }

    /// <summary>
    /// Gets the fragment.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    public static string GetFragment(string path)
    {
        int pos = path.IndexOf('#');
        if (pos >= 0)
        {
            return path.Substring(pos + 1);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Joins paths string.
    /// </summary>
    /// <param name="path1">The path1.</param>
    /// <param name="path2">The path2.</param>
    /// <returns></returns>
    public static string JoinPaths(string path1, string path2)
    {
        if (path1 == null)
            path1 = string.Empty;

        if (StringHelper.HasText(path2))
            return path1 + ":" + path2;
        else
            return path1;
    }

    public static bool HasScheme(string url)
    {
        return url.IndexOf(':') > 1;
    }

    public static bool IsLocalPath(string fileName)
    {
        return IsDrivePath(fileName) || IsUncPath(fileName);
    }
    /// <summary>
    /// Determines whether the specified file name starts with a drive letter.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <returns></returns>
    public static bool IsDrivePath(string fileName)
    {
        return fileName.Length > 2 && isAlphabeticalUriSchemeChar(fileName[0]) && fileName[1] == ':' && (fileName[2] == '\\' || fileName[2] == '/');
    }
    /// <summary>
    ///  Determines whether the specified file name is a network path.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <returns></returns>
    public static bool IsUncPath(string fileName)
    {
        return fileName.StartsWith("\\\\");
    }
    /// <summary>
    /// Determines whether the specified text is an HTML document.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns>
    ///   <c>true</c> if the specified text is an HTML document; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsHtmlDocument(string text)
    {
        return text.StartsWith("<!DOCTYPE html");
    }

    private static bool isAlphabeticalUriSchemeChar(char chr)
    {
        return ((chr >= 'A' && chr <= 'Z') || (chr >= 'a' && chr <= 'z'));
    }

    /// <summary>
    /// Joins path components. Similar to Path.Combine.
    /// </summary>
    /// <param name="basePath">The base path.</param>
    /// <param name="path">The path.</param>
    /// <returns>
    /// A path string that is a combination of both paths.
    /// </returns>
    public static string CombinePath(string basePath, string path)
    {
        if (!StringHelper.HasText(basePath))
        {
            return path;
        }

        string separator = "#";

        if (!basePath.EndsWith(separator))
        {
            return basePath + separator + path;
        }
        else
        {
            return basePath + path;
        }
    }
    /// <summary>
    /// Gets the part of the path before its last separator.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    public static string GetDirectory(string path)
    {
        int schemeSep = path.LastIndexOfAny(PathSeparators);
        if (schemeSep >= 0)
        {
            return path.Substring(0, Math.Max(schemeSep, 1));
        }
        else
        {
            return "/";
        }
    }
    /// <summary>
    /// Determines whether the specified path is URI.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>
    ///   <c>true</c> if the specified path is URI; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsUri(string path)
    {
        int _dotIndex = path.LastIndexOf('.');
        int _slashIndex = path.LastIndexOfAny(PathSeparators);
        int _semiColonIndex = path.IndexOf("::");
        if (_dotIndex <= _slashIndex)
            return false;
        else if (_semiColonIndex < 0)
            return true;
        else
            return _semiColonIndex + 2 != _slashIndex;
    }
    /// <summary>
    /// Determines whether the specified file name is URL.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>
    ///   <c>true</c> if the specified file name is URL; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsHttpUrl(string filePath)
    {
        return filePath.StartsWith("http:");
    }
    /// <summary>
    /// Escapes the path when it holds unsafe characters or invalid escape sequences.
    /// </summary>
    /// <param name="path">Path to fix.</param>
    /// <returns>Fixed path.</returns>
    public static string EscapeIfNeeded(string path)
    {

        if (needsEscaping(path))
        {
            return Escape(path);
        }
        else
            return path;

    }
    /// <summary>
    /// Escapes every reserved character of the path.
    /// </summary>
    /// <param name="path">Path to fix.</param>
    /// <returns>Fixed path.</returns>
    public static string Escape(string path)
    {
        StringBuilder builder = new StringBuilder();
        char c;

        for (int i = 0; i < path.Length; ++i)
        {
            c = path[i];
            if (!isReserved(c))
            {
                builder.Append(c);
            }
            else
            {
                escape(builder, c);
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Fixes the URI path.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    public static string FixUriPath(string path)
    {
        if (!StringHelper.HasText(path))
            return path;
        StringBuilder _propertyString = new StringBuilder();
        int index = 0;
        while (index < path.Length)
        {
            char c = path[index];

            if (c == '%')    // Is the escape character
            {
                if (index + 2 < path.Length)
                {
                    string possibleHex = path.Substring(index, 3);

                    if (isAlreadyEncodedParam(possibleHex))
                    {
                        _propertyString.Append(deescape(possibleHex));
                        index += 3;
                        continue;
                    }
                }
            }

            _propertyString.Append(c);
            index++;
        }
        return _propertyString.ToString();
    }
    private static bool isReserved(char c)
    {
        return ReservedChars.IndexOf(c) >= 0;
    }

    private static bool needsEscaping(string path)
    {
        if (!StringHelper.HasText(path))
        {
            return false;
        }
        if (IsDrivePath(path) || IsUncPath(path))
        {
            return false;
        }
        if (path.IndexOfAny(UnsafeChars) >= 0)
        {
            return true;
        }
        int index = 0;
        while (index < path.Length)
        {
            if (path[index] == '%' && index + 2 < path.Length && !isAlreadyEncodedParam(path.Substring(index, 3)))
            {
                return true;
            }

            index++;
        }
        return false;
    }

    private static bool isAbsolutePath(string path)
    {
        return HasScheme(path) || IsDrivePath(path) || IsUncPath(path);
    }

    private static bool isAlreadyEncodedParam(string text)
    {
        if (text.Length != 3)
            return false;
        return text[0] == '%' && StringHelper.IsHexDigit(text[1]) && StringHelper.IsHexDigit(text[2]);
    }

    private static char deescape(string path)
    {
        return (char)(StringHelper.HexValue(path[1]) * 16 + StringHelper.HexValue(path[2]));
    }

    private static void escape(StringBuilder builder, char c)
    {
        builder.Append('%');
        builder.Append(StringHelper.ToHex((byte)c));
    }
    /// <summary>
    /// Joins only if path1 contains a directory name.
    /// </summary>
    /// <param name="path1"></param>
    /// <param name="path2"></param>
    /// <returns></returns>
    public static string JoinIfFileName(string path1, string path2)
    {
        if (Path.GetFileName(path2) == path2)
        {
            return Path.Combine(Path.GetDirectoryName(path1), Path.GetFileName(path2));
        }
        else
        {
            return path2;
        }
    }
}
