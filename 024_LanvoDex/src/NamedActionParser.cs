/*
 * Turns the current element of an XmlStreamReader into a FillEffect. Parse returns null when the
 * local name differs; otherwise it binds the reader through the base SetReader and reads height,
 * width, visibility and fill-mode attributes. It then walks the child elements, mapping each name
 * through a lazily built table in KeywordTables to one of six sub-parsers, and adds each resulting
 * ActionNode to the effect. Unnamed or unknown children go through DisposeReader, which reports
 * them to the context and skips them. The effect field is replaced on each Parse call, so an
 * instance builds one effect at a time.
 */
using System;
using System.Collections.Generic;

internal class NamedActionParser : ActionHandlerBase, IActionParser
{
    private FillEffect effect;
    public NamedActionParser(ActionContext context) : base(context)
    {
    }
    public FillEffect Parse(XmlStreamReader reader)
    {
        // On a mismatch this returns before SetReader, so the bound reader and the effect field
        // keep their earlier values.
        if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 13))
        {
            return null;
        }
        // This must come before ParseContent, because ParseContent and every helper read through
        // the base Reader field rather than the parameter.
        this.SetReader(reader);
        this.effect = new FillEffect();
        this.ParseContent();
        return this.effect;
    }

    private void ParseContent()
    {
        // Height and width fall back to -1.0 and visibility to true through the second argument of
        // the attribute getters.
        this.effect.SetHeight(this.Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 0), -1.0));
        this.effect.SetWidth(this.Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 0), -1.0));
        this.effect.SetVisible(this.Reader.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 0), true));
        this.effect.SetFillMode(this.ParseFillMode());
        // Each child found before the loop ends is dispatched by its local name.
        while (this.Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            string name = this.Reader.LocalName();
            // A child without a local name is reported as skipped and passed over.
            if (name == null)
            {
                this.DisposeReader();
                continue;
            }
            // The name table is static, so it is built only on the first call that finds it null
            // and then reused by later calls.
            if (KeywordTables.EffectNames == null)
            {
                var names = new Dictionary<string, int>(6)
                {
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 0),
                        0
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 0),
                        1
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 0),
                        2
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 0),
                        3
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 0),
                        4
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 0),
                        5
                    }
                };
                KeywordTables.EffectNames = names;
            }
            int index;
            // A name that is not in the table is reported as skipped and not parsed.
            if (!KeywordTables.EffectNames.TryGetValue(name, out index))
            {
                this.DisposeReader();
                continue;
            }
            // The table values are 0 to 5, and each one selects a sub-parser; the default branch
            // would skip the child for any other value.
            switch (index)
            {
            case 0:
                this.effect.AddEffect(this.ParseVisibleShape());
                break;
            case 1:
                this.effect.AddEffect(this.ParseOverlay());
                break;
            case 2:
                this.effect.AddEffect(this.ParsePattern());
                break;
            case 3:
                this.effect.AddEffect(this.ParseArc());
                break;
            case 4:
                this.effect.AddEffect(this.ParsePointPath());
                break;
            case 5:
                this.effect.AddEffect(this.ParseConnector());
                break;
            default:
                this.DisposeReader();
                break;
            }
        }
    }

    /// <summary>
    /// Returns Norm when the attribute is null or its value is not in the table; table index 4 also
    /// maps to Norm.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode ParseFillMode()
    {
        string value = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 0), string.Empty);
        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm;
        }
        // Built once, on first use, and kept in a static slot in the same way as the effect-name
        // table.
        if (KeywordTables.FillModeNames == null)
        {
            var names = new Dictionary<string, int>(6)
            {
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 0),
                    0
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 0),
                    1
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 0),
                    2
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 0),
                    3
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 0),
                    4
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 0),
                    5
                }
            };
            KeywordTables.FillModeNames = names;
        }
        int index;
        if (!KeywordTables.FillModeNames.TryGetValue(value, out index))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm;
        }
        switch (index)
        {
        case 0:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Darken;
        case 1:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.DarkenLess;
        case 2:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Lighten;
        case 3:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.LightenLess;
        case 4:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm;
        case 5:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm;
    }

    /// <summary>
    /// Collects up to two matching argument children into a fixed array. For example, three
    /// matching children fill both slots and the third is skipped, while a single child leaves
    /// arguments[1] null.
    /// </summary>
    private ActionNode ParseConnector()
    {
        var arguments = new ActionArgument[2];
        int count = 0;
        while (this.Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            string name = this.Reader.LocalName();
            // The count check keeps writes inside the array; every non-matching child and every
            // extra child goes through DisposeReader.
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("", 15) && count < arguments.Length)
            {
                arguments[count] = this.ParseArgument();
                count++;
            }
            else
            {
                this.DisposeReader();
            }
        }
        return new LineConnector(arguments);
    }

    /// <summary>
    /// Works like ParseConnector but keeps up to three arguments, and any slot without a matching
    /// child stays null.
    /// </summary>
    private ActionNode ParsePointPath()
    {
        var arguments = new ActionArgument[3];
        int count = 0;
        while (this.Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 16)))
        {
            string name = this.Reader.LocalName();
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("", 16) && count < arguments.Length)
            {
                arguments[count] = this.ParseArgument();
                count++;
            }
            else
            {
                this.DisposeReader();
            }
        }
        return new PointPath2(arguments);
    }

    /// <summary>
    /// Reads four attributes from the current element without moving the reader, using an empty
    /// string when one is absent. The two radii become FormattedValue objects and the two angles
    /// become NamedDestination objects.
    /// </summary>
    private ActionNode ParseArc()
    {
        EllipticalArc arc = new EllipticalArc();
        arc.SetRadiusX(new FormattedValue(this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 0), "")));
        arc.SetRadiusY(new FormattedValue(this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 0), "")));
        arc.SetStartAngle(new NamedDestination(this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 0), "")));
        arc.SetEndAngle(new NamedDestination(this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 0), "")));
        return arc;
    }

    /// <summary>
    /// Builds the rule from nothing, reading no attributes and not advancing the reader.
    /// </summary>
    private ActionNode ParseVisibleShape()
    {
        return new VisibleShapeRule();
    }

    /// <summary>
    /// Each matching child calls SetTarget, so when several are present the last one read becomes
    /// the target; other children are skipped.
    /// </summary>
    private ActionNode ParseOverlay()
    {
        OverlayLabel label = new OverlayLabel();
        while (this.Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            string name = this.Reader.LocalName();
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("", 17))
            {
                label.SetTarget(this.ParseArgument());
            }
            else
            {
                this.DisposeReader();
            }
        }
        return label;
    }

    /// <summary>
    /// Throws InvalidOperationException when the current local name does not match; nothing here
    /// catches it, so it propagates out of Parse. Otherwise it builds the argument from two
    /// attributes that default to empty strings.
    /// </summary>
    private ActionArgument ParseArgument()
    {
        if (this.Reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        string first = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 11), string.Empty);
        string second = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 11), string.Empty);
        return new ActionArgument(first, second);
    }

    /// <summary>
    /// Adds only the first matching child and returns at once; any non-matching children met before
    /// it are reported and skipped.
    /// </summary>
    private ActionNode ParsePattern()
    {
        PatternNode2 pattern = new PatternNode2();
        while (this.Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            string name = this.Reader.LocalName();
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("", 15))
            {
                pattern.Add(this.ParseArgument());
                return pattern;
            }
            this.DisposeReader();
        }
        return pattern;
    }
}
