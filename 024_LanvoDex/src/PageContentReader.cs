/*
 * Wraps a PDF dictionary and turns it into either parsed content-stream data or a collection of
 * child readers. The constructor stores the dictionary and file name, then reads the F name into
 * ResourceName. CollectResources resolves the D entry and its Resources dictionary, building one
 * nested reader per resource entry. ExtractContent and ExtractStream parse the dictionary's stream
 * bytes only when ResourceName equals PdfNamedAction.GoTo.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.Actions;
using LanvoDex.Exporting;

internal class PageContentReader
{
    string file;
    string destination;
    PdfPageBase page;
    PdfDictionary dictionary;

    /// <summary>
    /// Backed by the file field, so it returns the name given to the constructor or to a child
    /// created by CollectResources.
    /// </summary>
    internal string Title
    {
        get
        {
            return this.file;
        }
        set
        {
            this.file = value;
        }
    }
    internal PdfDictionary Dictionary
    {
        get
        {
            return this.dictionary;
        }
        set
        {
            this.dictionary = value;
        }
    }
    /// <summary>
    /// Holds the F name read by Initialize, and both extract methods test it against
    /// PdfNamedAction.GoTo.
    /// </summary>
    internal string ResourceName
    {
        get
        {
            return this.destination;
        }
        set
        {
            this.destination = value;
        }
    }

    public PageContentReader(PdfDictionary dictionary, string file)
    {
        this.dictionary = dictionary;
        this.file = file;

        // Must run after the dictionary field is assigned, because Initialize reads the F entry
        // from it.
        this.Initialize();

    }

    /// <summary>
    /// The dictionary is used as a ContentStream, and its references are resolved before its data
    /// bytes are copied and passed to ContentParser2.
    /// </summary>
    public EntryCollection3 ExtractContent(PdfPageResources resources, Stack<GraphicsState> gs)
    {

        if (this.ResourceName == PdfNamedAction.GoTo)
        {
            ContentStream stream = this.dictionary as ContentStream;
            stream.ResolveReferences();
            ContentParser2 parser = new ContentParser2(stream.DataStream.ToArray());
            return parser.Parse();
        }

        return null;

    }
    internal PdfPageResources CollectResources()
    {
        PdfPageResources resource = new PdfPageResources();
        // With no dictionary or no D entry, an empty collection is returned.
        if (dictionary == null || !dictionary.HasName(Consts.D))
        {
            return resource;
        }
        PdfDictionary newDictionary;
        // D may be stored inline or as a reference, so a reference is resolved to its target
        // first.
        if (dictionary.GetValue(Consts.D) is PdfReference)
        {
            newDictionary = (dictionary.GetValue(Consts.D) as PdfReference).ResolvedObject as PdfDictionary;
        }
        else
        {
            newDictionary = dictionary.GetValue(Consts.D) as PdfDictionary;
        }
        // Any exception stops the loop, and whatever entries were already added are still
        // returned.
        try
        {
            foreach (KeyValuePair<PdfName, IStatusHolder> pair in newDictionary.GetEntries())
            {
                if (pair.Key.EncodedValue == Consts.Resources)
                {
                    IStatusHolder resourcesPrimitive = pair.Value;
                    PdfDictionary resourcesDictionary;
                    if (resourcesPrimitive is PdfReference)
                    {
                        resourcesDictionary = (resourcesPrimitive as PdfReference).ResolvedObject as PdfDictionary;
                    }
                    else
                    {
                        resourcesDictionary = resourcesPrimitive as PdfDictionary;
                    }
                    foreach (KeyValuePair<PdfName, IStatusHolder> entry in resourcesDictionary.GetEntries())
                    {
                        IStatusHolder primitive = entry.Value;
                        if (primitive is PdfReference)
                        {
                            primitive = (primitive as PdfReference).ResolvedObject;
                        }
                        // The entry name serves both as the collection key and as the child's
                        // Title; the child reads its own F entry.
                        resource.Add(entry.Key.EncodedValue, new PageContentReader(primitive as PdfDictionary, entry.Key.EncodedValue));
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return resource;
    }


    /// <summary>
    /// Uses the same GoTo test as ExtractContent, but parses with ContentParser into an
    /// IContentElementList.
    /// </summary>
    public IContentElementList ExtractStream()
    {

        if (this.ResourceName == PdfNamedAction.GoTo)
        {
            ContentStream stream = this.dictionary as ContentStream;
            stream.ResolveReferences();
            ContentParser parser = new ContentParser(stream.DataStream.ToArray());
            return parser.Parse();
        }

        return null;

    }

    private void Initialize()
    {
        // When F is absent, destination stays null, so both extract methods return null unless
        // ResourceName is set later.
        if (dictionary.HasName(Consts.F))
            this.destination = (dictionary.GetValue(Consts.F) as PdfName).EncodedValue;
    }

}
