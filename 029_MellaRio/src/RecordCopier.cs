/*
 * Resolves the conditional formatting that applies to one worksheet cell, and copies format
 * properties between CellFormat7 objects. BuildResult calls EvaluateRules, which collects the rule
 * records of every table whose ranges contain the cell, orders them by Position with SortEntries,
 * and evaluates each through EvaluateRule and its comparison helpers. Format results are folded
 * into one accumulated format with MergeFlags, while renderer and shared results are gathered in a
 * hashtable. BuildResult then lays the rule format over the caller's format through CopyStyles.
 * The other copy methods repeat the same per-kind pattern but differ in which kinds overwrite,
 * which only fill gaps, and which extra gates or edge bookkeeping they apply.
 */
using System;
using System.Collections;
using System.Text;

internal partial class RecordCopier
{
    /// <summary>
    /// Produces the Bridge used to render the cell, with the rule format laid over format when
    /// rules produced one. A null cell or a null result from EvaluateRules gives a new Bridge built
    /// from format alone, so callers always get a Bridge back.
    /// </summary>
    public static Bridge BuildResult(Worksheet2 sheet, Cell cell, CellFormat7 format, bool copyFormat)
    {
        if (cell == null)
        {
            return new Bridge(null, null, format);
        }
        Bridge bridge = EvaluateRules(sheet, cell);
        if (bridge == null)
        {
            return new Bridge(null, null, format);
        }
        // No format came out of the rules, so the evaluated bridge is kept with its hashtable
        // entries and only Target is set, to the incoming format object itself.
        if (bridge.Source == null)
        {
            bridge.Target = format;
            return bridge;
        }
        // With copyFormat false, CopyStyles writes straight into the caller's format object. With
        // it true, a fresh CellFormat7 on the sheet's records is filled by CopyFrom and CopyStyles
        // writes into that copy instead.
        CellFormat7 target = format;
        CellFormat7 source = bridge.Source;
        if (copyFormat)
        {
            target = new CellFormat7(sheet.Records());
            target.CopyFrom(format);
        }
        // Any kind that the rule format reports overwrites the base value; kinds the rules did not
        // set keep the base value.
        CopyStyles(target, source);
        bridge.Target = target;
        return bridge;
    }

