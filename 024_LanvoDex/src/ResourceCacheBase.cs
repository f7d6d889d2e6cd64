/*
 * Caches resources for a package being written: image data, font file names, glyph caches and
 * indexed names, each built on first request and reused afterwards. Images pass through a
 * normalizing converter and are then keyed by data and color space. Fonts are keyed by family name
 * to a path under the base path, and that name also keys the glyph cache used when encoding or
 * formatting text. Warnings go to the reporter tagged with the Xps source.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal abstract class ResourceCacheBase
{
    private readonly ImageDataConverter imageConverter;
    private readonly string basePath;
    private readonly WarningReporter warningReporter;
    private int nameCounter;
    private int imageCounter;
    private readonly Hashtable indexedNames = new Hashtable();
    private readonly StringBuilder encodeBuffer = new StringBuilder();
    private readonly Hashtable fontNames = new Hashtable();
    private readonly EntryTable2 fontCaches = new EntryTable2();
    private readonly Hashtable convertedImages = new Hashtable();
    private readonly Hashtable images = new Hashtable();
    private MetadataRecord state = new MetadataRecord();

    /// <summary>
    /// A null reporter throws at once, since both the image converter and Warn rely on it.
    /// </summary>
    protected ResourceCacheBase(string basePath, WarningReporter warningReporter)
    {
        if (warningReporter == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        this.basePath = basePath;
        this.warningReporter = warningReporter;
        imageConverter = new ImageDataConverter(100, warningReporter, WarningSourceCore.Xps);
    }

    internal MetadataRecord State()
    {
        return state;
    }

    internal void SetState(MetadataRecord value)
    {
        state = value;
    }

    internal EntryTable2 Registry
    {
        get { return fontCaches; }
    }

    internal ImageDataConverter Diagnostics
    {
        get { return imageConverter; }
    }

    protected Hashtable ObjectCache
    {
        get { return images; }
    }

    internal virtual string GetName(TrueTypeFont3 font)
    {
        string name = CreateFontName(font);
        return name;
    }

    /// <summary>
    /// Data is normalized first, so the cache key uses the normalized bytes. On a miss the bytes
    /// are also converted for the color space, named by their detected format and stored. A hit
    /// skips both conversion and naming.
    /// </summary>
    internal virtual ImageResource Resolve(byte[] data, ColorSpace2 colorSpace)
    {
        data = GetConverted(data);
        int key = ColorSpace2.GetCacheKey(data, colorSpace);
        ImageResource image = (ImageResource)images[key];
        if (image == null)
        {
            data = imageConverter.Convert(data, colorSpace);
            image = new ImageResource(CreateImageName(data), ImageFormatDetector.ReadImageInfoFromBytes(data), data);
            images[key] = image;
        }
        return image;
    }

    internal virtual void OnReset()
    {
    }

    /// <summary>
    /// Each new key takes the next counter value, starting at 0, so keys A, B, A get 0, 1 and then
    /// 0 again.
    /// </summary>
    internal string GetIndexedName(string key)
    {
        string name = (string)indexedNames[key];
        if (name != null)
        {
            return name;
        }
        string format = PdfNamedAction.b("", 11);
        name = string.Format(format, nameCounter++);
        indexedNames[key] = name;
        return name;
    }

    /// <summary>
    /// The shared buffer is cleared first, so the returned string holds only this call's text.
    /// Codes whose glyph lookup is negative are dropped.
    /// </summary>
    internal string Encode(TrueTypeFont3 font, string text)
    {
        ResultCacheBase glyphCache = GetFontCache(font);
        encodeBuffer.Length = 0;
        foreach (int code in new StringCharEnumerable(text))
        {
            if (glyphCache.Lookup(code) < 0)
            {
                continue;
            }
            encodeBuffer.Append(CharConverter.ToText(code));
        }
        return encodeBuffer.ToString();
    }

    /// <summary>
    /// Each code adds a separator, and printable codes add their glyph index before it. The final
    /// character is then trimmed. If no code is printable, the result is empty.
    /// </summary>
    internal string Format(TrueTypeFont3 font, string text)
    {
        ResultCacheBase glyphCache = GetFontCache(font);
        StringBuilder builder = new StringBuilder();
        bool found = false;
        foreach (int code in new StringCharEnumerable(text))
        {
            if (CharConverter.IsPrintable(code))
            {
                builder.AppendFormat(PdfNamedAction.b("", 1), glyphCache.Lookup(code));
                found = true;
            }
            builder.Append(PdfNamedAction.b("", 1));
        }
        if (builder.Length > 0)
        {
            builder.Length -= 1;
        }
        if (found)
        {
            return builder.ToString();
        }
        return "";
    }

    internal void Warn(WarningTypeCore type, string message)
    {
        warningReporter.Warn(type, WarningSourceCore.Xps, message);
    }

    private byte[] GetConverted(byte[] data)
    {
        // An array's hash code is identity-based, so only the same array instance reuses an
        // earlier normalization.
        int key = data.GetHashCode();
        byte[] converted = (byte[])convertedImages[key];
        if (converted == null)
        {
            converted = imageConverter.Normalize(data);
            convertedImages[key] = converted;
        }
        return converted;
    }

    private ResultCacheBase GetFontCache(TrueTypeFont3 font)
    {
        string name = CreateFontName(font);
        ResultCacheBase cache = (ResultCacheBase)fontCaches[name];
        if (cache == null)
        {
            cache = font.CreateGlyphCache(false);
            fontCaches[name] = cache;
        }
        return cache;
    }

    private string CreateImageName(byte[] data)
    {
        FileFormat format = ImageFormatDetector.DetectFormat(data);
        string fileName = string.Format(PdfNamedAction.b("", 5), NextImageIndex(), FormatMapper.GetExtension(format));
        return CombinePath(fileName);
    }

    /// <summary>
    /// The map is keyed by family name only, so a later call for the same family returns the name
    /// built from the first style seen. The GUID is built from both family and style.
    /// </summary>
    private string CreateFontName(TrueTypeFont3 font)
    {
        string name = (string)fontNames[font.FamilyName()];
        if (name == null)
        {
            Guid id = GuidFactory.Create(new object[] { font.FamilyName(), font.StyleName() });
            string idText = id.ToString(PdfNamedAction.b("", 18));
            name = CombinePath(string.Format(PdfNamedAction.b("", 18), idText, PdfNamedAction.b("", 18)));
            fontNames.Add(font.FamilyName(), name);
        }
        return name;
    }

    private string CombinePath(string fileName)
    {
        return UriHelper.Combine(basePath, fileName);
    }

    /// <summary>
    /// Pre-increment, so the first image is numbered 1.
    /// </summary>
    private int NextImageIndex()
    {
        return ++imageCounter;
    }
}
