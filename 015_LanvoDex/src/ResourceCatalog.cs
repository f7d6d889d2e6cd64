/*
 * Builds a package of attachments, one per page plus one per cached image. Each AddPage call
 * creates a new page attachment and makes it current. Names and image data registered afterwards
 * through RegisterName or RegisterData are listed in that page's alux collection. Reset converts
 * the base class's cached descriptors into package entries through DocumentExporter. It copies
 * each cached image into its own attachment, with a content type chosen from the detected file
 * format.
 */
using LanvoDex.Actions;
using System;

internal class ResourceCatalog : ResourceWriter
{
    private readonly DocumentPackage objects;

    /// <summary>
    /// Set only by AddPage. RegisterName and RegisterData dereference it, so they fail with a null
    /// reference unless AddPage has already run.
    /// </summary>
    private Attachment currentStream;

    private DocumentSource resourceDictionary;

    internal DocumentPackage Objects()
    {
        return this.objects;
    }

    internal Attachment CurrentStream()
    {
        return this.currentStream;
    }

    internal DocumentSource ResourceDictionary()
    {
        return this.resourceDictionary;
    }

    internal void ResourceDictionary(DocumentSource value)
    {
        this.resourceDictionary = value;
    }

    internal override string RegisterName(Document4 document)
    {
        // The key comes from the base class and is both returned and listed on the current page.
        string text = base.GetKey(document);
        this.currentStream.alux().Add(PdfNamedAction.b("ġĞ", 15), text, false);
        return text;
    }

    internal override NamedResource RegisterData(byte[] data, CropMargins margins)
    {
        NamedResource namedResource = base.GetResource(data, margins);
        this.currentStream.alux().Add(PdfNamedAction.b("ġĞ", 0), namedResource.Name(), false);
        return namedResource;
    }

    internal override void Reset()
    {
        // Every descriptor cache entry needs a string key and a ValueProvider value; any other
        // types throw InvalidCastException at the casts.
        System.Collections.DictionaryEntry dictionaryEntry = default;
        System.Collections.IEnumerator enumerator = base.DescriptorCache().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                dictionaryEntry = (System.Collections.DictionaryEntry)enumerator.Current;
                this.objects.swh().Add(DocumentExporter.Export((ValueProvider)dictionaryEntry.Value, (string)dictionaryEntry.Key));
            }
        }
        finally
        {
            System.IDisposable disposable;
            // Disposes the enumerator only when it implements IDisposable, which is what foreach
            // does.
            if ((disposable = (enumerator as System.IDisposable)) != null)
            {
                disposable.Dispose();
            }
        }
        // Each cached image becomes its own attachment. An unsupported format throws out of Reset,
        // because nothing here catches it.
        foreach (NamedResource current in base.ResourceCache().Values)
        {
            Attachment value = ResourceCatalog.CreateAttachment(current);
            this.objects.swh().Add(value);
        }
    }

    internal void AddPage(int pageNumber)
    {
        // The page number is formatted into the first constructor argument. Calling AddPage twice
        // with the same number adds two separate entries.
        Attachment attachment = new Attachment(string.Format(PdfNamedAction.b("ŁłŃńņĬųŲūŕĿŃ", 7), pageNumber), PdfNamedAction.b("ĿŀŁŁŁŖŉŏŌőŐŏŇ", 7));
        this.objects.swh().Add(attachment);
        this.currentStream = attachment;
    }

    private static Attachment CreateAttachment(NamedResource resource)
    {
        Attachment attachment = new Attachment(resource.Name(), ResourceCatalog.GetContentType(ImageLoader.ico(resource.Data())));
        // The whole data array is copied into the attachment's aluv stream, starting at offset 0.
        attachment.aluv().Write(resource.Data(), 0, resource.Data().Length);
        return attachment;
    }

    private static string GetContentType(LanvoDex.General.Paper.Base.FileFormat format)
    {
        // Jpeg, Png and Tiff are the only accepted formats; any other value reaches the throw.
        switch (format)
        {
            case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
                return PdfNamedAction.b("ĿŁŅŏŇőŌ", 3);
            case LanvoDex.General.Paper.Base.FileFormat.Png:
                return PdfNamedAction.b("ĿŁŅŏŇőŌ", 3);
            case LanvoDex.General.Paper.Base.FileFormat.Tiff:
                return PdfNamedAction.b("ęŇŎŏņņŎŏ", 3);
        }
        throw new InvalidOperationException(PdfNamedAction.b("ĿŁŅŏŇőŌ", 3));
    }
}
