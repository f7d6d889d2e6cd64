// Written from its callers: the members the chart-to-image writer (EntryIndexer.WriteCell WriteTextRun/WriteFill, EntryIndexer.WriteRecord
// WriteRecord) and HatchBrushPainter call on a chart fill (BrushHost), its fill painter (GradientBuilder) and a chart series
// (CellItem), forwarded explicitly to what the implementers hold under their own names: BrushFactory (PagePreview) and
// TileStyle (ChartView) for the fill, HatchBrushPainter for the painter; ChartSeries2/ChartSeriesGroup implement the
// series setters under the getters' names already.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;

internal partial interface BrushHost
{
    TextAlign GetFillType();

    void SetFillType(TextAlign value);

    void SetForeColor(Color value);

    void SetBackColor(Color value);

    GradientBuilder GetGradient();
}

internal partial class BrushFactory
{
    TextAlign BrushHost.GetFillType()
    {
        return FillType;
    }

    void BrushHost.SetFillType(TextAlign value)
    {
        FillType = value;
    }

    void BrushHost.SetForeColor(Color value)
    {
        ForeColor = value;
        hasOwnColor = true;
    }

    void BrushHost.SetBackColor(Color value)
    {
        BackColor = value;
    }

    GradientBuilder BrushHost.GetGradient()
    {
        return Gradient;
    }
}

// The solid colour is the secondary one here (SetSolidColor/ApplySecondaryColor and the IsTransparent tests of the two
// fills are the same statements on ForeColor/SecondaryColor), so the fore colour is SecondaryColor, the back PrimaryColor.
internal partial class TileStyle
{
    TextAlign BrushHost.GetFillType()
    {
        return Mode;
    }

    void BrushHost.SetFillType(TextAlign value)
    {
        SetMode(value);
    }

    void BrushHost.SetForeColor(Color value)
    {
        SecondaryColor = value;
    }

    void BrushHost.SetBackColor(Color value)
    {
        PrimaryColor = value;
    }

    GradientBuilder BrushHost.GetGradient()
    {
        return GetSurface();
    }
}

internal partial interface GradientBuilder
{
    BrushBuilderBase GetBrushBuilder();
}

internal partial class HatchBrushPainter
{
    void GradientBuilder.Fill(Color foreColor, Color backColor, HatchStyle style)
    {
        SetHatch(foreColor, backColor, style);
    }

    BrushBuilderBase GradientBuilder.GetBrushBuilder()
    {
        return GradientBrushSource;
    }
}

// The series setters WriteRecord calls: both implementers have them public under the getters' names (the one setter of
// each value type: DataSourceInfo, ToggleKind, ErrorCode7, double). The float the interface reads as Transparency() and
// the pie/doughnut default point are held under other names (ChartSeries2 Width/PointReference, ChartSeriesGroup
// Offset/ShapeRef: the same statements, made only for kinds 46/49).
internal partial interface CellItem
{
    void Name(string value);

    void Categories(List<string> value);

    void IsHidden(bool value);

    void NextToken(PatternKind2 value);

    void DataSource(DataSourceInfo value);

    void Layout(ToggleKind value);

    void MarkerShape(ErrorCode7 value);

    void BubbleSize(double value);

    void Transparency(float value);

    IWorkbookObject DefaultPointRef();
}

internal partial class ChartSeries2
{
    void CellItem.Transparency(float value)
    {
        Width(value);
    }

    IWorkbookObject CellItem.DefaultPointRef()
    {
        return PointReference();
    }
}

internal partial class ChartSeriesGroup
{
    void CellItem.Transparency(float value)
    {
        Offset(value);
    }

    IWorkbookObject CellItem.DefaultPointRef()
    {
        return ShapeRef();
    }
}

// The formula the chart writer evaluates (EntryIndexer.WriteRecord WriteRecord), CellEntry's copy and mtasm's text form load the
// stored token bytes first (the out twin CellRecordWriter.3 calls it SetTokenBytes), then read the values with the
// (numeric, use values, ref error) reader both implementers hold as ReadValues.
internal partial interface FormulaBase
{
    void Load(byte[] tokens);

    void Load(ArrayList values);

    void Load(ValueKind4 kind);

    void Load(FormulaBase source, int index, PropertyBag options);

    ArrayList ReadValues(bool numeric, bool useValues, ref bool hasError);
}

// The (ArrayList), (ValueKind4) and copy forms (SpreadsheetRecordReader.ReadGroupedRecords, mtasm, CellEntry.CopyFrom) set the value list, the
// kind and copy another formula: FormulaBuilder's values/kind and ParsedFormula's m_values/m_nameType, the fields their
// copy methods CopyTokensFrom/RemapTokens (the same statements) take over first.
internal partial class FormulaBuilder
{
    void FormulaBase.Load(byte[] tokens)
    {
        WriteTokens(tokens);
    }

    void FormulaBase.Load(ArrayList values)
    {
        WriteArguments(values);
    }

    void FormulaBase.Load(ValueKind4 kind)
    {
        SetOperandKind(kind);
    }

    void FormulaBase.Load(FormulaBase source, int index, PropertyBag options)
    {
        CopyTokensFrom(source, index, options);
    }
}

// m_data: the field of the Tokens property (ParsedFormula.2 also has a Tokens() method, so the name is ambiguous here).
internal partial class ParsedFormula
{
    void FormulaBase.Load(byte[] tokens)
    {
        m_data = tokens;
    }

    void FormulaBase.Load(ArrayList values)
    {
        ArrayValues = values;
    }

    void FormulaBase.Load(ValueKind4 kind)
    {
        ValueKind = kind;
    }

    void FormulaBase.Load(FormulaBase source, int index, PropertyBag options)
    {
        RemapTokens(source, index, options);
    }
}

// The chart line's gradient builder (EntryIndexer.WriteCell WriteBorder): BorderWriter's one BrushBuilderBase getter, held as the
// BrushBuilder property by LineFormat and as GetBrushBuilder() by ElementStyle.
internal partial class LineFormat
{
    BrushBuilderBase BorderWriter.BrushBuilder()
    {
        return BrushBuilder;
    }
}

internal partial class ElementStyle
{
    BrushBuilderBase BorderWriter.BrushBuilder()
    {
        return GetBrushBuilder();
    }
}

// The point's data label the chart writer fills (EntryIndexer.Nodes WriteNode/WriteNodeAtLevel, WriteDrawingObject):
// the one IWorkbookStream a point holds, LayoutNode's footer renderer and ShapeElement's ChildShapesView().
internal partial interface IWorkbookObject
{
    IWorkbookStream GetDrawingTarget();
}

internal partial class LayoutNode
{
    IWorkbookStream IWorkbookObject.GetDrawingTarget()
    {
        return GetFooterBar();
    }
}

internal partial class ShapeElement
{
    IWorkbookStream IWorkbookObject.GetDrawingTarget()
    {
        return ChildShapesView();
    }
}

// The gradient builder's interface names (EntryIndexer.WriteCell WriteColorStops adds the stops to Palette): GradientBrushBuilder2,
// the one implementer, holds its one IColorPalette2 as BlendStops and its one GradientAngle as Direction.
internal partial class GradientBrushBuilder2
{
    IColorPalette2 BrushBuilderBase.Palette
    {
        get { return BlendStops; }
    }

    GradientAngle BrushBuilderBase.Angle
    {
        get { return Direction; }
        set { Direction = value; }
    }

    // The interface's one gradient shape, write-only (EntryIndexer.WriteGradientFill sets Linear/Rectangle/Path): FillType.
    FillKind BrushBuilderBase.Side
    {
        set { FillType = value; }
    }
}
