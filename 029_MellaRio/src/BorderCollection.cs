/*
 * Presents the borders of every format in the parent extended-format collection as a single
 * aggregate. The constructor first walks up the parent chain to find that collection, then adds
 * one BorderItem for each of six line types. The aggregate KnownColor, Color, Count, LineStyle and
 * Value properties reach each format's Borders through the integer indexer. Getters return the
 * shared value only when every format agrees, and otherwise return a "none" value. Setters write
 * the value to every format, and the number of formats comes from GetFormatCount.
 */
using System;
using System.Linq;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents the collection of cell borders.
/// </summary>
internal class BorderCollection : CollectionExtended<object>, IBorders
{
    /// <summary>
    /// Parent format collection found during construction; it is non-null once the constructor
    /// returns, because AdoptWorkbookData throws otherwise.
    /// </summary>
    private ExtendedFormatCollection m_xf;

    internal BorderCollection(AppHost applicationObject, object parent)
        : base(applicationObject, parent)
    {
        // Must run before anything reads m_xf, since every aggregate property and the indexer go
        // through it.
        AdoptWorkbookData();

        // Each BorderItem gets this collection as its parent; the items are only added here, and
        // the aggregate properties below do not read them.
        InnerList.Add(new BorderItem(applicationObject, this, BordersLineType.DiagonalDown));
        InnerList.Add(new BorderItem(applicationObject, this, BordersLineType.DiagonalUp));
        InnerList.Add(new BorderItem(applicationObject, this, BordersLineType.EdgeBottom));
        InnerList.Add(new BorderItem(applicationObject, this, BordersLineType.EdgeLeft));
        InnerList.Add(new BorderItem(applicationObject, this, BordersLineType.EdgeRight));
        InnerList.Add(new BorderItem(applicationObject, this, BordersLineType.EdgeTop));
    }

    #region Private Methods

    private void AdoptWorkbookData()
    {
        // FindParent searches the ancestors for an ExtendedFormatCollection; the "as" cast yields
        // null when nothing suitable is found.
        m_xf = FindParent(typeof(ExtendedFormatCollection)) as ExtendedFormatCollection;

        if (m_xf == null)
        {
            throw new ArgumentOutOfRangeException(
                "xFormats", "Can't find parent worksheet to initialize Style class.");
        }
    }

    #endregion

    #region IBorders Properties

    /// <summary>
    /// Returns border with the specified index.
    /// </summary>
    public IBorders this[int index]
    {
        // The index selects a format in the parent collection, not one of the six BorderItems, and
        // returns that format's own Borders.
        get { return m_xf[index].Borders; }
    }

    public int GetFormatCount()
    {
        return m_xf.alfa();
    }

    #endregion

    #region IBorders Members

    ExcelColors IBorders.KnownColor
    {
        get
        {
            // With no formats the result is None; otherwise the first format's color is compared
            // with the rest, e.g. Red, Red, Blue stops at i = 2 and returns None.
            int count = GetFormatCount();
            if (count == 0)
                return ExcelColors.None;
            ExcelColors firstColor = this[0].KnownColor;
            for (int i = 1; i < count; i++)
            {
                if (firstColor != this[i].KnownColor)
                    return ExcelColors.None;
            }

            return firstColor;
        }
        set
        {
            // Writes the same color to each format; with zero formats nothing changes.
            int count = GetFormatCount();
            for (int i = 0; i < count; i++)
            {
                this[i].KnownColor = value;
            }
        }
    }

    Color IBorders.Color
    {
        get
        {
            int count = GetFormatCount();
            // Transparent stands for both "no formats" and "formats disagree".
            if (count == 0)
                return PresetColors.Transparent;
            Color firstColor = this[0].Color;
            for (int i = 1; i < count; i++)
            {
                if (firstColor != this[i].Color)
                    return PresetColors.Transparent;
            }

            return firstColor;
        }
        set
        {
            int count = GetFormatCount();
            for (int i = 0; i < count; i++)
            {
                this[i].Color = value;
            }
        }
    }

    int IBorders.Count
    {
        get
        {
            int count = GetFormatCount();
            // int.MinValue marks both the empty case and a mismatch; this property has no setter.
            if (count == 0)
                return int.MinValue;
            int firstColor = this[0].Count;
            for (int i = 1; i < count; i++)
            {
                if (firstColor != this[i].Count)
                    return int.MinValue;
            }

            return firstColor;
        }
    }

    IBorder IBorders.this[BordersLineType index]
    {
        get { return null; }
    }

    LineStyleType IBorders.LineStyle
    {
        get
        {
            int count = GetFormatCount();
            if (count == 0)
                return LineStyleType.None;
            // Same first-versus-rest comparison as the color getters, with None as the mixed or
            // empty result.
            LineStyleType firstStyle = this[0].LineStyle;
            for (int i = 1; i < count; i++)
            {
                if (firstStyle != this[i].LineStyle)
                    return LineStyleType.None;
            }

            return firstStyle;
        }
        set
        {
            int count = GetFormatCount();
            for (int i = 0; i < count; i++)
            {
                this[i].LineStyle = value;
            }
        }
    }

    LineStyleType IBorders.Value
    {
        get
        {
            int count = GetFormatCount();
            if (count == 0)
                return LineStyleType.None;
            // Value is aggregated exactly like LineStyle, but it reads and writes each format's
            // Value property.
            LineStyleType firstStyle = this[0].Value;
            for (int i = 1; i < count; i++)
            {
                if (firstStyle != this[i].Value)
                    return LineStyleType.None;
            }

            return firstStyle;
        }
        set
        {
            int count = GetFormatCount();
            for (int i = 0; i < count; i++)
            {
                this[i].Value = value;
            }
        }
    }

    #endregion
}
