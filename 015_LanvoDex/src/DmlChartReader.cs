/*
 * Reads the child elements of chart XML into chart model objects, either building a new object or
 * filling one the caller passes in. Each internal reader calls nkl with its reader and then walks
 * child elements through nkj, branching on each local name and routing other names to nkm or nkn.
 * The private helpers skip nkl and keep reading from wherever nkj already stands, so they work
 * only inside another reader's loop. Readers nest by passing nkj back in, with ReadChartText,
 * ReadBodyProperties and ReadDataSeries reused most. A serializer and a text-properties writer are
 * created on first use from nkk() and kept for later calls.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

/// <summary>
/// Reads the elements of a chart part into the chart model.
/// </summary>
internal class DmlChartReader : ActionBase2
{
    #region Fields

    /// <summary>
    /// Stays null until the ChartSerializer property first runs; after that the same instance
    /// serves every later ReadChartText call on this reader.
    /// </summary>
    private ChartPartSerializer m_chartSerializer;

    /// <summary>
    /// Stays null until the TextPropertiesWriter property first runs; ReadBodyProperties and
    /// ReadDataSeries then share this one instance.
    /// </summary>
    private DmlTextPropertiesWriter m_textPropertiesWriter;

    #endregion

    #region Constructor

    /// <summary>
    /// Builds no state of its own; both helper fields start null and are filled lazily by their
    /// properties.
    /// </summary>
    public DmlChartReader(IElementSource source)
        : base(source)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Lazily creates the serializer so a reader that never meets the text branches of
    /// ReadChartText never builds one.
    /// </summary>
    private ChartPartSerializer ChartSerializer
    {
        get
        {
            // The null check makes creation happen once; later gets return the stored instance
            // unchanged.
            if (m_chartSerializer == null)
            {
                // Built from the value nkk() returns at first access, so whatever nkk() yields
                // then is what this serializer keeps.
                m_chartSerializer = new ChartPartSerializer(nkk());
            }
            return m_chartSerializer;
        }
    }

    /// <summary>
    /// Lazily creates the text-properties writer on first use, following the same once-only pattern
    /// as ChartSerializer.
    /// </summary>
    private DmlTextPropertiesWriter TextPropertiesWriter
    {
        get
        {
            if (m_textPropertiesWriter == null)
            {
                // Built from nkk() at first access only; later changes to what nkk() returns do
                // not reach this cached writer.
                m_textPropertiesWriter = new DmlTextPropertiesWriter(nkk());
            }
            return m_textPropertiesWriter;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Fills a caller-owned TextProperties from the current element's children, replacing its
    /// target with a paragraph target, a body target or a line-properties result, depending on
    /// which child is met.
    /// </summary>
    internal void ReadBodyProperties(XmlElementReader reader, TextProperties properties)
    {
        // Each internal reader starts with nkl(reader) before any use of nkj, and the calls below
        // that read from nkj depend on that order.
        nkl(reader);
        // Walks the children of the current element; the loop ends when MoveToNamedElement reports
        // no further child under the given name.
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 3)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 3))
            {
                // A fresh ParagraphTarget is installed first so that alkt() hands the writer that
                // new object to fill.
                properties.alku(new ParagraphTarget());
                TextPropertiesWriter.WriteParagraphProperties(nkj, properties.alkt());
            }
            else if (name == PdfNamedAction.b("", 3))
            {
                // Same pattern as the paragraph branch: install a new BodyTarget, then let the
                // writer fill the object returned by alkv().
                properties.alku(new BodyTarget());
                TextPropertiesWriter.WriteBodyProperties(nkj, properties.alkv());
            }
            else if (name == PdfNamedAction.b("", 3))
            {
                // Here the writer returns a finished object, which is stored directly instead of
                // being created empty and filled.
                properties.alku(TextPropertiesWriter.ReadLineProperties(nkj));
            }
            else
            {
                // Any child name not matched above goes to nkn(), so unrecognised elements do not
                // stop the loop.
                nkn();
            }
        }
    }

    /// <summary>
    /// Splits the current element's children between the two slots of a GdiObjectPair: names in the
    /// first group go to FirstObject through the category-axis serializer, one name goes to
    /// SecondObject through the fill model, and a further group goes to nkm().
    /// </summary>
    internal void ReadChartText(XmlElementReader reader, GdiObjectPair target)
    {
        // Must run before nkj is used; nested callers pass nkj itself back in here.
        nkl(reader);
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 2)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2))
            {
                // Reaches ChartSerializer on first hit, which creates the serializer; each
                // matching child overwrites the previous FirstObject value, so the last one read
                // is kept.
                target.FirstObject(ChartSerializer.GetCategoryAxis().__n5feceb66ffc86f38d952786c(nkj));
            }
            else if (name == PdfNamedAction.b("", 2))
            {
                // The fill model's result is cast to ChartElement; if it returns another type, the
                // cast throws InvalidCastException.
                target.SecondObject((ChartElement)ChartSerializer.GetFillModel().__n5feceb66ffc86f38d952786c(nkj));
            }
            else if (name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2)
                || name == PdfNamedAction.b("", 2))
            {
                // This group of names is sent to nkm() rather than nkn(), so these children are
                // handled differently from wholly unknown ones.
                nkm();
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Uses the current element's own local name as the loop bound, so the same code serves
    /// whichever element the caller is positioned on, and only one child name is passed on to
    /// ReadChartText.
    /// </summary>
    internal void ReadSeriesProperties(XmlElementReader reader, GdiObjectPair target)
    {
        nkl(reader);
        // The name is captured before the loop because nkj moves to children inside it and
        // LocalName() would then report a child's name.
        string elementName = nkj.LocalName();
        while (nkj.MoveToNamedElement(elementName))
        {
            if (nkj.LocalName() == PdfNamedAction.b("", 15))
            {
                // Text and fill children of the matched element are written into the caller's
                // target, which ReadAxisOptions passes as PrimaryAxis or SecondaryAxis.
                ReadChartText(nkj, target);
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Builds and returns a new spr7302 from the current element's children, mixing scalar
    /// attribute values with nested readers that fill objects already held by the element.
    /// </summary>
    internal spr7302 ReadChartElement(XmlElementReader reader)
    {
        nkl(reader);
        spr7302 element = new spr7302();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 18)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 18))
            {
                // Passes nkj back into ReadExtensionList, which may return null when its own loop
                // finds no layout child.
                element.afat(ReadExtensionList(nkj));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                // ReadEntryOptions is private and reads from nkj where it now stands, so it has to
                // be called here, inside this loop, with no nkl call of its own.
                element.afat(ReadEntryOptions());
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                // The raw attribute string, defaulting to empty when absent, is turned into a
                // typed value by ChartValueConverter.airw.
                element.afat(ChartValueConverter.airw(nkj.GetAttribute(PdfNamedAction.b("", 18), "")));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                // A missing attribute reads as true, so a present element with no value still
                // switches the setting on.
                element.afat(nkj.GetAttributeBool(PdfNamedAction.b("", 18), true));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                // Fills the object returned by afav() in place rather than assigning a new one.
                ReadChartText(nkj, element.afav());
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                // Fills the TextProperties that afaw() returns, so that object must already exist
                // on the element.
                ReadBodyProperties(nkj, element.afaw());
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        // Children not matched leave the element's defaults in place, so a childless input still
        // returns a usable, non-null object.
        return element;
    }

    /// <summary>
    /// Helper for ReadChartElement that reads the children where nkj already points; it skips nkl,
    /// so calling it outside a reader's loop reads from wherever nkj was left.
    /// </summary>
    private spr1636 ReadEntryOptions()
    {
        spr1636 options = new spr1636();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 5)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 5))
            {
                // Boolean attribute defaulting to true when missing, passed to the ajzi overload
                // that takes a bool.
                options.ajzi(nkj.GetAttributeBool(PdfNamedAction.b("", 5), true));
            }
            else if (name == PdfNamedAction.b("", 5))
            {
                // Integer attribute defaulting to 0, passed to the ajzi overload that takes an
                // int.
                options.ajzi(nkj.GetAttributeInt(PdfNamedAction.b("", 5), 0));
            }
            else if (name == PdfNamedAction.b("", 5))
            {
                // Fills the options' own TextProperties in place through the shared
                // body-properties reader.
                ReadBodyProperties(nkj, options.ajzj());
            }
            else if (name == PdfNamedAction.b("", 5))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return options;
    }

    /// <summary>
    /// Collects keyed elements from the current element into a new ElementCache, registering one
    /// entry for each matching child.
    /// </summary>
    internal ElementCache ReadDataPoint(XmlElementReader reader)
    {
        nkl(reader);
        ElementCache cache = new ElementCache();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 1)))
        {
            if (nkj.LocalName() == PdfNamedAction.b("", 1))
            {
                // Each matching child yields its own KeyedElement; what Register does on a
                // repeated key is up to ElementCache.
                cache.Register(ReadKeyedElement());
            }
            else
            {
                nkn();
            }
        }
        return cache;
    }

    /// <summary>
    /// Private helper for ReadDataPoint that reads one keyed element's children from nkj's current
    /// position without calling nkl.
    /// </summary>
    private KeyedElement ReadKeyedElement()
    {
        KeyedElement element = new KeyedElement();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 1)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 1))
            {
                // Passes null as the shared attributes, so the data label here starts with no
                // series-level attribute store.
                element.nke(ReadDataLabel(null));
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // Integer attribute defaulting to 0 when absent; this goes to the int overload of
                // nke, not the label overload above.
                element.nke(nkj.GetAttributeInt(PdfNamedAction.b("", 1), 0));
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // Error-bar children are written into the MarkerProperties that nkf() returns.
                ReadErrorBars(nkj, element.nkf());
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // Text and fill values go into the pair returned by nkg(), using the same routing
                // as ReadChartText elsewhere.
                ReadChartText(nkj, element.nkg());
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                ReadBodyProperties(nkj, element.nkh());
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return element;
    }

    /// <summary>
    /// Reads numeric and boolean settings into a new spr3492; attributes that are missing fall back
    /// to the defaults passed to each getter.
    /// </summary>
    internal spr3492 ReadMarkerProperties(XmlElementReader reader)
    {
        nkl(reader);
        spr3492 properties = new spr3492();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 10)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 10))
            {
                // A missing value defaults to 100 here and in the next branch.
                properties.xqn(nkj.GetAttributeInt(PdfNamedAction.b("", 10), 100));
            }
            else if (name == PdfNamedAction.b("", 10))
            {
                properties.xqp(nkj.GetAttributeInt(PdfNamedAction.b("", 10), 100));
            }
            else if (name == PdfNamedAction.b("", 10))
            {
                // Defaults to 30 when the attribute is missing.
                properties.xqr(nkj.GetAttributeInt(PdfNamedAction.b("", 10), 30));
            }
            else if (name == PdfNamedAction.b("", 10))
            {
                // xqo has a bool overload and an int overload; this branch uses the bool one with
                // a default of true.
                properties.xqo(nkj.GetAttributeBool(PdfNamedAction.b("", 10), true));
            }
            else if (name == PdfNamedAction.b("", 10))
            {
                // Defaults to 0 when the attribute is missing.
                properties.xqs(nkj.GetAttributeInt(PdfNamedAction.b("", 10), 0));
            }
            else if (name == PdfNamedAction.b("", 10))
            {
                // The int overload of xqo, defaulting to 0, unlike the bool call above.
                properties.xqo(nkj.GetAttributeInt(PdfNamedAction.b("", 10), 0));
            }
            else if (name == PdfNamedAction.b("", 10))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return properties;
    }

    /// <summary>
    /// Reads five boolean flags into a new spr500, each defaulting to true when its attribute is
    /// absent; there is no nkm branch, so unmatched names all go to nkn.
    /// </summary>
    internal spr500 ReadCategoryAxis(XmlElementReader reader)
    {
        nkl(reader);
        spr500 axis = new spr500();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 11)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 11))
            {
                axis.ppl(nkj.GetAttributeBool(PdfNamedAction.b("", 11), true));
            }
            else if (name == PdfNamedAction.b("", 11))
            {
                axis.ppo(nkj.GetAttributeBool(PdfNamedAction.b("", 11), true));
            }
            else if (name == PdfNamedAction.b("", 11))
            {
                axis.ppk(nkj.GetAttributeBool(PdfNamedAction.b("", 11), true));
            }
            else if (name == PdfNamedAction.b("", 11))
            {
                axis.ppp(nkj.GetAttributeBool(PdfNamedAction.b("", 11), true));
            }
            else if (name == PdfNamedAction.b("", 11))
            {
                axis.ppn(nkj.GetAttributeBool(PdfNamedAction.b("", 11), true));
            }
            else
            {
                nkn();
            }
        }
        return axis;
    }

    /// <summary>
    /// Reads into a new spr1018 either an integer attribute or a string value, through two
    /// overloads of uac.
    /// </summary>
    internal spr1018 ReadTitle(XmlElementReader reader)
    {
        nkl(reader);
        spr1018 title = new spr1018();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 1)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 1))
            {
                // Int overload of uac with a default of 0.
                title.uac(nkj.GetAttributeInt(PdfNamedAction.b("", 1), 0));
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // String overload of uac, taking the element's text content through
                // ReadStringValue().
                title.uac(nkj.ReadStringValue());
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return title;
    }

    /// <summary>
    /// Fills a caller-owned LayoutOptions, marking it visible before any child is read, so even an
    /// element with no children leaves IsVisible true.
    /// </summary>
    internal void ReadAxisOptions(XmlElementReader reader, LayoutOptions options)
    {
        nkl(reader);
        // Set before the loop so that visibility depends only on having entered this reader, not
        // on which children appear.
        options.IsVisible = true;
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 8)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 8))
            {
                // Fills SecondaryAxis in place; ReadSeriesProperties uses this child's own name as
                // its loop bound.
                ReadSeriesProperties(nkj, options.SecondaryAxis);
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                // Defaults to 150 when the attribute is absent.
                options.Spacing = nkj.GetAttributeInt(PdfNamedAction.b("", 8), 150);
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                // Same reader as the secondary branch, but writing into PrimaryAxis.
                ReadSeriesProperties(nkj, options.PrimaryAxis);
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Gathers one integer from each matching child, in document order, and returns them as an
    /// array; an element with no matching child gives no values.
    /// </summary>
    internal int[] ReadIndexList(XmlElementReader reader)
    {
        nkl(reader);
        IntList indexes = new IntList();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 4)))
        {
            if (nkj.LocalName() == PdfNamedAction.b("", 4))
            {
                // Each value defaults to 0 when its attribute is missing, so a child with no value
                // still adds an entry.
                indexes.Add(nkj.GetAttributeInt(PdfNamedAction.b("", 4), 0));
            }
            else
            {
                nkn();
            }
        }
        return indexes.ToArray();
    }

    /// <summary>
    /// Builds an IndexedElementMap from the current element's children, storing one GdiObjectPair
    /// for each matching child through ReadIndexedEntry.
    /// </summary>
    internal IndexedElementMap ReadPlotArea(XmlElementReader reader)
    {
        nkl(reader);
        IndexedElementMap map = new IndexedElementMap();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 6)))
        {
            if (nkj.LocalName() == PdfNamedAction.b("", 6))
            {
                ReadIndexedEntry(map);
            }
            else
            {
                nkn();
            }
        }
        return map;
    }

    /// <summary>
    /// Private helper that reads one entry's index and text or fill children from nkj, then stores
    /// the pair under that index.
    /// </summary>
    private void ReadIndexedEntry(IndexedElementMap map)
    {
        // Starts at 0, so an entry whose index child is missing is stored under index 0.
        int index = 0;
        // A new pair for each entry, so entries in the map never share one text/fill object.
        GdiObjectPair entry = new GdiObjectPair();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 17)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 17))
            {
                // If the index child appears more than once, the last value read is the one used.
                index = nkj.GetAttributeInt(PdfNamedAction.b("", 17), 0);
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                ReadChartText(nkj, entry);
            }
            else
            {
                nkn();
            }
        }
        // Stored only after the loop, so the pair is complete and the final index value is known,
        // e.g. an index child of 3 followed by a fill child gives SetItem(3, pair with fill).
        map.SetItem(index, entry);
    }

    /// <summary>
    /// Reads four boolean flags and two nested objects into a new spr2942.
    /// </summary>
    internal spr2942 ReadSeriesFill(XmlElementReader reader)
    {
        nkl(reader);
        spr2942 fill = new spr2942();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 9)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 9))
            {
                // Each of these four boolean flags defaults to true when its attribute is missing.
                fill.xrf(nkj.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                fill.xrh(nkj.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                fill.xrg(nkj.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                fill.xre(nkj.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // The parameterless xrh() returns the pair to fill, unlike the bool setter
                // overload above.
                ReadChartText(nkj, fill.xrh());
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // Fills the TextProperties returned by xrj() in place.
                ReadBodyProperties(nkj, fill.xrj());
            }
            else
            {
                nkn();
            }
        }
        return fill;
    }

    /// <summary>
    /// Reads an axis index, a model and title text into a new AxisContext, looping over children of
    /// whatever element nkj is on.
    /// </summary>
    internal AxisContext ReadCategoryReference(XmlElementReader reader)
    {
        nkl(reader);
        // Captured before the loop, because nkj moves to child elements during it.
        string elementName = nkj.LocalName();
        AxisContext context = new AxisContext();
        while (nkj.MoveToNamedElement(elementName))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 8))
            {
                // Integer attribute defaulting to 0 when missing.
                context.SetAxisIndex(nkj.GetAttributeInt(PdfNamedAction.b("", 8), 0));
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                // ReadTrendline returns a new AxisModel, which replaces any model set earlier.
                context.SetAxisModel(ReadTrendline(nkj));
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                // The title pair is taken from the context and filled in place.
                ReadChartText(nkj, context.GetAxisTitle());
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return context;
    }

    /// <summary>
    /// Builds a new ChartTitle from layout, a boolean flag, text or fill, series text and body
    /// properties, using several overloads of nju.
    /// </summary>
    internal ChartTitle ReadFormula(XmlElementReader reader)
    {
        nkl(reader);
        ChartTitle title = new ChartTitle();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 4)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 4))
            {
                // May store null, since ReadExtensionList returns null when no layout child is
                // present.
                title.nju(ReadExtensionList(nkj));
            }
            else if (name == PdfNamedAction.b("", 4))
            {
                // Boolean attribute defaulting to true, passed to the bool overload of nju.
                title.nju(nkj.GetAttributeBool(PdfNamedAction.b("", 4), true));
            }
            else if (name == PdfNamedAction.b("", 4))
            {
                // A new pair must be installed first because the parameterless nju() then returns
                // it for ReadChartText to fill.
                title.nju(new GdiObjectPair());
                ReadChartText(nkj, title.nju());
            }
            else if (name == PdfNamedAction.b("", 4))
            {
                // Stores the SeriesNameSource that ReadDataSeries builds from this child.
                title.nju(ReadDataSeries(nkj));
            }
            else if (name == PdfNamedAction.b("", 4))
            {
                // Fills the TextProperties held by the title in place.
                ReadBodyProperties(nkj, title.njx());
            }
            else if (name == PdfNamedAction.b("", 4))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return title;
    }

    /// <summary>
    /// Reads a NumberFormat from the current element's attributes only; no child elements are
    /// visited.
    /// </summary>
    internal NumberFormat ReadCellRange(XmlElementReader reader)
    {
        nkl(reader);
        NumberFormat format = new NumberFormat();
        // Steps through attributes instead of child elements; attributes not matched go to nkp()
        // rather than nkn().
        while (nkj.MoveToFirstAttribute())
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 7))
            {
                // Stores the attribute's raw string through the string overload of xqw.
                format.xqw(nkj.Value());
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // Stores the IsEmptyValue() result through a second xqw overload.
                format.xqw(nkj.IsEmptyValue());
            }
            else
            {
                nkp();
            }
        }
        return format;
    }

    /// <summary>
    /// Fills a caller-owned AxisScaling with three double values, each defaulting to 0, and one
    /// value converted from a string.
    /// </summary>
    internal void ReadLayoutPosition(XmlElementReader reader, AxisScaling scaling)
    {
        nkl(reader);
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 19)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 19))
            {
                // A missing attribute yields 0d.
                scaling.adpt(nkj.GetAttributeDouble(PdfNamedAction.b("", 19), 0d));
            }
            else if (name == PdfNamedAction.b("", 19))
            {
                scaling.adpv(nkj.GetAttributeDouble(PdfNamedAction.b("", 19), 0d));
            }
            else if (name == PdfNamedAction.b("", 19))
            {
                scaling.adpu(nkj.GetAttributeDouble(PdfNamedAction.b("", 19), 0d));
            }
            else if (name == PdfNamedAction.b("", 19))
            {
                // Uses the adpu overload that takes a converted value; the double overload above
                // shares the name, and whichever branch runs last decides what is kept.
                scaling.adpu(ChartValueConverter.airz(nkj.GetAttribute(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19))));
            }
            else if (name == PdfNamedAction.b("", 19))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Reads into a new DisplayUnits a converted value, a double, and a nested style.
    /// </summary>
    internal DisplayUnits ReadMarker(XmlElementReader reader)
    {
        nkl(reader);
        DisplayUnits units = new DisplayUnits();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 9)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 9))
            {
                // The attribute string falls back to a PdfNamedAction.b value before
                // ChartValueConverter.airl converts it, so the converter always receives a string.
                units.adqk(ChartValueConverter.airl(nkj.GetAttribute(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9))));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // Double overload of adqk with a default of 0d.
                units.adqk(nkj.GetAttributeDouble(PdfNamedAction.b("", 9), 0d));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // ReadElementStyle is private and continues from nkj's current position, so it has
                // to be called inside this loop.
                units.adqk(ReadElementStyle());
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return units;
    }

    /// <summary>
    /// Private helper for ReadMarker that builds a ChartElementStyle from nkj's current position
    /// without calling nkl, combining layout, text/fill, series text and body properties.
    /// </summary>
    private ChartElementStyle ReadElementStyle()
    {
        ChartElementStyle style = new ChartElementStyle();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 3)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 3))
            {
                // May pass null to Transform when no layout child exists.
                style.Transform(ReadExtensionList(nkj));
            }
            else if (name == PdfNamedAction.b("", 3))
            {
                // Format() returns the pair that ReadChartText fills in place.
                ReadChartText(nkj, style.Format());
            }
            else if (name == PdfNamedAction.b("", 3))
            {
                // Label receives a freshly built SeriesNameSource.
                style.Label(ReadDataSeries(nkj));
            }
            else if (name == PdfNamedAction.b("", 3))
            {
                // Fills the TextProperties returned by Layout() in place.
                ReadBodyProperties(nkj, style.Layout());
            }
            else
            {
                nkn();
            }
        }
        return style;
    }

    /// <summary>
    /// Returns null unless a matching child is found; callers such as ReadChartElement and
    /// ReadDataLabelAttribute may therefore store null.
    /// </summary>
    internal ChartLayout ReadExtensionList(XmlElementReader reader)
    {
        nkl(reader);
        // Starting from null is what makes the missing-layout case return null instead of an empty
        // layout.
        ChartLayout layout = null;
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 17)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 17))
            {
                // A new layout is made for each matching child, so if several appear only the last
                // one is returned.
                layout = new ChartLayout();
                ReadLayoutValues(layout);
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return layout;
    }

    /// <summary>
    /// Private helper that fills a layout from nkj's current position without calling nkl; numeric
    /// parts default to 0 and mode or target parts go through ChartValueConverter.
    /// </summary>
    private void ReadLayoutValues(ChartLayout layout)
    {
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 7)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 7))
            {
                // Each of the four double values defaults to 0d when its attribute is missing.
                layout.Scale = nkj.GetAttributeDouble(PdfNamedAction.b("", 7), 0d);
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                layout.Offset = nkj.GetAttributeDouble(PdfNamedAction.b("", 7), 0d);
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                layout.Margin = nkj.GetAttributeDouble(PdfNamedAction.b("", 7), 0d);
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                layout.Spacing = nkj.GetAttributeDouble(PdfNamedAction.b("", 7), 0d);
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // The four mode properties share one converter, airu, each receiving a fallback
                // string when the attribute is absent.
                layout.PrimaryMode = ChartValueConverter.airu(nkj.GetAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7)));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                layout.InnerMode = ChartValueConverter.airu(nkj.GetAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7)));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                layout.SecondaryMode = ChartValueConverter.airu(nkj.GetAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7)));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                layout.TertiaryMode = ChartValueConverter.airu(nkj.GetAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7)));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // Target uses a different converter, airv, from the mode properties above.
                layout.Target = ChartValueConverter.airv(nkj.GetAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7)));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Builds a SeriesNameSource from one of three forms: run-style text, a plain string, or a
    /// series collection.
    /// </summary>
    internal SeriesNameSource ReadDataSeries(XmlElementReader reader)
    {
        nkl(reader);
        SeriesNameSource source = new SeriesNameSource();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 13)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 13))
            {
                // A new ChartText2 is set first so that GetChartText() gives the writer that
                // object to fill.
                source.SetChartText(new ChartText2());
                TextPropertiesWriter.WriteRunAttribute(nkj, source.GetChartText(), PdfNamedAction.b("", 13));
            }
            else if (name == PdfNamedAction.b("", 13))
            {
                // Text content read as a plain string.
                source.SetText(nkj.ReadStringValue());
            }
            else if (name == PdfNamedAction.b("", 13))
            {
                // ReadSeriesCollection takes its value type from this child's element name.
                source.SetTextBody(ReadSeriesCollection(nkj));
            }
            else if (name == PdfNamedAction.b("", 13))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return source;
    }

    /// <summary>
    /// Builds a TextBody whose value format is typed from the current element's own name, then
    /// fills that format from children.
    /// </summary>
    internal TextBody ReadSeriesCollection(XmlElementReader reader)
    {
        nkl(reader);
        // Captured before the loop, both for GetValueType and as the loop bound.
        string elementName = nkj.LocalName();
        TextBody body = new TextBody();
        // The format is installed before the loop because the value-cache and point-format
        // branches read and fill the object returned by ajxf().
        body.ajxf(new NumericValueFormat(GetValueType(elementName), true));
        while (nkj.MoveToNamedElement(elementName))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 7))
            {
                // String overload of ajxf, taking the element's text content.
                body.ajxf(nkj.ReadStringValue());
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // This branch and the next both fill the same format through ReadValueCache; the
                // child's own name then bounds that reader's loop.
                ReadValueCache(nkj, body.ajxf());
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                ReadValueCache(nkj, body.ajxf());
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // Point-format children fill the same format object that the value-cache branches
                // use.
                ReadPointFormat(nkj, body.ajxf());
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return body;
    }

    /// <summary>
    /// Maps a container element name to a value type by comparing it with three names; any other
    /// name, including null, gives None.
    /// </summary>
    private static DmlChartValueType GetValueType(string elementName)
    {
        if (elementName == PdfNamedAction.b("", 9))
        {
            return DmlChartValueType.MultiLvlString;
        }
        if (elementName == PdfNamedAction.b("", 9))
        {
            return DmlChartValueType.Numeric;
        }
        if (elementName == PdfNamedAction.b("", 9))
        {
            return DmlChartValueType.String;
        }
        return DmlChartValueType.None;
    }

    /// <summary>
    /// Fills a caller-owned NumericValueFormat with an integer attribute and string points.
    /// </summary>
    internal void ReadPointFormat(XmlElementReader reader, NumericValueFormat format)
    {
        nkl(reader);
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 13)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 13))
            {
                // Int overload of adph, defaulting to 0 when missing.
                format.adph(nkj.GetAttributeInt(PdfNamedAction.b("", 13), 0));
            }
            else if (name == PdfNamedAction.b("", 13))
            {
                // Private helper that works from nkj's current position inside this loop.
                ReadStringPoint(format);
            }
            else if (name == PdfNamedAction.b("", 13))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Private helper that reads string points and appends each one's text to a StringListSource
    /// kept at that point's position, so several points with the same index build up one list.
    /// </summary>
    private void ReadStringPoint(NumericValueFormat format)
    {
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 7)))
        {
            if (nkj.LocalName() == PdfNamedAction.b("", 7))
            {
                // ReadStringValue is passed nkj and the String type, so it returns a
                // StringChartValue here.
                ChartValueBase value = ReadStringValue(nkj, DmlChartValueType.String);
                // Indexing adph() by position gives null for a position not yet seen, so the first
                // point at a position creates its list.
                if (format.adph()[value.Position] == null)
                {
                    // The new list is created with its position, e.g. the first point with index 2
                    // makes a list for position 2.
                    format.adph()[value.Position] = new StringListSource(value.Position);
                }
                // The cast assumes the entry at this position is a StringListSource; any other
                // type there throws InvalidCastException.
                StringListSource source = (StringListSource)format.adph()[value.Position];
                source.__n5feceb66ffc86f38d952786c(value.GetText());
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Fills a caller-owned NumericValueFormat with a string, an integer and point values, then,
    /// for numeric formats only, gives points with no format code of their own the format-level
    /// value.
    /// </summary>
    internal void ReadValueCache(XmlElementReader reader, NumericValueFormat format)
    {
        nkl(reader);
        // Captured before the loop because nkj moves to children and because the loop bound must
        // be this element's own name.
        string elementName = nkj.LocalName();
        while (nkj.MoveToNamedElement(elementName))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 15))
            {
                // The adph overloads store a string, an int, and a point value in turn, depending
                // on which child is met.
                format.adph(nkj.ReadStringValue());
            }
            else if (name == PdfNamedAction.b("", 15))
            {
                format.adph(nkj.GetAttributeInt(PdfNamedAction.b("", 15), 0));
            }
            else if (name == PdfNamedAction.b("", 15))
            {
                // The point is read using the format's own type from adpk(), so string and numeric
                // caches produce different value classes.
                format.adph(ReadStringValue(nkj, format.adpk()));
            }
            else if (name == PdfNamedAction.b("", 15))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }

        // Non-numeric formats return here without the fallback step below.
        if (format.adpk() != DmlChartValueType.Numeric)
        {
            return;
        }

        // Runs only after every point has been read, so points that appear before the format-level
        // value in the document also receive it.
        foreach (DictionaryEntry entry in format.adph())
        {
            // The cast assumes each stored entry is a DataPointValue; for numeric formats
            // ReadStringValue produces that type.
            DataPointValue point = (DataPointValue)entry.Value;
            // Points whose afak() is not flagged non-empty by CommonHelpers take format.adpi()
            // instead.
            if (!CommonHelpers.IsNotEmpty(point.afak()))
            {
                point.__n5feceb66ffc86f38d952786c(format.adpi());
            }
        }
    }

    /// <summary>
    /// Reads one point: first its attributes, then its text child; valueType decides whether the
    /// result is a StringChartValue or a DataPointValue.
    /// </summary>
    internal ChartValueBase ReadStringValue(XmlElementReader reader, DmlChartValueType valueType)
    {
        nkl(reader);
        // Defaults used when parts are missing: index 0, and null text and format code.
        int index = 0;
        string text = null;
        string formatCode = null;
        // Attributes come first because they have to be read before moving into the children
        // below.
        while (nkj.MoveToFirstAttribute())
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 6))
            {
                // Read with IntValue() on the current attribute, not with an attribute getter.
                index = nkj.IntValue();
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                formatCode = nkj.Value();
            }
            else
            {
                nkp();
            }
        }
        // Second pass, over child elements; if several text children match, the last one wins.
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 6)))
        {
            if (nkj.LocalName() == PdfNamedAction.b("", 6))
            {
                text = nkj.ReadStringValue();
            }
            else
            {
                nkn();
            }
        }
        // With String the raw text is kept; any other type, including None, takes the numeric path
        // below.
        if (valueType == DmlChartValueType.String)
        {
            return new StringChartValue(index, text);
        }
        // The text is turned into a number by NumberFormatter.anxl, and may still be null when no
        // text child was present.
        return new DataPointValue(index, NumberFormatter.anxl(text), formatCode);
    }

    /// <summary>
    /// Builds a new ChartSlice from flags, integers, error bars, a trendline model and text or
    /// fill.
    /// </summary>
    internal ChartSlice ReadDataLabels(XmlElementReader reader)
    {
        nkl(reader);
        ChartSlice slice = new ChartSlice();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 9)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 9))
            {
                // vyo and vyp each have bool and int overloads; booleans default to true and
                // integers to 0.
                slice.vyo(nkj.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                slice.vyp(nkj.GetAttributeInt(PdfNamedAction.b("", 9), 0));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                slice.vyo(nkj.GetAttributeInt(PdfNamedAction.b("", 9), 0));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                slice.vyp(nkj.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // Error bars are written into the MarkerProperties that vyr() returns.
                ReadErrorBars(nkj, slice.vyr());
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // Stores a new AxisModel built by ReadTrendline.
                slice.vyo(ReadTrendline(nkj));
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // Fills the pair returned by vyt() in place.
                ReadChartText(nkj, slice.vyt());
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return slice;
    }

    /// <summary>
    /// Builds a new AxisModel from three boolean flags, a converted value and a double.
    /// </summary>
    internal AxisModel ReadTrendline(XmlElementReader reader)
    {
        nkl(reader);
        AxisModel model = new AxisModel();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 7)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 7))
            {
                // Each boolean defaults to true when its attribute is missing.
                model.adqc(nkj.GetAttributeBool(PdfNamedAction.b("", 7), true));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                model.adqb(nkj.GetAttributeBool(PdfNamedAction.b("", 7), true));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                model.adqd(nkj.GetAttributeBool(PdfNamedAction.b("", 7), true));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // Fallback string passed to ChartValueConverter.aisb when the attribute is absent;
                // adqb also has bool and double overloads, used in nearby branches.
                model.adqb(ChartValueConverter.aisb(nkj.GetAttribute(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7))));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // Double overload of adqb, defaulting to 0d.
                model.adqb(nkj.GetAttributeDouble(PdfNamedAction.b("", 7), 0d));
            }
            else
            {
                nkn();
            }
        }
        return model;
    }

    /// <summary>
    /// Fills a caller-owned MarkerProperties with a size, a line format and a converted style.
    /// </summary>
    internal void ReadErrorBars(XmlElementReader reader, MarkerProperties properties)
    {
        nkl(reader);
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 1)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 1))
            {
                // Defaults to 5 when the attribute is missing.
                properties.Size(nkj.GetAttributeInt(PdfNamedAction.b("", 1), 5));
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // The pair returned by LineFormat() is filled in place.
                ReadChartText(nkj, properties.LineFormat());
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // Style is converted by ChartValueConverter.airx from the attribute or a fallback
                // string.
                properties.Style(ChartValueConverter.airx(nkj.GetAttribute(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1))));
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Builds a SeriesCache; a large group of child names is written straight into the shared
    /// series attribute store, one name fills the model, and another registers a data label that
    /// shares that store.
    /// </summary>
    internal SeriesCache ReadChartShape(XmlElementReader reader)
    {
        nkl(reader);
        SeriesCache cache = new SeriesCache();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 9)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9)
                || name == PdfNamedAction.b("", 9))
            {
                // Each of these names is handled by ReadDataLabelAttribute on the child nkj is
                // positioned on, storing into SeriesStore.
                ReadDataLabelAttribute(cache.SeriesStore);
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // Fills cache.Model in place, bounded by this child's own element name.
                ReadSeriesProperties(nkj, cache.Model);
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // The new label is given SeriesStore, so labels read here are built with the
                // series-level attributes.
                cache.Register(ReadDataLabel(cache.SeriesStore));
            }
            else
            {
                nkn();
            }
        }
        return cache;
    }

    /// <summary>
    /// Creates a label over the given attributes, which may be null, and passes each matching child
    /// to ReadDataLabelAttribute with the label's own attribute set.
    /// </summary>
    private DataLabel ReadDataLabel(DataLabelAttributes attributes)
    {
        DataLabel label = new DataLabel(attributes);
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 13)))
        {
            // Each pass of the loop handles one child; unmatched names reach nkn() inside
            // ReadDataLabelAttribute.
            ReadDataLabelAttribute(label.GetAttributes());
        }
        return label;
    }

    /// <summary>
    /// Handles only the child nkj is on, with no loop of its own, storing one value under a
    /// DmlChartDataLabelAttrs key; callers decide which attribute set receives it.
    /// </summary>
    private void ReadDataLabelAttribute(DataLabelAttributes attributes)
    {
        string name = nkj.LocalName();
        if (name == PdfNamedAction.b("", 19))
        {
            // Boolean keys such as this one default to true when their attribute is missing.
            attributes.SetAttribute(DmlChartDataLabelAttrs.Delete, nkj.GetAttributeBool(PdfNamedAction.b("", 19), true));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // The position value is converted by ChartValueConverter.airo from the attribute or a
            // fallback string.
            attributes.SetAttribute(DmlChartDataLabelAttrs.DLblPos, ChartValueConverter.airo(nkj.GetAttribute(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19))));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // Integer attribute defaulting to 0.
            attributes.SetAttribute(DmlChartDataLabelAttrs.Idx, nkj.GetAttributeInt(PdfNamedAction.b("", 19), 0));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // May store null when the child holds no layout.
            attributes.SetAttribute(DmlChartDataLabelAttrs.Layout, ReadExtensionList(nkj));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // ReadCellRange reads attributes only, so the number format comes from this child's
            // attributes.
            attributes.SetAttribute(DmlChartDataLabelAttrs.NumFmt, ReadCellRange(nkj));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // Stored as the child's text content.
            attributes.SetAttribute(DmlChartDataLabelAttrs.Separator, nkj.ReadStringValue());
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, nkj.GetAttributeBool(PdfNamedAction.b("", 19), true));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, nkj.GetAttributeBool(PdfNamedAction.b("", 19), true));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, nkj.GetAttributeBool(PdfNamedAction.b("", 19), true));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, nkj.GetAttributeBool(PdfNamedAction.b("", 19), true));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, nkj.GetAttributeBool(PdfNamedAction.b("", 19), true));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowVal, nkj.GetAttributeBool(PdfNamedAction.b("", 19), true));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // A new pair is made for each child and filled before being stored, so labels do not
            // share shape objects.
            GdiObjectPair shape = new GdiObjectPair();
            ReadChartText(nkj, shape);
            attributes.SetAttribute(DmlChartDataLabelAttrs.SpPr, shape);
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // Stores a SeriesNameSource built from this child.
            attributes.SetAttribute(DmlChartDataLabelAttrs.Tx, ReadDataSeries(nkj));
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            // New TextProperties filled first, then stored, following the same order as the shape
            // branch.
            TextProperties properties = new TextProperties();
            ReadBodyProperties(nkj, properties);
            attributes.SetAttribute(DmlChartDataLabelAttrs.TxPr, properties);
        }
        else if (name == PdfNamedAction.b("", 19))
        {
            nkm();
        }
        else
        {
            nkn();
        }
    }

    /// <summary>
    /// Builds an ErrorBarSeries from converted enums, two custom value sources, a flag, text or
    /// fill, and a double value.
    /// </summary>
    internal ErrorBarSeries ReadAxisTitle(XmlElementReader reader)
    {
        nkl(reader);
        ErrorBarSeries series = new ErrorBarSeries();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 0)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 0))
            {
                // Direction, BarType and ValueType each use their own converter and pass an empty
                // string when the attribute is missing.
                series.Direction = ChartValueConverter.airr(nkj.GetAttribute(PdfNamedAction.b("", 0), ""));
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                series.BarType = ChartValueConverter.airq(nkj.GetAttribute(PdfNamedAction.b("", 0), ""));
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                series.ValueType = ChartValueConverter.airs(nkj.GetAttribute(PdfNamedAction.b("", 0), ""));
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                // The minus and plus value sources are filled in place through ReadDropLines.
                ReadDropLines(nkj, series.CustomMinusValues);
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                ReadDropLines(nkj, series.CustomPlusValues);
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                // Defaults to true when missing.
                series.IsEnabled = nkj.GetAttributeBool(PdfNamedAction.b("", 0), true);
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                ReadChartText(nkj, series.Model);
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                // Defaults to 0d when missing.
                series.ErrorValue = nkj.GetAttributeDouble(PdfNamedAction.b("", 0), 0d);
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return series;
    }

    /// <summary>
    /// Fills a caller-owned ChartDataSource from children of whatever element nkj is on, choosing a
    /// string cache, a numeric cache or a series collection.
    /// </summary>
    internal void ReadDropLines(XmlElementReader reader, ChartDataSource source)
    {
        nkl(reader);
        string elementName = nkj.LocalName();
        while (nkj.MoveToNamedElement(elementName))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 1))
            {
                // A new string-typed format is set first, then filled through the Series() getter;
                // ReadValueCache skips its numeric fallback for this type.
                source.Series(new NumericValueFormat(DmlChartValueType.String, false));
                ReadValueCache(nkj, source.Series());
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // Numeric-typed format, so ReadValueCache also gives points without a format code
                // the format-level value.
                source.Series(new NumericValueFormat(DmlChartValueType.Numeric, false));
                ReadValueCache(nkj, source.Series());
            }
            else if (name == PdfNamedAction.b("", 1)
                || name == PdfNamedAction.b("", 1)
                || name == PdfNamedAction.b("", 1))
            {
                // Each of these three names builds a TextBody typed by its own element name
                // through GetValueType.
                source.Source(ReadSeriesCollection(nkj));
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Builds a new spr2783 from doubles, booleans, integers, a string, text or fill, label options
    /// and a converted value, mostly through overloads of ajyc and ajye.
    /// </summary>
    internal spr2783 ReadUpDownBars(XmlElementReader reader)
    {
        nkl(reader);
        spr2783 bars = new spr2783();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 14)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 14))
            {
                // Double values default to 0d, booleans to true and integers to 0 across these
                // branches.
                bars.ajyc(nkj.GetAttributeDouble(PdfNamedAction.b("", 14), 0d));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                bars.ajye(nkj.GetAttributeBool(PdfNamedAction.b("", 14), true));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                bars.ajyc(nkj.GetAttributeBool(PdfNamedAction.b("", 14), true));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                bars.ajye(nkj.GetAttributeDouble(PdfNamedAction.b("", 14), 0d));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                bars.ajyh(nkj.GetAttributeDouble(PdfNamedAction.b("", 14), 0d));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                bars.ajyc(nkj.ReadStringValue());
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                bars.ajye(nkj.GetAttributeInt(PdfNamedAction.b("", 14), 0));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                bars.ajyc(nkj.GetAttributeInt(PdfNamedAction.b("", 14), 0));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                // Fills the pair returned by ajyk() in place.
                ReadChartText(nkj, bars.ajyk());
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                // ReadLabelOptions is private and continues from nkj's current position.
                bars.ajyc(ReadLabelOptions());
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                // An empty string is passed to ChartValueConverter.aisk when the attribute is
                // absent.
                bars.ajyc(ChartValueConverter.aisk(nkj.GetAttribute(PdfNamedAction.b("", 14), "")));
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return bars;
    }

    /// <summary>
    /// Private helper for ReadUpDownBars that builds a new spr4204 from layout, number format, text
    /// or fill, series text and body properties, reading from nkj without calling nkl.
    /// </summary>
    private spr4204 ReadLabelOptions()
    {
        spr4204 options = new spr4204();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 17)))
        {
            string name = nkj.LocalName();
            if (name == PdfNamedAction.b("", 17))
            {
                // May store null when no layout child is present.
                options.ajxm(ReadExtensionList(nkj));
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                // Number format read from this child's attributes.
                options.ajxm(ReadCellRange(nkj));
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                // Fills the pair returned by ajxn() in place.
                ReadChartText(nkj, options.ajxn());
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                options.ajxm(ReadDataSeries(nkj));
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                // Fills the TextProperties returned by ajxp() in place.
                ReadBodyProperties(nkj, options.ajxp());
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                nkm();
            }
            else
            {
                nkn();
            }
        }
        return options;
    }

    #endregion
}
