/*
 * Reads one effect element from an XML reader and builds the matching effect object.
 * __n5feceb66ffc86f38d952786c takes the element's local name and maps it to an index through a
 * shared static table. Indices 0 to 4 go to a Read method; indices 5 to 16 and unmatched names
 * return null after nkm or nkn. Each Read method builds its effect from
 * nkk().__nef2d127de37b942baad06145(), then fills it from attributes or child elements read
 * through nkj. Colour children are handed to Formatter, which is created on first use.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartElementReader : ActionBase, IFactory2
{
    /// <summary>
    /// This starts as null and is shared by every colour read on this instance until it is replaced
    /// through the setter.
    /// </summary>
    private ChartElementProperties formatter;

    public ChartElementReader(ActionContext context) : base(context)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ChartElementProperties Formatter()
    {
        // A value supplied through the setter is kept as it is; setting null makes the next read
        // build a new PdfActionParser.
        if (this.formatter == null)
        {
            this.formatter = new PdfActionParser(this.nkk());
        }
        return this.formatter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Formatter(ChartElementProperties value)
    {
        this.formatter = value;
    }

    public IEffectSink __n5feceb66ffc86f38d952786c(XmlContentReader reader)
    {
        int num = 0x11;
        this.nkl(reader);
        string text = reader.LocalName();
        // A null local name takes the same nkn path as an unmatched name, and no effect is
        // returned.
        if (text == null)
        {
            this.nkn();
            return null;
        }
        // The table is stored in the static SymbolTables.aprm, so it is built only while that
        // field is null and is then reused by every instance; the capacity 0x11 matches its 17
        // entries.
        if (SymbolTables.aprm == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(0x11)
            {
                { PdfNamedAction.b("", num), 0 },
                { PdfNamedAction.b("", num), 1 },
                { PdfNamedAction.b("", num), 2 },
                { PdfNamedAction.b("", num), 3 },
                { PdfNamedAction.b("", num), 4 },
                { PdfNamedAction.b("", num), 5 },
                { PdfNamedAction.b("", num), 6 },
                { PdfNamedAction.b("", num), 7 },
                { PdfNamedAction.b("", num), 8 },
                { PdfNamedAction.b("", num), 9 },
                { PdfNamedAction.b("", num), 10 },
                { PdfNamedAction.b("", num), 11 },
                { PdfNamedAction.b("", num), 12 },
                { PdfNamedAction.b("", num), 13 },
                { PdfNamedAction.b("", num), 14 },
                { PdfNamedAction.b("", num), 15 },
                { PdfNamedAction.b("", num), 0x10 }
            };
            SymbolTables.aprm = dictionary;
        }
        int index;
        // Names missing from the table also go through nkn, and the method returns null.
        if (!SymbolTables.aprm.TryGetValue(text, out index))
        {
            this.nkn();
            return null;
        }
        switch (index)
        {
            case 0:
                return this.ReadBiLevel();

            case 1:
                return this.ReadColorChange();

            case 2:
                return this.ReadEffectOrder();

            case 3:
                return this.ReadLuminance();

            case 4:
                return this.ReadDuotone();

            // These names are in the table but produce no effect here; they go through nkm rather
            // than nkn, and the caller receives null.
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                this.nkm();
                return null;

            default:
                this.nkn();
                return null;
        }
    }

    private BiLevelEffectRenderer ReadBiLevel()
    {
        int num = 8;
        // If the attribute is missing, the default 0.0 is used and wrapped in a ScaledValue.
        BiLevelEffectRenderer effect = new BiLevelEffectRenderer(this.nkk().__nef2d127de37b942baad06145());
        effect.kou(new ScaledValue(this.nkj.GetAttributeDouble(PdfNamedAction.b("", num), 0.0)));
        return effect;
    }

    private ColorChangeEffectRenderer ReadColorChange()
    {
        int num = 14;
        ColorChangeEffectRenderer effect = new ColorChangeEffectRenderer(this.nkk().__nef2d127de37b942baad06145());
        // The enabled state defaults to true when the attribute is absent.
        effect.IsEnabled(this.nkj.GetAttributeBool(PdfNamedAction.b("", num), true));
        string key = this.nkj.LocalName();
        // The element name is read once before the loop, and the loop runs while
        // nkj.IsStartElement reports that name; each child is sent to StartColor, EndColor or nkn
        // according to its local name.
        while (this.nkj.IsStartElement(key))
        {
            string text = this.nkj.LocalName();
            if (text == null)
            {
                this.nkn();
            }
            else if (text == PdfNamedAction.b("", num))
            {
                // A later matching child overwrites the colour set by an earlier one, so the last
                // one read is kept.
                effect.StartColor(this.Formatter().__n5feceb66ffc86f38d952786c(this.nkj));
            }
            else if (text == PdfNamedAction.b("", num))
            {
                effect.EndColor(this.Formatter().__n5feceb66ffc86f38d952786c(this.nkj));
            }
            else
            {
                this.nkn();
            }
        }
        return effect;
    }

    private EffectOrderRenderer ReadEffectOrder()
    {
        // No attributes or children are read for this effect; it receives only the base value.
        return new EffectOrderRenderer(this.nkk().__nef2d127de37b942baad06145());
    }

    private LuminanceEffectRenderer ReadLuminance()
    {
        int num = 2;
        LuminanceEffectRenderer effect = new LuminanceEffectRenderer(this.nkk().__nef2d127de37b942baad06145());
        // Each channel falls back to 0.0 when its attribute is missing.
        effect.YChannel(new ScaledValue(this.nkj.GetAttributeDouble(PdfNamedAction.b("", num), 0.0)));
        effect.XChannel(new ScaledValue(this.nkj.GetAttributeDouble(PdfNamedAction.b("", num), 0.0)));
        return effect;
    }

    private DuotoneEffectPainter ReadDuotone()
    {
        DuotoneEffectPainter effect = new DuotoneEffectPainter(this.nkk().__nef2d127de37b942baad06145());
        string key = this.nkj.LocalName();
        // Up to two colour children are read in order: the first goes to adrs and the second to
        // adrt. The second check runs even if the first one fails.
        if (this.nkj.IsStartElement(key))
        {
            effect.adrs(this.Formatter().__n6b86b273ff34fce19d6b804e(this.nkj));
        }
        if (this.nkj.IsStartElement(key))
        {
            effect.adrt(this.Formatter().__n6b86b273ff34fce19d6b804e(this.nkj));
        }
        return effect;
    }
}
