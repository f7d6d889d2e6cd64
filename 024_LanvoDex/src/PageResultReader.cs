/*
 * Builds a PageResult from an ActionSource and returns null unless the source's ᜎ value matches
 * the one expected name. The source is handed to the base class through jhl, and then ReadContent
 * reads three scalar attributes and a fill mode. It then walks child elements and sends each
 * recognised name to its own reader, whose ElementList2 result is added to the PageResult. Names
 * are mapped to readers through dictionaries that are built on first use and cached in
 * KeywordTable fields. Any other child is passed to jhn.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class PageResultReader : ActionBase4, sprᶖ
{
    /// <summary>
    /// Null until the first Build and replaced by each Build. ReadContent and its helpers write
    /// into it, so they must run only after Build has created it.
    /// </summary>
    private PageResult result;

    public PageResultReader(sprᴅ A_0)
        : base(A_0)
    {
    }

    public PageResult Build(ActionSource source)
    {
        if (source.ᜎ() != PdfNamedAction.ᜀ(25078, 7))
        {
            return null;
        }
        jhl(source);
        result = new PageResult();
        ReadContent();
        return result;
    }

    private void ReadContent()
    {
        result.ᜀ(jhi.ᜀ(PdfNamedAction.ᜀ(30636, 2), -1.0));
        result.ᜁ(jhi.ᜀ(PdfNamedAction.ᜀ(17781, 2), -1.0));
        result.ᜀ(jhi.ᜀ(PdfNamedAction.ᜀ(11987, 2), true));
        result.ᜀ(ReadFillMode());
        // Each switch arm ends with continue, so jhn is reached only for a null name or one that
        // is not in the table.
        while (jhi.ᜁ(PdfNamedAction.ᜀ(30050, 2)))
        {
            string name = jhi.ᜎ();
            int value;
            if (name != null)
            {
                // Built on the first call and reused afterwards. The integers only serve as case
                // labels for the switch below.
                if (KeywordTable.wdk == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                    dictionary.Add(PdfNamedAction.ᜀ(21791, 2), 0);
                    dictionary.Add(PdfNamedAction.ᜀ(21752, 2), 1);
                    dictionary.Add(PdfNamedAction.ᜀ(11973, 2), 2);
                    dictionary.Add(PdfNamedAction.ᜀ(24441, 2), 3);
                    dictionary.Add(PdfNamedAction.ᜀ(12047, 2), 4);
                    dictionary.Add(PdfNamedAction.ᜀ(13060, 2), 5);
                    KeywordTable.wdk = dictionary;
                }
                if (KeywordTable.wdk.TryGetValue(name, out value))
                {
                    switch (value)
                    {
                        case 0:
                            result.ᜀ(CreateFontData());
                            continue;
                        case 1:
                            result.ᜀ(ReadFillList());
                            continue;
                        case 2:
                            result.ᜀ(ReadPointLabel());
                            continue;
                        case 3:
                            result.ᜀ(ReadGradientStops());
                            continue;
                        case 4:
                            result.ᜀ(ReadTriangle());
                            continue;
                        case 5:
                            result.ᜀ(ReadPairArray());
                            continue;
                    }
                }
            }
            jhn();
        }
    }

    private DmlPathFillMode ReadFillMode()
    {
        string text = jhi.ᜀ(PdfNamedAction.ᜀ(24639, 7), string.Empty);
        int value;
        // A null attribute value gives Norm, and any text that is not among the six keys also
        // falls back to Norm.
        if (text == null)
        {
            return DmlPathFillMode.Norm;
        }
        // Cached like wdk. Each key's index picks the fill mode, so the default arm is never hit
        // by values taken from this table.
        if (KeywordTable.wdl == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(PdfNamedAction.ᜀ(24639, 7), 0);
            dictionary.Add(PdfNamedAction.ᜀ(24653, 7), 1);
            dictionary.Add(PdfNamedAction.ᜀ(24632, 7), 2);
            dictionary.Add(PdfNamedAction.ᜀ(24628, 7), 3);
            dictionary.Add(PdfNamedAction.ᜀ(24614, 7), 4);
            dictionary.Add(PdfNamedAction.ᜀ(24611, 7), 5);
            KeywordTable.wdl = dictionary;
        }
        if (!KeywordTable.wdl.TryGetValue(text, out value))
        {
            return DmlPathFillMode.Norm;
        }
        switch (value)
        {
            case 0:
                return DmlPathFillMode.Darken;
            case 1:
                return DmlPathFillMode.DarkenLess;
            case 2:
                return DmlPathFillMode.Lighten;
            case 3:
                return DmlPathFillMode.LightenLess;
            case 4:
                return DmlPathFillMode.Norm;
            case 5:
                return DmlPathFillMode.None;
            default:
                return DmlPathFillMode.Norm;
        }
    }

    private ElementList2 ReadPairArray()
    {
        // Capacity is fixed at two. Further matching children go to jhn, and if fewer than two
        // arrive, the remaining slots keep their default value.
        sprᢆ[] array = new sprᢆ[2];
        int i = 0;
        while (jhi.ᜁ(PdfNamedAction.ᜀ(20199, 18)))
        {
            string name = jhi.ᜎ();
            if (name != null && name == PdfNamedAction.ᜀ(16540, 18) && i < array.Length)
            {
                array[i] = ReadPair();
                i++;
            }
            else
            {
                jhn();
            }
        }
        return new PairArray(array);
    }

    private ElementList2 ReadTriangle()
    {
        // Follows the same pattern as ReadPairArray with three slots, so a fourth matching child
        // is passed to jhn.
        sprᢆ[] array = new sprᢆ[3];
        int i = 0;
        while (jhi.ᜁ(PdfNamedAction.ᜀ(23995, 16)))
        {
            string name = jhi.ᜎ();
            if (name != null && name == PdfNamedAction.ᜀ(23067, 16) && i < array.Length)
            {
                array[i] = ReadPair();
                i++;
            }
            else
            {
                jhn();
            }
        }
        return new TriangleShape(array);
    }

    private ElementList2 ReadGradientStops()
    {
        GradientStops stops = new GradientStops();
        // Reads four attributes in a fixed order. The first two become DocumentScale values and
        // the last two become ColorStop values, passed through the ᜀ and ᜁ overloads of
        // GradientStops.
        stops.ᜀ(new DocumentScale(jhi.ᜀ(PdfNamedAction.ᜀ(23685, 5), string.Empty)));
        stops.ᜁ(new DocumentScale(jhi.ᜀ(PdfNamedAction.ᜀ(20787, 5), string.Empty)));
        stops.ᜁ(new ColorStop(jhi.ᜀ(PdfNamedAction.ᜀ(23660, 5), string.Empty)));
        stops.ᜀ(new ColorStop(jhi.ᜀ(PdfNamedAction.ᜀ(31188, 5), string.Empty)));
        return stops;
    }

    private ElementList2 CreateFontData()
    {
        // Reads nothing from jhi and only returns a new FontDataReader2.
        return new FontDataReader2();
    }

    private ElementList2 ReadFillList()
    {
        // Unlike the fixed-size arrays, this list accepts any number of matching children.
        FillList fillList = new FillList();
        while (jhi.ᜁ(PdfNamedAction.ᜀ(31166, 2)))
        {
            string name = jhi.ᜎ();
            if (name != null && name == PdfNamedAction.ᜀ(31634, 2))
            {
                fillList.ᜀ(ReadPair());
            }
            else
            {
                jhn();
            }
        }
        return fillList;
    }

    private sprᢆ ReadPair()
    {
        // Precondition: the current element name must match, otherwise InvalidOperationException
        // is thrown before any attribute is read.
        if (jhi.ᜎ() != PdfNamedAction.ᜀ(5168, 10))
        {
            throw new InvalidOperationException(PdfNamedAction.ᜀ(20774, 10));
        }
        // Both strings are read with the same key and an empty-string fallback, first the name and
        // then the value.
        string name = jhi.ᜀ(PdfNamedAction.ᜀ(5168, 10), string.Empty);
        string value = jhi.ᜀ(PdfNamedAction.ᜀ(5168, 10), string.Empty);
        return new sprᢆ(name, value);
    }

    private ElementList2 ReadPointLabel()
    {
        PointLabel label = new PointLabel();
        while (jhi.ᜁ(PdfNamedAction.ᜀ(18668, 0)))
        {
            string name = jhi.ᜎ();
            // Only the first matching child is used. The method returns at once and never visits
            // the children that follow.
            if (name != null && name == PdfNamedAction.ᜀ(22406, 0))
            {
                label.Anchor(ReadPair());
                return label;
            }
            jhn();
        }
        return label;
    }
}
