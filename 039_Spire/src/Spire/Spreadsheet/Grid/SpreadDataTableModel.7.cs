/*
 * Resolves the values used to draw column headers, sort widgets, filter buttons and the column
 * options popup, preferring a per-control override and otherwise falling back to a default style.
 * Every resolver walks the same chain: the grid must be a SpreadDataControlBaseImpl, its
 * StyleManager and that manager's HeaderAppearence must be non-null, and the specific property
 * must be non-null. The first missing link sends the call to the fallback. Fallbacks come from
 * GridVisualStyle, except in the overloads taking an ISpreadDataVisualStyle, which read the passed
 * style instead. Each property resolves on its own, so a HeaderAppearence that sets only some
 * members yields a mix of overridden and default values.
 */
using System.ComponentModel;




using System.Windows;

using System.Windows.Media;

using Spire.Spreadsheet.Cells;

using Spire.Spreadsheet.Cells.Interface;

namespace Spire.Spreadsheet.Grid

{
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize

    {

        /// <summary>
        /// Returns the override brush for header text under the pointer when one is configured,
        /// otherwise the default. A null Grid fails the type test and goes straight to the
        /// fallback, as does a grid of any other type.
        /// </summary>
        internal Brush ResolveHeaderHoverForeground()

        {

            // This type test guards every later cast. Once it passes, each `as` cast yields a
            // non-null control, so the nested checks only need to null-check StyleManager,
            // HeaderAppearence and the property itself.
            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        // A HeaderAppearence that exists but leaves this brush null still falls
                        // through. For example, with StyleManager and HeaderAppearence set but
                        // HeaderHoverForegroundBrush null, the result is
                        // GridVisualStyle.HeaderHoverForegroundBrush.
                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderHoverForegroundBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderHoverForegroundBrush;

                        }

                    }

                }

            }

            // This single exit serves every miss in the chain above: no grid of the right type, no
            // StyleManager, no HeaderAppearence, or no brush.
            return GridVisualStyle.HeaderHoverForegroundBrush;

        }

        /// <summary>
        /// Resolves header cell borders with this model's GridVisualStyle as fallback. The overload
        /// below takes the fallback style from its caller instead.
        /// </summary>
        internal CellBordersInfo ResolveHeaderCellBorders()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderCellBorders !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderCellBorders;

                        }

                    }

                }

            }

            return GridVisualStyle.HeaderCellBorders;

        }

        /// <summary>
        /// Uses the same override chain as the parameterless overload, but reads the fallback from
        /// visualStyle, so a caller can resolve borders against a style other than GridVisualStyle.
        /// An override, when present, still wins over the passed style.
        /// </summary>
        internal CellBordersInfo ResolveHeaderCellBorders(ISpreadDataVisualStyle visualStyle)

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderCellBorders !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderCellBorders;

                        }

                    }

                }

            }

            // visualStyle is read only here. A null argument therefore goes unnoticed while an
            // override exists, and throws NullReferenceException once the chain misses.
            return visualStyle.HeaderCellBorders;

        }

        /// <summary>
        /// Resolves the brush for the inner border of header cells. It pairs with
        /// ResolveHeaderInnerBorderThickness, whose fallback rule differs because that value cannot
        /// be null.
        /// </summary>
        internal Brush ResolveHeaderInnerBorder()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderInnerBorder !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderInnerBorder;

                        }

                    }

                }

            }

            return GridVisualStyle.HeaderInnerBorder;

        }

        /// <summary>
        /// Resolves the background for header options under the pointer. It follows the four-step
        /// chain, so a null override brush means the default is used.
        /// </summary>
        internal Brush ResolveHeaderOptionsHoverBackground()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderOptionsHoverBackground !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderOptionsHoverBackground;

                        }

                    }

                }

            }

            return GridVisualStyle.HeaderOptionsHoverBackground;

        }

        /// <summary>
        /// Resolves the border brush for header options. The override and the default are
        /// independent of the hover and checked backgrounds resolved next to it.
        /// </summary>
        internal Brush ResolveHeaderOptionsBorderBrush()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderOptionsBorderBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderOptionsBorderBrush;

                        }

                    }

                }

            }

            return GridVisualStyle.HeaderOptionsBorderBrush;

        }

        /// <summary>
        /// Resolves the background for header options in the checked state. With a HeaderAppearence
        /// that sets only the hover background, this call still returns
        /// GridVisualStyle.HeaderOptionsCheckedBackground.
        /// </summary>
        internal Brush ResolveHeaderOptionsCheckedBackground()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderOptionsCheckedBackground !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderOptionsCheckedBackground;

                        }

                    }

                }

            }

            return GridVisualStyle.HeaderOptionsCheckedBackground;

        }

        /// <summary>
        /// Unlike the other resolvers, this one has no check on the property itself, because
        /// Thickness is a value type and cannot be null. Once HeaderAppearence exists, its
        /// thickness is returned whether or not it was assigned. The GridVisualStyle thickness
        /// applies only when the grid type, StyleManager or HeaderAppearence is missing.
        /// </summary>
        internal Thickness ResolveHeaderInnerBorderThickness()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        // For example, a HeaderAppearence that overrides only HeaderInnerBorder
                        // still supplies its own HeaderInnerBorderThickness here, whatever that
                        // object holds, rather than GridVisualStyle's value.
                        return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderInnerBorderThickness;

                    }

                }

            }

            return GridVisualStyle.HeaderInnerBorderThickness;

        }

        /// <summary>
        /// Resolves the header font, which is overridden as a whole. A non-null HeaderFont replaces
        /// the default object entirely; it is not merged member by member with
        /// GridVisualStyle.HeaderFont.
        /// </summary>
        internal GridFontInfo ResolveHeaderFont()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderFont !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderFont;

                        }

                    }

                }

            }

            return GridVisualStyle.HeaderFont;

        }

        /// <summary>
        /// Works like the parameterless font resolver but falls back to the caller's visualStyle.
        /// Both overloads return the same override, so they differ only when the chain misses.
        /// </summary>
        internal GridFontInfo ResolveHeaderFont(ISpreadDataVisualStyle visualStyle)

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderFont !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderFont;

                        }

                    }

                }

            }

            // As with the border overload, visualStyle must be non-null whenever no HeaderFont
            // override is reachable, since its member is read directly.
            return visualStyle.HeaderFont;

        }

        /// <summary>
        /// Resolves the margins around header text. A configured HeaderTextMargins object is
        /// returned as is, replacing the default margins on all sides together.
        /// </summary>
        internal CellMarginsInfo ResolveHeaderTextMargins()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderTextMargins !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderTextMargins;

                        }

                    }

                }

            }

            return GridVisualStyle.HeaderTextMargins;

        }

        /// <summary>
        /// This overload differs from the one above only in the fallback source: the passed
        /// visualStyle instead of GridVisualStyle.
        /// </summary>
        internal CellMarginsInfo ResolveHeaderTextMargins(ISpreadDataVisualStyle visualStyle)

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderTextMargins !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.HeaderTextMargins;

                        }

                    }

                }

            }

            // This line is reached for the same misses as in the parameterless overload; a null
            // visualStyle throws here.
            return visualStyle.HeaderTextMargins;

        }

        /// <summary>
        /// Resolves the brush for the sort widget in headers, following the standard four-step
        /// chain with GridVisualStyle as fallback.
        /// </summary>
        internal Brush ResolveSortWidgetBrush()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.SortWidgetBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.SortWidgetBrush;

                        }

                    }

                }

            }

            return GridVisualStyle.SortWidgetBrush;

        }

        /// <summary>
        /// Resolves the inner brush for a filter button at rest. It is independent of the outer
        /// brush, so an override of one leaves the other on the default.
        /// </summary>
        internal Brush ResolveFilterButtonInnerBrush()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonInnerBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonInnerBrush;

                        }

                    }

                }

            }

            return GridVisualStyle.FilterButtonInnerBrush;

        }

        /// <summary>
        /// Resolves the outer brush for a filter button at rest, with the same chain and fallback
        /// as the inner brush.
        /// </summary>
        internal Brush ResolveFilterButtonOuterBrush()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonOuterBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonOuterBrush;

                        }

                    }

                }

            }

            return GridVisualStyle.FilterButtonOuterBrush;

        }

        /// <summary>
        /// Resolves the inner brush used while a filter button is hovered. Its fallback is the
        /// hover default, not the at-rest inner brush, even when the at-rest brush is overridden.
        /// </summary>
        internal Brush ResolveFilterButtonHoverInnerBrush()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonHoverInnerBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonHoverInnerBrush;

                        }

                    }

                }

            }

            return GridVisualStyle.FilterButtonHoverInnerBrush;

        }

        /// <summary>
        /// Resolves the outer brush used while a filter button is hovered. Like its inner
        /// counterpart, it never falls back to the at-rest outer brush.
        /// </summary>
        internal Brush ResolveFilterButtonHoverOuterBrush()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonHoverOuterBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonHoverOuterBrush;

                        }

                    }

                }

            }

            return GridVisualStyle.FilterButtonHoverOuterBrush;

        }

        /// <summary>
        /// Resolves the brush for a filter button in the applied state. With no override it matches
        /// GridVisualStyle.FilterButtonAppliedBrush.
        /// </summary>
        internal Brush ResolveFilterButtonAppliedBrush()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonAppliedBrush !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.FilterButtonAppliedBrush;

                        }

                    }

                }

            }

            return GridVisualStyle.FilterButtonAppliedBrush;

        }

        /// <summary>
        /// Resolves the background of the column options popup. The popup reads its colours through
        /// the same HeaderAppearence as the headers, so one override object styles both.
        /// </summary>
        internal Brush ResolveColumnOptionsPopupBackground()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsPopupBackground !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsPopupBackground;

                        }

                    }

                }

            }

            return GridVisualStyle.ColumnOptionsPopupBackground;

        }

        /// <summary>
        /// Resolves the foreground of the column options popup. It is resolved separately from the
        /// background, so overriding only one keeps the other at its GridVisualStyle value.
        /// </summary>
        internal Brush ResolveColumnOptionsPopupForeground()

        {

            if (this.Grid is SpreadDataControlBaseImpl)

            {

                if ((this.Grid as SpreadDataControlBaseImpl).StyleManager != null)

                {

                    if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence !=

                        null)

                    {

                        if ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsPopupForeground !=

                            null)

                        {

                            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsPopupForeground;

                        }

                    }

                }

            }

            return GridVisualStyle.ColumnOptionsPopupForeground;

        }

    }

}
