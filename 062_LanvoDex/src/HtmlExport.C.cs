// Helpers of the PDF-to-HTML markup writer 024 HtmlExportWriter (held by no folder), written from its calls.
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

/// <summary>
/// An HTML attribute and its name (the attribute's member name; the writer's subclass lower-cases it).
/// </summary>
internal class HtmlAttributeInfo
{
    private readonly HtmlElement attribute;

    private readonly string name;

    public HtmlAttributeInfo(HtmlElement attribute)
    {
        this.attribute = attribute;
        this.name = attribute.ToString();
    }

    public HtmlElement Attribute()
    {
        return attribute;
    }

    /// <summary>The attribute name.</summary>
    public string smb()
    {
        return name;
    }
}

/// <summary>
/// One entry of the writer's open-element stack: the element and the element it was opened in.
/// </summary>
internal class ElementFrame
{
    private readonly HtmlTagInfo element;

    private readonly HtmlTagInfo parent;

    public ElementFrame(HtmlTagInfo element, HtmlTagInfo parent)
    {
        this.element = element;
        this.parent = parent;
    }

    /// <summary>The element of this entry.</summary>
    public HtmlTagInfo ute()
    {
        return element;
    }

    /// <summary>The element it was opened in (null at the root).</summary>
    public HtmlTagInfo utf()
    {
        return parent;
    }
}

/// <summary>
/// The style-sheet file of the export: each distinct set of styles becomes one class rule; a set seen
/// before gives back its class name. The writer starts a new file after a block of classes and hands
/// the class table on, so names stay unique over all files.
/// </summary>
internal class ExportHelper : IDisposable
{
    private static int fileCount;

    private StreamWriter output;

    private Hashtable classNames = new Hashtable();

    private int classIndex;

    public ExportHelper(string path)
    {
        output = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read), new UTF8Encoding(false));
    }

    /// <summary>The number of style files started.</summary>
    internal static int abct()
    {
        return fileCount;
    }

    internal static void abct(int value)
    {
        fileCount = value;
    }

    /// <summary>The class table (styles to class names).</summary>
    internal Hashtable abcu()
    {
        return classNames;
    }

    internal void abct(Hashtable table)
    {
        classNames = table;
    }

    /// <summary>Sets the number of the next class.</summary>
    internal void abcs(int startIndex)
    {
        classIndex = startIndex;
    }

    /// <summary>The number of the next class.</summary>
    internal int abcr()
    {
        return classIndex;
    }

    /// <summary>Whether these styles have a class already.</summary>
    internal bool abct(HtmlListStyleSettings styles)
    {
        return classNames.ContainsKey(styles);
    }

    /// <summary>The class name of styles seen before.</summary>
    internal string abcs(HtmlListStyleSettings styles)
    {
        return (string)classNames[styles];
    }

    /// <summary>Writes a new class rule for the styles and returns its name.</summary>
    internal string abcr(HtmlListStyleSettings styles)
    {
        string name = "c" + classIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
        classNames[styles] = name;
        output.Write(styles.ToIndentedCss("." + name));
        classIndex++;
        return name;
    }

    /// <summary>Writes a rule for the styles under the given selector.</summary>
    internal void abct(string styleName, HtmlListStyleSettings styles)
    {
        output.Write(styles.ToIndentedCss(styleName));
    }

    /// <summary>Closes the file.</summary>
    internal void abcs()
    {
        output.Close();
    }

    void IDisposable.Dispose()
    {
        if (output != null)
        {
            output.Dispose();
            output = null;
        }
    }
}

/// <summary>
/// Paths of the export: the folder the HTML file's style files go to, and that folder as the prefix of a link.
/// </summary>
internal static class PathUtil
{
    /// <summary>The folder of the given file.</summary>
    internal static string adfu(string filePath)
    {
        return Path.GetDirectoryName(Path.GetFullPath(filePath));
    }

    /// <summary>The folder as a link prefix (ending in a separator).</summary>
    internal static string adfs(string directory)
    {
        return directory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? directory : directory + Path.DirectorySeparatorChar;
    }
}

/// <summary>
/// Text forms the HTML export writes: numbers in the invariant culture, page lengths (points) as CSS pixels,
/// colours as #RRGGBB, and the folder the export's resource files go to.
/// </summary>
internal static class Culture
{
    internal static string FormatNumber(float value)
    {
        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    internal static string FormatLength(float points)
    {
        return ToPixels(points);
    }

    internal static string ToPixels(float points)
    {
        return FormatNumber((float)Units.PointsToPixels(points)) + "px";
    }

    internal static string ToHtmlColor(System.Drawing.Color color)
    {
        return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
    }

    internal static string GetResourcePath(string fileName)
    {
        return PathUtil.adfu(fileName);
    }
}
