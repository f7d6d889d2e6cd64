using LanvoDex.General.Render.Graphics;
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Windows.Media.TextFormatting;

using _Typeface = System.Windows.Media.Typeface;
using _FontFamily = System.Windows.Media.FontFamily;
using _FontStyle = System.Windows.FontStyle;
using _SysBitmap = System.Drawing.Bitmap;
using _XFont = System.Drawing.Font;
using _FontStretch = System.Windows.FontStretch;
using _TextTrimming = System.Windows.TextTrimming;
using _TextWrapping = System.Windows.TextWrapping;
using _TextAlignment = System.Windows.TextAlignment;

using _FontWeight = System.Windows.FontWeight;


/// <summary>
/// Provides methods for maping loadable fonts.
/// </summary>
internal sealed class FontRegistry : IDisposable
{
    internal static FontRegistry instance;
    private readonly Dictionary<string, _FontFamily> fontFamilies = new Dictionary<string, _FontFamily>();

    public FontRegistry()
    {}

    static FontRegistry()
    {
        instance = new FontRegistry();
    }

    /// <summary>
    /// Releases all resources used by the current instance of the <see cref="FontRegistry"/> class.
    /// </summary>
    public void Dispose()
    { instance = null; }


    /// <summary>
    /// Gets the current font mapping context. 
    /// </summary>
    public static FontRegistry Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Sets the current font mapping to <paramref name="registry"/> and returns the previous mapping context.
    /// </summary>
    public static FontRegistry ReplaceInstance(FontRegistry registry)
    {
        int num = 7;
        if (registry == null)
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        FontRegistry result = instance;
        instance = registry;
        return result;
    }

    /// <summary>
    /// Registers a loadable font under the name that follows '#' in <paramref name="target"/>.
    /// </summary>
    /// <param name="baseUri">The URL of the base location for parsing <paramref name="target"/> as an absolute URL. Can be null.</param>
    /// <param name="target">A font name or a relative target URL.</param>
    public void RegisterFont(Uri baseUri, string target)
    {
        int num = 2;
        if (string.IsNullOrEmpty(target))
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        if (target.Contains(PdfNamedAction.b("", num)))
            throw new NotImplementedException(PdfNamedAction.b("", num));
        int index = target.IndexOf('#');
        if (index < 0)
            throw new ArgumentException(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        string text = target.Substring(index + 1);
        if (string.IsNullOrEmpty(text))
            throw new ArgumentException(PdfNamedAction.b("", num));
        if (fontFamilies.ContainsKey(text))
            throw new ArgumentException(PdfNamedAction.b("", num));
        _FontFamily value = new _FontFamily(baseUri, target);
        fontFamilies.Add(text, value);
    }

    /// <summary>
    /// Looks up a <paramref name="fontName"/> and returns information about the
    /// appropriatly mapped font.
    /// </summary>
    internal static _Typeface GetTypeface(string fontName, WPFFontStyle style, out System.Windows.Media.FontFamily family)
    {
        if (instance.fontFamilies.TryGetValue(fontName, out family))
            return FontHelper.CreateTypeface(family, style);
        return null;
    }
}