    /// <summary>
    /// Overwrites target with each kind that source.amim reports, but each group also needs a
    /// second check on source: HasBottomBorder for the font group, HasRightBorder for borders,
    /// HasDiagonal for fill, HasLeftBorder for alignment, rotation and indent, and HasTopBorder for
    /// number format. When a group's check fails, none of its kinds are copied even if flagged.
    /// Unlike CopyStyles, it never reads or changes IsSuperscript.
    /// </summary>
    internal static void CopyProperties(CellFormat7 target, CellFormat7 source)
    {
        if (source.amim(RecordKind4.Font) && source.HasBottomBorder())
        {
            if (source.amim(RecordKind4.FontName))
            {
                // Font name takes two values from source's Rules() in one call; target.Rules() is
                // written in place.
                target.Rules().viv(source.Rules().vja(), source.Rules().vjw());
            }
            if (source.amim(RecordKind4.FontHeight))
            {
                target.Rules().vjc(source.Rules().vjp());
            }
            if (source.amim(RecordKind4.FontColor))
            {
                // Colors are copied with fqf into target's existing color object, and the kind is
                // then marked with amij. The other font setters in this group are not followed by
                // any amij call.
                target.Rules().vig.fqf(source.Rules().vig);
                target.amij(RecordKind4.FontColor);
            }
            if (source.amim(RecordKind4.FontItalic))
            {
                target.Rules().vja(source.Rules().viz());
            }
            if (source.amim(RecordKind4.FontBold))
            {
                target.Rules().vjc(source.Rules().vjb());
            }
            if (source.amim(RecordKind4.FontUnderline))
            {
                target.Rules().viv(source.Rules().vjl());
            }
            if (source.amim(RecordKind4.FontScript))
            {
                target.Rules().vit(source.Rules().vjh());
            }
            if (source.amim(RecordKind4.FontStrikeout))
            {
                target.Rules().vjb(source.Rules().vjf());
            }
        }
        // Border kinds are checked one edge at a time, so a source with only some edges flagged
        // leaves target's other edges as they were.
        if (source.amim(RecordKind4.Borders) && source.HasRightBorder())
        {
            if (source.amim(RecordKind4.LeftBorder))
            {
                // Each edge is copied from the same edge on source and then marked on target, one
                // kind per edge.
                target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysb(BorderEdge.Left));
                target.amij(RecordKind4.LeftBorder);
            }
            if (source.amim(RecordKind4.RightBorder))
            {
                target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysb(BorderEdge.Right));
                target.amij(RecordKind4.RightBorder);
            }
            if (source.amim(RecordKind4.TopBorder))
            {
                target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().ysb(BorderEdge.Top));
                target.amij(RecordKind4.TopBorder);
            }
            if (source.amim(RecordKind4.BottomBorder))
            {
                target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().ysb(BorderEdge.Bottom));
                target.amij(RecordKind4.BottomBorder);
            }
            if (source.amim(RecordKind4.DiagonalUpBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalUp).ayea(source.Annotation2().ysb(BorderEdge.DiagonalUp));
                target.amij(RecordKind4.DiagonalUpBorder);
            }
            if (source.amim(RecordKind4.DiagonalDownBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalDown).ayea(source.Annotation2().ysb(BorderEdge.DiagonalDown));
                target.amij(RecordKind4.DiagonalDownBorder);
            }
        }
        // FillPattern is copied before the back color check below, so that check sees source's
        // pattern whenever source sets both.
        if (source.amim(RecordKind4.Fill) && source.HasDiagonal())
        {
            if (source.amim(RecordKind4.FillPattern))
            {
                target.PatternKind(source.PatternKind());
            }
            if (source.amim(RecordKind4.FillColor))
            {
                target.FillProps.fqf(source.FillProps);
                target.amij(RecordKind4.FillColor);
            }
            // A back color lands in a different place depending on target's pattern. For example,
            // with target pattern None and source back color B, the pattern becomes Solid,
            // FillProps takes B and FillColor is marked. With any other pattern, B goes to amhr
            // and FillBackColor is marked.
            if (source.amim(RecordKind4.FillBackColor))
            {
                if (target.PatternKind() == FillPattern3.None || target.PatternKind() == FillPattern3.Solid)
                {
                    target.PatternKind(FillPattern3.Solid);
                    target.FillProps.fqf(source.amhr);
                    target.amij(RecordKind4.FillColor);
                }
                else
                {
                    target.amhr.fqf(source.amhr);
                    target.amij(RecordKind4.FillBackColor);
                }
            }
        }
        // Alignment, rotation and indent share the HasLeftBorder check but are tested separately
        // against their own kinds.
        if (source.amim(RecordKind4.Alignment) && source.HasLeftBorder())
        {
            target.VerticalAlignment(source.VerticalAlignment());
        }
        if (source.amim(RecordKind4.Rotation) && source.HasLeftBorder())
        {
            target.Rotation(source.Rotation());
        }
        if (source.amim(RecordKind4.Indent) && source.HasLeftBorder())
        {
            target.Indent(source.Indent());
        }
        // Number format copies Name into Name2 and OutlineLevel into TagId, so the pair moves
        // together.
        if (source.amim(RecordKind4.NumberFormat) && source.HasTopBorder())
        {
            target.Name2(source.Name());
            target.TagId(source.OutlineLevel());
        }
    }

    /// <summary>
    /// Uses the same per-kind overwrite as CopyProperties, without the extra group checks, and also
    /// handles IsSuperscript. A source with Fill first clears it on target, and a source with
    /// IsSuperscript set turns it back on afterwards, together with its fill index, fill style,
    /// back color and font color. BuildResult uses this to lay an evaluated rule format over the
    /// base cell format.
    /// </summary>
    internal static void CopyStyles(CellFormat7 target, CellFormat7 source)
    {
        if (source.amim(RecordKind4.Font))
        {
            if (source.amim(RecordKind4.FontName))
            {
                target.Rules().viv(source.Rules().vja(), source.Rules().vjw());
            }
            if (source.amim(RecordKind4.FontHeight))
            {
                target.Rules().vjc(source.Rules().vjp());
            }
            if (source.amim(RecordKind4.FontColor))
            {
                target.Rules().vig.fqf(source.Rules().vig);
                target.amij(RecordKind4.FontColor);
            }
            if (source.amim(RecordKind4.FontItalic))
            {
                target.Rules().vja(source.Rules().viz());
            }
            if (source.amim(RecordKind4.FontBold))
            {
                target.Rules().vjc(source.Rules().vjb());
            }
            if (source.amim(RecordKind4.FontUnderline))
            {
                target.Rules().viv(source.Rules().vjl());
            }
            if (source.amim(RecordKind4.FontScript))
            {
                target.Rules().vit(source.Rules().vjh());
            }
            if (source.amim(RecordKind4.FontStrikeout))
            {
                target.Rules().vjb(source.Rules().vjf());
            }
        }
        if (source.amim(RecordKind4.Borders))
        {
            if (source.amim(RecordKind4.LeftBorder))
            {
                target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysb(BorderEdge.Left));
                target.amij(RecordKind4.LeftBorder);
            }
            if (source.amim(RecordKind4.RightBorder))
            {
                target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysb(BorderEdge.Right));
                target.amij(RecordKind4.RightBorder);
            }
            if (source.amim(RecordKind4.TopBorder))
            {
                target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().ysb(BorderEdge.Top));
                target.amij(RecordKind4.TopBorder);
            }
            if (source.amim(RecordKind4.BottomBorder))
            {
                target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().ysb(BorderEdge.Bottom));
                target.amij(RecordKind4.BottomBorder);
            }
            if (source.amim(RecordKind4.DiagonalUpBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalUp).ayea(source.Annotation2().ysb(BorderEdge.DiagonalUp));
                target.amij(RecordKind4.DiagonalUpBorder);
            }
            if (source.amim(RecordKind4.DiagonalDownBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalDown).ayea(source.Annotation2().ysb(BorderEdge.DiagonalDown));
                target.amij(RecordKind4.DiagonalDownBorder);
            }
        }
        if (source.amim(RecordKind4.Fill))
        {
            // Clearing IsSuperscript here means a rule fill replaces that state on target, unless
            // source itself has it set and restores it in the block after the fill group.
            if (target.IsSuperscript())
            {
                target.IsSuperscript(false);
            }
            if (source.amim(RecordKind4.FillPattern))
            {
                target.PatternKind(source.PatternKind());
            }
            if (source.amim(RecordKind4.FillColor))
            {
                target.FillProps.fqf(source.FillProps);
                target.amij(RecordKind4.FillColor);
            }
            if (source.amim(RecordKind4.FillBackColor))
            {
                // The pattern tested is target's after the FillPattern copy above. A source that
                // sets both pattern and back color therefore decides this branch itself.
                if (target.PatternKind() == FillPattern3.None || target.PatternKind() == FillPattern3.Solid)
                {
                    target.IsSuperscript(false);
                    target.PatternKind(FillPattern3.Solid);
                    target.FillProps.fqf(source.amhr);
                    target.amij(RecordKind4.FillColor);
                }
                else
                {
                    target.amhr.fqf(source.amhr);
                    target.amij(RecordKind4.FillBackColor);
                }
            }
        }
        // This runs after the Fill group, so a source with IsSuperscript set wins over the clear
        // done there. Both FillColor and FillBackColor get marked on target here.
        if (source.IsSuperscript())
        {
            target.IsSuperscript(true);
            target.FillIndex(source.FillIndex());
            target.FillStyle(source.FillStyle());
            target.BackColor(source.BackColor());
            target.amij(RecordKind4.FillColor);
            target.FontColor(source.FontColor());
            target.amij(RecordKind4.FillBackColor);
        }
        // Alignment, rotation, indent and number format overwrite target whenever source reports
        // them, with no gate.
        if (source.amim(RecordKind4.Alignment))
        {
            target.VerticalAlignment(source.VerticalAlignment());
        }
        if (source.amim(RecordKind4.Rotation))
        {
            target.Rotation(source.Rotation());
        }
        if (source.amim(RecordKind4.Indent))
        {
            target.Indent(source.Indent());
        }
        if (source.amim(RecordKind4.NumberFormat))
        {
            target.Name2(source.Name());
            target.TagId(source.OutlineLevel());
        }
    }

    /// <summary>
    /// Fills in only the kinds that target does not yet report through amim, so values already on
    /// target are kept. EvaluateRules calls it once per matching rule in ascending Position, so the
    /// earliest rule to mark a kind keeps it. For example, if rule A at Position 1 merges a
    /// FillColor first and marks it, rule B at Position 2 with another FillColor is skipped. The
    /// IsSuperscript block is the one part that overwrites without checking target.
    /// </summary>
    internal static void MergeFlags(CellFormat7 target, CellFormat7 source)
    {
        if (source.amim(RecordKind4.Font))
        {
            if (source.amim(RecordKind4.FontName) && !target.amim(RecordKind4.FontName))
            {
                target.Rules().viv(source.Rules().vja(), source.Rules().vjw());
            }
            if (source.amim(RecordKind4.FontHeight) && !target.amim(RecordKind4.FontHeight))
            {
                target.Rules().vjc(source.Rules().vjp());
            }
            if (source.amim(RecordKind4.FontColor) && !target.amim(RecordKind4.FontColor))
            {
                target.Rules().vig.fqf(source.Rules().vig);
                target.amij(RecordKind4.FontColor);
            }
            if (source.amim(RecordKind4.FontItalic) && !target.amim(RecordKind4.FontItalic))
            {
                target.Rules().vja(source.Rules().viz());
            }
            if (source.amim(RecordKind4.FontBold) && !target.amim(RecordKind4.FontBold))
            {
                target.Rules().vjc(source.Rules().vjb());
            }
            if (source.amim(RecordKind4.FontUnderline) && !target.amim(RecordKind4.FontUnderline))
            {
                target.Rules().viv(source.Rules().vjl());
            }
            if (source.amim(RecordKind4.FontScript) && !target.amim(RecordKind4.FontScript))
            {
                target.Rules().vit(source.Rules().vjh());
            }
            if (source.amim(RecordKind4.FontStrikeout) && !target.amim(RecordKind4.FontStrikeout))
            {
                target.Rules().vjb(source.Rules().vjf());
            }
        }
        if (source.amim(RecordKind4.Borders))
        {
            if (source.amim(RecordKind4.LeftBorder) && !target.amim(RecordKind4.LeftBorder))
            {
                target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysb(BorderEdge.Left));
                target.amij(RecordKind4.LeftBorder);
            }
            if (source.amim(RecordKind4.RightBorder) && !target.amim(RecordKind4.RightBorder))
            {
                target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysb(BorderEdge.Right));
                target.amij(RecordKind4.RightBorder);
            }
            if (source.amim(RecordKind4.TopBorder) && !target.amim(RecordKind4.TopBorder))
            {
                target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().ysb(BorderEdge.Top));
                target.amij(RecordKind4.TopBorder);
            }
            if (source.amim(RecordKind4.BottomBorder) && !target.amim(RecordKind4.BottomBorder))
            {
                target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().ysb(BorderEdge.Bottom));
                target.amij(RecordKind4.BottomBorder);
            }
            if (source.amim(RecordKind4.DiagonalUpBorder) && !target.amim(RecordKind4.DiagonalUpBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalUp).ayea(source.Annotation2().ysb(BorderEdge.DiagonalUp));
                target.amij(RecordKind4.DiagonalUpBorder);
            }
            if (source.amim(RecordKind4.DiagonalDownBorder) && !target.amim(RecordKind4.DiagonalDownBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalDown).ayea(source.Annotation2().ysb(BorderEdge.DiagonalDown));
                target.amij(RecordKind4.DiagonalDownBorder);
            }
        }
        // The back color is checked separately from the FillColor gap test. A back color can still
        // become the solid fill when target has no fill color yet.
        if (source.amim(RecordKind4.Fill))
        {
            if (source.amim(RecordKind4.FillPattern) && !target.amim(RecordKind4.FillPattern))
            {
                target.PatternKind(source.PatternKind());
            }
            if (source.amim(RecordKind4.FillColor) && !target.amim(RecordKind4.FillColor))
            {
                target.FillProps.fqf(source.FillProps);
                target.amij(RecordKind4.FillColor);
            }
            if (source.amim(RecordKind4.FillBackColor))
            {
                // With a None or Solid pattern, the back color becomes the solid fill, but only
                // while FillColor is still unmarked on target. With any other pattern, it is
                // stored in amhr only if target has no back color.
                if (target.PatternKind() == FillPattern3.None || target.PatternKind() == FillPattern3.Solid)
                {
                    if (!target.amim(RecordKind4.FillColor))
                    {
                        target.IsSuperscript(false);
                        target.PatternKind(FillPattern3.Solid);
                        target.FillProps.fqf(source.amhr);
                        target.amij(RecordKind4.FillColor);
                    }
                }
                else if (!target.amim(RecordKind4.FillBackColor))
                {
                    target.amhr.fqf(source.amhr);
                    target.amij(RecordKind4.FillBackColor);
                }
            }
        }
        // Unlike the rest of this method, this block overwrites target whenever source has
        // IsSuperscript set, whatever target already holds.
        if (source.IsSuperscript())
        {
            target.IsSuperscript(true);
            target.FillIndex(source.FillIndex());
            target.FillStyle(source.FillStyle());
            target.BackColor(source.BackColor());
            target.amij(RecordKind4.FillColor);
            target.FontColor(source.FontColor());
            target.amij(RecordKind4.FillBackColor);
        }
        // These gap checks mean a format built up across several rules keeps the first alignment,
        // rotation, indent and number format it received.
        if (source.amim(RecordKind4.Alignment) && !target.amim(RecordKind4.Alignment))
        {
            target.VerticalAlignment(source.VerticalAlignment());
        }
        if (source.amim(RecordKind4.Rotation) && !target.amim(RecordKind4.Rotation))
        {
            target.Rotation(source.Rotation());
        }
        if (source.amim(RecordKind4.Indent) && !target.amim(RecordKind4.Indent))
        {
            target.Indent(source.Indent());
        }
        if (source.amim(RecordKind4.NumberFormat) && !target.amim(RecordKind4.NumberFormat))
        {
            target.Name2(source.Name());
            target.TagId(source.OutlineLevel());
        }
    }

    /// <summary>
    /// Mixes overwrite and gap filling. Font properties other than color, and the fill color, are
    /// copied only where target lacks them. Borders, pattern, back color, IsSuperscript, alignment,
    /// rotation, indent and number format from source overwrite target. Font color follows its own
    /// test against parent.
    /// </summary>
    internal static void MergeWithParent(CellFormat7 target, CellFormat7 source, CellFormat7 parent)
    {
        if (source.amim(RecordKind4.Font))
        {
            if (source.amim(RecordKind4.FontName) && !target.amim(RecordKind4.FontName))
            {
                target.Rules().viv(source.Rules().vja(), source.Rules().vjw());
            }
            if (source.amim(RecordKind4.FontHeight) && !target.amim(RecordKind4.FontHeight))
            {
                target.Rules().vjc(source.Rules().vjp());
            }
            // Font color is replaced when target has no ExistingRules() at all, or when target's
            // font color passes fqh against parent's font color. The null check comes first, so
            // fqh is never reached through a null ExistingRules().
            if (source.amim(RecordKind4.FontColor) && (target.ExistingRules() == null || target.ExistingRules().vig.fqh(parent.Rules().vig)))
            {
                target.Rules().vig.fqf(source.Rules().vig);
                target.amij(RecordKind4.FontColor);
            }
            if (source.amim(RecordKind4.FontItalic) && !target.amim(RecordKind4.FontItalic))
            {
                target.Rules().vja(source.Rules().viz());
            }
            if (source.amim(RecordKind4.FontBold) && !target.amim(RecordKind4.FontBold))
            {
                target.Rules().vjc(source.Rules().vjb());
            }
            if (source.amim(RecordKind4.FontUnderline) && !target.amim(RecordKind4.FontUnderline))
            {
                target.Rules().viv(source.Rules().vjl());
            }
            if (source.amim(RecordKind4.FontScript) && !target.amim(RecordKind4.FontScript))
            {
                target.Rules().vit(source.Rules().vjh());
            }
            if (source.amim(RecordKind4.FontStrikeout) && !target.amim(RecordKind4.FontStrikeout))
            {
                target.Rules().vjb(source.Rules().vjf());
            }
        }
        // Borders are not gap-filled here: every edge source reports replaces target's edge.
        if (source.amim(RecordKind4.Borders))
        {
            if (source.amim(RecordKind4.LeftBorder))
            {
                target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysb(BorderEdge.Left));
                target.amij(RecordKind4.LeftBorder);
            }
            if (source.amim(RecordKind4.RightBorder))
            {
                target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysb(BorderEdge.Right));
                target.amij(RecordKind4.RightBorder);
            }
            if (source.amim(RecordKind4.TopBorder))
            {
                target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().ysb(BorderEdge.Top));
                target.amij(RecordKind4.TopBorder);
            }
            if (source.amim(RecordKind4.BottomBorder))
            {
                target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().ysb(BorderEdge.Bottom));
                target.amij(RecordKind4.BottomBorder);
            }
            if (source.amim(RecordKind4.DiagonalUpBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalUp).ayea(source.Annotation2().ysb(BorderEdge.DiagonalUp));
                target.amij(RecordKind4.DiagonalUpBorder);
            }
            if (source.amim(RecordKind4.DiagonalDownBorder))
            {
                target.Annotation2().ysb(BorderEdge.DiagonalDown).ayea(source.Annotation2().ysb(BorderEdge.DiagonalDown));
                target.amij(RecordKind4.DiagonalDownBorder);
            }
        }
        if (source.amim(RecordKind4.Fill))
        {
            if (source.amim(RecordKind4.FillPattern))
            {
                target.PatternKind(source.PatternKind());
            }
            // Fill color only fills a gap, but the back color branch below can still overwrite
            // FillProps when the pattern is None or Solid.
            if (source.amim(RecordKind4.FillColor) && !target.amim(RecordKind4.FillColor))
            {
                target.FillProps.fqf(source.FillProps);
                target.amij(RecordKind4.FillColor);
            }
            if (source.amim(RecordKind4.FillBackColor))
            {
                if (target.PatternKind() == FillPattern3.None || target.PatternKind() == FillPattern3.Solid)
                {
                    target.IsSuperscript(false);
                    target.PatternKind(FillPattern3.Solid);
                    target.FillProps.fqf(source.amhr);
                    target.amij(RecordKind4.FillColor);
                }
                else
                {
                    target.amhr.fqf(source.amhr);
                    target.amij(RecordKind4.FillBackColor);
                }
            }
        }
        if (source.IsSuperscript())
        {
            target.IsSuperscript(true);
            target.FillIndex(source.FillIndex());
            target.FillStyle(source.FillStyle());
            target.BackColor(source.BackColor());
            target.amij(RecordKind4.FillColor);
            target.FontColor(source.FontColor());
            target.amij(RecordKind4.FillBackColor);
        }
        if (source.amim(RecordKind4.Alignment))
        {
            target.VerticalAlignment(source.VerticalAlignment());
        }
        if (source.amim(RecordKind4.Rotation))
        {
            target.Rotation(source.Rotation());
        }
        if (source.amim(RecordKind4.Indent))
        {
            target.Indent(source.Indent());
        }
        if (source.amim(RecordKind4.NumberFormat))
        {
            target.Name2(source.Name());
            target.TagId(source.OutlineLevel());
        }
    }

    /// <summary>
    /// Copies font, borders and fill from source onto target. Each border edge is allowed only by
    /// its flag in RecordFlags, and edges records which kind produced each edge that was written.
    /// Alignment, rotation, indent, number format and IsSuperscript are not copied by this method.
    /// </summary>
    internal static void CopyWithLookup(CellFormat7 target, CellFormat7 source, RecordFlags flags, CommentKind kind, Hashtable edges)
    {
        if (source.amim(RecordKind4.Font))
        {
            if (source.amim(RecordKind4.FontName))
            {
                target.Rules().viv(source.Rules().vja(), source.Rules().vjw());
            }
            if (source.amim(RecordKind4.FontHeight))
            {
                target.Rules().vjc(source.Rules().vjp());
            }
            if (source.amim(RecordKind4.FontColor))
            {
                target.Rules().vig.fqf(source.Rules().vig);
                target.amij(RecordKind4.FontColor);
            }
            if (source.amim(RecordKind4.FontItalic))
            {
                target.Rules().vja(source.Rules().viz());
            }
            if (source.amim(RecordKind4.FontBold))
            {
                target.Rules().vjc(source.Rules().vjb());
            }
            if (source.amim(RecordKind4.FontUnderline))
            {
                target.Rules().viv(source.Rules().vjl());
            }
            if (source.amim(RecordKind4.FontScript))
            {
                target.Rules().vit(source.Rules().vjh());
            }
            if (source.amim(RecordKind4.FontStrikeout))
            {
                target.Rules().vjb(source.Rules().vjf());
            }
        }
        if (source.amim(RecordKind4.Borders))
        {
            // Flags for source's own edges: Option3 for left, Option4 for right, Option1 for top
            // and Option2 for bottom. edges is keyed by the boxed BorderEdge value, so a lookup
            // with a plain int key will not find these entries.
            if (source.amim(RecordKind4.LeftBorder) && flags.Option3)
            {
                target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysb(BorderEdge.Left));
                // A later write to the same edge replaces this value, so edges ends up holding the
                // kind of the last copy made to each edge.
                edges[BorderEdge.Left] = (int)kind;
                target.amij(RecordKind4.LeftBorder);
            }
            if (source.amim(RecordKind4.RightBorder) && flags.Option4)
            {
                target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysb(BorderEdge.Right));
                edges[BorderEdge.Right] = (int)kind;
                target.amij(RecordKind4.RightBorder);
            }
            if (source.amim(RecordKind4.TopBorder) && flags.Option1)
            {
                target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().ysb(BorderEdge.Top));
                edges[BorderEdge.Top] = (int)kind;
                target.amij(RecordKind4.TopBorder);
            }
            if (source.amim(RecordKind4.BottomBorder) && flags.Option2)
            {
                target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().ysb(BorderEdge.Bottom));
                edges[BorderEdge.Bottom] = (int)kind;
                target.amij(RecordKind4.BottomBorder);
            }
            // When source.Annotation2().yry() is present, it fills the top edge under Option5 and
            // the bottom edge under Option6, but only where that side's own-edge flag is off. For
            // example, Option1 false with Option5 true puts yry() on the top edge; with Option1
            // true, yry() is never applied to the top.
            if (source.Annotation2().yry() != null)
            {
                if (flags.Option5 && !flags.Option1)
                {
                    target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().yry());
                    edges[BorderEdge.Top] = (int)kind;
                    target.amij(RecordKind4.TopBorder);
                }
                if (flags.Option6 && !flags.Option2)
                {
                    target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().yry());
                    edges[BorderEdge.Bottom] = (int)kind;
                    target.amij(RecordKind4.BottomBorder);
                }
            }
            // Same scheme for ysa(): it goes on the left under Option7 unless Option3 is set, and
            // on the right under Option8 unless Option4 is set.
            if (source.Annotation2().ysa() != null)
            {
                if (flags.Option7 && !flags.Option3)
                {
                    target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysa());
                    edges[BorderEdge.Left] = (int)kind;
                    target.amij(RecordKind4.LeftBorder);
                }
                if (flags.Option8 && !flags.Option4)
                {
                    target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysa());
                    edges[BorderEdge.Right] = (int)kind;
                    target.amij(RecordKind4.RightBorder);
                }
            }
        }
        // Fill is copied as in CopyStyles, except that IsSuperscript is never cleared or set here.
        if (source.amim(RecordKind4.Fill))
        {
            if (source.amim(RecordKind4.FillPattern))
            {
                target.PatternKind(source.PatternKind());
            }
            if (source.amim(RecordKind4.FillColor))
            {
                target.FillProps.fqf(source.FillProps);
                target.amij(RecordKind4.FillColor);
            }
            if (source.amim(RecordKind4.FillBackColor))
            {
                if (target.PatternKind() == FillPattern3.None || target.PatternKind() == FillPattern3.Solid)
                {
                    target.PatternKind(FillPattern3.Solid);
                    target.FillProps.fqf(source.amhr);
                    target.amij(RecordKind4.FillColor);
                }
                else
                {
                    target.amhr.fqf(source.amhr);
                    target.amij(RecordKind4.FillBackColor);
                }
            }
        }
    }

    /// <summary>
    /// Same border gating and edge bookkeeping as CopyWithLookup, but every edge written is
    /// recorded with the given index instead of a kind. It also copies alignment, rotation and
    /// indent, but not number format or IsSuperscript.
    /// </summary>
    internal static void CopyWithIndex(CellFormat7 target, CellFormat7 source, RecordFlags flags, int index, Hashtable edges)
    {
        if (source.amim(RecordKind4.Font))
        {
            if (source.amim(RecordKind4.FontName))
            {
                target.Rules().viv(source.Rules().vja(), source.Rules().vjw());
            }
            if (source.amim(RecordKind4.FontHeight))
            {
                target.Rules().vjc(source.Rules().vjp());
            }
            if (source.amim(RecordKind4.FontColor))
            {
                target.Rules().vig.fqf(source.Rules().vig);
                target.amij(RecordKind4.FontColor);
            }
            if (source.amim(RecordKind4.FontItalic))
            {
                target.Rules().vja(source.Rules().viz());
            }
            if (source.amim(RecordKind4.FontBold))
            {
                target.Rules().vjc(source.Rules().vjb());
            }
            if (source.amim(RecordKind4.FontUnderline))
            {
                target.Rules().viv(source.Rules().vjl());
            }
            if (source.amim(RecordKind4.FontScript))
            {
                target.Rules().vit(source.Rules().vjh());
            }
            if (source.amim(RecordKind4.FontStrikeout))
            {
                target.Rules().vjb(source.Rules().vjf());
            }
        }
        if (source.amim(RecordKind4.Borders))
        {
            if (source.amim(RecordKind4.LeftBorder) && flags.Option3)
            {
                target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysb(BorderEdge.Left));
                // Example: index 3, Option3 set and a source left border give
                // edges[BorderEdge.Left] = 3. The Option7 path cannot then overwrite the left
                // edge, because it requires Option3 to be off.
                edges[BorderEdge.Left] = index;
                target.amij(RecordKind4.LeftBorder);
            }
            if (source.amim(RecordKind4.RightBorder) && flags.Option4)
            {
                target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysb(BorderEdge.Right));
                edges[BorderEdge.Right] = index;
                target.amij(RecordKind4.RightBorder);
            }
            if (source.amim(RecordKind4.TopBorder) && flags.Option1)
            {
                target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().ysb(BorderEdge.Top));
                edges[BorderEdge.Top] = index;
                target.amij(RecordKind4.TopBorder);
            }
            if (source.amim(RecordKind4.BottomBorder) && flags.Option2)
            {
                target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().ysb(BorderEdge.Bottom));
                edges[BorderEdge.Bottom] = index;
                target.amij(RecordKind4.BottomBorder);
            }
            // yry() supplies top and bottom, and ysa() supplies left and right, each only for a
            // side whose own-edge flag is off.
            if (source.Annotation2().yry() != null)
            {
                if (flags.Option5 && !flags.Option1)
                {
                    target.Annotation2().ysb(BorderEdge.Top).ayea(source.Annotation2().yry());
                    edges[BorderEdge.Top] = index;
                    target.amij(RecordKind4.TopBorder);
                }
                if (flags.Option6 && !flags.Option2)
                {
                    target.Annotation2().ysb(BorderEdge.Bottom).ayea(source.Annotation2().yry());
                    edges[BorderEdge.Bottom] = index;
                    target.amij(RecordKind4.BottomBorder);
                }
            }
            if (source.Annotation2().ysa() != null)
            {
                if (flags.Option7 && !flags.Option3)
                {
                    target.Annotation2().ysb(BorderEdge.Left).ayea(source.Annotation2().ysa());
                    edges[BorderEdge.Left] = index;
                    target.amij(RecordKind4.LeftBorder);
                }
                if (flags.Option8 && !flags.Option4)
                {
                    target.Annotation2().ysb(BorderEdge.Right).ayea(source.Annotation2().ysa());
                    edges[BorderEdge.Right] = index;
                    target.amij(RecordKind4.RightBorder);
                }
            }
        }
        if (source.amim(RecordKind4.Fill))
        {
            if (source.amim(RecordKind4.FillPattern))
            {
                target.PatternKind(source.PatternKind());
            }
            if (source.amim(RecordKind4.FillColor))
            {
                target.FillProps.fqf(source.FillProps);
                target.amij(RecordKind4.FillColor);
            }
            if (source.amim(RecordKind4.FillBackColor))
            {
                if (target.PatternKind() == FillPattern3.None || target.PatternKind() == FillPattern3.Solid)
                {
                    target.PatternKind(FillPattern3.Solid);
                    target.FillProps.fqf(source.amhr);
                    target.amij(RecordKind4.FillColor);
                }
                else
                {
                    target.amhr.fqf(source.amhr);
                    target.amij(RecordKind4.FillBackColor);
                }
            }
        }
        // Alignment, rotation and indent overwrite target whenever source reports them.
        if (source.amim(RecordKind4.Alignment))
        {
            target.VerticalAlignment(source.VerticalAlignment());
        }
        if (source.amim(RecordKind4.Rotation))
        {
            target.Rotation(source.Rotation());
        }
        if (source.amim(RecordKind4.Indent))
        {
            target.Indent(source.Indent());
        }
    }

    /// <summary>
    /// Returns the first table from Subtotals2, in list order, that has any range containing the
    /// cell. It returns null for a null cell or when nothing matches. Bounds are inclusive, with X
    /// compared to Row() and Y to Column(): a range with FirstX 2, LastX 5, FirstY 1 and LastY 1
    /// matches rows 2 to 5 in column 1.
    /// </summary>
    internal static RecordTable FindEntry(Worksheet2 sheet, Cell cell)
    {
        if (cell == null)
        {
            return null;
        }
        RowCollection list = sheet.Subtotals2();
        for (int i = 0; i < list.Count; i++)
        {
            RecordTable condition = list.amnw(i);
            for (int j = 0; j < condition.Ranges.Count; j++)
            {
                RangeBounds sqref = (RangeBounds)condition.Ranges[j];
                if (sqref.FirstY <= cell.Column() && sqref.LastY >= cell.Column() && sqref.FirstX <= cell.Row() && sqref.LastX >= cell.Row())
                {
                    return condition;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Insertion sort of FormulaCell3 entries into a new list, by ascending Position; the input
    /// list is left in its order. Each entry goes before the first kept entry with a strictly
    /// greater Position, so ties keep input order. Positions 3, 1, 3, 2 give 1, 2, 3, 3, with the
    /// two 3s in their original order. The work grows with the square of the count.
    /// </summary>
    internal static ArrayList SortEntries(ArrayList entries)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < entries.Count; i++)
        {
            FormulaCell3 entry = (FormulaCell3)entries[i];
            bool inserted = false;
            for (int j = 0; j < arrayList.Count; j++)
            {
                FormulaCell3 existing = (FormulaCell3)arrayList[j];
                if (existing.Position > entry.Position)
                {
                    arrayList.Insert(j, entry);
                    inserted = true;
                    break;
                }
            }
            // An entry with no greater Position yet in the list, including the first entry, goes
            // at the end.
            if (!inserted)
            {
                arrayList.Add(entry);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Collects every rule record from the tables whose ranges contain the cell, evaluates the
    /// records in ascending Position, and builds a Bridge from the accumulated format and a
    /// hashtable of renderer or shared results. A shared rule that returns a result ends the walk
    /// at once, so later rules are not evaluated.
    /// </summary>
    private static Bridge EvaluateRules(Worksheet2 sheet, Cell cell)
    {
        if (cell == null)
        {
            return null;
        }
        RowCollection list = sheet.Subtotals2();
        StorageProxy2 storage = sheet.Records().rho();
        // The storage proxy is enabled before any rule reads through it. The same instance is then
        // passed to every evaluation and renderer.
        storage.SetEnabled(true);
        CellFormat7 format = null;
        ArrayList arrayList = new ArrayList();
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i < list.Count; i++)
        {
            RecordTable table = list.amnw(i);
            for (int j = 0; j < table.Ranges.Count; j++)
            {
                RangeBounds sqref = (RangeBounds)table.Ranges[j];
                // The containment test is the negation of FindEntry's inclusive bounds check. Any
                // side outside the range skips that range.
                if (sqref.FirstX > cell.Row() || sqref.LastX < cell.Row() || sqref.FirstY > cell.Column() || sqref.LastY < cell.Column())
                {
                    continue;
                }
                // A table's records are added once even when several of its ranges contain the
                // cell, because the loop breaks after the first match.
                arrayList.AddRange(table.Records);
                break;
            }
        }
        // No matching records gives a Bridge with a null format and an empty hashtable.
        if (arrayList.Count <= 0)
        {
            return new Bridge(format, hashtable, null);
        }
        ArrayList arrayList2 = SortEntries(arrayList);
        for (int k = 0; k < arrayList2.Count; k++)
        {
            FormulaCell3 rule = (FormulaCell3)arrayList2[k];
            RecordTable host = rule.Host;
            // Finds the host range that contains the cell, to pass to the renderers. If none
            // matches, sqref2 keeps the last range checked, or its default value when the host has
            // no ranges.
            RangeBounds sqref2 = default(RangeBounds);
            for (int m = 0; m < host.Ranges.Count; m++)
            {
                sqref2 = (RangeBounds)host.Ranges[m];
                if (sqref2.FirstX <= cell.Row() && sqref2.LastX >= cell.Row() && sqref2.FirstY <= cell.Column() && sqref2.LastY >= cell.Column())
                {
                    break;
                }
            }
            // A null result means the rule did not apply to this cell and is skipped.
            object result = EvaluateRule(sheet, cell, rule, storage, sqref2);
            if (result == null)
            {
                continue;
            }
            bool isFormat = result is CellFormat7;
            // The format is created lazily on the sheet's records and merged with MergeFlags. With
            // rules in ascending Position, the earliest rule to mark a kind keeps it.
            if (isFormat)
            {
                if (format == null)
                {
                    format = new CellFormat7(sheet.Records());
                }
                MergeFlags(format, (CellFormat7)result);
            }
            // A shared rule with a result ends evaluation. A format result returns the format
            // merged so far. Any other result is stored under its ToString() key unless that key
            // already exists, and the hashtable gathered so far is returned.
            if (rule.IsShared)
            {
                if (isFormat)
                {
                    return new Bridge(format, null, null);
                }
                if (!hashtable.ContainsKey(result.ToString()))
                {
                    hashtable[result.ToString()] = result;
                }
                return new Bridge(null, hashtable, null);
            }
            // A non-shared format result has already been merged, so only content results go on to
            // the checks below.
            if (isFormat)
            {
                continue;
            }
            CellContent content = (CellContent)result;
            // A color scale is dropped when an earlier format result already marked Fill.
            if (format != null && format.amim(RecordKind4.Fill) && content is ColorScaleRenderer)
            {
                continue;
            }
            // Color scale, data bar and icon set results share one hashtable key, and the first of
            // them to reach this point claims it. Later ones are ignored, and any other
            // CellContent type is not stored.
            if (content is ColorScaleRenderer && !hashtable.Contains("ICO1"))
            {
                hashtable["ICO1"] = content;
                continue;
            }
            if (content is GradientShapeBuilder && !hashtable.Contains("ICO1"))
            {
                hashtable["ICO1"] = content;
                continue;
            }
            if (content is SheetObjectRenderer && !hashtable.Contains("ICO1"))
            {
                hashtable["ICO1"] = content;
            }
        }
        return new Bridge(format, hashtable, null);
    }

    /// <summary>
    /// Normalises the cell's computed value for comparison. Text accepted by IsValidNumericText
    /// becomes a double through ParseDouble, and an int becomes a double, so 7 becomes 7.0.
    /// Anything else, including null, non-numeric text and other numeric types such as long, is
    /// returned as it is.
    /// </summary>
    private static object GetComparableValue(Cell cell)
    {
        object obj = cell.ComputedValue();
        if (obj != null)
        {
            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.String:
                    if (SpreadsheetUtilities.IsValidNumericText((string)obj))
                    {
                        return EnumTextConverter2.ParseDouble((string)obj);
                    }
                    break;
                case TypeCode.Int32:
                    obj = (double)(int)obj;
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Tests the cell value against two bounds that may come in either order. For low 10, high 1
    /// and a cell value of 5, the &lt;= check is false, so the bounds are swapped to 1 and 10. Both
    /// checks then pass, so LOGICAL returns true and &lt;&gt; returns false.
    /// </summary>
    private static bool IsBetween(string op, object low, object high, Cell cell, bool flag)
    {
        object value = GetComparableValue(cell);
        object ordered = CriteriaEvaluator.CompareObjectsDefault(low, high, "<=", flag);
        // If the bounds cannot be compared to a bool, neither ordering is known, so the test
        // fails.
        if (ordered == null || !(ordered is bool))
        {
            return false;
        }
        if (!(bool)ordered)
        {
            object swap = low;
            low = high;
            high = swap;
        }
        object value2 = CriteriaEvaluator.CompareObjectsDefault(low, value, "<=", flag);
        object obj = CriteriaEvaluator.CompareObjectsDefault(value, high, "<=", flag);
        // A comparison that does not yield a bool, for example against a null value, makes the
        // result false. Any op other than LOGICAL or <> also returns false.
        if (value2 == null || obj == null || !(value2 is bool) || !(obj is bool))
        {
            return false;
        }
        if (op == "LOGICAL")
        {
            return (bool)value2 && (bool)obj;
        }
        if (op == "<>")
        {
            return !(bool)value2 || !(bool)obj;
        }
        return false;
    }

    /// <summary>
    /// The cell value is passed as the left operand, so the comparison reads as cell value, op,
    /// operand. A comparison result that is not a bool counts as no match.
    /// </summary>
    private static bool CompareWithCell(string op, object operand, Cell cell, bool flag)
    {
        object value = GetComparableValue(cell);
        object value2 = CriteriaEvaluator.CompareObjectsDefault(value, operand, op, flag);
        if (value2 != null && value2 is bool)
        {
            return (bool)value2;
        }
        return false;
    }

    /// <summary>
    /// Evaluates one rule against the cell and returns what should be applied, or null when the
    /// rule does not apply. A matching comparison or formula returns rule.Encoder. Icon set, data
    /// bar and color scale rules whose data is present return a renderer built on the storage, cell
    /// and host range instead. The encoded forms are refreshed before anything is read from the
    /// rule.
    /// </summary>
    private static object EvaluateRule(Worksheet2 sheet, Cell cell, FormulaCell3 rule, StorageProxy2 storage, RangeBounds range)
    {
        rule.RefreshEncodedForms();
        switch (rule.ValueType)
        {
            case RecordKind.CellValue:
            case RecordKind.ColorScale:
            case RecordKind.DataBar:
            case RecordKind.IconSet:
                {
                    // Each renderer needs its own data. A color scale, data bar or icon set rule
                    // whose data is null falls through to the operator comparison below.
                    if (rule.ValueType == RecordKind.IconSet && rule.Rules != null)
                    {
                        return new SheetObjectRenderer(rule.Rules, storage, cell, range);
                    }
                    if (rule.ValueType == RecordKind.DataBar && rule.Criteria != null)
                    {
                        return new GradientShapeBuilder(rule.Criteria, storage, cell, range);
                    }
                    if (rule.ValueType == RecordKind.ColorScale && rule.Ranges != null)
                    {
                        return new ColorScaleRenderer(rule.Ranges, storage, cell, range);
                    }
                    // Without an operator kind or a first formula, there is nothing to compare, so
                    // the rule does not apply.
                    if (rule.Kind == PhaseKind.None)
                    {
                        return null;
                    }
                    if (rule.FormulaBytes == null)
                    {
                        return null;
                    }
                    // Equal keeps the initial =. Between and NotBetween read two formulas and use
                    // IsBetween; every other kind reads one formula and uses CompareWithCell.
                    string op = "=";
                    bool single;
                    switch (rule.Kind)
                    {
                        case PhaseKind.Between:
                            op = "LOGICAL";
                            single = false;
                            break;
                        case PhaseKind.Equal:
                            single = true;
                            break;
                        case PhaseKind.GreaterThan:
                            op = ">";
                            single = true;
                            break;
                        case PhaseKind.LessThan:
                            op = "<";
                            single = true;
                            break;
                        case PhaseKind.GreaterOrEqual:
                            op = ">=";
                            single = true;
                            break;
                        case PhaseKind.LessOrEqual:
                            op = "<=";
                            single = true;
                            break;
                        case PhaseKind.NotBetween:
                            op = "<>";
                            single = false;
                            break;
                        case PhaseKind.NotEqual:
                            op = "<>";
                            single = true;
                            break;
                        default:
                            return false;
                    }
                    if (!single)
                    {
                        // The two bound formulas, FormulaBytes and ValueBytes, are parsed with kkk
                        // against this cell and read through the shared storage. The resulting
                        // values go to IsBetween as low and high.
                        DocumentNode first = sheet.Records().rhn().kkk(cell, rule.FormulaBytes, -1);
                        object low = storage.ReadEntry(first, cell);
                        DocumentNode second = sheet.Records().rhn().kkk(cell, rule.ValueBytes, -1);
                        object high = storage.ReadEntry(second, cell);
                        if (!IsBetween(op, low, high, cell, sheet.Records().rgl().adat().xip()))
                        {
                            return null;
                        }
                        return rule.Encoder;
                    }
                    // Single-operand kinds read only FormulaBytes. ValueBytes is not used on this
                    // path.
                    DocumentNode node = sheet.Records().rhn().kkk(cell, rule.FormulaBytes, -1);
                    object operand = storage.ReadEntry(node, cell);
                    if (!CompareWithCell(op, operand, cell, sheet.Records().rgl().adat().xip()))
                    {
                        return null;
                    }
                    return rule.Encoder;
                }
            default:
                {
                    if (rule.FormulaBytes == null)
                    {
                        return null;
                    }
                    // A formula rule matches only when its value converts to boolean true. A null
                    // node, a null value or a conversion result that is not a bool gives null.
                    DocumentNode node = sheet.Records().rhn().kkk(cell, rule.FormulaBytes, -1);
                    object value = null;
                    if (node != null)
                    {
                        value = storage.ReadEntry(node, cell);
                        if (value != null)
                        {
                            value = FormulaHelper.ToBooleanValue(value, sheet.Records().rgl().adat().xip());
                        }
                    }
                    if (value == null || !(value is bool) || !(bool)value)
                    {
                        return null;
                    }
                    return rule.Encoder;
                }
        }
    }
}
