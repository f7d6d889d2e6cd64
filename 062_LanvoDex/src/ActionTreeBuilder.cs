/*
 * Turns an action element into a list of chart styles by following two document references.
 * ReadAction takes a target path from the element's children. ResolveAction loads that document
 * and reads a second path from an attribute of its root. ReadStyleList loads the second document,
 * switches the shared reader onto it and passes each matching child to ParseStyles. ParseStyles
 * sends each recognized element to a fill, effect or line style reader from a lazily built
 * factory. Fill and effect styles then get text properties, built from the theme's minor font and
 * Text1 color, copied into their shapes.
 */
using System.Collections.Generic;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ActionTreeBuilder : XmlPartReader
{
    /// <summary>
    /// Created on first use by Factory and then reused for every style this instance reads.
    /// </summary>
    private StyleNodeFactory factory;
    /// <summary>
    /// Built once by DefaultRunProperties and then used as the copy source for every shape whose
    /// style gives no border font color.
    /// </summary>
    private RunProperties defaultRunProperties;
    public ActionTreeBuilder(ReaderContext context) : base(context)
    {
        
    }
    private StyleNodeFactory Factory()
    {
        if (factory == null)
        {
            factory = new StyleNodeFactory(Context());
        }
        return this.factory;
    }
    /// <summary>
    /// Builds the fallback text properties from the theme's minor Latin font, a fixed typeface when
    /// the theme gives a null or empty one, and the theme's Text1 color as fill. The result is
    /// cached, so theme changes after the first call are not picked up.
    /// </summary>
    private RunProperties DefaultRunProperties()
    {
        if (defaultRunProperties == null)
        {
            defaultRunProperties = new RunProperties();
            defaultRunProperties.LatinFont(new DefaultChartSettings());
            defaultRunProperties.LatinFont().Typeface(Context().Fill.GetFont(ThemeFont.MinorAscii));
            if (!CommonHelper.IsNotNullOrEmpty(defaultRunProperties.LatinFont().Typeface()))
            {
                defaultRunProperties.LatinFont().Typeface(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
            }
            defaultRunProperties.Fill(new StyleWrapper(Context().Fill.GetColor(ThemeColor.Text1)));
        }
        return this.defaultRunProperties;
    }
    /// <summary>
    /// Returns null unless the reader is on the expected element. Otherwise it keeps calling Read
    /// until it returns false. Each recognized child's content is consumed so the reader moves past
    /// it, and only one branch keeps that content as the target path passed to ResolveAction.
    /// </summary>
    internal StyleList ReadAction(MarkupReader reader)
    {
        if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.DecryptString("", 1))
        {
            return null;
        }
        string str = null;
        while (reader.Read())
        {
            string name = reader.LocalName();
            // Nodes without a local name are passed over without consuming anything.
            if (name == null)
            {
                continue;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 1))
            {
                reader.ReadElementContent();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 1))
            {
                str = reader.ReadElementContent();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 1))
            {
                reader.ReadElementContent();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 1))
            {
                reader.ReadElementContent();
            }
        }
        return ResolveAction(str);
    }
    /// <summary>
    /// Works as a two-step lookup: the target document is loaded, and an attribute selected from
    /// its root element supplies the path of the document that holds the style list. A missing
    /// target, a missing document or a missing attribute all end in null; the last case reaches
    /// null through LoadDocument's empty-path check.
    /// </summary>
    private StyleList ResolveAction(string target)
    {
        XmlDocument document;
        string themeId;
        if (!CommonHelper.IsNotNullOrEmpty(target))
        {
            return null;
        }
        document = this.LoadDocument(target);
        if (document == null)
        {
            return null;
        }
        themeId = null;
        XmlAttribute attribute = (XmlAttribute)XmlHelper.SelectSingleNode(document.DocumentElement, LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), null);
        if (attribute != null)
        {
            themeId = attribute.Value;
        }
        return this.ReadStyleList(themeId);
    }
    private StyleList ReadStyleList(string themeId)
    {
        XmlDocument document = this.LoadDocument(themeId);
        if (document == null)
        {
            return null;
        }
        // The loaded document is serialized back to XML and read with a new reader. SetReader
        // makes that reader the one every later ElementReader call uses, and it stays in place
        // after this method returns.
        MarkupReader reader = new MarkupReader(XmlHelper.GetOuterXml(document), null);
        SetReader(reader);
        // A root with an unexpected name yields null rather than an empty list.
        if (ElementReader.LocalName() != LanvoDex.Actions.PdfNamedAction.DecryptString("", 12))
        {
            return null;
        }
        StyleList local = new StyleList();
        // Children with other names are skipped whole, so only matching children add styles.
        while (ElementReader.ReadToChild(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12)))
        {
            string name = ElementReader.LocalName();
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 12))
            {
                ParseStyles(local);
            }
            else
            {
                SkipElement();
            }
        }
        return local;
    }
    private void ParseStyles(StyleList list)
    {
        while (ElementReader.ReadToChild(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
        {
            string name = ElementReader.LocalName();
            if (name == null)
            {
                ReadEndElement();
                continue;
            }
            // The name-to-code table is built once and stored in a static member of LookupTables,
            // so all instances share it. Its six keys must be distinct, since Dictionary.Add
            // throws on a duplicate.
            if (LookupTables.StringCodeTable23 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), 5);
                LookupTables.StringCodeTable23 = dictionary;
            }
            int num;
            if (!LookupTables.StringCodeTable23.TryGetValue(name, out num))
            {
                ReadEndElement();
                continue;
            }
            // Codes 0 and 1 both read a fill style, 2 reads an effect style and 3 a line style.
            // Codes 4 and 5 are skipped whole, and names missing from the table only have their
            // end element read. Each style that is read is appended to the list in document order.
            switch (num)
            {
                case 0:
                case 1:
                    list.Add(ReadFillStyle());
                    break;
                case 2:
                    list.Add(ReadEffectStyle());
                    break;
                case 3:
                    list.Add(ReadLineStyle());
                    break;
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
    /// <summary>
    /// Returns null for a null or empty path, or when the outline has no such document. Only a
    /// document that is found gets marked as used.
    /// </summary>
    private XmlDocument LoadDocument(string path)
    {
        XmlDocument document;
        if (!CommonHelper.IsNotNullOrEmpty(path))
        {
            return null;
        }
        document = Context().Outline.GetDocument(path);
        if (document != null)
        {
            Context().Outline.MarkUsed(path);
        }
        return document;
    }
    private ParentedNode ReadLineStyle()
    {
        LineStyleNode local = this.Factory().LineStyleReader().Read(ElementReader);
        return local;
    }
    private ParentedNode ReadEffectStyle()
    {
        EffectStyleNode local = this.Factory().ReadEffectStyle(ElementReader);
        // Effect styles pass no shape style, so their shapes get the default properties unchanged.
        this.ApplyRunProperties(local.Options(), null);
        return local;
    }
    private ParentedNode ReadFillStyle()
    {
        ArrangedElement local = this.Factory().FillStyleReader().Read(ElementReader);
        this.ApplyRunProperties(local.Content, local.GetStyle());
        return local;
    }
    /// <summary>
    /// Copies one set of run properties into the default run properties of every shape on the
    /// options' surface. Null options leave everything untouched.
    /// </summary>
    private void ApplyRunProperties(LayoutOptions2 options, ShapeStyle style)
    {
        if (options == null)
        {
            return;
        }
        RunProperties local = this.CreateRunProperties(style);
        foreach (ShapeContainer2 local2 in options.Surface().Shapes())
        {
            local2.TextFrame().DefaultRunProperties().CopyFrom(local);
        }
    }
    /// <summary>
    /// With no style or no border, the cached defaults themselves are returned, and here they are
    /// only read as the source for CopyFrom. With a border, a copy of the defaults is made, so the
    /// border's font color, when present, replaces the fill without altering the cache.
    /// </summary>
    private RunProperties CreateRunProperties(ShapeStyle style)
    {
        RunProperties local;
        if (style == null || style.Border == null)
        {
            return DefaultRunProperties();
        }
        local = new RunProperties();
        local.CopyFrom(DefaultRunProperties());
        if (style.Border.FontColor() != null)
        {
            local.Fill(new StyleWrapper(style.Border.FontColor()));
        }
        return local;
    }
}
