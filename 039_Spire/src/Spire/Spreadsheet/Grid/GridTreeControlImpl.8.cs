/*
 * Turns a VisualStyle choice into a style object, copies its brushes, fonts and pens onto the
 * grid, and supplies the ordering and matching rules for tree nodes. GetVisualStyle picks the
 * concrete style class, in most cases choosing the legacy or current class by EnableLegacyStyle.
 * ApplyVisualStyle writes the given style into the column and row header styles, the table style,
 * the sort header renderer and the highlight and mark row brushes, and ends with DefineColors and
 * DefineColorsInternal. NodeComparer ranks nodes through the control's SortStates and
 * GetCellValue, and falls back to child node values on a tie. NodeMatcher checks a node's parent
 * property value against an expected value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Annotations;
using System.Windows.Controls.Primitives;
using Spire.Spreadsheet.Util;
using System.Printing;
using Spire.Spreadsheet.Converters;
using System.Windows.Media.Animation;
using System.Runtime;
namespace Spire.Spreadsheet.Grid
{//Knows about nodes, controls visualstyle settings
    /// <summary>
    /// Represents the specialized grid control used to display a TreeView.
    /// </summary>
    internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
    {
        /// <summary>
        /// Maps a VisualStyle value to a style object. It creates a new instance on every call
        /// except for Custom, which returns the shared CustomVisualStyle. Most themes have a legacy
        /// class and a current class, chosen by EnableLegacyStyle.
        /// </summary>
        internal ISpreadDataVisualStyle GetVisualStyle(VisualStyle vs)
        {
            switch (vs)
            {
                case VisualStyle.Default:
                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyDefaultGridVisualStyle();
                    else
                        return new SpreadDataDefaultGridVisualStyle();
                // The three DefaultOffice2007 values always get their legacy class, whatever
                // EnableLegacyStyle says.
                case VisualStyle.DefaultOffice2007Silver:
                    return new SpreadDataLegacyOffice2007SilverVisualStyle();
                case VisualStyle.DefaultOffice2007Black:
                    return new SpreadDataLegacyOffice2007BlackVisualStyle();
                case VisualStyle.DefaultOffice2007Blue:
                    return new SpreadDataLegacyOffice2007BlueVisualStyle();

                case VisualStyle.Custom:
                    return CustomVisualStyle;

                // spireTheme and Metro, like Custom, ignore EnableLegacyStyle.
                case VisualStyle.spireTheme:
                    return new SpreadDataspireVisualStyle();
                case VisualStyle.Office2007Blue:
                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyBlueVisualStyle();
                    else
                        return new SpreadDataOffice2007BlueVisualStyle();
                case VisualStyle.Office2007Black:
                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyBlackVisualStyle();
                    else
                        return new SpreadDataOffice2007BlackVisualStyle();
                case VisualStyle.Office2007Silver:
                    if (EnableLegacyStyle)
                        return new SpreadDataLegacySilverVisualStyle();
                    else
                        return new SpreadDataOffice2007SilverVisualStyle();
                case VisualStyle.Office2003:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacySyncBlueVisualStyle();
                    else
                        return new SpreadDataSyncBlueVisualStyle();
                case VisualStyle.Blend:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyBlendVisualStyle();
                    else
                        return new SpreadDataBlendVisualStyle();
                case VisualStyle.ShinyBlue:
                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyShinyBlueVisualStyle();
                    else
                        return new SpreadDataShinyBlueVisualStyle();
                case VisualStyle.ShinyRed:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyShinyRedVisualStyle();
                    else
                        return new SpreadDataShinyRedVisualStyle();

                case VisualStyle.GlassyGreen:
                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyGlassyGreenVisualStyle();
                    else
                        return new SpreadDataGlassyGreenVisualStyle();

                case VisualStyle.SunBlack:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacySunBlackVisualStyle();
                    else
                        return new SpreadDataSunBlackVisualStyle();
                case VisualStyle.BureauBlue:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyBureauBlueVisualStyle();
                    else
                        return new SpreadDataBureauBlueVisualStyle();

                case VisualStyle.BureauBlack:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyBureauBlackVisualStyle();
                    else
                        return new SpreadDataBureauBlackVisualStyle();

                case VisualStyle.VS2010:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyVS2010VisualStyle();
                    else
                        return new SpreadDataVS2010VisualStyle();

                case VisualStyle.TwilightBlue:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyTwilightBlueVisualStyle();
                    else
                        return new SpreadDataTwilightBlueVisualStyle();

                // With legacy styles on, Windows7 gets the legacy default style rather than a
                // class of its own.
                case VisualStyle.Windows7:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyDefaultGridVisualStyle();
                    else
                        return new SpreadDataWindows7VisualStyle();

                case VisualStyle.Office14Silver:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyOffice14SilverVisualStyle();
                    else
                        return new SpreadDataOffice14SilverVisualStyle();

                case VisualStyle.Office14Black:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyOffice14BlackVisualStyle();
                    else
                        return new SpreadDataOffice14BlackVisualStyle();

                case VisualStyle.Office14Blue:

                    if (EnableLegacyStyle)
                        return new SpreadDataLegacyOffice14BlueVisualStyle();
                    else
                        return new SpreadDataOffice14BlueVisualStyle();

                case VisualStyle.Metro:
                    return new SpreadDataMetroVisualStyle();
            }
            // Reached for any enum value that has no case above.
            return null;
        }
        /// <summary>
        /// Applies the given visual style to the header, border, highlight and mark row brushes.
        /// </summary>
        private void ApplyVisualStyle(ISpreadDataVisualStyle vsi)
        {
            SpreadCellSortHeaderRenderer CTR;

            // Without visual style support, the column header style is cleared and only
            // DefineColorsInternal runs, so nothing from vsi is applied.
            if (!SupportsVisualStyles)
            {
                ColumnHeaderStyle = null;
                DefineColorsInternal();
                return;
            }

            // The selection highlight colors come from a fresh style built for the control's
            // current VisualStyle, not from vsi, so they follow that property even when a
            // different vsi is passed in. GetVisualStyle is called once for each of the two
            // colors.
            if (!EnableLegacyStyle)
            {
                Model.Options.HighlightSelectionBackground =
                    GetVisualStyle(this.VisualStyle).HighlightSelectionBackground;

                Model.Options.HighlightSelectionForeground =
                    GetVisualStyle(this.VisualStyle).HighlightSelectionForeground;
            }

            this.ColumnHeaderStyle.Background = vsi.HeaderBackgroundBrush;
            this.ColumnHeaderStyle.Foreground = vsi.HeaderForegroundBrush;
            this.ColumnHeaderStyle.Font = vsi.HeaderFont;
            // Both header styles get a left text margin of 3.0 and vertically centered text,
            // whatever style is passed in.
            ColumnHeaderStyle.TextMargins.Left = 3.0;
            this.ColumnHeaderStyle.VerticalAlignment =
                System.Windows.VerticalAlignment.Center;
            this.RowHeaderStyle.Background = vsi.HeaderBackgroundBrush;
            this.RowHeaderStyle.Foreground = vsi.HeaderForegroundBrush;
            this.RowHeaderStyle.Font = vsi.HeaderFont;
            this.RowHeaderStyle.TextMargins.Left = 3.0;
            this.RowHeaderStyle.VerticalAlignment =
                System.Windows.VerticalAlignment.Center;

            // Borders are replaced only when the style defines value-cell borders; otherwise the
            // table keeps its existing border pens.
            if (vsi.ValueCellBorders != null)
            {
                double penHWidth;
                // The enum's zero value, Office2007Black and Blend use a single
                // rowHeaderBorderWidth, and every other style doubles it. For example, a width of
                // 1 gives a 2-unit pen.
                if (this.VisualStyle == default(VisualStyle)
                    || this.VisualStyle == VisualStyle.Office2007Black
                    || this.VisualStyle == VisualStyle.Blend)
                    penHWidth = rowHeaderBorderWidth;
                else
                    penHWidth = 2 * rowHeaderBorderWidth;

                System.Windows.Media.Brush pb;
                // Only the bottom border's brush is used, with black when it is null. The one pen
                // is then set on all table borders.
                if (vsi.ValueCellBorders.Bottom != null)
                    pb = vsi.ValueCellBorders.Bottom.Brush;
                else
                    pb = Brushes.Black;

                Pen p6 = new Pen(pb, penHWidth);
                this.Model.TableStyle.Borders.All = p6;
            }

            this.Model.TableStyle.Background = vsi.ValueBackgroundBrush;
            this.Model.TableStyle.Foreground = vsi.ValueForegroundBrush;

            // The sort widget brush is set only when the renderer stored under CellRendererKey is
            // a SpreadCellSortHeaderRenderer; any other renderer, or a missing one, is left as is.
            CTR = this.CellRenderers[CellRendererKey] as SpreadCellSortHeaderRenderer;
            if (CTR != null)
            {
                CTR.SortWidgetBrush = vsi.SortWidgetBrush;
            }

            // A null highlight brush in the style keeps the highlightBrush stored earlier.
            if (vsi.HighlightBrush != null)
                this.highlightBrush = ToOpaqueBrush(vsi.HighlightBrush);

            // MarkRowBrush is always replaced by a top-to-bottom gradient, and only its palette
            // depends on the style. The stops are symmetric: one color at 0 and 1, and a flat
            // middle band from 0.4 to 0.6.
            if (this.VisualStyle == VisualStyle.Office2007Blue
                || this.VisualStyle == VisualStyle.Office2003)
            {
                GradientStopCollection gsc = new GradientStopCollection();
                gsc.Add(new GradientStop(Color.FromArgb(255,
                  83, 139, 208), 0.0));
                gsc.Add(new GradientStop(Color.FromArgb(255,
                  176, 210, 255), 0.4));
                gsc.Add(new GradientStop(Color.FromArgb(255,
                  176, 210, 255), 0.6));
                gsc.Add(new GradientStop(Color.FromArgb(255,
                  83, 139, 208), 1.0));

                var myLinearGradientBrush9 = new LinearGradientBrush(
                  gsc, new Point(0, 0), new Point(0, 1));
                this.MarkRowBrush = myLinearGradientBrush9;
            }
            else
            {
                // Every other style, including Custom, gets this second palette with the same stop
                // layout.
                GradientStopCollection gsc = new GradientStopCollection();
                gsc.Add(new GradientStop(Color.FromArgb((byte)255,
                  (byte)149, (byte)147, (byte)178), 0.0));
                gsc.Add(new GradientStop(Color.FromArgb((byte)255,
                  (byte)193, (byte)194, (byte)204), 0.4));
                gsc.Add(new GradientStop(Color.FromArgb((byte)255,
                  (byte)193, (byte)194, (byte)204), 0.6));
                gsc.Add(new GradientStop(Color.FromArgb((byte)255,
                  (byte)149, (byte)147, (byte)178), 1.0));

                var myLinearGradientBrush9 = new LinearGradientBrush(
                  gsc, new Point(0, 0), new Point(0, 1));

                this.MarkRowBrush = myLinearGradientBrush9;
            }

            // The header pen reuses the value foreground brush, or black when that is null, at a
            // single rowHeaderBorderWidth.
            System.Windows.Media.Brush headerPenBrush;
            if (vsi.ValueForegroundBrush != null)
                headerPenBrush = vsi.ValueForegroundBrush;
            else
                headerPenBrush = Brushes.Black;

            Pen headerPen = new Pen(headerPenBrush, rowHeaderBorderWidth);
            // DefineColors receives the row header colors and the pen before DefineColorsInternal
            // runs, which is the same final call as on the unsupported path.
            DefineColors(vsi.RowHeaderBackground,
               vsi.RowHeaderForeground,
               headerPen);
            DefineColorsInternal();
        }
        /// <summary>
        /// Orders nodes by the owning control's SortStates. The list is read on every comparison,
        /// so a change to it affects the next sort.
        /// </summary>
        private class NodeComparer : IComparer<GridTreeNode>
        {
            private GridTreeControlImpl treeControl;

            public NodeComparer(GridTreeControlImpl impl)
            {
                this.treeControl = impl;
            }

            #region IComparer<GridTreeNode> Members

            /// <summary>
            /// Tries each sort state in list order and stops at the first non-zero result. An empty
            /// SortStates list makes every pair compare equal (0).
            /// </summary>
            public int Compare(GridTreeNode x, GridTreeNode y)
            {
                int comper = 0;

                foreach (SortState state in treeControl.SortStates)
                {
                    if (comper != 0)
                        break;

                    comper = CompareNodes(x, y, state);
                }
                return comper;
            }
            /// <summary>
            /// Compares the cell values of the state's property for two nodes: a null value sorts
            /// before a non-null one, and two nulls tie. The direction is applied once at the end,
            /// so under Descending every rule below is reversed, including the null order and
            /// parents sorting first.
            /// </summary>
            public int CompareNodes(GridTreeNode x, GridTreeNode y, SortState curState)
            {
                int res = 0;

                // A value that is not IComparable is treated the same as null.
                System.IComparable ix = this.treeControl.GetCellValue(curState.Property, x) as System.IComparable;
                System.IComparable iy = this.treeControl.GetCellValue(curState.Property, y) as System.IComparable;

                if (ix != null && iy == null)
                {
                    res = 1;
                }
                else if (ix == null && iy != null)
                {
                    res = -1;
                }
                else if (ix != null && iy != null)
                {
                    // Children are consulted only when both values are non-null and compare equal;
                    // two tied nulls stay at 0.
                    res = ix.CompareTo(iy);

                    // The next is to be done only then the current state is last
                    // in the chain, otherwise, there is no sence to do it, because
                    // deeper states will brake sorting (squashing prev. results).

                    if ((res == 0) && this.treeControl.SortStates.IndexOf(curState) ==
                        this.treeControl.SortStates.Count - 1)
                    {
                        // We need to do recurring sorting of the child records
                        // only when the current tests values are equal (zero in Comparison)

                        if (x.HasChildNodes && !y.HasChildNodes)
                        {
                            // In ascending order, a node with children sorts before a leaf that
                            // has an equal value.
                            res = -1;

                        }
                        else if (!x.HasChildNodes && y.HasChildNodes)
                        {
                            res = 1;
                        }
                        else
                        {
                            // The first child pair that differs decides. Two null child values
                            // leave res as it was.
                            for (int i = 0; i < x.ChildNodes.Count && res == 0; i++)
                            {
                                // When x has more children than y and the earlier child values are
                                // equal, x sorts after y (1).
                                if (i == y.ChildNodes.Count)
                                {
                                    res = 1;
                                    break;
                                }

                                // Children are paired by index and read through the same property
                                // as their parents.
                                System.IComparable cx = this.treeControl.GetCellValue(curState.Property, x.ChildNodes[i]) as System.IComparable;
                                System.IComparable cy = this.treeControl.GetCellValue(curState.Property, y.ChildNodes[i]) as System.IComparable;

                                if (cx != null && cy == null)
                                    res = 1;
                                else if (cx == null && cy != null)
                                    res = -1;
                                else if (cx != null && cy != null)
                                    res = cx.CompareTo(cy);
                            }

                            if (res == 0)
                            {
                                // A tie at this point means x has no more children than y, and the
                                // node with fewer children sorts first. For example, child values
                                // [1, 2] against [1, 2, 3] give 2.CompareTo(3) = -1.
                                res = x.ChildNodes.Count.CompareTo(y.ChildNodes.Count);

                            }

                            // While still tied, each pair of children is compared recursively
                            // under the same state. The direction applied by each recursive call
                            // is undone here, since the outer call applies it once.
                            for (int i = 0; i < x.ChildNodes.Count && res == 0; i++)
                            {
                                // Reaching this loop with res at 0 requires equal child counts, so
                                // y.ChildNodes[i] is always in range. The recursion keeps
                                // descending into grandchildren because curState is still the last
                                // state.
                                res = CompareNodes(x.ChildNodes[i], y.ChildNodes[i], curState);
                                if (curState.Direction == ListSortDirection.Descending)
                                    res = -res;
                            }
                        }
                    }
                }

                if (curState.Direction == ListSortDirection.Descending)
                    res = -res;
                return res;
            }
            #endregion
        }

        /// <summary>
        /// Holds an expected value and tests nodes against it; owner and expectedValue must both be
        /// set before Matches is called.
        /// </summary>
        private sealed class NodeMatcher
        {
            public object expectedValue;
            public GridTreeControlImpl owner;

            public bool Matches(GridTreeNode node)
            {
                // Reads the property named by the parent tree control's ParentPropertyName from
                // the node's bound item and compares it with Equals, so a null value never
                // matches, even when expectedValue is null.
                object value = owner.GetPropertyValue(owner.ParentTreeControl.ParentPropertyName, node.Item);
                if (value != null)
                    return value.Equals(expectedValue);
                return false;
            }
        }
    }
}
