/*
 * Exposes typed properties over an XmpMetadata instance, built on the XmpSchema base class, and
 * reports its schema type as BasicSchema. Apart from SchemaType, each property first gets a name
 * by calling PdfNamedAction.b with an empty string and a small integer. The prefix properties
 * return that string directly, while the rest hand it to inherited helpers. String, Uri and
 * DateTime properties read or write a single value. The array properties request a Bag or Alt
 * collection instead. The metadata object comes in once, through the constructor.
 */
using System;

internal class XmpBasicSchema : LanvoDex.Xmp.XmpSchema
{
    public override LanvoDex.Xmp.XmpSchemaType SchemaType
    {
        get
        {
            return LanvoDex.Xmp.XmpSchemaType.BasicSchema;
        }
    }

    /// <summary>
    /// The prefix is whatever PdfNamedAction.b returns for index 11, so editing the index changes
    /// the namespace this schema reports.
    /// </summary>
    protected override string NamespacePrefix
    {
        get
        {
            int a = 11;
            return LanvoDex.Actions.PdfNamedAction.b("", a);
        }
    }

    protected override string PreferredPrefix
    {
        get
        {
            int a = 1;

            // Reads Xmp.XmlData.InnerXml as text and searches it for the index-1 string; either
            // outcome returns the string from index 1.
            if(Xmp.XmlData.InnerXml.ToString().Contains(LanvoDex.Actions.PdfNamedAction.b("", a)))
            { return LanvoDex.Actions.PdfNamedAction.b("", a); }

            return LanvoDex.Actions.PdfNamedAction.b("", a);
        }
    }

    /// <summary>
    /// Array properties pass the resolved name plus the array kind to the inherited helper: Bag for
    /// unordered XMP collections, and Alt in TitleAlt for alternative values.
    /// </summary>
    public sprៅ TagBag
    {
        get
        {
            int a = 18;
            return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", a), LanvoDex.Xmp.XmpArrayType.Bag);
        }
    }

    public sprៅ KeywordBag
    {
        get
        {
            int a = 10;
            return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", a), LanvoDex.Xmp.XmpArrayType.Bag);
        }
    }

    public string Subject
    {
        get
        {
            int a = 14;
            return ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜆ();
        }
        set
        {
            int a = 15;
            // Reference-typed setters reject null before touching the metadata, so a null value
            // throws ArgumentNullException and writes nothing.
            if(value == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", a));
            }

            ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜀ(value);
        }
    }

    public string Copyright
    {
        get
        {
            int a = 2;
            return ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜆ();
        }
        set
        {
            int a = 4;
            if(value == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", a));
            }

            ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜀ(value);
        }
    }

    public System.Uri Homepage
    {
        get
        {
            int a = 9;
            return ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜃ();
        }
        set
        {
            int a = 13;
            if(value == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", a));
            }

            ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜀ(value);
        }
    }

    public string Title
    {
        get
        {
            int a = 15;
            return ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜆ();
        }
        set
        {
            int a = 15;
            if(value == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", a));
            }

            ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜀ(value);
        }
    }

    public DateTime ModifiedDate
    {
        get
        {
            int a = 19;
            return ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜂ();
        }
        set
        {
            // DateTime is a value type, so the date setters need no null check and always pass the
            // value through.
            int a = 6;
            ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜀ(value);
        }
    }

    public DateTime CreatedDate
    {
        get
        {
            int a = 17;
            return ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜂ();
        }
        set
        {
            int a = 2;
            ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜀ(value);
        }
    }

    public DateTime ReleaseDate
    {
        get
        {
            int a = 15;
            return ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜂ();
        }
        set
        {
            int a = 6;
            ᜅ(LanvoDex.Actions.PdfNamedAction.b("", a)).ᜀ(value);
        }
    }

    public sprៅ TitleAlt
    {
        get
        {
            int a = 7;
            return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", a), LanvoDex.Xmp.XmpArrayType.Alt);
        }
    }

    public sprៅ AuthorBag
    {
        get
        {
            int a = 1;
            return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", a), LanvoDex.Xmp.XmpArrayType.Bag);
        }
    }

    /// <summary>
    /// The metadata argument is passed unchanged to the XmpSchema base constructor; protected
    /// internal limits creation to this assembly or to subclasses.
    /// </summary>
    protected internal XmpBasicSchema(LanvoDex.Xmp.XmpMetadata A_0)
        : base(A_0) 
    {
    }
}
