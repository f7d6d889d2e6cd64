/*
 * Turns raw content bytes and fonts into named XPS package parts, caching at each step so a
 * distinct input is processed and named once per instance. GetOrAddPart first passes bytes through
 * ConvertContent. It then keys the result together with the crop margins. On a miss it converts
 * again with the margins, names the part under the temp directory and stores an XpsResource. The
 * text helpers fetch a per-font lookup through GetCharMapping, which depends on GetFontPartName,
 * and then filter or format code points against it. The part and unique-name counters only grow,
 * so names stay distinct across calls on one instance.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using System;
using System.Collections;
using System.Text;

internal abstract class XpsConverterBase
{
    /// <summary>
    /// Built in the constructor with the same error provider and the Xps warning source, so its
    /// warnings are tagged as XPS.
    /// </summary>
    private readonly sprᴐ imageConverter;

    private readonly string tempDirectory;

    private readonly sprᤠ errorProvider;

    /// <summary>
    /// Advanced only when GenerateUniqueName meets an extension with no cached name.
    /// </summary>
    private int uniqueNameCounter;

    /// <summary>
    /// Holds the last part index handed out; NextPartIndex pre-increments it, so the first part
    /// gets 1.
    /// </summary>
    private int partCounter;

    private readonly Hashtable uniqueNames = new Hashtable();

    private readonly StringBuilder textBuilder = new StringBuilder();

    private readonly Hashtable fontPartNames = new Hashtable();

    private readonly sprᴡ tracker = new sprᴡ();

    /// <summary>
    /// Maps an input array's hash code to its EnsureFormat output for ConvertContent.
    /// </summary>
    private readonly Hashtable convertedContent = new Hashtable();

    /// <summary>
    /// Maps a content-and-margins hash to an XpsResource, so repeated inputs reuse one part.
    /// </summary>
    private readonly Hashtable partCache = new Hashtable();

    private sprᴕ resources = new sprᴕ();

    protected XpsConverterBase(string tempDirectory, sprᤠ errorProvider)
    {
        if (errorProvider == null)
        {
            // Only errorProvider is checked; tempDirectory is stored as given.
            throw new ArgumentNullException(PdfNamedAction.DecryptString("ห\u001a㵞捠੢缤棦\v", 14));
        }
        this.tempDirectory = tempDirectory;
        this.errorProvider = errorProvider;
        this.imageConverter = new sprᴐ(100, errorProvider, WarningSourceCore.Xps);
    }

    internal sprᴕ Resources
    {
        get
        {
            return this.resources;
        }
        set
        {
            this.resources = value;
        }
    }

    internal sprᴡ Tracker
    {
        get
        {
            return this.tracker;
        }
    }

    internal sprᴐ Writer
    {
        get
        {
            return this.imageConverter;
        }
    }

    protected Hashtable PartCache
    {
        get
        {
            return this.partCache;
        }
    }

    internal virtual string GetPartName(FontMetrics part)
    {
        return this.GetFontPartName(part);
    }

    internal virtual XpsResource GetOrAddPart(byte[] content, CropMargins margins)
    {
        // The key is computed from the EnsureFormat output, not from the later ConvertBytes
        // result, so inputs that normalise to the same bytes and margins share one resource.
        content = this.ConvertContent(content);
        int num = CropMargins.ComputeHash(content, margins);
        XpsResource resource = (XpsResource)this.partCache[num];
        if (resource == null)
        {
            // The part name is derived from these final bytes, so format detection sees the
            // converted data.
            content = this.imageConverter.ConvertBytes(content, margins);
            resource = new XpsResource(this.CreatePartName(content), sprᾞ.LoadFromBytes(content), content);
            this.partCache[num] = resource;
        }

        return resource;
    }

    internal virtual void Initialize()
    {
    }

    internal string GenerateUniqueName(string ext)
    {
        // Each extension gets one name: calls for a, b, a yield indices 0, 1, 0, and the repeat
        // leaves the counter untouched.
        string text = (string)this.uniqueNames[ext];
        if (text != null)
        {
            return text;
        }
        string format = PdfNamedAction.DecryptString("罡㙽㨯\u2fef棱㒳㴵棷㍹㸻", 13);
        int index = this.uniqueNameCounter;
        this.uniqueNameCounter = index + 1;
        text = string.Format(format, index);
        this.uniqueNames[ext] = text;
        return text;
    }

    internal string EncodeText(FontMetrics part, string missing)
    {
        LookupBase mapping = this.GetCharMapping(part);
        // The builder is shared across calls, so it is cleared first and its text is copied out
        // before returning.
        this.textBuilder.Length = 0;
        IEnumerator enumerator = new CodePointEnumerator(missing).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int num = (int)enumerator.Current;
                // Code points the lookup cannot resolve (a negative result) are dropped, so the
                // output keeps only characters the font maps.
                if (mapping.Lookup(num) >= 0)
                {
                    this.textBuilder.Append(sprḽ.FromCodePoint(num));
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return this.textBuilder.ToString();
    }

    internal string FormatText(FontMetrics part, string missing)
    {
        LookupBase mapping = this.GetCharMapping(part);
        StringBuilder stringBuilder = new StringBuilder();
        bool flag = false;
        IEnumerator enumerator = new CodePointEnumerator(missing).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int num = (int)enumerator.Current;
                // Supplementary code points emit their looked-up value; any other code point emits
                // a fixed piece of text.
                if (sprḽ.IsSupplementary(num))
                {
                    stringBuilder.AppendFormat(PdfNamedAction.DecryptString("㲤獦㡨灪", 17), mapping.Lookup(num));
                    flag = true;
                }
                else
                {
                    stringBuilder.Append(PdfNamedAction.DecryptString("晬慮獰⁢", 17));
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        if (stringBuilder.Length > 0)
        {
            // Removes the final character of the built text; for empty input the builder stays
            // empty and this step is skipped.
            stringBuilder.Length -= 1;
        }
        // If no supplementary code point was seen, the result is empty even when fixed pieces were
        // appended.
        if (flag)
        {
            return stringBuilder.ToString();
        }
        return "";
    }

    internal void AddWarning(WarningTypeCore warningType, string message)
    {
        this.errorProvider.ᜀ(warningType, WarningSourceCore.Xps, message);
    }

    private byte[] ConvertContent(byte[] content)
    {
        // Arrays use reference-based GetHashCode, so this cache recognises the same array
        // instance, not equal contents held in another array.
        int hashCode = content.GetHashCode();
        byte[] array = (byte[])this.convertedContent[hashCode];
        if (array == null)
        {
            array = this.imageConverter.EnsureFormat(content);
            this.convertedContent[hashCode] = array;
        }

        return array;
    }

    private LookupBase GetCharMapping(FontMetrics path)
    {
        string text = this.GetFontPartName(path);
        LookupBase mapping = (LookupBase)this.tracker[text];
        if (mapping == null)
        {
            // The reader is created once per font part name and kept in the tracker for later text
            // calls.
            mapping = path.CreateReader(false);
            this.tracker[text] = mapping;
        }

        return mapping;
    }

    private string CreatePartName(byte[] content)
    {
        FileFormat fileFormat = sprᾞ.DetectFormat(content);
        string format = PdfNamedAction.DecryptString("䘠㴢ᘤ樦✨ⶪ", 0);
        // NextPartIndex gives each call a new index even for identical bytes; deduplication
        // happens earlier, in GetOrAddPart.
        string text = string.Format(format, this.NextPartIndex(), FileFormatRegistry.GetMimeType(fileFormat));
        return this.ResolvePath(text);
    }

    private string GetFontPartName(FontMetrics part)
    {
        // Cached by UniqueKey alone: the GUID also mixes in Style, but a later part with the same
        // key and another style gets the name stored for the first.
        string text = (string)this.fontPartNames[part.UniqueKey];
        if (text == null)
        {
            Guid guid = GuidFactory.ᜀ(new object[]
            {
                part.UniqueKey,
                part.Style
            });
            string arg = guid.ToString(PdfNamedAction.DecryptString("ݕⵗ㑙", 0));
            text = this.ResolvePath(string.Format(PdfNamedAction.DecryptString("袡⸣步瀧䬩椫\u1cad暯桱杳杵欷㈹", 0), arg, PdfNamedAction.DecryptString("㙁㩃㱅㱇慉㹋慍⁏", 0)));
            this.fontPartNames.Add(part.UniqueKey, text);
        }
        return text;
    }

    private string ResolvePath(string path)
    {
        return UriHelper.CombineWithBase(this.tempDirectory, path);
    }

    private int NextPartIndex()
    {
        // Stores and returns the incremented value, giving 1, 2, 3 and so on.
        return this.partCounter = this.partCounter + 1;
    }
}
