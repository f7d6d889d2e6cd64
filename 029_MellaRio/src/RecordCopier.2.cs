/*
 * Decides which rule records apply to one cell and merges their formatting. Records come from
 * format lists whose ranges contain the cell. They are ordered by ascending Depth, and each is
 * then evaluated by a value comparison, by a formula or as a deferred visual object. Shape results
 * merge into one SheetShape through the first-wins CopyRecordLayout, icon-set, colour-scale and
 * data-bar objects go into a Hashtable, and a marked record stops the scan. ResolveChain lays the
 * merged shape over a caller's shape with CopyRecordStyle, and the other copy routines apply the
 * same change-flag overlay under different gating, guarding or CellFormat edge rules.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordCopier
{
    /// <summary>
    /// Returns the matches for a cell with the caller's shape folded in. CollectMatches gathers the
    /// merged layout and the deferred values. When the result holds an aofy, that shape is overlaid
    /// onto shape, or onto a copy of it, with CopyRecordStyle, and the outcome is stored in aofz. A
    /// null cell, or a null result from CollectMatches, yields a new CopyResult that holds only
    /// shape. With copyShape false the caller's shape itself receives the rule's formatting.
    /// </summary>
    public static CopyResult ResolveChain(SheetContext context, Cell3 cell, SheetShape shape, bool copyShape)
    {
        if (cell == null)
        {
            return new CopyResult(null, null, shape);
        }

        CopyResult result = CollectMatches(context, cell);
        if (result == null)
        {
            return new CopyResult(null, null, shape);
        }

        // With no aofy there is nothing to overlay, so the caller's shape is attached as it is and
        // is not copied, even when copyShape is true.
        if (result.aofy == null)
        {
            result.aofz = shape;
            return result;
        }

        SheetShape target = shape;
        SheetShape source = result.aofy;
        // The fresh SheetShape from context.jsn() takes shape's settings first, so CopyRecordStyle
        // writes only into the copy. Without this step the caller's shape would carry the rule's
        // formatting after the call.
        if (copyShape)
        {
            target = new SheetShape(context.jsn());
            target.CopyFrom(shape);
        }

        // CopyRecordStyle does not consult target's flags, so every change-flagged property of the
        // matched shape replaces what target already had.
        CopyRecordStyle(target, source);
        result.aofz = target;
        return result;
    }

    /// <summary>
    /// Overlays source's change-flagged properties onto target group by group, and each group is
    /// gated by a state test on source. Fonts need IsLocked, borders need IsDisplayed and fills
    /// need IsGrouped. Alignment, rotation and indent need IsSelectable, and number format needs
    /// IsPrintable. A group whose test fails is skipped whole, even when its change flags are set.
    /// Unlike CopyRecordStyle, this method leaves IsMirrored and its related settings alone.
    /// </summary>
    internal static void CopyRecordState(SheetShape target, SheetShape source)
    {
        if (source.HasChange(NodeFlag.FontGroup) && source.IsLocked())
        {
            // Inside each group a property is copied only when source flags it as changed.
            // Target's own flags are never consulted, so source overwrites whatever target held.
            if (source.HasChange(NodeFlag.FontColor))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgm(), source.ChildShapes().vhi());
            }

            if (source.HasChange(NodeFlag.FontSize))
            {
                target.ChildShapes().vgo(source.ChildShapes().vhb());
            }

            if (source.HasChange(NodeFlag.FontName))
            {
                // Font name, the border edges and the fill colours get an explicit SetChangeFlag
                // in this method. The other font setters are called without one.
                target.ChildShapes().vfs.fnq(source.ChildShapes().vfs);
                target.SetChangeFlag(NodeFlag.FontName);
            }

            if (source.HasChange(NodeFlag.FontItalic))
            {
                target.ChildShapes().vgm(source.ChildShapes().vgl());
            }

            if (source.HasChange(NodeFlag.FontBold))
            {
                target.ChildShapes().vgo(source.ChildShapes().vgn());
            }

            if (source.HasChange(NodeFlag.FontUnderline))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgx());
            }

            if (source.HasChange(NodeFlag.FontScript))
            {
                target.ChildShapes().vgf(source.ChildShapes().vgt());
            }

            if (source.HasChange(NodeFlag.FontStrikeout))
            {
                target.ChildShapes().vgn(source.ChildShapes().vgr());
            }
        }

        if (source.HasChange(NodeFlag.BorderGroup) && source.IsDisplayed())
        {
            // Each edge has its own change flag, so a source that changed only its left border
            // leaves the other five edges of target as they were.
            if (source.HasChange(NodeFlag.LeftBorder))
            {
                target.TextBody()[BorderEdge.Left].aybs(source.TextBody()[BorderEdge.Left]);
                target.SetChangeFlag(NodeFlag.LeftBorder);
            }

            if (source.HasChange(NodeFlag.RightBorder))
            {
                target.TextBody()[BorderEdge.Right].aybs(source.TextBody()[BorderEdge.Right]);
                target.SetChangeFlag(NodeFlag.RightBorder);
            }

            if (source.HasChange(NodeFlag.TopBorder))
            {
                target.TextBody()[BorderEdge.Top].aybs(source.TextBody()[BorderEdge.Top]);
                target.SetChangeFlag(NodeFlag.TopBorder);
            }

            if (source.HasChange(NodeFlag.BottomBorder))
            {
                target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody()[BorderEdge.Bottom]);
                target.SetChangeFlag(NodeFlag.BottomBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalUpBorder))
            {
                target.TextBody()[BorderEdge.DiagonalUp].aybs(source.TextBody()[BorderEdge.DiagonalUp]);
                target.SetChangeFlag(NodeFlag.DiagonalUpBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalDownBorder))
            {
                target.TextBody()[BorderEdge.DiagonalDown].aybs(source.TextBody()[BorderEdge.DiagonalDown]);
                target.SetChangeFlag(NodeFlag.DiagonalDownBorder);
            }
        }

        if (source.HasChange(NodeFlag.FillGroup) && source.IsGrouped())
        {
            // FillPattern is applied before FillBackground because the background branch below
            // tests target.Placement(). That test therefore sees source's pattern whenever source
            // changed the pattern.
            if (source.HasChange(NodeFlag.FillPattern))
            {
                target.Placement(source.Placement());
            }

            if (source.HasChange(NodeFlag.FillForeground))
            {
                target.amfi.fnq(source.amfi);
                target.SetChangeFlag(NodeFlag.FillForeground);
            }

            if (source.HasChange(NodeFlag.FillBackground))
            {
                // A target pattern of None or Solid is forced to Solid, source.ForegroundFill is
                // written into amfi and FillForeground is flagged. For any other AlignmentCode the
                // pattern is kept, the value goes into ForegroundFill and FillBackground is
                // flagged instead.
                if (target.Placement() == AlignmentCode.None || target.Placement() == AlignmentCode.Solid)
                {
                    target.Placement(AlignmentCode.Solid);
                    target.amfi.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillForeground);
                }
                else
                {
                    target.ForegroundFill.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillBackground);
                }
            }
        }

        // These three properties share the IsSelectable gate but are tested separately, so each
        // one copies only when its own flag is set on source.
        if (source.HasChange(NodeFlag.HorizontalAlignment) && source.IsSelectable())
        {
            target.Category(source.Category());
        }

        if (source.HasChange(NodeFlag.TextRotation) && source.IsSelectable())
        {
            target.Rotation(source.Rotation());
        }

        if (source.HasChange(NodeFlag.Indent) && source.IsSelectable())
        {
            target.Transparency(source.Transparency());
        }

        if (source.HasChange(NodeFlag.NumberFormat) && source.IsPrintable())
        {
            // Text and PresenceFlags are always copied as a pair, so target never gets source's
            // number format without source's LevelByte.
            target.Text(source.Text());
            target.PresenceFlags(source.LevelByte());
        }
    }

    /// <summary>
    /// Does the same overlay as CopyRecordState without the per-group state tests, so every
    /// change-flagged property of source replaces target's. It also manages IsMirrored: a fill
    /// change clears it on target, and a mirrored source sets it again along with Spacing, Effect
    /// and both colours. ResolveChain uses this method to lay the matched rule shape over the
    /// caller's shape.
    /// </summary>
    internal static void CopyRecordStyle(SheetShape target, SheetShape source)
    {
        if (source.HasChange(NodeFlag.FontGroup))
        {
            if (source.HasChange(NodeFlag.FontColor))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgm(), source.ChildShapes().vhi());
            }

            if (source.HasChange(NodeFlag.FontSize))
            {
                target.ChildShapes().vgo(source.ChildShapes().vhb());
            }

            if (source.HasChange(NodeFlag.FontName))
            {
                target.ChildShapes().vfs.fnq(source.ChildShapes().vfs);
                target.SetChangeFlag(NodeFlag.FontName);
            }

            if (source.HasChange(NodeFlag.FontItalic))
            {
                target.ChildShapes().vgm(source.ChildShapes().vgl());
            }

            if (source.HasChange(NodeFlag.FontBold))
            {
                target.ChildShapes().vgo(source.ChildShapes().vgn());
            }

            if (source.HasChange(NodeFlag.FontUnderline))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgx());
            }

            if (source.HasChange(NodeFlag.FontScript))
            {
                target.ChildShapes().vgf(source.ChildShapes().vgt());
            }

            if (source.HasChange(NodeFlag.FontStrikeout))
            {
                target.ChildShapes().vgn(source.ChildShapes().vgr());
            }
        }

        if (source.HasChange(NodeFlag.BorderGroup))
        {
            if (source.HasChange(NodeFlag.LeftBorder))
            {
                target.TextBody()[BorderEdge.Left].aybs(source.TextBody()[BorderEdge.Left]);
                target.SetChangeFlag(NodeFlag.LeftBorder);
            }

            if (source.HasChange(NodeFlag.RightBorder))
            {
                target.TextBody()[BorderEdge.Right].aybs(source.TextBody()[BorderEdge.Right]);
                target.SetChangeFlag(NodeFlag.RightBorder);
            }

            if (source.HasChange(NodeFlag.TopBorder))
            {
                target.TextBody()[BorderEdge.Top].aybs(source.TextBody()[BorderEdge.Top]);
                target.SetChangeFlag(NodeFlag.TopBorder);
            }

            if (source.HasChange(NodeFlag.BottomBorder))
            {
                target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody()[BorderEdge.Bottom]);
                target.SetChangeFlag(NodeFlag.BottomBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalUpBorder))
            {
                target.TextBody()[BorderEdge.DiagonalUp].aybs(source.TextBody()[BorderEdge.DiagonalUp]);
                target.SetChangeFlag(NodeFlag.DiagonalUpBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalDownBorder))
            {
                target.TextBody()[BorderEdge.DiagonalDown].aybs(source.TextBody()[BorderEdge.DiagonalDown]);
                target.SetChangeFlag(NodeFlag.DiagonalDownBorder);
            }
        }

        if (source.HasChange(NodeFlag.FillGroup))
        {
            // Clearing the flag first lets a plain fill from source replace a mirrored fill on
            // target. The block after the fill group restores mirrored state only when source
            // itself is mirrored.
            if (target.IsMirrored())
            {
                target.IsMirrored(false);
            }

            if (source.HasChange(NodeFlag.FillPattern))
            {
                target.Placement(source.Placement());
            }

            if (source.HasChange(NodeFlag.FillForeground))
            {
                target.amfi.fnq(source.amfi);
                target.SetChangeFlag(NodeFlag.FillForeground);
            }

            if (source.HasChange(NodeFlag.FillBackground))
            {
                // This branch follows the same pattern rule as CopyRecordState, but it also clears
                // IsMirrored before forcing Solid.
                if (target.Placement() == AlignmentCode.None || target.Placement() == AlignmentCode.Solid)
                {
                    target.IsMirrored(false);
                    target.Placement(AlignmentCode.Solid);
                    target.amfi.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillForeground);
                }
                else
                {
                    target.ForegroundFill.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillBackground);
                }
            }
        }

        // This block runs whenever source is mirrored, even without a FillGroup change. It flags
        // both FillForeground and FillBackground on target, so a later first-wins merge sees the
        // fill as already set.
        if (source.IsMirrored())
        {
            target.IsMirrored(true);
            target.Spacing(source.Spacing());
            target.Effect(source.Effect());
            target.BackgroundColor(source.BackgroundColor());
            target.SetChangeFlag(NodeFlag.FillForeground);
            target.ForegroundColor(source.ForegroundColor());
            target.SetChangeFlag(NodeFlag.FillBackground);
        }

        // Alignment, rotation, indent and number format depend only on source's own flags here,
        // with no state test.
        if (source.HasChange(NodeFlag.HorizontalAlignment))
        {
            target.Category(source.Category());
        }

        if (source.HasChange(NodeFlag.TextRotation))
        {
            target.Rotation(source.Rotation());
        }

        if (source.HasChange(NodeFlag.Indent))
        {
            target.Transparency(source.Transparency());
        }

        if (source.HasChange(NodeFlag.NumberFormat))
        {
            target.Text(source.Text());
            target.PresenceFlags(source.LevelByte());
        }
    }

    /// <summary>
    /// Performs the first-wins merge used by CollectMatches. A property of source is copied only
    /// when source flags it and target does not, so the record applied earliest, which has the
    /// lowest Depth after SortAscending, keeps each property. For example, when rules at depth 0
    /// and depth 2 both set a font size, depth 0 runs first and its size stays. Two parts step
    /// outside this rule: the solid branch of FillBackground, and the mirrored block.
    /// </summary>
    internal static void CopyRecordLayout(SheetShape target, SheetShape source)
    {
        if (source.HasChange(NodeFlag.FontGroup))
        {
            if (source.HasChange(NodeFlag.FontColor) && !target.HasChange(NodeFlag.FontColor))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgm(), source.ChildShapes().vhi());
            }

            if (source.HasChange(NodeFlag.FontSize) && !target.HasChange(NodeFlag.FontSize))
            {
                target.ChildShapes().vgo(source.ChildShapes().vhb());
            }

            // In this method, font name is the only font property whose branch sets its flag
            // explicitly. The guards on the other font properties see only flags that target
            // already carried or that their setters set.
            if (source.HasChange(NodeFlag.FontName) && !target.HasChange(NodeFlag.FontName))
            {
                target.ChildShapes().vfs.fnq(source.ChildShapes().vfs);
                target.SetChangeFlag(NodeFlag.FontName);
            }

            if (source.HasChange(NodeFlag.FontItalic) && !target.HasChange(NodeFlag.FontItalic))
            {
                target.ChildShapes().vgm(source.ChildShapes().vgl());
            }

            if (source.HasChange(NodeFlag.FontBold) && !target.HasChange(NodeFlag.FontBold))
            {
                target.ChildShapes().vgo(source.ChildShapes().vgn());
            }

            if (source.HasChange(NodeFlag.FontUnderline) && !target.HasChange(NodeFlag.FontUnderline))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgx());
            }

            if (source.HasChange(NodeFlag.FontScript) && !target.HasChange(NodeFlag.FontScript))
            {
                target.ChildShapes().vgf(source.ChildShapes().vgt());
            }

            if (source.HasChange(NodeFlag.FontStrikeout) && !target.HasChange(NodeFlag.FontStrikeout))
            {
                target.ChildShapes().vgn(source.ChildShapes().vgr());
            }
        }

        if (source.HasChange(NodeFlag.BorderGroup))
        {
            if (source.HasChange(NodeFlag.LeftBorder) && !target.HasChange(NodeFlag.LeftBorder))
            {
                target.TextBody()[BorderEdge.Left].aybs(source.TextBody()[BorderEdge.Left]);
                target.SetChangeFlag(NodeFlag.LeftBorder);
            }

            if (source.HasChange(NodeFlag.RightBorder) && !target.HasChange(NodeFlag.RightBorder))
            {
                target.TextBody()[BorderEdge.Right].aybs(source.TextBody()[BorderEdge.Right]);
                target.SetChangeFlag(NodeFlag.RightBorder);
            }

            if (source.HasChange(NodeFlag.TopBorder) && !target.HasChange(NodeFlag.TopBorder))
            {
                target.TextBody()[BorderEdge.Top].aybs(source.TextBody()[BorderEdge.Top]);
                target.SetChangeFlag(NodeFlag.TopBorder);
            }

            if (source.HasChange(NodeFlag.BottomBorder) && !target.HasChange(NodeFlag.BottomBorder))
            {
                target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody()[BorderEdge.Bottom]);
                target.SetChangeFlag(NodeFlag.BottomBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalUpBorder) && !target.HasChange(NodeFlag.DiagonalUpBorder))
            {
                target.TextBody()[BorderEdge.DiagonalUp].aybs(source.TextBody()[BorderEdge.DiagonalUp]);
                target.SetChangeFlag(NodeFlag.DiagonalUpBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalDownBorder) && !target.HasChange(NodeFlag.DiagonalDownBorder))
            {
                target.TextBody()[BorderEdge.DiagonalDown].aybs(source.TextBody()[BorderEdge.DiagonalDown]);
                target.SetChangeFlag(NodeFlag.DiagonalDownBorder);
            }
        }

        if (source.HasChange(NodeFlag.FillGroup))
        {
            // The pattern is guarded here, so the pattern from an earlier record also decides
            // which branch a later background value takes below.
            if (source.HasChange(NodeFlag.FillPattern) && !target.HasChange(NodeFlag.FillPattern))
            {
                target.Placement(source.Placement());
            }

            if (source.HasChange(NodeFlag.FillForeground) && !target.HasChange(NodeFlag.FillForeground))
            {
                target.amfi.fnq(source.amfi);
                target.SetChangeFlag(NodeFlag.FillForeground);
            }

            if (source.HasChange(NodeFlag.FillBackground))
            {
                // When target's pattern is None or Solid, the background value lands in amfi as a
                // foreground, so the guard checks FillForeground. A depth-0 rule that set a
                // foreground colour therefore blocks a later rule's background from replacing it.
                if (target.Placement() == AlignmentCode.None || target.Placement() == AlignmentCode.Solid)
                {
                    if (!target.HasChange(NodeFlag.FillForeground))
                    {
                        target.IsMirrored(false);
                        target.Placement(AlignmentCode.Solid);
                        target.amfi.fnq(source.ForegroundFill);
                        target.SetChangeFlag(NodeFlag.FillForeground);
                    }
                }
                else if (!target.HasChange(NodeFlag.FillBackground))
                {
                    target.ForegroundFill.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillBackground);
                }
            }
        }

        // Target flags do not guard this block. Every mirrored source re-applies its spacing,
        // effect and colours, so for these settings the last mirrored record in Depth order wins.
        if (source.IsMirrored())
        {
            target.IsMirrored(true);
            target.Spacing(source.Spacing());
            target.Effect(source.Effect());
            target.BackgroundColor(source.BackgroundColor());
            target.SetChangeFlag(NodeFlag.FillForeground);
            target.ForegroundColor(source.ForegroundColor());
            target.SetChangeFlag(NodeFlag.FillBackground);
        }

        if (source.HasChange(NodeFlag.HorizontalAlignment) && !target.HasChange(NodeFlag.HorizontalAlignment))
        {
            target.Category(source.Category());
        }

        if (source.HasChange(NodeFlag.TextRotation) && !target.HasChange(NodeFlag.TextRotation))
        {
            target.Rotation(source.Rotation());
        }

        if (source.HasChange(NodeFlag.Indent) && !target.HasChange(NodeFlag.Indent))
        {
            target.Transparency(source.Transparency());
        }

        if (source.HasChange(NodeFlag.NumberFormat) && !target.HasChange(NodeFlag.NumberFormat))
        {
            target.Text(source.Text());
            target.PresenceFlags(source.LevelByte());
        }
    }

    /// <summary>
    /// Performs a mixed merge. Most font properties and FillForeground copy only when target has
    /// not flagged them. Borders, FillPattern, FillBackground, alignment, rotation, indent and
    /// number format always take source's values. FontName has its own test against parent, and the
    /// mirrored handling matches the tail of CopyRecordStyle.
    /// </summary>
    internal static void CopyRecordWithParent(SheetShape target, SheetShape source, SheetShape parent)
    {
        if (source.HasChange(NodeFlag.FontGroup))
        {
            if (source.HasChange(NodeFlag.FontColor) && !target.HasChange(NodeFlag.FontColor))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgm(), source.ChildShapes().vhi());
            }

            if (source.HasChange(NodeFlag.FontSize) && !target.HasChange(NodeFlag.FontSize))
            {
                target.ChildShapes().vgo(source.ChildShapes().vhb());
            }

            // FontName is copied when target has no ExistingChildShapes, or when the fns check of
            // target's font name against parent's ChildShapes().vfs returns true. Parent is read
            // only in the second case, because || stops as soon as the first test holds.
            if (source.HasChange(NodeFlag.FontName))
            {
                if (target.ExistingChildShapes() == null || target.ExistingChildShapes().vfs.fns(parent.ChildShapes().vfs))
                {
                    target.ChildShapes().vfs.fnq(source.ChildShapes().vfs);
                    target.SetChangeFlag(NodeFlag.FontName);
                }
            }

            if (source.HasChange(NodeFlag.FontItalic) && !target.HasChange(NodeFlag.FontItalic))
            {
                target.ChildShapes().vgm(source.ChildShapes().vgl());
            }

            if (source.HasChange(NodeFlag.FontBold) && !target.HasChange(NodeFlag.FontBold))
            {
                target.ChildShapes().vgo(source.ChildShapes().vgn());
            }

            if (source.HasChange(NodeFlag.FontUnderline) && !target.HasChange(NodeFlag.FontUnderline))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgx());
            }

            if (source.HasChange(NodeFlag.FontScript) && !target.HasChange(NodeFlag.FontScript))
            {
                target.ChildShapes().vgf(source.ChildShapes().vgt());
            }

            if (source.HasChange(NodeFlag.FontStrikeout) && !target.HasChange(NodeFlag.FontStrikeout))
            {
                target.ChildShapes().vgn(source.ChildShapes().vgr());
            }
        }

        if (source.HasChange(NodeFlag.BorderGroup))
        {
            if (source.HasChange(NodeFlag.LeftBorder))
            {
                target.TextBody()[BorderEdge.Left].aybs(source.TextBody()[BorderEdge.Left]);
                target.SetChangeFlag(NodeFlag.LeftBorder);
            }

            if (source.HasChange(NodeFlag.RightBorder))
            {
                target.TextBody()[BorderEdge.Right].aybs(source.TextBody()[BorderEdge.Right]);
                target.SetChangeFlag(NodeFlag.RightBorder);
            }

            if (source.HasChange(NodeFlag.TopBorder))
            {
                target.TextBody()[BorderEdge.Top].aybs(source.TextBody()[BorderEdge.Top]);
                target.SetChangeFlag(NodeFlag.TopBorder);
            }

            if (source.HasChange(NodeFlag.BottomBorder))
            {
                target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody()[BorderEdge.Bottom]);
                target.SetChangeFlag(NodeFlag.BottomBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalUpBorder))
            {
                target.TextBody()[BorderEdge.DiagonalUp].aybs(source.TextBody()[BorderEdge.DiagonalUp]);
                target.SetChangeFlag(NodeFlag.DiagonalUpBorder);
            }

            if (source.HasChange(NodeFlag.DiagonalDownBorder))
            {
                target.TextBody()[BorderEdge.DiagonalDown].aybs(source.TextBody()[BorderEdge.DiagonalDown]);
                target.SetChangeFlag(NodeFlag.DiagonalDownBorder);
            }
        }

        if (source.HasChange(NodeFlag.FillGroup))
        {
            // The pattern is copied unguarded, while FillForeground just below keeps target's
            // flagged value. A target can therefore end up with source's pattern and its own
            // foreground.
            if (source.HasChange(NodeFlag.FillPattern))
            {
                target.Placement(source.Placement());
            }

            if (source.HasChange(NodeFlag.FillForeground) && !target.HasChange(NodeFlag.FillForeground))
            {
                target.amfi.fnq(source.amfi);
                target.SetChangeFlag(NodeFlag.FillForeground);
            }

            if (source.HasChange(NodeFlag.FillBackground))
            {
                // A mirrored target loses that state in this branch. The mirrored block further
                // down sets it again only when source is mirrored.
                if (target.Placement() == AlignmentCode.None || target.Placement() == AlignmentCode.Solid)
                {
                    target.IsMirrored(false);
                    target.Placement(AlignmentCode.Solid);
                    target.amfi.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillForeground);
                }
                else
                {
                    target.ForegroundFill.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillBackground);
                }
            }
        }

        if (source.IsMirrored())
        {
            target.IsMirrored(true);
            target.Spacing(source.Spacing());
            target.Effect(source.Effect());
            target.BackgroundColor(source.BackgroundColor());
            target.SetChangeFlag(NodeFlag.FillForeground);
            target.ForegroundColor(source.ForegroundColor());
            target.SetChangeFlag(NodeFlag.FillBackground);
        }

        if (source.HasChange(NodeFlag.HorizontalAlignment))
        {
            target.Category(source.Category());
        }

        if (source.HasChange(NodeFlag.TextRotation))
        {
            target.Rotation(source.Rotation());
        }

        if (source.HasChange(NodeFlag.Indent))
        {
            target.Transparency(source.Transparency());
        }

        if (source.HasChange(NodeFlag.NumberFormat))
        {
            target.Text(source.Text());
            target.PresenceFlags(source.LevelByte());
        }
    }

    /// <summary>
    /// Fonts copy from source unconditionally. Each of the four straight border edges copies only
    /// when format allows that edge, and each copied edge stores (int)key in bindings under its
    /// BorderEdge, overwriting any earlier entry. Diagonal edges are not copied here, and ypj and
    /// ypl supply fallback borders. Fills follow the usual pattern rule, while alignment, rotation,
    /// indent, number format and mirrored state are not touched.
    /// </summary>
    internal static void CopyRecordWithBindings(SheetShape target, SheetShape source, CellFormat format, CellKey key, Hashtable bindings)
    {
        if (source.HasChange(NodeFlag.FontGroup))
        {
            if (source.HasChange(NodeFlag.FontColor))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgm(), source.ChildShapes().vhi());
            }

            if (source.HasChange(NodeFlag.FontSize))
            {
                target.ChildShapes().vgo(source.ChildShapes().vhb());
            }

            if (source.HasChange(NodeFlag.FontName))
            {
                target.ChildShapes().vfs.fnq(source.ChildShapes().vfs);
                target.SetChangeFlag(NodeFlag.FontName);
            }

            if (source.HasChange(NodeFlag.FontItalic))
            {
                target.ChildShapes().vgm(source.ChildShapes().vgl());
            }

            if (source.HasChange(NodeFlag.FontBold))
            {
                target.ChildShapes().vgo(source.ChildShapes().vgn());
            }

            if (source.HasChange(NodeFlag.FontUnderline))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgx());
            }

            if (source.HasChange(NodeFlag.FontScript))
            {
                target.ChildShapes().vgf(source.ChildShapes().vgt());
            }

            if (source.HasChange(NodeFlag.FontStrikeout))
            {
                target.ChildShapes().vgn(source.ChildShapes().vgr());
            }
        }

        if (source.HasChange(NodeFlag.BorderGroup))
        {
            // Each edge pairs with its own format field: Left with rms, Right with rmt, Top with
            // rmq and Bottom with rmr.
            if (source.HasChange(NodeFlag.LeftBorder) && format.rms)
            {
                target.TextBody()[BorderEdge.Left].aybs(source.TextBody()[BorderEdge.Left]);
                bindings[BorderEdge.Left] = (int)key;
                target.SetChangeFlag(NodeFlag.LeftBorder);
            }

            if (source.HasChange(NodeFlag.RightBorder) && format.rmt)
            {
                target.TextBody()[BorderEdge.Right].aybs(source.TextBody()[BorderEdge.Right]);
                bindings[BorderEdge.Right] = (int)key;
                target.SetChangeFlag(NodeFlag.RightBorder);
            }

            if (source.HasChange(NodeFlag.TopBorder) && format.rmq)
            {
                target.TextBody()[BorderEdge.Top].aybs(source.TextBody()[BorderEdge.Top]);
                bindings[BorderEdge.Top] = (int)key;
                target.SetChangeFlag(NodeFlag.TopBorder);
            }

            if (source.HasChange(NodeFlag.BottomBorder) && format.rmr)
            {
                target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody()[BorderEdge.Bottom]);
                bindings[BorderEdge.Bottom] = (int)key;
                target.SetChangeFlag(NodeFlag.BottomBorder);
            }

            // The ypj border fills Top when rmu is set and Bottom when rmv is set, but only where
            // that edge's direct field, rmq or rmr, is false. An edge that is allowed directly
            // therefore never gets the fallback. For example, with rmq true and no TopBorder
            // change on source, Top stays untouched even when rmu is true. The fallback ignores
            // source's TopBorder and BottomBorder flags but still needs the BorderGroup change.
            if (source.TextBody().ypj() != null)
            {
                if (format.rmu && !format.rmq)
                {
                    target.TextBody()[BorderEdge.Top].aybs(source.TextBody().ypj());
                    bindings[BorderEdge.Top] = (int)key;
                    target.SetChangeFlag(NodeFlag.TopBorder);
                }

                if (format.rmv && !format.rmr)
                {
                    target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody().ypj());
                    bindings[BorderEdge.Bottom] = (int)key;
                    target.SetChangeFlag(NodeFlag.BottomBorder);
                }
            }

            // The ypl border plays the same role for the sides: Left when rmw is set and rms is
            // not, and Right when rmx is set and rmt is not.
            if (source.TextBody().ypl() != null)
            {
                if (format.rmw && !format.rms)
                {
                    target.TextBody()[BorderEdge.Left].aybs(source.TextBody().ypl());
                    bindings[BorderEdge.Left] = (int)key;
                    target.SetChangeFlag(NodeFlag.LeftBorder);
                }

                if (format.rmx && !format.rmt)
                {
                    target.TextBody()[BorderEdge.Right].aybs(source.TextBody().ypl());
                    bindings[BorderEdge.Right] = (int)key;
                    target.SetChangeFlag(NodeFlag.RightBorder);
                }
            }
        }

        if (source.HasChange(NodeFlag.FillGroup))
        {
            if (source.HasChange(NodeFlag.FillPattern))
            {
                target.Placement(source.Placement());
            }

            if (source.HasChange(NodeFlag.FillForeground))
            {
                target.amfi.fnq(source.amfi);
                target.SetChangeFlag(NodeFlag.FillForeground);
            }

            if (source.HasChange(NodeFlag.FillBackground))
            {
                if (target.Placement() == AlignmentCode.None || target.Placement() == AlignmentCode.Solid)
                {
                    target.Placement(AlignmentCode.Solid);
                    target.amfi.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillForeground);
                    // Returning here ends the method. The fill group is its last step, so the only
                    // thing skipped is the ForegroundFill write that belongs to the other branch.
                    return;
                }

                target.ForegroundFill.fnq(source.ForegroundFill);
                target.SetChangeFlag(NodeFlag.FillBackground);
            }
        }
    }

    /// <summary>
    /// Handles borders and fills the same way as CopyRecordWithBindings, but bindings receives
    /// index instead of a cast key, and alignment, rotation and indent are copied afterwards.
    /// Number format and mirrored state keep the values target already has.
    /// </summary>
    internal static void CopyRecordWithIndex(SheetShape target, SheetShape source, CellFormat format, int index, Hashtable bindings)
    {
        if (source.HasChange(NodeFlag.FontGroup))
        {
            if (source.HasChange(NodeFlag.FontColor))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgm(), source.ChildShapes().vhi());
            }

            if (source.HasChange(NodeFlag.FontSize))
            {
                target.ChildShapes().vgo(source.ChildShapes().vhb());
            }

            if (source.HasChange(NodeFlag.FontName))
            {
                target.ChildShapes().vfs.fnq(source.ChildShapes().vfs);
                target.SetChangeFlag(NodeFlag.FontName);
            }

            if (source.HasChange(NodeFlag.FontItalic))
            {
                target.ChildShapes().vgm(source.ChildShapes().vgl());
            }

            if (source.HasChange(NodeFlag.FontBold))
            {
                target.ChildShapes().vgo(source.ChildShapes().vgn());
            }

            if (source.HasChange(NodeFlag.FontUnderline))
            {
                target.ChildShapes().vgh(source.ChildShapes().vgx());
            }

            if (source.HasChange(NodeFlag.FontScript))
            {
                target.ChildShapes().vgf(source.ChildShapes().vgt());
            }

            if (source.HasChange(NodeFlag.FontStrikeout))
            {
                target.ChildShapes().vgn(source.ChildShapes().vgr());
            }
        }

        if (source.HasChange(NodeFlag.BorderGroup))
        {
            if (source.HasChange(NodeFlag.LeftBorder) && format.rms)
            {
                target.TextBody()[BorderEdge.Left].aybs(source.TextBody()[BorderEdge.Left]);
                // Both binding variants store plain int values, so a consumer of bindings sees the
                // same value type whichever variant filled it.
                bindings[BorderEdge.Left] = index;
                target.SetChangeFlag(NodeFlag.LeftBorder);
            }

            if (source.HasChange(NodeFlag.RightBorder) && format.rmt)
            {
                target.TextBody()[BorderEdge.Right].aybs(source.TextBody()[BorderEdge.Right]);
                bindings[BorderEdge.Right] = index;
                target.SetChangeFlag(NodeFlag.RightBorder);
            }

            if (source.HasChange(NodeFlag.TopBorder) && format.rmq)
            {
                target.TextBody()[BorderEdge.Top].aybs(source.TextBody()[BorderEdge.Top]);
                bindings[BorderEdge.Top] = index;
                target.SetChangeFlag(NodeFlag.TopBorder);
            }

            if (source.HasChange(NodeFlag.BottomBorder) && format.rmr)
            {
                target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody()[BorderEdge.Bottom]);
                bindings[BorderEdge.Bottom] = index;
                target.SetChangeFlag(NodeFlag.BottomBorder);
            }

            // The same fallback rules apply here: ypj covers Top and Bottom and ypl covers Left
            // and Right, each only where the edge's direct format field is false.
            if (source.TextBody().ypj() != null)
            {
                if (format.rmu && !format.rmq)
                {
                    target.TextBody()[BorderEdge.Top].aybs(source.TextBody().ypj());
                    bindings[BorderEdge.Top] = index;
                    target.SetChangeFlag(NodeFlag.TopBorder);
                }

                if (format.rmv && !format.rmr)
                {
                    target.TextBody()[BorderEdge.Bottom].aybs(source.TextBody().ypj());
                    bindings[BorderEdge.Bottom] = index;
                    target.SetChangeFlag(NodeFlag.BottomBorder);
                }
            }

            if (source.TextBody().ypl() != null)
            {
                if (format.rmw && !format.rms)
                {
                    target.TextBody()[BorderEdge.Left].aybs(source.TextBody().ypl());
                    bindings[BorderEdge.Left] = index;
                    target.SetChangeFlag(NodeFlag.LeftBorder);
                }

                if (format.rmx && !format.rmt)
                {
                    target.TextBody()[BorderEdge.Right].aybs(source.TextBody().ypl());
                    bindings[BorderEdge.Right] = index;
                    target.SetChangeFlag(NodeFlag.RightBorder);
                }
            }
        }

        if (source.HasChange(NodeFlag.FillGroup))
        {
            if (source.HasChange(NodeFlag.FillPattern))
            {
                target.Placement(source.Placement());
            }

            if (source.HasChange(NodeFlag.FillForeground))
            {
                target.amfi.fnq(source.amfi);
                target.SetChangeFlag(NodeFlag.FillForeground);
            }

            if (source.HasChange(NodeFlag.FillBackground))
            {
                if (target.Placement() == AlignmentCode.None || target.Placement() == AlignmentCode.Solid)
                {
                    target.Placement(AlignmentCode.Solid);
                    target.amfi.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillForeground);
                }
                else
                {
                    target.ForegroundFill.fnq(source.ForegroundFill);
                    target.SetChangeFlag(NodeFlag.FillBackground);
                }
            }
        }

        // These three run after the fill group and outside the border gating, so they depend only
        // on source's own flags.
        if (source.HasChange(NodeFlag.HorizontalAlignment))
        {
            target.Category(source.Category());
        }

        if (source.HasChange(NodeFlag.TextRotation))
        {
            target.Rotation(source.Rotation());
        }

        if (source.HasChange(NodeFlag.Indent))
        {
            target.Transparency(source.Transparency());
        }
    }

    /// <summary>
    /// Returns the first RecordList in context.jvs() that has any range in aydp passing the
    /// containment test against cell's GetRow and GetColumn. Lists and ranges are scanned in order.
    /// It returns null for a null cell or when nothing matches. CollectMatches applies the same
    /// test, so a list found here is one whose records CollectMatches would gather.
    /// </summary>
    internal static RecordList FindEntry(SheetContext context, Cell3 cell)
    {
        if (cell == null)
        {
            return null;
        }

        FormatList formats = context.jvs();
        for (int i = 0; i < formats.Count; i++)
        {
            RecordList list = formats[i];
            for (int j = 0; j < list.aydp.Count; j++)
            {
                // Each aydp entry is unboxed to CellRange7, so an entry of any other type throws
                // InvalidCastException.
                CellRange7 range = (CellRange7)list.aydp[j];
                if (range.StartRow <= cell.GetRow() && range.StartColumn >= cell.GetRow() && range.EndRow <= cell.GetColumn() && range.EndColumn >= cell.GetColumn())
                {
                    return list;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Performs a stable insertion sort on Depth into a new list and does not reorder the input.
    /// Each record goes before the first already-placed record with a strictly greater Depth, or at
    /// the end otherwise. For example, depths 2, 1, 2', 0 give [2], then [1, 2], then [1, 2, 2'],
    /// then [0, 1, 2, 2']. An empty input gives an empty list, and the work grows with the square
    /// of the count.
    /// </summary>
    internal static ArrayList SortAscending(ArrayList records)
    {
        ArrayList sorted = new ArrayList();
        for (int i = 0; i < records.Count; i++)
        {
            FormulaRecord2 record = (FormulaRecord2)records[i];
            bool inserted = false;
            for (int j = 0; j < sorted.Count; j++)
            {
                FormulaRecord2 current = (FormulaRecord2)sorted[j];
                // The strict comparison keeps ties stable. With >= instead, a later record of
                // equal Depth would move ahead of earlier ones.
                if (current.Depth() > record.Depth())
                {
                    sorted.Insert(j, record);
                    inserted = true;
                    break;
                }
            }

            if (!inserted)
            {
                sorted.Add(record);
            }
        }

        return sorted;
    }

    /// <summary>
    /// Gathers every record of each format list with a range containing cell, evaluates the records
    /// from the lowest Depth up and builds a CopyResult. Shape results merge first-wins into one
    /// new SheetShape through CopyRecordLayout. Deferred visual results are kept in results under
    /// the key from RecordTableEnumerator.b("", 9), and a marked record stops the scan at once. The
    /// method returns null only for a null cell.
    /// </summary>
    private static CopyResult CollectMatches(SheetContext context, Cell3 cell)
    {
        if (cell == null)
        {
            return null;
        }

        FormatList formats = context.jvs();
        // The style from context.jsn().rex() receives ahwz(true) once. It is then shared by every
        // EvaluateRule call and by every deferred object created during this scan.
        CellStyle5 style = context.jsn().rex();
        style.ahwz(true);
        SheetShape shape = null;
        CfThresholdBase threshold = null;
        ArrayList records = new ArrayList();
        Hashtable results = new Hashtable();
        for (int i = 0; i < formats.Count; i++)
        {
            RecordList list = formats[i];
            for (int j = 0; j < list.aydp.Count; j++)
            {
                CellRange7 range = (CellRange7)list.aydp[j];
                if (range.StartRow <= cell.GetRow() && range.StartColumn >= cell.GetRow() && range.EndRow <= cell.GetColumn() && range.EndColumn >= cell.GetColumn())
                {
                    // The break stops after the first containing range, so each list's records are
                    // added once even when several of its ranges contain the cell.
                    records.AddRange((ICollection)list.aydt());
                    break;
                }
            }
        }

        // With no candidate records, the result has a null shape and an empty results table.
        if (records.Count <= 0)
        {
            return new CopyResult(shape, results, null);
        }

        ArrayList sorted = SortAscending(records);
        for (int k = 0; k < sorted.Count; k++)
        {
            FormulaRecord2 record = (FormulaRecord2)sorted[k];
            RecordList sheet = record.Sheet;
            CellRange7 matched = default(CellRange7);
            // This finds a range of the record's own Sheet that contains the cell, for use by
            // EvaluateRule and the deferred objects. If no range matches, matched keeps the last
            // range examined, or default(CellRange7) when Sheet has no ranges.
            for (int l = 0; l < sheet.aydp.Count; l++)
            {
                matched = (CellRange7)sheet.aydp[l];
                if (matched.StartRow <= cell.GetRow() && matched.StartColumn >= cell.GetRow() && matched.EndRow <= cell.GetColumn() && matched.EndColumn >= cell.GetColumn())
                {
                    break;
                }
            }

            // A null value means the record does not apply to this cell, and the loop moves on to
            // the next record.
            object value = EvaluateRule(context, cell, record, style, matched);
            if (value == null)
            {
                continue;
            }

            bool isShape = value is SheetShape;
            if (isShape)
            {
                // The merged shape is created on the first shape result only, so it stays null
                // when no rule produces one.
                if (shape == null)
                {
                    shape = new SheetShape(context.jsn());
                }

                // CopyRecordLayout keeps properties that are already flagged, so the settings of
                // the lowest-Depth record survive later ones.
                CopyRecordLayout(shape, (SheetShape)value);
            }

            // A marked record ends the scan after its own result. A shape result returns only the
            // merged shape. Any other result returns results with that value added under its
            // ToString() key if absent, and the merged shape built so far is not included. For
            // example, a depth-0 shape followed by a marked depth-1 icon set returns a null shape.
            if (record.IsMarked())
            {
                if (isShape)
                {
                    return new CopyResult(shape, null, null);
                }

                if (!results.ContainsKey(value.ToString()))
                {
                    results[value.ToString()] = value;
                }

                return new CopyResult(null, results, null);
            }

            if (isShape)
            {
                continue;
            }

            threshold = (CfThresholdBase)value;
            // Once the merged shape carries a FillGroup change, a DeferredFormulaValue is ignored,
            // so a fill from a lower-Depth rule takes precedence over a data bar.
            if (shape != null && shape.HasChange(NodeFlag.FillGroup) && threshold is DeferredFormulaValue)
            {
                continue;
            }

            if (threshold == null)
            {
                continue;
            }

            // Each branch stores threshold only when results lacks the key from the same
            // RecordTableEnumerator.b call. Only the three listed types are stored, and any other
            // CfThresholdBase type is passed over.
            if (threshold is DeferredFormulaValue && !results.Contains(RecordTableEnumerator.b("", 9)))
            {
                results[RecordTableEnumerator.b("", 9)] = threshold;
            }
            else if (threshold is DeferredCellValue && !results.Contains(RecordTableEnumerator.b("", 9)))
            {
                results[RecordTableEnumerator.b("", 9)] = threshold;
            }
            else if (threshold is CellImageRenderer && !results.Contains(RecordTableEnumerator.b("", 9)))
            {
                results[RecordTableEnumerator.b("", 9)] = threshold;
            }
        }

        // The final result carries the merged shape, possibly null, and results. Its third
        // argument is null, and ResolveChain sets aofz afterwards.
        return new CopyResult(shape, results, null);
    }

    /// <summary>
    /// Normalises the cell's Value2 for comparison. An Int32 becomes a double, so 5 is compared as
    /// 5.0 against double operands. A string accepted by TextHelper.ayjr is converted with
    /// CellTokenMapper.ParseDouble. Null and every other type come back unchanged.
    /// </summary>
    private static object GetComparableValue(Cell3 cell)
    {
        object obj = cell.Value2();
        if (obj == null)
        {
            return obj;
        }

        switch (Type.GetTypeCode(obj.GetType()))
        {
            case TypeCode.Int32:
                obj = (double)(int)obj;
                break;
            case TypeCode.String:
                if (TextHelper.ayjr((string)obj))
                {
                    return CellTokenMapper.ParseDouble((string)obj);
                }
                break;
        }

        return obj;
    }

    /// <summary>
    /// Tests the cell value against two bounds with ValueComparer.argi after putting the bounds in
    /// order. Any comparison that does not yield a bool, or a null comparison string, gives false.
    /// The first recognised comparison string means inside, with both tests true. The second means
    /// outside, with either test false, and any other string gives false.
    /// </summary>
    private static bool IsInRange(string comparison, object low, object high, Cell3 cell, bool option)
    {
        object value = GetComparableValue(cell);
        object ordered = ValueComparer.argi(low, high, RecordTableEnumerator.b("", 4), option);
        if (ordered == null || !(ordered is bool))
        {
            return false;
        }

        // When argi reports false for (low, high), the bounds are swapped. A rule written as 10
        // and 1 is then checked as 1 and 10, provided argi returns false for that pair.
        if (!(bool)ordered)
        {
            object swap = low;
            low = high;
            high = swap;
        }

        // Both tests use the same operator string, once as low against the value and once as the
        // value against high, so with ordered bounds the value lies inside when both hold.
        object aboveLow = ValueComparer.argi(low, value, RecordTableEnumerator.b("", 4), option);
        object belowHigh = ValueComparer.argi(value, high, RecordTableEnumerator.b("", 4), option);
        if (aboveLow == null || belowHigh == null || !(aboveLow is bool) || !(belowHigh is bool))
        {
            return false;
        }

        // The comparisons above use their own operator string, so this null check on comparison
        // does not affect them; it only decides the final answer.
        if (comparison == null)
        {
            return false;
        }

        if (comparison == RecordTableEnumerator.b("", 4))
        {
            return (bool)aboveLow && (bool)belowHigh;
        }

        if (comparison == RecordTableEnumerator.b("", 4))
        {
            return !(bool)aboveLow || !(bool)belowHigh;
        }

        return false;
    }

    /// <summary>
    /// Applies comparison with the normalised cell value on the left and operand on the right. Only
    /// a bool result counts, and anything else, null included, gives false.
    /// </summary>
    private static bool CompareValue(string comparison, object operand, Cell3 cell, bool option)
    {
        object obj = null;
        object left = GetComparableValue(cell);
        obj = ValueComparer.argi(left, operand, comparison, option);
        if (obj != null && obj is bool)
        {
            return (bool)obj;
        }

        return false;
    }

    /// <summary>
    /// Evaluates one record against cell. The CellValue, DataBar, ColorScale and IconSet tokens
    /// first return a deferred object when the node for their kind is set. Otherwise they compare
    /// the cell value with one or two evaluated operands. Other tokens evaluate the parsed formula
    /// and apply when it converts to true. On the comparison and formula paths, an applying rule
    /// returns record.Layout and a failing one returns null.
    /// </summary>
    private static object EvaluateRule(SheetContext context, Cell3 cell, FormulaRecord2 record, CellStyle5 style, CellRange7 range)
    {
        // RecomputeParsed is called before any parsed formula or node of the record is read below.
        record.RecomputeParsed();
        TokenKind token = record.Token;
        switch (token)
        {
            case TokenKind.CellValue:
            case TokenKind.DataBar:
            case TokenKind.ColorScale:
            case TokenKind.IconSet:
                // The outer switch reads record.Token, while these checks read record.TokenKind().
                // A kind whose node is null falls through to the comparison path.
                if (record.TokenKind() == TokenKind.IconSet && record.Nodes() != null)
                {
                    return new CellImageRenderer(record.Nodes(), style, cell, range);
                }

                if (record.TokenKind() == TokenKind.ColorScale && record.ReferenceNode() != null)
                {
                    return new DeferredCellValue(record.ReferenceNode(), style, cell, range);
                }

                if (record.TokenKind() == TokenKind.DataBar && record.FunctionNode() != null)
                {
                    return new DeferredFormulaValue(record.FunctionNode(), style, cell, range);
                }

                // A Kind of None or a missing ParsedFormula leaves nothing to test, so the record
                // does not apply.
                if (record.Kind() == MellaRio.ComparisonOperatorType.None)
                {
                    return null;
                }

                if (record.ParsedFormula() == null)
                {
                    return null;
                }

                string comparison = RecordTableEnumerator.b("", 1);
                bool singleOperand = true;
                // Between and NotBetween need two operands and go to IsInRange. Equal keeps the
                // initial comparison string, and the other five single-operand kinds set theirs
                // here.
                switch (record.Kind())
                {
                    case MellaRio.ComparisonOperatorType.Between:
                    case MellaRio.ComparisonOperatorType.NotBetween:
                        comparison = RecordTableEnumerator.b("", 1);
                        singleOperand = false;
                        break;
                    case MellaRio.ComparisonOperatorType.Equal:
                        singleOperand = true;
                        break;
                    case MellaRio.ComparisonOperatorType.NotEqual:
                    case MellaRio.ComparisonOperatorType.Greater:
                    case MellaRio.ComparisonOperatorType.Less:
                    case MellaRio.ComparisonOperatorType.GreaterOrEqual:
                    case MellaRio.ComparisonOperatorType.LessOrEqual:
                        comparison = RecordTableEnumerator.b("", 1);
                        singleOperand = true;
                        break;
                    default:
                        return false;
                }

                if (singleOperand)
                {
                    // The operand is the value that style.ahwz returns for the node khs gives for
                    // cell and ParsedFormula. The comparison option comes from
                    // context.jsn().rdq().acyd().xga().
                    FormulaNode2 node = context.jsn().rew().khs(cell, record.ParsedFormula(), -1);
                    object operand = style.ahwz(node, cell);
                    if (!CompareValue(comparison, operand, cell, context.jsn().rdq().acyd().xga()))
                    {
                        return null;
                    }

                    return record.Layout;
                }

                // The low bound comes from ParsedFormula and the high bound from AltParsedFormula,
                // and IsInRange reorders them if needed.
                FormulaNode2 lowNode = context.jsn().rew().khs(cell, record.ParsedFormula(), -1);
                object low = style.ahwz(lowNode, cell);
                FormulaNode2 highNode = context.jsn().rew().khs(cell, record.AltParsedFormula(), -1);
                object high = style.ahwz(highNode, cell);
                if (!IsInRange(comparison, low, high, cell, context.jsn().rdq().acyd().xga()))
                {
                    return null;
                }

                return record.Layout;
        }

        // The remaining tokens are formula rules, and they apply only when the formula result
        // converts to boolean true through CellValueHelpers.ToBooleanValue.
        if (record.ParsedFormula() == null)
        {
            return null;
        }

        FormulaNode2 formula = context.jsn().rew().khs(cell, record.ParsedFormula(), -1);
        object val = null;
        if (formula != null)
        {
            val = style.ahwz(formula, cell);
            if (val != null)
            {
                val = CellValueHelpers.ToBooleanValue(val, context.jsn().rdq().acyd().xga());
            }
        }

        // A null formula, a null result, a conversion that is not a bool, or false all leave the
        // rule unapplied.
        if (val == null || !(val is bool) || !(bool)val)
        {
            return null;
        }

        return record.Layout;
    }
}
