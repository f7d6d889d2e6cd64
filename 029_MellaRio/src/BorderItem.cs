/*
 * Presents one border side, chosen by lineType, across every format in the nearest enclosing
 * BorderCollection as if it were a single IBorder. The constructor finds that collection through
 * FindParent and throws when the parent chain has none, so every instance has a usable collection.
 * Each indexed access reads borderCollection[index][lineType], meaning format index first and then
 * the side. Getters return item 0's value only when every other item matches it, and otherwise
 * return a neutral value. Setters write the same value to every item, and OColor is not supported.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class BorderItem : XlsObject, IBorder
{
    private BordersLineType lineType;

    private BorderCollection borderCollection;

    internal BorderItem(AppHost host, object parent, BordersLineType borderType)
    : base(host, parent)
    {
        lineType = borderType;
        FindBorderCollection();
    }

    private void FindBorderCollection()
    {
        borderCollection = FindParent(typeof(BorderCollection)) as BorderCollection;
        if (borderCollection == null) {
            // There is no useful fallback without a collection, because every member goes through
            // it, so construction fails here.
            throw new ArgumentOutOfRangeException("", "");
        }
    }

    /// <summary>
    /// Indexes formats, not sides: index picks a format in the collection, and lineType, fixed at
    /// construction, picks this border's side within it.
    /// </summary>
    public IBorder this[int index] {
        get {
            return borderCollection[index][lineType];
        }
    }

    public int GetItemCount()
    {
        return borderCollection.GetFormatCount();
    }

    OColor IBorder.OColor {
        get {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Example: for three formats whose colors are A, A and B, the loop matches at i=1 and differs
    /// at i=2, so the getter returns None. With zero formats it also returns None, so None can mean
    /// empty, mixed or truly unset.
    /// </summary>
    ExcelColors IBorder.KnownColor {
        get {
            ExcelColors knownColor;
            int count;
            int i;
            count = GetItemCount();
            if (count == 0) {
                return ExcelColors.None;
            }
            knownColor = this[0].KnownColor;
            for (i = 1; i < count; i++) {
                if (knownColor != this[i].KnownColor) {
                    return ExcelColors.None;
                }
            }
            return knownColor;
        }
        // With zero formats the loop does nothing, so the value is silently dropped.
        set {
            int count;
            int i;
            count = GetItemCount();
            for (i = 0; i < count; i++) {
                this[i].KnownColor = value;
            }
        }
    }

    /// <summary>
    /// Follows the same rule as KnownColor: Transparent stands for no formats or mixed colors, and
    /// cannot be told apart from an actual transparent border.
    /// </summary>
    System.Drawing.Color IBorder.Color {
        get {
            System.Drawing.Color color;
            int count;
            int i;
            count = GetItemCount();
            if (count == 0) {
                return PresetColors.Transparent;
            }
            color = this[0].Color;
            for (i = 1; i < count; i++) {
                if (color != this[i].Color) {
                    return PresetColors.Transparent;
                }
            }
            return color;
        }
        set {
            int count;
            int i;
            count = GetItemCount();
            for (i = 0; i < count; i++) {
                this[i].Color = value;
            }
        }
    }

    LineStyleType IBorder.LineStyle {
        get {
            LineStyleType lineStyle;
            int count;
            int i;
            count = GetItemCount();
            if (count == 0) {
                return LineStyleType.None;
            }
            lineStyle = this[0].LineStyle;
            for (i = 1; i < count; i++) {
                if (lineStyle != this[i].LineStyle) {
                    return LineStyleType.None;
                }
            }
            return lineStyle;
        }
        set {
            int count;
            int i;
            count = GetItemCount();
            for (i = 0; i < count; i++) {
                this[i].LineStyle = value;
            }
        }
    }

    /// <summary>
    /// Here false is both the neutral result and a real value, so a false result does not show
    /// whether the formats agree.
    /// </summary>
    bool IBorder.ShowDiagonalLine {
        get {
            bool showDiagonalLine;
            int count;
            int i;
            count = GetItemCount();
            if (count == 0) {
                return false;
            }
            showDiagonalLine = this[0].ShowDiagonalLine;
            for (i = 1; i < count; i++) {
                if (showDiagonalLine != this[i].ShowDiagonalLine) {
                    return false;
                }
            }
            return showDiagonalLine;
        }
        set {
            int count;
            int i;
            count = GetItemCount();
            for (i = 0; i < count; i++) {
                this[i].ShowDiagonalLine = value;
            }
        }
    }
}
