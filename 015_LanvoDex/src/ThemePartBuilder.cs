/*
 * Resolves a theme from XML in two hops and builds a ThemeData from it. ReadTheme takes the
 * subTitle attribute as a part id, ReadThemeReference loads that part and reads its "id"
 * attribute, and ReadThemePart loads the second part and walks its elements. ReadThemeEntries adds
 * one entry per recognised element, using factories from a lazily created GdiObjectSet. Link and
 * clipped entries get a ChartDocument attached, either the shared default document or one layered
 * on top of it.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemePartBuilder : ActionBase2
{
    /// <summary>
    /// Created on first use by GdiObjects() and reused for every entry this builder reads.
    /// </summary>
    private GdiObjectSet gdiObjects;

    /// <summary>
    /// Built once by DefaultDocument(); the same instance is handed to every style that has no
    /// locator styles, and it is the base layer of each per-locator document.
    /// </summary>
    private ChartDocument defaultDocument;

    public ThemePartBuilder(IElementSource source) : base(source)
    {
    }

    [SpecialName]
    private GdiObjectSet GdiObjects()
    {
        if (this.gdiObjects == null)
        {
            this.gdiObjects = new GdiObjectSet(this.nkk());
        }
        return this.gdiObjects;
    }

    [SpecialName]
    private ChartDocument DefaultDocument()
    {
        if (this.defaultDocument == null)
        {
            this.defaultDocument = new ChartDocument();
            this.defaultDocument.adke(new NullRecordPlayer());
            // If the value read back is rejected by IsNotEmpty, it is replaced with an empty
            // string.
            this.defaultDocument.adkl().knh(this.nkk().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(ThemeFont.MinorAscii));
            object obj = this.defaultDocument.adkl().kng();
            if (!CommonHelpers.IsNotEmpty((string)obj))
            {
                this.defaultDocument.adkl().knh("");
            }
            this.defaultDocument.adke((ChartNode)new DataLabelList(this.nkk().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(ThemeColor.Text1)));
        }
        return this.defaultDocument;
    }

    /// <summary>
    /// Returns null unless the reader is on an sldSz element. Of the attributes, only the value of
    /// subTitle is kept, and a later subTitle overwrites an earlier one.
    /// </summary>
    internal ThemeData ReadTheme(XmlElementReader reader)
    {
        if (reader.LocalName() != "sldSz")
        {
            return null;
        }
        string text = null;
        while (reader.MoveToFirstAttribute())
        {
            switch (reader.LocalName())
            {
                case "title":
                    reader.Value();
                    break;
                case "subTitle":
                    text = reader.Value();
                    break;
                case "notes":
                    reader.Value();
                    break;
                case "":
                    reader.Value();
                    break;
            }
        }
        return this.ReadThemeReference(text);
    }

    /// <summary>
    /// The first hop: a null result here, from an empty id or a part that fails to load, ends the
    /// lookup.
    /// </summary>
    private ThemeData ReadThemeReference(string id)
    {
        if (!CommonHelpers.IsNotEmpty(id))
        {
            return null;
        }
        XmlDocument xmlDocument = this.LoadPart(id);
        if (xmlDocument == null)
        {
            return null;
        }
        string text = null;
        // The target id comes from the root element's "id" attribute. If that attribute is absent,
        // text stays null and ReadThemePart gets null from LoadPart.
        XmlAttribute xmlAttribute = (XmlAttribute)XmlHelper.SelectSingleNodeWithNamespaces(xmlDocument.DocumentElement, "id", null);
        if (xmlAttribute != null)
        {
            text = xmlAttribute.Value;
        }
        return this.ReadThemePart(text);
    }

    private ThemeData ReadThemePart(string id)
    {
        XmlDocument xmlDocument = this.LoadPart(id);
        if (xmlDocument == null)
        {
            return null;
        }
        // The loaded part is turned back into a string so that nkl can read it through this.nkj,
        // which the entry readers below use.
        XmlElementReader reader = new XmlElementReader(XmlHelper.XmlToString(xmlDocument), (Hashtable)null);
        this.nkl(reader);
        // A part whose first element is not cNvSpPr yields null rather than an empty theme.
        if (this.nkj.LocalName() != "cNvSpPr")
        {
            return null;
        }
        ThemeData theme = new ThemeData();
        // Only cNvPr children hold entries; any other child is handed to nkm.
        while (this.nkj.MoveToNamedElement("y"))
        {
            if (this.nkj.LocalName() == "cNvPr")
            {
                this.ReadThemeEntries(theme);
            }
            else
            {
                this.nkm();
            }
        }
        return theme;
    }

    private void ReadThemeEntries(ThemeData theme)
    {
        while (this.nkj.MoveToNamedElement("cNvPr"))
        {
            switch (this.nkj.LocalName())
            {
                case "a16:rowId":
                case "a16:colId":
                    // The a16 row and column ids share the clipped reader. Each reader returns the
                    // entry that is added to the theme.
                    theme.__n2c624232cdd221771294dfbb(this.ReadClippedEntry());
                    break;
                case "a:rowId":
                    theme.__n2c624232cdd221771294dfbb(this.ReadLinkEntry());
                    break;
                case "a:colId":
                    theme.__n2c624232cdd221771294dfbb(this.ReadResourceEntry());
                    break;
                // p: ids go to nkm and add nothing; unknown names go to nkn.
                case "p:rowId":
                case "p:colId":
                    this.nkm();
                    break;
                default:
                    this.nkn();
                    break;
            }
        }
    }

    private XmlDocument LoadPart(string id)
    {
        XmlDocument result = null;
        if (!CommonHelpers.IsNotEmpty(id))
        {
            return null;
        }
        // When the Header lookup finds the part, the same id is then passed to Header's
        // __n5feceb66ffc86f38d952786c. A missing part returns null without that second call.
        result = this.nkk().Header().__n4e07408562bedb8b60ce05c1(id);
        if (result != null)
        {
            this.nkk().Header().__n5feceb66ffc86f38d952786c(id);
        }
        return result;
    }

    private BoundedChild ReadResourceEntry()
    {
        ActionResource resource = this.GdiObjects().Brush().__n5feceb66ffc86f38d952786c(this.nkj);
        return resource;
    }

    private BoundedChild ReadLinkEntry()
    {
        ElementFactory factory = this.GdiObjects().ReadLinkAction(this.nkj);
        // A link entry has no locator, so its brush always receives the default document.
        this.ApplyDocument(factory.Brush(), null);
        return factory;
    }

    private BoundedChild ReadClippedEntry()
    {
        ClippedDrawer drawer = this.GdiObjects().Pen().__n5feceb66ffc86f38d952786c(this.nkj);
        // A clipped entry passes its sjg() locator, so it can get a document that layers locator
        // styles over the default.
        this.ApplyDocument(drawer.Child(), drawer.sjg());
        return drawer;
    }

    private void ApplyDocument(BrushStyle style, ServiceLocator locator)
    {
        if (style == null)
        {
            return;
        }
        ChartDocument document = this.GetDocument(locator);
        // The same document object is attached, via adke, to the geometry of every notifier in the
        // style.
        foreach (ChangeNotifier notifier in style.anve().aeya())
        {
            notifier.Geometry().agse().adke(document);
        }
    }

    /// <summary>
    /// Returns the shared default when there is no locator or no Styles(). Otherwise it builds a
    /// new document that wraps the default and adds a DataLabelList only when pnm() is non-null.
    /// </summary>
    private ChartDocument GetDocument(ServiceLocator locator)
    {
        ChartDocument document = null;
        if (locator == null)
        {
            return this.DefaultDocument();
        }
        if (locator.Styles() == null)
        {
            return this.DefaultDocument();
        }
        document = new ChartDocument();
        document.adke(this.DefaultDocument());
        if (locator.Styles().pnm() != null)
        {
            document.adke((ChartNode)new DataLabelList(locator.Styles().pnm()));
        }
        return document;
    }
}
