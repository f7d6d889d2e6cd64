/*
 * Builds one row of axis labels for a section and lays them out. ArrangeItems turns data points
 * into labels and grows the row height to fit the tallest one. BuildLayout then adds the section
 * content and centres each label in a cell of fixed width. ArrangeItems has to run first, because
 * BuildLayout reads the label list and row height it fills in.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RowLayout
{
    #region Fields

    private readonly AxisLabelBlock labelBlock;
    private readonly ChartAttributeReader attributeReader;
    private readonly SectionInfo section;
    private readonly int sectionIndex;
    private float rowHeight;
    private readonly ArrayList labels = new ArrayList();

    #endregion

    internal RowLayout(AxisLabelBlock _renderingService, ChartAttributeReader _renderer, SectionInfo _rect, int _idx)
    {
        labelBlock = _renderingService;
        attributeReader = _renderer;
        section = _rect;
        sectionIndex = _idx;
        // The row height starts at the section's own height, so the tallest label can enlarge the
        // row but never make it shorter than its section.
        rowHeight = _rect.Bounds().Height;
    }

    internal void ArrangeItems(float _startX, DataPoint[] glyphs, bool _RTL)
    {
        for (int i = 0; i < glyphs.Length; i++)
        {
            // When _RTL is true the points are read from last to first, so the labels are stored
            // and later placed in reverse order.
            DataPoint glypData = _RTL ? glyphs[glyphs.Length - (i + 1)] : glyphs[i];

            // Points whose Kind() is 0 get no label, so they take up no cell in BuildLayout.
            if (glypData.Kind() != 0)
            {
                DataPoint glyph = attributeReader.Font().GetGlyph(glypData.GlyphIndex());
                AxisLabel chRegion = labelBlock.CreateLabel(_startX, glyph);
                labels.Add(chRegion);
                rowHeight = Math.Max(rowHeight, chRegion.Bounds().Height);
            }
        }
    }

    internal VisualElement BuildLayout(float _width, float _startX)
    {
        VisualElement text = new VisualElement();
        text.Add((ChildElement)section.Content());
        foreach (AxisLabel region in labels)
        {
            if (!region.IsEmpty())
            {
                // Centres the label in its cell: for a width of 20 and a label width of 12, dX is
                // 4.
                float dX = (_width - region.Bounds().Width)/2;
                float dY = (rowHeight - region.Bounds().Height)/2;
                region.Element().Parent().Offset(_startX + dX, dY);
                text.Add((ChildElement)region.Element());
            }
            // The x position moves on by one cell even for an empty label, so an empty label
            // leaves a blank gap in the row.
            _startX += _width;
        }

        return text;
    }

    #region Properties

    internal int SectionIndex()
    {
        return sectionIndex;
    }

    internal float RowHeight()
    {
        return rowHeight;
    }
    #endregion
}
