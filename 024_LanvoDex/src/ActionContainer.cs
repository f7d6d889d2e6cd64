/*
 * Serializes a container record made of a fixed leading header, a name tree and annotations block
 * that are always present, and a run of optional sections. Each optional section is read only when
 * the next header in the stream matches that section type's template. Read and Write walk the
 * sections in the same order, so the byte layout round-trips only while that order is kept.
 * Writing patches a length into the leading record once the total size is known, which needs a
 * seekable stream.
 */
using System;
using System.IO;

/************************ ActionContainer.cs ************************/

internal partial class ActionContainer : RecordBase2
{
    /// <summary>
    /// Each get/set pair marked SpecialName stands in for one property over the matching field;
    /// setters store the reference as given, with no null check.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] public NameTree NameTree()
    {
        return nameTree;
    }

    [System.Runtime.CompilerServices.SpecialName] public void NameTree(NameTree A_0)
    {
        nameTree = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public OpenAction OpenAction()
    {
        return openAction;
    }

    [System.Runtime.CompilerServices.SpecialName] public void OpenAction(OpenAction A_0)
    {
        openAction = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public Annotations2 Annotations()
    {
        return annotations;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Annotations(Annotations2 A_0)
    {
        annotations = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public LinkTarget2 Destination()
    {
        return destination;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Destination(LinkTarget2 A_0)
    {
        destination = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public ResourceDict Resources()
    {
        return resources;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Resources(ResourceDict A_0)
    {
        resources = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public Bookmark Outline()
    {
        return outline;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Outline(Bookmark A_0)
    {
        outline = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public ItemContainer Metadata()
    {
        return metadata;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Metadata(ItemContainer A_0)
    {
        metadata = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public FontSet Fonts()
    {
        return fonts;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Fonts(FontSet A_0)
    {
        fonts = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public ColorSet Colors()
    {
        return colors;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Colors(ColorSet A_0)
    {
        colors = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public PageList Pages()
    {
        return pages;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Pages(PageList A_0)
    {
        pages = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public LinkList Links()
    {
        return links;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Links(LinkList A_0)
    {
        links = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public Bookmark Navigation()
    {
        return navigation;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Navigation(Bookmark A_0)
    {
        navigation = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] public ItemContainer Styles()
    {
        return styles;
    }

    [System.Runtime.CompilerServices.SpecialName] public void Styles(ItemContainer A_0)
    {
        styles = A_0;
    }

    /// <summary>
    /// Builds a new template on each call. Read compares the stream against it and Write derives
    /// the leading record from it, so changing a value here changes both what is accepted and what
    /// is produced.
    /// </summary>
    public static FileHeader CreateDefault()
    {
        FileHeader header = new FileHeader();
        header.SetVersion(15);
        header.SetInstance((short) 0);
        header.SetRecordType(61444);
        return header;
    }

    protected override void Read(BinaryReader A_0)
    {
        int messageKey = 0;
        // The stream is rejected before anything is loaded if the leading header differs from the
        // template.
        if (!FileHeader.Matches(CreateDefault(), A_0)) throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        // Loads into the instance the constructor made, so NameTree must not be set to null before
        // Read.
        NameTree().Load(A_0);
        // From here on, each optional section is created and loaded only when the next header
        // matches its type; otherwise the property keeps whatever value it already had.
        if (FileHeader.Matches(global::OpenAction.CreateHeader(), A_0))
        {
            this.OpenAction(new OpenAction());
            OpenAction().Load(A_0);
        }

        Annotations().Load(A_0);
        // Destination has no header check of its own; two flags from the annotations block decide
        // whether it is read, so Annotations must be loaded first.
        if (Annotations().HasDestination() && !Annotations().IsDestinationHidden())
        {
            this.Destination(new LinkTarget2());
            Destination().Load(A_0);
        }

        if (FileHeader.Matches(ResourceDict.CreateHeader(), A_0))
        {
            this.Resources(new ResourceDict());
            Resources().Load(A_0);
        }

        // Bookmark headers are checked twice: the first match fills Outline and a later one, after
        // the page and link lists, fills Navigation, so moving either check changes which property
        // gets which record.
        if (FileHeader.Matches(Bookmark.CreateHeader(), A_0))
        {
            this.Outline(new Bookmark());
            Outline().Load(A_0);
        }

        // ItemContainer works the same way: the first match becomes Metadata, and the one after
        // Navigation becomes Styles.
        if (FileHeader.Matches(ItemContainer.CreateHeader(), A_0))
        {
            Metadata(new ItemContainer());
            Metadata().Load(A_0);
        }

        if (FileHeader.Matches(FontSet.CreateHeader(), A_0))
        {
            this.Fonts(new FontSet());
            Fonts().Load(A_0);
        }

        if (FileHeader.Matches(ColorSet.CreateHeader(), A_0))
        {
            this.Colors(new ColorSet());
            Colors().Load(A_0);
        }

        if (FileHeader.Matches(PageList.CreateHeader(), A_0))
        {
            this.Pages(new PageList());
            Pages().Load(A_0);
        }

        if (FileHeader.Matches(LinkList.CreateHeader(), A_0))
        {
            this.Links(new LinkList());
            Links().Load(A_0);
        }

        if (FileHeader.Matches(Bookmark.CreateHeader(), A_0))
        {
            Navigation(new Bookmark());
            Navigation().Load(A_0);
        }

        if (FileHeader.Matches(ItemContainer.CreateHeader(), A_0))
        {
            this.Styles(new ItemContainer());
            Styles().Load(A_0);
        }
    }

    protected override void Write(BinaryWriter A_0)
    {
        // Replaces any NameTree loaded earlier with a record built from the default header; its
        // length is corrected by the patch below.
        this.NameTree(CreateDefault().ToRecordHeader());
        // Remembers where the leading record starts so it can be rewritten once the size of
        // everything after it is known.
        long start = A_0.BaseStream.Position;
        NameTree().Save(A_0);
        // Sections are written in the order Read looks for them, and a null section writes no
        // bytes.
        if (OpenAction() != null) OpenAction().Save(A_0);
        Annotations().Save(A_0);
        if (Destination() != null) Destination().Save(A_0);
        if (Resources() != null) Resources().Save(A_0);
        if (Outline() != null) Outline().Save(A_0);
        if (Metadata() != null) Metadata().Save(A_0);
        if (Fonts() != null) Fonts().Save(A_0);
        if (Colors() != null) Colors().Save(A_0);
        if (Pages() != null) Pages().Save(A_0);
        if (Links() != null) Links().Save(A_0);
        if (Navigation() != null) Navigation().Save(A_0);
        if (Styles() != null) Styles().Save(A_0);

        // The stored length is end minus start minus 8; for example, start 100 and end 340 give
        // 232. The second Save must write exactly as many bytes as the first, or it would
        // overwrite the sections that follow.
        long end = A_0.BaseStream.Position;
        A_0.BaseStream.Position = start;
        NameTree().SetLength(end - start - 8);
        NameTree().Save(A_0);
        // Moves back to the end of the record so later writes continue after it.
        A_0.BaseStream.Position = end;
    }

    /// <summary>
    /// Only NameTree and Annotations are created up front because Read loads into them
    /// unconditionally; every other section starts null and is created on demand.
    /// </summary>
    public ActionContainer()
    {
        nameTree = new NameTree();
        annotations = new Annotations2();
    }
}
