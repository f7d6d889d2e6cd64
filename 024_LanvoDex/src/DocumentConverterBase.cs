/*
 * Converts images and font text into named output resources under one base path, and caches each
 * derived result. An image first goes through GetProcessedImage, which caches results per byte
 * array. LoadEntry then caches a prepared EntryRecord under a key built from the processed bytes
 * and the options, and names each new file with a running counter. Each font name gets one
 * substitute path. GetFontEntry caches the encoder's entry under that path, and RenderText and
 * BuildLabel read glyph indexes from it.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using LanvoDex.General.Paper.Base;

internal abstract class DocumentConverterBase
{
    private readonly DocumentPackage package;

    private readonly string basePath;

    private readonly ResourceLoader resourceLoader;

    private readonly Hashtable uniqueNames = new Hashtable();

    private readonly StringBuilder textBuilder = new StringBuilder();

    private readonly Hashtable substituteNames = new Hashtable();

    private readonly ObjectCache resources = new ObjectCache();

    private readonly Hashtable processedImages = new Hashtable();

    private readonly Hashtable entriesById = new Hashtable();

    private int uniqueNameCounter;

    private int imageCounter;

    private ConversionState currentState = new ConversionState();

    /// <summary>
    /// Only the package is null-checked. The base path is stored as given and is later joined to
    /// every generated image and font name.
    /// </summary>
    protected DocumentConverterBase(string A_0, DocumentPackage A_1)
    {
        if (A_1 == null)
        {
            throw new ArgumentNullException("package");
        }
        basePath = A_0;
        package = A_1;
        resourceLoader = new ResourceLoader(100, A_1, WarningSourceCore.Xps);
    }

    internal ConversionState CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
        }
    }

    internal ObjectCache GetResources()
    {
        return resources;
    }

    internal ResourceLoader GetResourceLoader()
    {
        return resourceLoader;
    }

    protected Hashtable GetEntriesById()
    {
        return entriesById;
    }

    internal virtual string GetGeneratedName(CharEncoder A_0)
    {
        return GetSubstituteName(A_0);
    }

    internal virtual EntryRecord LoadEntry(byte[] A_0, ImageOptions A_1)
    {
        // The image is processed before the key is computed, so the key reflects the processed
        // bytes rather than the caller's bytes.
        A_0 = GetProcessedImage(A_0);
        int num = ImageOptions.ComputeKey(A_0, A_1);
        EntryRecord entry = (EntryRecord)entriesById[num];
        if (entry == null)
        {
            // On a cache miss the bytes are prepared once more, and those prepared bytes supply
            // the record's file name, size and stored data.
            A_0 = resourceLoader.PrepareImage(A_0, A_1);
            entry = new EntryRecord(GetImageFileName(A_0), BitmapFactory.GetImageSize(A_0), A_0);
            entriesById[num] = entry;
        }
        return entry;
    }

    internal virtual void Initialize()
    {
    }

    internal string GetUniqueName(string A_0)
    {
        // Each distinct input takes the next counter value, so the first three keys map to xf0,
        // xf1 and xf2, and a repeated key returns its earlier name.
        string text = (string)uniqueNames[A_0];
        if (text == null)
        {
            text = string.Format("xf{0}", uniqueNameCounter++);
            uniqueNames[A_0] = text;
        }
        return text;
    }

    internal string RenderText(CharEncoder A_0, string A_1)
    {
        PdfObjectEntry entry = GetFontEntry(A_0);
        textBuilder.Length = 0;
        foreach (int item in new CharEnumerable(A_1))
        {
            // Code points with no glyph in the font entry have a negative index and are dropped
            // from the output.
            if (entry.GetGlyphIndex(item) < 0)
            {
                continue;
            }
            textBuilder.Append(CharacterUtils.ToText(item));
        }
        return textBuilder.ToString();
    }

    internal string BuildLabel(CharEncoder A_0, string A_1)
    {
        PdfObjectEntry entry = GetFontEntry(A_0);
        StringBuilder stringBuilder = new StringBuilder();
        bool flag = false;
        // A defined code point adds its glyph index and a separator, and an undefined one adds
        // only a separator. For example, glyphs 5 and 9 around an undefined character build
        // "5;;9;", which is trimmed below to "5;;9".
        foreach (int item in new CharEnumerable(A_1))
        {
            if (CharacterUtils.IsDefined(item))
            {
                stringBuilder.AppendFormat("{0};", entry.GetGlyphIndex(item));
                flag = true;
            }
            else
            {
                stringBuilder.Append(";");
            }
        }
        if (stringBuilder.Length > 0)
        {
            stringBuilder.Length--;
        }
        // If no code point was defined, the label is empty even though separators were written.
        if (flag)
        {
            return stringBuilder.ToString();
        }
        return "";
    }

    internal void AddWarning(WarningTypeCore A_0, string A_1)
    {
        package.Warn(A_0, WarningSourceCore.Xps, A_1);
    }

    private byte[] GetProcessedImage(byte[] A_0)
    {
        // Arrays do not override GetHashCode, so this caches per array instance, and equal bytes
        // in a different array are processed again.
        int hashCode = A_0.GetHashCode();
        byte[] array = (byte[])processedImages[hashCode];
        if (array == null)
        {
            array = resourceLoader.ProcessImage(A_0);
            processedImages[hashCode] = array;
        }
        return array;
    }

    private PdfObjectEntry GetFontEntry(CharEncoder A_0)
    {
        string key = GetSubstituteName(A_0);
        PdfObjectEntry entry = (PdfObjectEntry)resources[key];
        if (entry == null)
        {
            entry = A_0.CreateEntry(false);
            resources[key] = entry;
        }
        return entry;
    }

    private string GetImageFileName(byte[] A_0)
    {
        FileFormat format = BitmapFactory.DetectFormat(A_0);
        // The counter is incremented before use, so the first image becomes 1.<extension> under
        // the base path.
        string name = $"{NextImageIndex()}.{FormatInfo.GetExtension(format)}";
        return GetOutputPath(name);
    }

    private string GetSubstituteName(CharEncoder A_0)
    {
        // The cache is keyed by font name alone, while the GUID also uses the style key, so the
        // first style seen fixes the path for that name.
        string text = (string)substituteNames[A_0.GetFontName()];
        if (text == null)
        {
            Guid guid = HashUtils.ComputeGuid(A_0.GetFontName(), A_0.GetStyleKey());
            string text2 = guid.ToString("N");
            text = GetOutputPath($"{text2}{"SUBST"}");
            substituteNames.Add(A_0.GetFontName(), text);
        }
        return text;
    }

    private string GetOutputPath(string A_0)
    {
        return PathUtils.Combine(basePath, A_0);
    }

    private int NextImageIndex()
    {
        return ++imageCounter;
    }
}
