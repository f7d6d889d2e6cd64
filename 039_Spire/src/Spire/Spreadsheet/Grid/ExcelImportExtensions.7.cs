using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using MellaRio;
using MellaRio.Core;

namespace Spire.Spreadsheet.Grid
{
    public static partial class ExcelImportExtensions
    {
        /// <summary>
        /// Sets the shared static fields once, before any member of this class is first used, so
        /// exports start with a fresh TableStyler and with the export-running and legacy flags both
        /// off.
        /// </summary>
        static ExcelImportExtensions()
        {
            cachedHolder = new TableStyler();
            isExportRunning = false;
            isLegacyMode = false;
        }

        /// <summary>
        /// Copies the cell fill colour into Background and the font colour into Foreground, each as
        /// a new SolidColorBrush; both arguments must be non-null or ArgumentNullException is
        /// thrown.
        /// </summary>
        private static void ApplyColors(IStyle style, GridStyleInfo styleInfo)
        {
            if (style == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 8));
            }

            if (styleInfo == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 8));
            }

            System.Drawing.Color fillColor = style.Color;
            // Alpha is forced to 255, so any transparency in the source colour is dropped and the
            // brush is always opaque.
            Color background = Color.FromArgb(255, fillColor.R, fillColor.G, fillColor.B);
            styleInfo.Background = new SolidColorBrush(background);

            IFont font = style.Font;
            System.Drawing.Color fontColor = font.Color;
            Color foreground = Color.FromArgb(255, fontColor.R, fontColor.G, fontColor.B);
            styleInfo.Foreground = new SolidColorBrush(foreground);
        }

        /// <summary>
        /// Maps the sheet's horizontal and vertical alignment, wrapping and indent onto styleInfo.
        /// Properties are only ever set here, never reset, so a styleInfo reused across cells keeps
        /// earlier values. The worksheet is used only in the CenterAcrossSelection case.
        /// </summary>
        private static void ApplyAlignment(IStyle style, GridStyleInfo styleInfo, IWorksheet worksheet)
        {
            if (style == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18));
            }

            if (styleInfo == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18));
            }

            switch (style.HorizontalAlignment)
            {
                // General and Left leave HorizontalAlignment at whatever styleInfo already holds.
                case HorizontalAlignType.General:
                case HorizontalAlignType.Left:
                    break;
                case HorizontalAlignType.Right:
                    styleInfo.HorizontalAlignment = HorizontalAlignment.Right;
                    break;
                case HorizontalAlignType.CenterAcrossSelection:
                    CenterAcrossColumns(styleInfo, worksheet);
                    break;
                // Fill, Justify and any unlisted value fall through to Center.
                case HorizontalAlignType.Center:
                case HorizontalAlignType.Fill:
                case HorizontalAlignType.Justify:
                default:
                    styleInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    break;
            }

            switch (((IExtendedFormat) style).VerticalAlignment)
            {
                case VerticalAlignType.Top:
                    styleInfo.VerticalAlignment = VerticalAlignment.Top;
                    break;
                case VerticalAlignType.Bottom:
                    styleInfo.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
                case VerticalAlignType.Center:
                default:
                    styleInfo.VerticalAlignment = VerticalAlignment.Center;
                    break;
            }

            if (((IExtendedFormat) style).WrapText)
            {
                styleInfo.TextWrapping = TextWrapping.Wrap;
            }

            // Each indent level adds 10 units of left margin, so level 3 gives a left margin of
            // 30; a level of 0 or less leaves the margins untouched.
            int indentLevel = ((IExtendedFormat) style).IndentLevel;
            if (indentLevel > 0)
            {
                styleInfo.TextMargins = new CellMarginsInfo(10*indentLevel,0,0,0);
            }
        }

        /// <summary>
        /// Emulates centring across a selection by scanning the columns to the right of this cell
        /// in the same row. The scan stops at the first column that has a different alignment or
        /// non-null Text, and it stops before worksheet.Range.LastColumn. The widths of the scanned
        /// columns are summed and split evenly into left and right margins. For example, two
        /// following columns of widths 64 and 36 give a total of 100, so the margins are 50 on each
        /// side. If no column qualifies, styleInfo is left unchanged.
        /// </summary>
        internal static void CenterAcrossColumns(GridStyleInfo styleInfo, IWorksheet worksheet)
        {
            double width = 0;
            int column = styleInfo.ColumnIndex + 1;
            while (column < worksheet.Range.LastColumn
                   && worksheet[styleInfo.RowIndex, column].HorizontalAlignment == HorizontalAlignType.CenterAcrossSelection
                   && worksheet[styleInfo.RowIndex, column].Text == null)
            {
                width += styleInfo.GridModel.ColumnWidths[column];
                column++;
            }

            if (width > 0)
            {
                double margin = width/2;
                styleInfo.TextMargins = new CellMarginsInfo(new Thickness(margin, 0, margin, 0));
                styleInfo.HorizontalAlignment = HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// Converts the sheet's rotation into Font.Orientation. A value of 1 to 90 becomes 360
        /// minus the value, so 45 becomes 315. A value of 91 to 180 has 90 subtracted, so 135
        /// becomes 45. Any other non-zero value becomes 0. A rotation of 0 returns early without
        /// writing Orientation.
        /// </summary>
        private static void ApplyRotation(IStyle style, GridStyleInfo styleInfo)
        {
            if (style == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
            }

            if (styleInfo == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
            }

            int rotation = ((IExtendedFormat) style).Rotation;
            if (rotation == 0)
            {
                return;
            }

            if (rotation > 0 && rotation <= 90)
            {
                rotation = 360 - rotation;
            }
            else if (rotation > 90 && rotation <= 180)
            {
                rotation -= 90;
            }
            else
            {
                rotation = 0;
            }

            styleInfo.Font.Orientation = rotation;
        }

        /// <summary>
        /// Copies italic, bold, single underline, family, size and orientation into styleInfo.Font.
        /// Style flags are only switched on, never off, and underline types other than Single are
        /// ignored.
        /// </summary>
        private static void ApplyFont(IStyle style, GridStyleInfo styleInfo)
        {
            if (style == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 17));
            }

            if (styleInfo == null)
            {
                throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 17));
            }

            IFont font = ((IExtendedFormat) style).Font;
            GridFontInfo fontInfo = styleInfo.Font;

            if (font.IsItalic)
            {
                fontInfo.FontStyle = FontStyles.Italic;
            }

            if (font.IsBold)
            {
                fontInfo.FontWeight = FontWeights.Bold;
            }

            if (font.Underline == FontUnderlineType.Single)
            {
                fontInfo.TextDecorations = TextDecorations.Underline;
            }

            fontInfo.FontFamily = new FontFamily(ResolveFontName(font.FontName.ToString()));
            // The point size is scaled by 1.2, so an 11-point sheet font becomes 13.2.
            fontInfo.FontSize = font.Size*1.2d;
            // This writes the raw Rotation value, so calling ApplyFont after ApplyRotation
            // replaces the angle that ApplyRotation mapped.
            fontInfo.Orientation = ((IExtendedFormat) style).Rotation;
        }

        /// <summary>
        /// Returns a substitute family name only when both the font name and the current thread's
        /// culture name equal fixed values. In every other case the input is returned unchanged.
        /// </summary>
        private static string ResolveFontName(string fontName)
        {
            if (fontName == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0))
            {
                string cultureName = Thread.CurrentThread.CurrentCulture.Name;
                if (cultureName != null && cultureName == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0))
                {
                    return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0);
                }
            }

            return fontName;
        }
    }

    /// <summary>
    /// Text data exchange for a tree grid model. Clearing a cell writes a default value back into
    /// the bound item's property as well as into the grid cell.
    /// </summary>
    internal class GridTreeModelTextDataExchange : GridModelTextDataExchange
    {
        public GridTreeModelTextDataExchange(GridTreeModel model) : base(model)
        {
        }

        /// <summary>
        /// Does nothing when clearValue is false. For each view hosted inside a GridTreeControl, it
        /// resolves the tree column and node, then resets both the item property and the model
        /// cell. With several such views, the reset runs once per view.
        /// </summary>
        public override void ClearCell(int rowIndex, int columnIndex, bool clearValue)
        {
            foreach (GridControlBase view in Model.Views)
            {
                if (view == null)
                {
                    continue;
                }

                GridTreeControl treeControl = DependencyObjectExtensions.FindParentElementOfType<GridTreeControl>(view);
                if (treeControl == null || !clearValue)
                {
                    continue;
                }

                var cellStyle = Model[rowIndex, columnIndex];
                // Column indexes are treated as 1-based against the tree's Columns. Index 0 and
                // any index above Columns.Count are skipped, so an index equal to Count maps to
                // the last column.
                if (columnIndex > treeControl.Columns.Count || columnIndex <= 0)
                {
                    continue;
                }

                GridTreeColumn column = treeControl.Columns[columnIndex - 1];
                GridTreeNode node = treeControl.InternalGrid.GetNode(rowIndex);
                Type propertyType = treeControl.InternalGrid.ItemProperties[column.MappingName].PropertyType;
                treeControl.InternalGrid.SetItemPropertyValue(column.MappingName, node.Item, ResetPropertyValue(propertyType));
                Model[rowIndex, columnIndex].CellValue = ResetPropertyValue(propertyType);
            }
        }

        /// <summary>
        /// Reference types always get String.Empty, whatever the type. Value types get their
        /// default instance, for example 0 for int and false for bool. A Nullable type yields null,
        /// because Activator.CreateInstance returns null for it.
        /// </summary>
        private static object ResetPropertyValue(Type propertyType)
        {
            if (!propertyType.IsValueType)
            {
                return String.Empty;
            }

            return Activator.CreateInstance(propertyType);
        }
    }
}
