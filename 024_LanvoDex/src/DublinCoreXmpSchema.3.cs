/*
 * Exposes a Dublin Core XMP schema. ᜋ reports XmpSchemaType.DublinCoreSchema, and every accessor
 * builds its string argument by calling PdfNamedAction.b with a fixed integer key, then hands that
 * string to an inherited XmpSchema helper. Array getters pass XmpArrayType.Bag or Seq to ᜀ, text
 * accessors go through ᜅ, which returns an sprᯫ, and each setter rejects null before calling ᜅ.
 * CreateEntity extends the base setup by writing one value.
 */
using System;

internal class DublinCoreXmpSchema : LanvoDex.Xmp.XmpSchema
{
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.Xmp.XmpSchemaType ᜋ()
    {
        return LanvoDex.Xmp.XmpSchemaType.DublinCoreSchema;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string ᜏ()
    {
        // Key 7 is also used by GetBagItemsC, so both call PdfNamedAction.b with identical
        // arguments.
        int key = 7;
        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string ᜃ()
    {
        // Key 16 is shared with GetAlternativeC and CreateEntity, so all three pass
        // PdfNamedAction.b the same arguments.
        int key = 16;
        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprៅ GetBagItemsA()
    {
        sprៅ result;
        int key = 9;
        // The key-9 string is requested here as a Bag, GetSequenceItemsA requests it as a Seq, and
        // GetBagItemsD repeats this exact call.
        result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Bag);
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTextA()
    {
        sprᯫ entry;
        int key = 12;
        // Key 12 pairs this getter with SetTextA, so both reach ᜅ with the same string.
        entry = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextB(string value)
    {
        sprᯫ entry;
        int key = 3;
        // Null is refused before this.ᜅ is called, so the returned entry's ᜀ never receives a null
        // value.
        if (string.ReferenceEquals(value, null))
        {
            // The exception's parameter name is the same key-3 string that is passed to ᜅ below.
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        entry = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprៅ GetListItems()
    {
        sprៅ result;
        int key = 5;
        // string.Contains is an ordinal, case-sensitive substring test over the whole inner XML.
        // Any occurrence of the key-5 string, even inside another element name or value, selects
        // Bag. Otherwise the same string is requested as a Seq.
        if (this.XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Bag);
        }
        else
        {
            result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Seq);
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprៅ GetSequenceItemsA()
    {
        sprៅ result;
        int key = 9;
        // Uses the same key 9 as GetBagItemsA, but passes XmpArrayType.Seq instead of Bag.
        result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Seq);
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public akz GetAlternativeA()
    {
        akz result;
        int key = 8;
        result = this.ᜄ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTextC()
    {
        sprᯫ entry;
        int key = 15;
        entry = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextA(string value)
    {
        sprᯫ entry;
        // Shares key 12 with GetTextA, and the thrown exception names that same string.
        int key = 12;
        if (string.ReferenceEquals(value, null))
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        entry = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprៅ GetBagItemsB()
    {
        sprៅ result;
        int key = 18;
        result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Bag);
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprៅ GetBagItemsC()
    {
        sprៅ result;
        int key = 7;
        result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Bag);
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public akz GetAlternativeB()
    {
        akz result;
        // Key 5 matches GetListItems, so this call to ᜄ and that method's call to ᜀ receive the
        // same string.
        int key = 5;
        result = this.ᜄ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTextD()
    {
        sprᯫ entry;
        int key = 1;
        entry = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextE(string value)
    {
        sprᯫ entry;
        // Key 13 appears only in this setter. As in the other setters, the null check comes before
        // ᜅ is called.
        int key = 13;
        if (string.ReferenceEquals(value, null))
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        entry = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprៅ GetBagItemsD()
    {
        sprៅ result;
        int key = 9;
        result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Bag);
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public akz GetAlternativeC()
    {
        akz result;
        int key = 16;
        result = this.ᜄ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprៅ GetBagItemsE()
    {
        sprៅ result;
        int key = 15;
        result = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Xmp.XmpArrayType.Bag);
        return result;
    }

    protected internal DublinCoreXmpSchema(LanvoDex.Xmp.XmpMetadata metadata)
        : base(metadata)
    {
    }

    protected override void CreateEntity()
    {
        sprᯫ entry;
        int key = 16;
        // base.CreateEntity runs first. The key-16 string is then passed both to ᜅ and, as the
        // value, to the returned entry's ᜀ.
        base.CreateEntity();
        entry = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
}
