/*
 * Holds style settings for a drawing object or a shape color format: border and font SizeInfo
 * objects, alignment, fore and back colors, size, indent and a child list. Borders() and
 * FontStyles() return null when unset, while BorderStyle and FontStyle create the object on first
 * access. Width, Height and Indent are stored as integers scaled by ExcelConstants.EmusPerPoint
 * and exposed as points. CopyFrom copies another context field by field.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Styles.IO;
using MellaRio.Core.Spreadsheet.Styles;
using System.Collections;

internal class StyleContext
{
    private Object owner;
    private SizeInfo borderInfo;
    private SizeInfo fontInfo;
    private FormulaToken4 alignment = FormulaToken4.Default;
    private CellsColor foreColor;
    private CellsColor backColor;
    internal Int32 width;
    internal Int32 height;
    private ArrayList children;
    internal Int32 indent;

    internal StyleContext(Object owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Resolves the worksheet from the owner's type and returns null for any other owner. CopyFrom
    /// relies on this when it rebuilds colors.
    /// </summary>
    internal Worksheet2 GetWorkbook
    {
        get
        {
            if (owner is DrawingObject)
                return ((DrawingObject)owner).GetSheetLayout();
            if (owner is ShapeColorFormat)
                return ((ShapeColorFormat)owner).Owner().Worksheet;
            return null;
        }
    }

    internal SizeInfo Borders() { return borderInfo; }

    public SizeInfo BorderStyle { get { if (borderInfo == null) { borderInfo = new SizeInfo(); } return borderInfo; } }

    internal SizeInfo FontStyles() { return fontInfo; }

    internal SizeInfo FontStyle { get { if (fontInfo == null) { fontInfo = new SizeInfo(); } return fontInfo; } }

    public FormulaToken4 Alignment { get { return alignment; } set { alignment = value; } }

    internal CellsColor ForeColor() { return foreColor; }

    internal void ForeColor(CellsColor value) { foreColor = value; }

    internal CellsColor BackColor() { return backColor; }

    internal void BackColor(CellsColor value) { backColor = value; }

    /// <summary>
    /// The setter truncates toward zero when casting to Int32.
    /// </summary>
    public double Width { get { return width / ExcelConstants.EmusPerPoint; } set { width = (Int32)(value * ExcelConstants.EmusPerPoint); } }

    public double Height { get { return height / ExcelConstants.EmusPerPoint; } set { height = (Int32)(value * ExcelConstants.EmusPerPoint); } }

    internal ArrayList Children { get { return children; } set { children = value; } }

    internal double Indent { get { return indent / ExcelConstants.EmusPerPoint; } set { indent = (Int32)(value * ExcelConstants.EmusPerPoint); } }

    internal void CopyFrom( StyleContext source )
    {
        {
            width = source.width;
            height = source.height;
        }

        // Members that are null in source are left as they were here, not cleared.
        if (source.borderInfo != null)
        {
            borderInfo = new SizeInfo();
            borderInfo.CopyFrom(source.borderInfo);
        }

        if (source.fontInfo != null)
        {
            fontInfo = new SizeInfo();
            fontInfo.CopyFrom(source.fontInfo);
        }

        if (source.foreColor != null)
        {
            // The new color is bound to this context's workbook before source's state is copied
            // through fqf. It needs GetWorkbook to be non-null whenever source has a color.
            foreColor = new CellsColor(GetWorkbook.Records().rgl());
            foreColor.bagm.fqf(source.foreColor.bagm);
        }
        if (source.backColor != null)
        {
            backColor = new CellsColor(GetWorkbook.Records().rgl());
            backColor.bagm.fqf(source.backColor.bagm);
        }

        if (source.children != null)
        {
            // A new list holding the same element references as the source.
            children = new ArrayList();
            children.AddRange(source.children);
        }
        // Indent and alignment are copied unconditionally.
        indent = source.indent;
        alignment = source.alignment;
    }
}
