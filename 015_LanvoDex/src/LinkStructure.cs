/*
 * Gives typed read and write access to three entries of an XMP structure node. Each property asks
 * the base class's GetPathElement for an XmpValue, using a key built by PdfNamedAction.b, and then
 * reads or assigns that value's StringValue or UriValue. The string and Uri setters check for null
 * first. The namespace and prefix overrides hand the base class its identity, and the constructor
 * passes every argument through unchanged.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class LinkStructure : XmpStructure
{
    public string Label
    {
        get
        {
            XmpValue value;
            int num = 6;
            // The getter and the setter call b with the same literal and the same second argument
            // (6), so both work from identical key inputs.
            value = GetPathElement(PdfNamedAction.b("൝跞൜蚠൳衂൸裤൜蚠൜蚠൷蚠ൺ跞൘", num));
            return value.StringValue;
        }
        set
        {
            XmpValue value2;
            int num = 6;
            // The null check runs before GetPathElement is called, so a rejected assignment
            // fetches and changes nothing.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("൸ௐໞൺཐ൘蚠ໞൾધ൶蚰൘࿒൜蚠൝跞൜蚠൳衂൸裤൜蚠൜蚠൷蚠ൺ跞൘绘ൖ蚠൷蚰ൖ蚠൵蛖൚蚠ൾ衂൛裤൛跞൝蚠ൾ缠൵࢒൝腠൜๔൷蚠൝腠൛腠൝嶶൜蚠൜蚠൷蚠ൺ跞൘跸൚殮ൽ", num));
            }
            value2 = GetPathElement(PdfNamedAction.b("൝跞൜蚠൳衂൸裤൜蚠൜蚠൷蚠ൺ跞൘", num));
            value2.StringValue = value;
        }
    }

    public string Name
    {
        get
        {
            XmpValue value;
            int num = 4;
            // Name passes b the same literal that Target uses, but with a different second
            // argument in each accessor (4 and 8 here, 10 and 14 in Target).
            value = GetPathElement(PdfNamedAction.b("൝跞൜蚠൳衂൸概൲衢൸欢൛衂൲", num));
            return value.StringValue;
        }
        set
        {
            XmpValue value2;
            int num = 8;
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", num));
            }
            value2 = GetPathElement(PdfNamedAction.b("൝跞൜蚠൳衂൸概൲衢൸欢൛衂൲", num));
            value2.StringValue = value;
        }
    }

    public Uri Target
    {
        get
        {
            XmpValue pathElement;
            int num = 10;
            // Target reads the element through UriValue, not StringValue, so the caller gets a Uri
            // object instead of text.
            pathElement = GetPathElement(PdfNamedAction.b("൝跞൜蚠൳衂൸概൲衢൸欢൛衂൲", num));
            return pathElement.UriValue;
        }
        set
        {
            XmpValue pathElement;
            int num = 14;
            // As in the other setters, null is rejected before the element is looked up.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("൸ௐໞൺ཈൳衂൲腠൳衆൞ࡒ൷ͼ൶衆ೖ໒൳衂൲绚൳衂൲格൛衢൸欢൛衂൲", num));
            }
            pathElement = GetPathElement(PdfNamedAction.b("൝跞൜蚠൳衂൸概൲衢൸欢൛衂൲", num));
            pathElement.UriValue = value;
        }
    }

    protected override string XmlNamespace
    {
        get
        {
            int num = 13;
            // The base class uses this namespace and the prefix below when it handles this
            // structure's XML.
            return PdfNamedAction.b("雤꼞๤ೖ驰뾢蘀畀銢锂贶贺贲隯钼ⷔͪ跶᠒צ᠒", num);
        }
    }

    protected override string XmlPrefix
    {
        get
        {
            int num = 3;
            return PdfNamedAction.b("᥶", num);
        }
    }

    /// <summary>
    /// The constructor stores nothing of its own and leaves all state to XmpStructure.
    /// </summary>
    internal LinkStructure(XmpMetadata schema, XmlNode xmlNode, string path, string prefix, string field, bool isArrayItem)
        : base(schema, xmlNode, path, prefix, field, isArrayItem)
    {
    }

    /// <summary>
    /// The override is empty, so this structure sets up no entities of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
