/*
 * Builds a PathBuilder from a markup element by dispatching on the element's name and filling the
 * builder with shapes and value pairs. Resolve starts a fresh builder, and ParseElement routes
 * each child to the readers for fills, primary values or secondary values, all of which write into
 * that builder. One form of root element carries only a key in an attribute. That key goes through
 * the replaceable string transformer, and when the result is XML, that XML is parsed with a
 * temporary reader before the element's own children.
 */
using System.Collections;
using System.Collections.Generic;

internal class NamedActionHandler : XmlPartReader, IResolver
{
    /// <summary>
    /// Replaced on every Resolve call; the helper methods all add to whichever builder the latest
    /// call created.
    /// </summary>
    private PathBuilder pathBuilder;
    private IStringTransformer store;
    public NamedActionHandler(ReaderContext context) : base(context)
    {
        
    }
    /// <summary>
    /// Creates a DefaultStringTransformer on first use. Assigning null through the setter makes the
    /// next call create a new default.
    /// </summary>
    public IStringTransformer Store()
    {
        if (store == null)
        {
            store = new DefaultStringTransformer();
        }
        return store;
    }
    public void Store(IStringTransformer transformer)
    {
        store = transformer;
    }
    /// <summary>
    /// Returns the new builder in every case. A root with no name, or with a name that is not
    /// recognized, only has its end element read. For one recognized name the children are parsed
    /// directly. For the other, an attribute is recorded as the builder's text, and when that text
    /// transforms into stored XML, the stored XML is parsed first and then the element's own
    /// children.
    /// </summary>
    public PathBuilder Resolve(MarkupReader reader)
    {
        SetReader(reader);
        pathBuilder = new PathBuilder();
        string name = reader.LocalName();
        if (name == null)
        {
            ReadEndElement();
            return pathBuilder;
        }
        if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 12))
        {
            ParseElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
            return pathBuilder;
        }
        if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 12))
        {
            string str = reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), "");
            pathBuilder.SetText(str);
            if (TryParseStored(str))
            {
                ParseElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
            }
            return pathBuilder;
        }
        ReadEndElement();
        return pathBuilder;
    }
    /// <summary>
    /// Returns false when the transformer gives null or empty XML. The current reader is saved and
    /// put back in finally, so the caller's reader is restored even if parsing throws.
    /// </summary>
    private bool TryParseStored(string text)
    {
        MarkupReader podNode = ElementReader;
        try
        {
            string strXml = Store().Transform(text);
            if (!CommonHelper.IsNotNullOrEmpty(strXml))
            {
                return false;
            }
            // For one particular text value, the XML is trimmed before it is wrapped. The first
            // five and last five characters are dropped, so a 30-character string keeps characters
            // 5 through 24, and a string shorter than ten characters makes Substring throw. The
            // parent name is switched as well, so ParseElement looks for the wrapping element.
            if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 14))
            {
                strXml = LanvoDex.Actions.PdfNamedAction.DecryptString("", 14) + strXml.Substring(5, strXml.Length - 10) + LanvoDex.Actions.PdfNamedAction.DecryptString("", 14);
                text = LanvoDex.Actions.PdfNamedAction.DecryptString("", 14);
            }
            // The stored XML is parsed using the text value as the parent element name.
            ElementReader = new MarkupReader(strXml, new Hashtable());
            ParseElement(text);
            return true;
        }
        finally
        {
            ElementReader = podNode;
        }
    }
    private void ParseElement(string parentName)
    {
        while (ElementReader.ReadToChild(parentName))
        {
            string str = ElementReader.LocalName();
            if (str == null)
            {
                ReadEndElement();
                continue;
            }
            // Built once and kept in a static member of LookupTables that all instances share. The
            // six keys must be distinct, since Dictionary.Add throws on a duplicate.
            if (LookupTables.StringCodeTable22 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), 5);
                LookupTables.StringCodeTable22 = dictionary;
            }
            int num;
            if (!LookupTables.StringCodeTable22.TryGetValue(str, out num))
            {
                ReadEndElement();
                continue;
            }
            // Code 0 reads fills, 1 reads primary values and 2 reads secondary values. Codes 3 to
            // 5 are skipped whole, and unknown names only have their end element read.
            switch (num)
            {
                case 0:
                    ReadFills();
                    break;
                case 1:
                    ReadPrimaryValues();
                    break;
                case 2:
                    ReadSecondaryValues();
                    break;
                case 3:
                case 4:
                case 5:
                    SkipElement();
                    break;
                default:
                    ReadEndElement();
                    break;
            }
        }
    }
    private void ReadSecondaryValues()
    {
        while (ElementReader.ReadToChild(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)))
        {
            string name = ElementReader.LocalName();
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 7))
            {
                ReadValuePair(false);
            }
            else
            {
                ReadEndElement();
            }
        }
    }
    /// <summary>
    /// Reads two attributes and drops the pair if either is empty. Otherwise both values go to the
    /// builder's EmptyShape, as a primary or a secondary value depending on the flag.
    /// </summary>
    private void ReadValuePair(bool primary)
    {
        string str = ElementReader.GetAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), "");
        string str2 = ElementReader.GetAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), "");
        if (str2 == "" || str == "")
        {
            return;
        }
        if (primary)
        {
            pathBuilder.EmptyShape().AddPrimaryValue(str, str2);
        }
        else
        {
            pathBuilder.EmptyShape().AddSecondaryValue(str, str2);
        }
    }
    private void ReadPrimaryValues()
    {
        while (ElementReader.ReadToChild(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
        {
            string name = ElementReader.LocalName();
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
            {
                ReadValuePair(true);
            }
            else
            {
                ReadEndElement();
            }
        }
    }
    /// <summary>
    /// One PathFillReader serves all fill children of this element. Each fill it reads becomes a
    /// shape on the builder, in document order.
    /// </summary>
    private void ReadFills()
    {
        PathFillReader local1 = new PathFillReader(Context());
        while (ElementReader.ReadToChild(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)))
        {
            string str = ElementReader.LocalName();
            if (str != null && str == LanvoDex.Actions.PdfNamedAction.DecryptString("", 11))
            {
                PathFill2 local2 = local1.Read(ElementReader);
                pathBuilder.AddShape(local2);
            }
            else
            {
                ReadEndElement();
            }
        }
    }
}
