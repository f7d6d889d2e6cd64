/*
 * Exposes the Dublin Core XMP schema, giving the XmpSchema base its schema type, the "dc" prefix
 * and the Dublin Core namespace URI. Title, creator and description are read and written as text
 * through ᜅ by element name. Subject, creator, contributor, type, relation and publisher come back
 * as Bag or Seq arrays, while rights, language and source go through ᜄ.
 */
using System;

using LanvoDex.Xmp;

internal class sprᷴ : XmpSchema
{
    protected internal sprᷴ(XmpMetadata metadata) : base(metadata)
    {
    }

    public override XmpSchemaType ᜋ()
    {
        return XmpSchemaType.DublinCoreSchema;
    }

    protected override string ᜏ()
    {
        return "dc";
    }

    protected override string ᜃ()
    {
        return "http://purl.org/dc/elements/1.1/";
    }

    protected override void CreateEntity()
    {
        base.CreateEntity();
        sprᦰ xmpEntity = ᜅ("dc");
        xmpEntity.ᜀ("dc");
    }

    public string ᜁ()
    {
        sprᦰ xmpEntity = ᜅ("title");
        return xmpEntity.ᜆ();
    }

    /// <summary>
    /// Each text setter throws ArgumentNullException on null before any lookup, so a failed call
    /// changes nothing.
    /// </summary>
    public void ᜀ(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        sprᦰ xmpEntity = ᜅ("title");
        xmpEntity.ᜀ(value);
    }

    public string ᜌ()
    {
        sprᦰ xmpEntity = ᜅ("creator");
        return xmpEntity.ᜆ();
    }

    public void ᜁ(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        sprᦰ xmpEntity = ᜅ("creator");
        xmpEntity.ᜀ(value);
    }

    public string ᜈ()
    {
        sprᦰ xmpEntity = ᜅ("description");
        return xmpEntity.ᜆ();
    }

    public void ᜂ(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        sprᦰ xmpEntity = ᜅ("description");
        xmpEntity.ᜀ(value);
    }

    public sprᩖ ᜄ()
    {
        return ᜀ("subject", XmpArrayType.Bag);
    }

    public sprᶳ ᜂ()
    {
        return ᜄ("rights");
    }

    /// <summary>
    /// Creator is also reachable as text through ᜌ and ᜁ(string); here it is requested as an
    /// ordered Seq.
    /// </summary>
    public sprᩖ ᜊ()
    {
        return ᜀ("creator", XmpArrayType.Seq);
    }

    public sprᩖ ᜇ()
    {
        return ᜀ("contributor", XmpArrayType.Bag);
    }

    public sprᩖ ᜉ()
    {
        return ᜀ("type", XmpArrayType.Bag);
    }

    public sprᩖ ᜍ()
    {
        sprᩖ result;
        // This is a substring search over the whole schema XML, so "subject" anywhere, even inside
        // a description like "subject to change", selects Bag.
        if (XmlData.InnerXml.Contains("subject"))
        {
            result = ᜀ("subject", XmpArrayType.Bag);
        }
        else
        {
            result = ᜀ("subject", XmpArrayType.Seq);
        }
        return result;
    }

    public sprᶳ ᜎ()
    {
        return ᜄ("language");
    }

    public sprᶳ ᜆ()
    {
        return ᜄ("source");
    }

    public sprᩖ ᜐ()
    {
        return ᜀ("relation", XmpArrayType.Bag);
    }

    public sprᩖ ᜀ()
    {
        return ᜀ("publisher", XmpArrayType.Bag);
    }
}
