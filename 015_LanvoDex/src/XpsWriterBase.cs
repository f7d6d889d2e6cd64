/*
 * Supplies names and cached content for the font and image parts of an XPS package to derived
 * writers. Image bytes pass through two caches: ConvertImageCached converts each incoming array
 * once. LoadPart then keys the converted bytes together with their insets and builds a CachedPart
 * from a generated name, the image info and the final bytes. Font part names are built from a GUID
 * of the font key and style. The same name keys the resolver that EscapeText and JoinValues use to
 * map code points.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Utility;

internal abstract class XpsWriterBase
{
    private readonly ImageFormatChecker imageChecker;

    private readonly string baseUri;

    private readonly IWarningReporter warningReporter;

    /// <summary>
    /// Maps each requested name to its generated name, so asking again returns the earlier result.
    /// </summary>
    private readonly Hashtable uniqueNames = new Hashtable();

    private readonly StringBuilder escapeBuilder = new StringBuilder();

    private readonly Hashtable fontPartNames = new Hashtable();

    private readonly SortedListWithDefaults resolvers = new SortedListWithDefaults();

    /// <summary>
    /// Keyed by the incoming array's hash code and holding its converted bytes.
    /// </summary>
    private readonly Hashtable convertedImages = new Hashtable();

    /// <summary>
    /// Keyed by the hash of the converted bytes combined with the insets; see LoadPart.
    /// </summary>
    private readonly Hashtable entries = new Hashtable();

    private int nameCounter;

    private DocumentProperties context = new DocumentProperties();

    private int imageCounter;

    protected XpsWriterBase(string partBaseUri, IWarningReporter reporter)
    {
        if (reporter == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ĬĮВВдЖИЛОСХЭЮ бвдеииикмнопрстуфшшщъэя\"$&)+.0", 17));
        }
        baseUri = partBaseUri;
        warningReporter = reporter;
        imageChecker = new ImageFormatChecker(100, reporter, WarningSourceCore.Xps);
    }

    internal DocumentProperties Context()
    {
        return context;
    }

    internal void SetContext(DocumentProperties value)
    {
        context = value;
    }

    internal SortedListWithDefaults Elements()
    {
        return resolvers;
    }

    internal ImageFormatChecker PartWriter()
    {
        return imageChecker;
    }

    protected Hashtable EntryTable()
    {
        return entries;
    }

    internal virtual string GetPartName(FontDescriptor font)
    {
        return CreateFontPartName(font);
    }

    internal virtual CachedPart LoadPart(byte[] data, RectangleInsets insets)
    {
        // Conversion runs first, so the key depends on the converted bytes. The part name, image
        // info and stored content all come from the bytes after ConvertWithOptions.
        data = ConvertImageCached(data);
        int key = RectangleInsets.ComputeHash(data, insets);
        CachedPart part = (CachedPart)entries[key];
        if (part == null)
        {
            data = imageChecker.ConvertWithOptions(data, insets);
            part = new CachedPart(GetImagePartName(data), ImageFileHelper.ReadImageInfoFromBytes(data), data);
            entries.Add(key, part);
        }
        return part;
    }

    internal virtual void Flush()
    {
    }

    internal string GetUniqueName(string name)
    {
        string text = (string)uniqueNames[name];
        if (text != null)
        {
            return text;
        }
        string value = PdfNamedAction.b("ɡѯԯ.װٳ۵ܷݹ޻ ߾·", 13);
        // The counter is read before it is incremented, so the first new name is formatted with 0
        // and the next with 1. A name seen before returns its earlier result without moving the
        // counter.
        object obj = nameCounter;
        nameCounter = (int)obj + 1;
        text = string.Format(value, obj);
        uniqueNames.Add(name, text);
        return text;
    }

    internal string EscapeText(FontDescriptor font, string text)
    {
        ResolverBase resolver = GetResolver(font);
        // The shared builder is cleared on each call. Code points that the resolver maps to a
        // negative value are left out of the result.
        escapeBuilder.Length = 0;
        IEnumerator enumerator = new TextCodeEnumerator(text).GetEnumerator();
        try
        {
            while (true)
            {
                if (enumerator.MoveNext())
                {
                    int num = (int)enumerator.Current;
                    if (resolver.ResolveCached(num) >= 0)
                    {
                        escapeBuilder.Append(CodePoints.FromCodePoint(num));
                    }
                    continue;
                }
                break;
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        return escapeBuilder.ToString();
    }

    internal string JoinValues(FontDescriptor font, string text)
    {
        ResolverBase resolver = GetResolver(font);
        StringBuilder stringBuilder = new StringBuilder();
        bool flag = false;
        IEnumerator enumerator = new TextCodeEnumerator(text).GetEnumerator();
        try
        {
            while (true)
            {
                if (enumerator.MoveNext())
                {
                    int num = (int)enumerator.Current;
                    // Only supplementary code points add a formatted resolved value. Every code
                    // point, supplementary or not, appends the separator string.
                    if (CodePoints.IsSupplementary(num))
                    {
                        stringBuilder.AppendFormat(PdfNamedAction.b("ĩġĨ", 2), resolver.ResolveCached(num));
                        flag = true;
                    }
                    stringBuilder.Append(PdfNamedAction.b("ĩ", 2));
                    continue;
                }
                break;
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        // With no supplementary code point the result is empty; otherwise one trailing character
        // is removed.
        if (flag == false)
        {
            return "";
        }
        stringBuilder.Length--;
        return stringBuilder.ToString();
    }

    internal void RaiseWarning(WarningTypeCore type, string message)
    {
        warningReporter.__n5feceb66ffc86f38d952786c(type, WarningSourceCore.Xps, message);
    }

    private byte[] ConvertImageCached(byte[] data)
    {
        // Arrays do not override GetHashCode, so this key follows the array instance. The same
        // array is converted only once, but an equal copy is converted again.
        int hashCode = data.GetHashCode();
        byte[] array = (byte[])convertedImages[hashCode];
        if (array == null)
        {
            array = imageChecker.ConvertBytes(data);
            convertedImages.Add(hashCode, array);
        }
        return array;
    }

    private ResolverBase GetResolver(FontDescriptor font)
    {
        string text = CreateFontPartName(font);
        ResolverBase resolver = (ResolverBase)resolvers[text];
        if (resolver == null)
        {
            // Resolvers are created on first use for each font part name and are then reused by
            // EscapeText and JoinValues.
            resolver = font.CreateRendererFor(false);
            resolvers[text] = resolver;
        }
        return resolver;
    }

    private string GetImagePartName(byte[] data)
    {
        FileFormat val = ImageFileHelper.DetectFileFormat(data);
        // The index comes from NextImageIndex, so the first image gets 1. The extension comes from
        // the detected file format.
        string text = string.Format(PdfNamedAction.b("ДЩЮаеikmнonpіzїzјniј{l{", 16), NextImageIndex(), FileFormatRegistry.lbi(val));
        return ResolvePartUri(text);
    }

    private string CreateFontPartName(FontDescriptor font)
    {
        // The cache is keyed by font key only, so a later font with the same key but a different
        // style gets the name made for the first one.
        if (fontPartNames[font.Key()] == null)
        {
            string text = ValueHelper.CreateGuid(new object[] { font.Key(), font.Style() }).ToString(PdfNamedAction.b("ĬĮВВ", 2));
            string text2 = ResolvePartUri(string.Format(PdfNamedAction.b("ФХЙХХММ", 2), text, PdfNamedAction.b("ТУФУ", 2)));
            fontPartNames.Add(font.Key(), text2);
        }
        return (string)fontPartNames[font.Key()];
    }

    private string ResolvePartUri(string relativeUri)
    {
        return UriResolver.JoinUri(baseUri, relativeUri);
    }

    private int NextImageIndex()
    {
        // Pre-increment makes the sequence start at 1.
        return ++imageCounter;
    }
}
