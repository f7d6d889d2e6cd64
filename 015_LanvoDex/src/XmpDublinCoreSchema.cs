/*
 * Exposes a fixed set of XMP properties as typed accessors on top of the XmpSchema base class.
 * Each property key comes from PdfNamedAction.b with a fixed index. Getters pass that key to a
 * base helper: ᜀ with an XmpArrayType for arrays, ᜄ for ᴧ values, and ᜅ for plain XmpValue results
 * read through ᜆ. Setters reject null and then hand the string to ᜀ on the XmpValue from ᜅ.
 * CreateEntity extends base setup by writing one property once the base entity exists.
 */
using System;
using System.Runtime.CompilerServices;

using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Several accessors reuse the same key index, so two members can address the same underlying
/// property.
/// </summary>
internal class XmpDublinCoreSchema : XmpSchema
{
    [SpecialName]
    public override XmpSchemaType SchemaType()
    {
        // The base class can use this value to tell this schema from others without a type check.
        return XmpSchemaType.DublinCoreSchema;
    }

    [SpecialName]
    protected override string Prefix()
    {
        return PdfNamedAction.b("䏭ጮ", 17);
    }

    [SpecialName]
    protected override string NamespaceUri()
    {
        return PdfNamedAction.b("䏭ጮ", 14);
    }

    [SpecialName]
    public XmpArray Contributors()
    {
        XmpArray _Element_;
        // The Bag array type is passed on every call, so each call asks for the same kind of array
        // for this key.
        _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 1), XmpArrayType.Bag);
        return _Element_;
    }

    [SpecialName]
    public string Format()
    {
        XmpValue _ElementType_;
        _ElementType_ = ᜅ(PdfNamedAction.b("䏭ጮ", 4));
        return _ElementType_.ᜆ();
    }

    [SpecialName]
    public void Identifier(string A_0)
    {
        XmpValue _ElementType_;
        
        // The check runs before ᜅ is called, so a null argument throws without touching the stored
        // property.
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("䏭ጮ", 19));
        }
        
        _ElementType_ = ᜅ(PdfNamedAction.b("䏭ጮ", 19));
        _ElementType_.ᜀ(A_0);
    }

    [SpecialName]
    public XmpArray Subjects()
    {
        XmpArray _Element_;
        
        // The containment test runs on the whole inner XML text with the same encoded string that
        // NamespaceUri returns. The key is the same in both branches; only the array type changes:
        // Bag when the text is found, Seq when it is not.
        if (XmlData.InnerXml.Contains(PdfNamedAction.b("䏭ጮ", 14)))
        {
            _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 14), XmpArrayType.Bag);
        }
        else
        {
            _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 14), XmpArrayType.Seq);
        }
        
        return _Element_;
    }

    [SpecialName]
    public XmpArray Publishers()
    {
        XmpArray _Element_;
        _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 19), XmpArrayType.Seq);
        return _Element_;
    }

    [SpecialName]
    public ᴧ Description()
    {
        ᴧ _ElementType_;
        _ElementType_ = ᜄ(PdfNamedAction.b("䏭ጮ", 1));
        return _ElementType_;
    }

    [SpecialName]
    public string Language()
    {
        XmpValue _ElementType_;
        _ElementType_ = ᜅ(PdfNamedAction.b("䏭ጮ", 1));
        return _ElementType_.ᜆ();
    }

    [SpecialName]
    public void Format(string A_0)
    {
        XmpValue _ElementType_;
        
        // The exception names key 19, the same key that is then passed to ᜅ.
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("䏭ጮ", 19));
        }
        
        _ElementType_ = ᜅ(PdfNamedAction.b("䏭ጮ", 19));
        _ElementType_.ᜀ(A_0);
    }

    [SpecialName]
    public XmpArray Dates()
    {
        XmpArray _Element_;
        _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 17), XmpArrayType.Bag);
        return _Element_;
    }

    [SpecialName]
    public XmpArray Relations()
    {
        XmpArray _Element_;
        _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 10), XmpArrayType.Bag);
        return _Element_;
    }

    [SpecialName]
    public ᴧ Coverage()
    {
        ᴧ _ElementType_;
        _ElementType_ = ᜄ(PdfNamedAction.b("䏭ጮ", 7));
        return _ElementType_;
    }

    [SpecialName]
    public string Rights()
    {
        XmpValue _ElementType_;
        _ElementType_ = ᜅ(PdfNamedAction.b("䏭ጮ", 13));
        return _ElementType_.ᜆ();
    }

    [SpecialName]
    public void Title(string A_0)
    {
        XmpValue _ElementType_;
        
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("䏭ጮ", 7));
        }
        
        _ElementType_ = ᜅ(PdfNamedAction.b("䏭ጮ", 7));
        _ElementType_.ᜀ(A_0);
    }

    [SpecialName]
    public XmpArray Creators()
    {
        XmpArray _Element_;
        _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 2), XmpArrayType.Bag);
        return _Element_;
    }

    [SpecialName]
    public ᴧ Title()
    {
        ᴧ _ElementType_;
        _ElementType_ = ᜄ(PdfNamedAction.b("䏭ጮ", 11));
        return _ElementType_;
    }

    [SpecialName]
    public XmpArray Sources()
    {
        XmpArray _Element_;
        _Element_ = ᜀ(PdfNamedAction.b("䏭ጮ", 6), XmpArrayType.Bag);
        return _Element_;
    }

    /// <summary>
    /// The metadata goes straight to the base constructor; this class adds no state of its own.
    /// </summary>
    protected internal XmpDublinCoreSchema(XmpMetadata A_0) 
        : base(A_0)
    {
    }

    protected override void CreateEntity()
    {
        XmpValue _XmpElementImpl_;
        // The base setup must run first, so the value written below lands on an entity that
        // already exists.
        base.CreateEntity();
        _XmpElementImpl_ = ᜅ(PdfNamedAction.b("䏭ጮ", 8));
        // The property at key 8 gets the same decoded string as its value.
        _XmpElementImpl_.ᜀ(PdfNamedAction.b("䏭ጮ", 8));
    }
}
