/*
 * Reads and writes a tree of document records in one fixed order. Deserialize checks a leading
 * signature, then always reads the root and catalog records, and reads each other record only when
 * ValueToken.oou reports a match for that record's token. The pages record is the exception: it is
 * chosen by two catalog flags instead of a token. Serialize writes the root, then every non-null
 * record in the same order, then seeks back and rewrites the root after giving it a length
 * computed from the bytes written, so the writer's stream must support seeking. The constructor
 * creates the root and catalog, so both exist before either method runs.
 */
using System.IO;

internal partial class ObjectSerializer : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public RootRecord RootObject()
    {
        return zdm;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRootObject(RootRecord value)
    {
        zdm = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public InfoRecord Info()
    {
        return zdn;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetInfo(InfoRecord value)
    {
        zdn = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public CatalogRecord Catalog()
    {
        return zdo;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetCatalog(CatalogRecord value)
    {
        zdo = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public PagesRecord Pages()
    {
        return zdp;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPages(PagesRecord value)
    {
        zdp = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public ResourcesRecord Resources()
    {
        return zdq;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetResources(ResourcesRecord value)
    {
        zdq = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public AnnotationList Annotations()
    {
        return zdr;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAnnotations(AnnotationList value)
    {
        zdr = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public LinkList Links()
    {
        return zds;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLinks(LinkList value)
    {
        zds = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public FontTable Fonts()
    {
        return zdt;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFonts(FontTable value)
    {
        zdt = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public ImageTable Images()
    {
        return zdu;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetImages(ImageTable value)
    {
        zdu = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public FormTable Forms()
    {
        return zdv;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetForms(FormTable value)
    {
        zdv = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public OutlineTree Outlines()
    {
        return zdw;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetOutlines(OutlineTree value)
    {
        zdw = value;
    }
    
    /// <summary>
    /// Metadata has the same type as Annotations, and Destinations the same type as Links, so each
    /// pair is told apart only by its place in the read and write order.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public AnnotationList Metadata()
    {
        return zdx;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetMetadata(AnnotationList value)
    {
        zdx = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public LinkList Destinations()
    {
        return zdy;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDestinations(LinkList value)
    {
        zdy = value;
    }
    
    /// <summary>
    /// Builds a new token on every call from three fixed values, so callers never share or change
    /// one instance.
    /// </summary>
    public static ValueToken CreateSignature()
    {
        ValueToken sd = new ValueToken();
        sd.oox(0xf);
        sd.oov((short)0);
        sd.oov(0xf004);
        return sd;
    }
    
    protected override void Deserialize(BinaryReader reader)
    {
        // On a mismatch nothing further is read, and a plain System.Exception is thrown with a
        // message built by PdfNamedAction.b.
        if (!ValueToken.oou(CreateSignature(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("【㓓\udd54耖㕘꫙ᬚ狜텝蜞ꡟꎠㄢݥ탤葥飦껧쎨䏩쮪观ܝ㼮筯ᄰ⽱\u3472㔳溴뤵챶겷䍸詹똺Ꝼ", 0x2));
        }
        
        // The root is read into the instance made by the constructor rather than a new one, so
        // setting RootObject to null beforehand makes this throw.
        RootObject().__n5feceb66ffc86f38d952786c(reader);
        
        // A record is replaced only when its token matches; when it does not match, the property
        // keeps whatever it held before, which is null on a fresh object.
        if (ValueToken.oou(InfoRecord.uze(), reader))
        {
            SetInfo(new InfoRecord());
            Info().__n5feceb66ffc86f38d952786c(reader);
        }
        
        Catalog().__n5feceb66ffc86f38d952786c(reader);
        
        // This runs after Catalog is read because the two flags come from it; pages are read only
        // when xvq is true and xvn is false, so a Pages value written under other flags would not
        // be read back here.
        if (Catalog().xvq() && !Catalog().xvn())
        {
            SetPages(new PagesRecord());
            Pages().__n5feceb66ffc86f38d952786c(reader);
        }
        
        if (ValueToken.oou(ResourcesRecord.xwd(), reader))
        {
            SetResources(new ResourcesRecord());
            Resources().__n5feceb66ffc86f38d952786c(reader);
        }
        
        if (ValueToken.oou(AnnotationList.lth(), reader))
        {
            SetAnnotations(new AnnotationList());
            Annotations().__n5feceb66ffc86f38d952786c(reader);
        }
        
        if (ValueToken.oou(LinkList.fje(), reader))
        {
            SetLinks(new LinkList());
            Links().__n5feceb66ffc86f38d952786c(reader);
        }
        
        if (ValueToken.oou(FontTable.opq(), reader))
        {
            SetFonts(new FontTable());
            Fonts().__n5feceb66ffc86f38d952786c(reader);
        }
        
        if (ValueToken.oou(ImageTable.uzp(), reader))
        {
            SetImages(new ImageTable());
            Images().__n5feceb66ffc86f38d952786c(reader);
        }
        
        if (ValueToken.oou(FormTable.wiy(), reader))
        {
            SetForms(new FormTable());
            Forms().__n5feceb66ffc86f38d952786c(reader);
        }
        
        if (ValueToken.oou(OutlineTree.wiv(), reader))
        {
            SetOutlines(new OutlineTree());
            Outlines().__n5feceb66ffc86f38d952786c(reader);
        }
        
        // The token checked here is the same one checked for Annotations; a list is read into
        // Metadata only if this check matches after the Annotations step.
        if (ValueToken.oou(AnnotationList.lth(), reader))
        {
            SetMetadata(new AnnotationList());
            Metadata().__n5feceb66ffc86f38d952786c(reader);
        }
        
        // This uses the same token as Links; the list goes to Destinations only if this check
        // matches after the Links step.
        if (ValueToken.oou(LinkList.fje(), reader))
        {
            SetDestinations(new LinkList());
            Destinations().__n5feceb66ffc86f38d952786c(reader);
        }
    }
    
    protected override void Serialize(BinaryWriter writer)
    {
        long sl;
        
        // sl marks where the root starts, and the root is written again there once the total
        // length is known.
        this.zea(CreateSignature().oov());
        sl = writer.BaseStream.Position;
        RootObject().__n353767b239099863e13ca954(writer);
        // Each null record is skipped and no bytes are written for it, so the reader relies on its
        // token checks to see that the record is absent.
        if (Info() != null)
        {
            Info().__n353767b239099863e13ca954(writer);
        }
        Catalog().__n353767b239099863e13ca954(writer);
        if (Pages() != null)
        {
            Pages().__n353767b239099863e13ca954(writer);
        }
        if (Resources() != null)
        {
            Resources().__n353767b239099863e13ca954(writer);
        }
        if (Annotations() != null)
        {
            Annotations().__n353767b239099863e13ca954(writer);
        }
        if (Links() != null)
        {
            Links().__n353767b239099863e13ca954(writer);
        }
        if (Fonts() != null)
        {
            Fonts().__n353767b239099863e13ca954(writer);
        }
        if (Images() != null)
        {
            Images().__n353767b239099863e13ca954(writer);
        }
        if (Forms() != null)
        {
            Forms().__n353767b239099863e13ca954(writer);
        }
        if (Outlines() != null)
        {
            Outlines().__n353767b239099863e13ca954(writer);
        }
        if (Metadata() != null)
        {
            Metadata().__n353767b239099863e13ca954(writer);
        }
        if (Destinations() != null)
        {
            Destinations().__n353767b239099863e13ca954(writer);
        }
        long el = writer.BaseStream.Position;

        writer.BaseStream.Position = sl;
        // The length is the byte span from sl to el minus 8. For example, with sl at 100 and el at
        // 400 the value is 292. The root must serialize to the same size both times, or the second
        // write would overwrite the records that follow it.
        RootObject().qjc(el - sl - 8);
        RootObject().__n353767b239099863e13ca954(writer);
        // Putting the position back at el lets later writes append after the last record instead
        // of overwriting it.
        writer.BaseStream.Position = el;
    }
    
    /// <summary>
    /// Only the root and catalog are created here because Deserialize and Serialize use them
    /// without null checks; every other record stays null until it is set or read.
    /// </summary>
    public ObjectSerializer()
    {
        zdm = new RootRecord();
        zdo = new CatalogRecord();
    }
}
