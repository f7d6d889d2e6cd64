/*
 * Splits a font collection into its member fonts. Parse uses a supplied reader, or opens its own
 * over the source and checks the four-byte header tag first. AddFromCollection reads each member's
 * offset, parses that member with TrueTypeParser and adds one name pair per member in file order.
 * Failures other than font exceptions are wrapped in FontLoadException.
 */
using System.Collections;
using System;
using LanvoDex.Actions;

internal class TableEntryLoader : Bookmark
{
    private const String CollectionTag = "ttcf";
    private ContentSource2 source;
    private BigEndianReader reader;

    public TableEntryLoader(ContentSource2 manager) : base()
    {
        this.source = manager;
    }

    public TableEntryLoader(ContentSource2 manager, BigEndianReader chunk)
        : base()
    {
        this.source = manager;
        this.reader = chunk;
    }

    public NamePair2[] Parse()
    {
        BigEndianReader chunk = null;
        try
        {
            ArrayList fonts = new ArrayList();

            if (this.reader == null)
            {
                chunk = new BigEndianReader(this.source);
                try
                {
                    // If the header tag doesn't match, loading stops with FontLoadException before
                    // any member is read; the comparison ignores case.
                    String tag = chunk.ReadEncoded(4, PdfNamedAction.b("", 13));
                    if (String.Compare(tag, PdfNamedAction.b("", 13), true) == 0)
                    {
                        this.AddFromCollection(fonts, chunk);
                    }
                    else
                    {
                        throw new FontLoadException(
                            PdfNamedAction.b("", 13));
                    }
                }
                finally
                {
                    // Only a reader opened here is disposed; a reader passed to the constructor
                    // stays open for its caller.
                    if (chunk != null)
                    {
                        ((IDisposable)chunk).Dispose();
                    }
                }
            }
            else
            {
                this.AddFromCollection(fonts, this.reader);
            }
            return (NamePair2[])(fonts.ToArray(typeof(NamePair2)));
        }
        catch (FontException2)
        {
            throw;
        }
        catch (Exception e)
        {
            throw new FontLoadException(
            PdfNamedAction.b("", 13), e);
        }
    }

    private void AddFromCollection(ArrayList aList, BigEndianReader chunk){
        // The collection version is read and ignored, which moves the reader onto the member
        // count; a count of zero gives an empty array.
        chunk.ReadFixed();
        uint n = chunk.ReadUInt32();
        for (int i = 0; i < n; ++i)
        {
            uint tOffset = chunk.ReadUInt32();
            PrioritizedFileEntry desc =
                new PrioritizedFileEntry(i, SharedServices.GetInstance().GetDefaultPriority(),
                this.source, tOffset);
            NamePair2 info = new NamePair2((NamedItem)SharedServices.GetInstance(), desc);
            TrueTypeParser parser = new TrueTypeParser();

            // The first name pair only locates the member for parsing; it is then replaced by one
            // that carries the parsed font's Pen and Outline.
            TrueTypeFont2 nativeFont = (TrueTypeFont2)parser.Parse(info);
            info = new NamePair2(nativeFont.Pen, nativeFont.Outline, 
                (NamedItem)SharedServices.GetInstance(), desc);

            aList.Add(info);
        }
    }
}
