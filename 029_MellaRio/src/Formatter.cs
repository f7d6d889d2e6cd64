/// <summary>
/// Translates values between pairs of enumerations using static switch methods that share no state.
/// Each method takes one enum value and returns a member of another enum, except ToSpanValue, which
/// returns an int, and ToHatchStyle, which returns a System.Drawing.Drawing2D.HatchStyle. No method
/// calls another, so they can be used alone and in any order. Every method ends with a fallback
/// return, so an enum variable holding a value the switch does not name, such as an integer cast to
/// the enum type, yields that fallback and never throws. Many tables copy the member index across,
/// but several shift, swap or merge members. ToPatternKind and ToPatternCode are exact inverses,
/// and ToPatternKindAlt repeats ToPatternKind's table.
/// </summary>
internal class Formatter {
    /// <summary>
    /// Several positions map to distinct status members, while four named positions and every
    /// unlisted position all produce ErrorCode5.Value0, so a caller cannot tell which of those
    /// inputs was passed.
    /// </summary>
    internal static ErrorCode5 ToStatusCode(LegendPosition position)
    {
        switch (position)
        {
            case LegendPosition.Value1:
                return ErrorCode5.ValueMinus2;

            case LegendPosition.Value2:
                return ErrorCode5.ValueMinus3;

            // These stacked labels share one return. Adding a position to this group gives it the
            // same zero result the fallback below already gives, and removing one changes nothing
            // for that input.
            case LegendPosition.Value3:
            case LegendPosition.Value4:
            case LegendPosition.Value6:
            case LegendPosition.Value7:
                return ErrorCode5.Value0;

            case LegendPosition.Value5:
                return ErrorCode5.ValueMinus6;

            case LegendPosition.Value8:
                return ErrorCode5.ValueMinus9;

            case LegendPosition.Value9:
                return ErrorCode5.ValueMinus12;
        }

        // This is reached for any position the switch does not name, and it matches the grouped
        // cases above, so ErrorCode5.Value0 is the catch-all result of this method.
        return ErrorCode5.Value0;
    }

    /// <summary>
    /// Each named pattern passes through to the System.Drawing.Drawing2D.HatchStyle member with the
    /// same name, except LargeGrid. Case order has no effect on the result, so Percent25 appearing
    /// after Percent90 does not change which style any value gets.
    /// </summary>
    internal static System.Drawing.Drawing2D.HatchStyle ToHatchStyle(ColorPalette6 pattern)
    {
        switch (pattern)
        {
            case ColorPalette6.Percent05:
                return System.Drawing.Drawing2D.HatchStyle.Percent05;

            case ColorPalette6.Percent10:
                return System.Drawing.Drawing2D.HatchStyle.Percent10;

            case ColorPalette6.Percent20:
                return System.Drawing.Drawing2D.HatchStyle.Percent20;

            case ColorPalette6.Percent30:
                return System.Drawing.Drawing2D.HatchStyle.Percent30;

            case ColorPalette6.Percent40:
                return System.Drawing.Drawing2D.HatchStyle.Percent40;

            case ColorPalette6.Percent50:
                return System.Drawing.Drawing2D.HatchStyle.Percent50;

            case ColorPalette6.Percent60:
                return System.Drawing.Drawing2D.HatchStyle.Percent60;

            case ColorPalette6.Percent70:
                return System.Drawing.Drawing2D.HatchStyle.Percent70;

            case ColorPalette6.Percent75:
                return System.Drawing.Drawing2D.HatchStyle.Percent75;

            case ColorPalette6.Percent80:
                return System.Drawing.Drawing2D.HatchStyle.Percent80;

            case ColorPalette6.Percent90:
                return System.Drawing.Drawing2D.HatchStyle.Percent90;

            case ColorPalette6.Percent25:
                return System.Drawing.Drawing2D.HatchStyle.Percent25;

            case ColorPalette6.LightDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;

            case ColorPalette6.LightUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;

            case ColorPalette6.DarkDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;

            case ColorPalette6.DarkUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;

            case ColorPalette6.WideDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal;

            case ColorPalette6.WideUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal;

            case ColorPalette6.LightVertical:
                return System.Drawing.Drawing2D.HatchStyle.LightVertical;

            case ColorPalette6.LightHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.LightHorizontal;

            case ColorPalette6.NarrowVertical:
                return System.Drawing.Drawing2D.HatchStyle.NarrowVertical;

            case ColorPalette6.NarrowHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal;

            case ColorPalette6.DarkVertical:
                return System.Drawing.Drawing2D.HatchStyle.DarkVertical;

            case ColorPalette6.DarkHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;

            case ColorPalette6.DashedDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal;

            case ColorPalette6.DashedUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal;

            case ColorPalette6.DashedVertical:
                return System.Drawing.Drawing2D.HatchStyle.DashedVertical;

            case ColorPalette6.DashedHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.DashedHorizontal;

            case ColorPalette6.SmallConfetti:
                return System.Drawing.Drawing2D.HatchStyle.SmallConfetti;

            case ColorPalette6.LargeConfetti:
                return System.Drawing.Drawing2D.HatchStyle.LargeConfetti;

            case ColorPalette6.ZigZag:
                return System.Drawing.Drawing2D.HatchStyle.ZigZag;

            case ColorPalette6.Wave:
                return System.Drawing.Drawing2D.HatchStyle.Wave;

            case ColorPalette6.DiagonalBrick:
                return System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;

            case ColorPalette6.HorizontalBrick:
                return System.Drawing.Drawing2D.HatchStyle.HorizontalBrick;

            case ColorPalette6.Weave:
                return System.Drawing.Drawing2D.HatchStyle.Weave;

            case ColorPalette6.Plaid:
                return System.Drawing.Drawing2D.HatchStyle.Plaid;

            case ColorPalette6.Divot:
                return System.Drawing.Drawing2D.HatchStyle.Divot;

            case ColorPalette6.DottedGrid:
                return System.Drawing.Drawing2D.HatchStyle.DottedGrid;

            case ColorPalette6.DottedDiamond:
                return System.Drawing.Drawing2D.HatchStyle.DottedDiamond;

            case ColorPalette6.Shingle:
                return System.Drawing.Drawing2D.HatchStyle.Shingle;

            case ColorPalette6.Trellis:
                return System.Drawing.Drawing2D.HatchStyle.Trellis;

            case ColorPalette6.Sphere:
                return System.Drawing.Drawing2D.HatchStyle.Sphere;

            case ColorPalette6.SmallGrid:
                return System.Drawing.Drawing2D.HatchStyle.SmallGrid;

            // LargeGrid returns HatchStyle.Cross. In System.Drawing these two HatchStyle names
            // share one underlying value, so the brush pattern is the same as HatchStyle.LargeGrid
            // would give.
            case ColorPalette6.LargeGrid:
                return System.Drawing.Drawing2D.HatchStyle.Cross;

            case ColorPalette6.SmallCheckerBoard:
                return System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;

            case ColorPalette6.LargeCheckerBoard:
                return System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard;

            case ColorPalette6.OutlinedDiamond:
                return System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond;

            case ColorPalette6.SolidDiamond:
                return System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
        }

        // Any pattern not named above falls back to Cross, the same style LargeGrid produces, so
        // an unrecognised pattern draws as a large grid instead of failing.
        return System.Drawing.Drawing2D.HatchStyle.Cross;
    }

    /// <summary>
    /// The ten named weights are permuted onto ten distinct ImageFormat2 members; for example,
    /// Value1 gives Value7 and Value2 gives Value10. ToPatternCode undoes exactly this table, and
    /// ToPatternKindAlt repeats it, so all three must be edited together to stay consistent.
    /// </summary>
    internal static ImageFormat2 ToPatternKind(FontWeight weight)
    {
        switch (weight)
        {
            case FontWeight.Value1:
                return ImageFormat2.Value7;
            case FontWeight.Value2:
                return ImageFormat2.Value10;
            case FontWeight.Value3:
                return ImageFormat2.Value2;
            case FontWeight.Value4:
                return ImageFormat2.Value9;
            case FontWeight.Value5:
                return ImageFormat2.Value1;
            case FontWeight.Value6:
                return ImageFormat2.Value8;
            case FontWeight.Value7:
                return ImageFormat2.Value3;
            case FontWeight.Value8:
                return ImageFormat2.Value6;
            case FontWeight.Value9:
                return ImageFormat2.Value4;
            case FontWeight.Value10:
                return ImageFormat2.Value5;
        }

        // Any weight outside Value1 to Value10 becomes ImageFormat2.Value0. ToPatternCode sends
        // that to FontWeight.Value0, so an unlisted weight comes back from a round trip as Value0,
        // not as itself.
        return ImageFormat2.Value0;
    }

    /// <summary>
    /// This is the inverse of ToPatternKind. For each of the ten listed formats,
    /// ToPatternKind(ToPatternCode(f)) equals f; for example, Value7 gives FontWeight.Value1, and
    /// ToPatternKind(FontWeight.Value1) gives Value7 again.
    /// </summary>
    internal static FontWeight ToPatternCode(ImageFormat2 format)
    {
        switch (format)
        {
            case ImageFormat2.Value1:
                return FontWeight.Value5;
            case ImageFormat2.Value2:
                return FontWeight.Value3;
            case ImageFormat2.Value3:
                return FontWeight.Value7;
            case ImageFormat2.Value4:
                return FontWeight.Value9;
            case ImageFormat2.Value5:
                return FontWeight.Value10;
            case ImageFormat2.Value6:
                return FontWeight.Value8;
            case ImageFormat2.Value7:
                return FontWeight.Value1;
            case ImageFormat2.Value8:
                return FontWeight.Value6;
            case ImageFormat2.Value9:
                return FontWeight.Value4;
            case ImageFormat2.Value10:
                return FontWeight.Value2;
        }

        // Unlisted formats, ImageFormat2.Value0 included, become FontWeight.Value0. ToPatternKind
        // maps that back to ImageFormat2.Value0 through its own fallback, so the round trip also
        // holds at the fallbacks.
        return FontWeight.Value0;
    }

    /// <summary>
    /// The member index is copied across for Value0 through Value5. Any other alignment also
    /// returns ModeKind.Value0, so an out-of-range input is indistinguishable from
    /// HorizontalAlignment2.Value0.
    /// </summary>
    internal static ModeKind ToLevelKind(HorizontalAlignment2 alignment)
    {
        switch (alignment)
        {
            case HorizontalAlignment2.Value0:
                return ModeKind.Value0;

            case HorizontalAlignment2.Value1:
                return ModeKind.Value1;

            case HorizontalAlignment2.Value2:
                return ModeKind.Value2;

            case HorizontalAlignment2.Value3:
                return ModeKind.Value3;

            case HorizontalAlignment2.Value4:
                return ModeKind.Value4;

            case HorizontalAlignment2.Value5:
                return ModeKind.Value5;
        }

        return ModeKind.Value0;
    }

    /// <summary>
    /// The direction is collapsed to a two-way choice: only GradientDirection.Value0 yields
    /// ToggleKind.Value0, and every other direction, named or not, yields Value1.
    /// </summary>
    internal static ToggleKind ToFlagKind(GradientDirection direction)
    {
        if (direction == GradientDirection.Value0)
        {
            return ToggleKind.Value0;
        }

        // Any GradientDirection member added later lands here automatically. Giving such a member
        // a different result needs its own check above this line.
        return ToggleKind.Value1;
    }

    /// <summary>
    /// Each mode is shifted up one index (Value0 to Value1, Value1 to Value2, Value2 to Value3), so
    /// ValueRange.Value0 is never returned.
    /// </summary>
    internal static ValueRange ToModeKind(AlignmentMode3 mode)
    {
        switch (mode)
        {
            case AlignmentMode3.Value0:
                return ValueRange.Value1;

            case AlignmentMode3.Value1:
                return ValueRange.Value2;

            case AlignmentMode3.Value2:
                return ValueRange.Value3;
        }

        // Unlisted modes get ValueRange.Value1, the same result as AlignmentMode3.Value0.
        return ValueRange.Value1;
    }

    /// <summary>
    /// The index is kept for the three listed kinds. Unlisted kinds share the AlignMode.Value0
    /// result of ValueKind5.Value0.
    /// </summary>
    internal static AlignMode ToChannelKind(ValueKind5 kind)
    {
        switch (kind)
        {
            case ValueKind5.Value0:
                return AlignMode.Value0;

            case ValueKind5.Value1:
                return AlignMode.Value1;

            case ValueKind5.Value2:
                return AlignMode.Value2;
        }

        return AlignMode.Value0;
    }

    /// <summary>
    /// Value1 and Value2 pass through unchanged. Any other precision, whatever its value, returns
    /// Orientation2.Value0, so a zero input needs no case of its own.
    /// </summary>
    internal static Orientation2 ToPhaseKind(Precision2 precision)
    {
        switch (precision)
        {
            case Precision2.Value1:
                return Orientation2.Value1;

            case Precision2.Value2:
                return Orientation2.Value2;
        }

        return Orientation2.Value0;
    }

    /// <summary>
    /// This returns the same ImageFormat2 as ToPatternKind for every input, both case by case and
    /// in the fallback, so ToPatternCode inverts it too. A change to either table has to be copied
    /// to the other to keep them equal.
    /// </summary>
    internal static ImageFormat2 ToPatternKindAlt(FontWeight weight)
    {
        switch (weight)
        {
            case FontWeight.Value1:
                return ImageFormat2.Value7;

            case FontWeight.Value2:
                return ImageFormat2.Value10;

            case FontWeight.Value3:
                return ImageFormat2.Value2;

            case FontWeight.Value4:
                return ImageFormat2.Value9;

            case FontWeight.Value5:
                return ImageFormat2.Value1;

            case FontWeight.Value6:
                return ImageFormat2.Value8;

            case FontWeight.Value7:
                return ImageFormat2.Value3;

            case FontWeight.Value8:
                return ImageFormat2.Value6;

            case FontWeight.Value9:
                return ImageFormat2.Value4;

            case FontWeight.Value10:
                return ImageFormat2.Value5;
        }

        return ImageFormat2.Value0;
    }

    /// <summary>
    /// FunctionId.ValueN maps to PatternKind2.ValueN for each N from 0 to 72, which is 73 cases in
    /// all. A new FunctionId member needs its own case here, or it takes the fallback below.
    /// </summary>
    internal static PatternKind2 ToColorCode(FunctionId function)
    {
        switch (function)
        {
            case FunctionId.Value0:
                return PatternKind2.Value0;

            case FunctionId.Value1:
                return PatternKind2.Value1;

            case FunctionId.Value2:
                return PatternKind2.Value2;

            case FunctionId.Value3:
                return PatternKind2.Value3;

            case FunctionId.Value4:
                return PatternKind2.Value4;

            case FunctionId.Value5:
                return PatternKind2.Value5;

            case FunctionId.Value6:
                return PatternKind2.Value6;

            case FunctionId.Value7:
                return PatternKind2.Value7;

            case FunctionId.Value8:
                return PatternKind2.Value8;

            case FunctionId.Value9:
                return PatternKind2.Value9;

            case FunctionId.Value10:
                return PatternKind2.Value10;

            case FunctionId.Value11:
                return PatternKind2.Value11;

            case FunctionId.Value12:
                return PatternKind2.Value12;

            case FunctionId.Value13:
                return PatternKind2.Value13;

            case FunctionId.Value14:
                return PatternKind2.Value14;

            case FunctionId.Value15:
                return PatternKind2.Value15;

            case FunctionId.Value16:
                return PatternKind2.Value16;

            case FunctionId.Value17:
                return PatternKind2.Value17;

            case FunctionId.Value18:
                return PatternKind2.Value18;

            case FunctionId.Value19:
                return PatternKind2.Value19;

            case FunctionId.Value20:
                return PatternKind2.Value20;

            case FunctionId.Value21:
                return PatternKind2.Value21;

            case FunctionId.Value22:
                return PatternKind2.Value22;

            case FunctionId.Value23:
                return PatternKind2.Value23;

            case FunctionId.Value24:
                return PatternKind2.Value24;

            case FunctionId.Value25:
                return PatternKind2.Value25;

            case FunctionId.Value26:
                return PatternKind2.Value26;

            case FunctionId.Value27:
                return PatternKind2.Value27;

            case FunctionId.Value28:
                return PatternKind2.Value28;

            case FunctionId.Value29:
                return PatternKind2.Value29;

            case FunctionId.Value30:
                return PatternKind2.Value30;

            case FunctionId.Value31:
                return PatternKind2.Value31;

            case FunctionId.Value32:
                return PatternKind2.Value32;

            case FunctionId.Value33:
                return PatternKind2.Value33;

            case FunctionId.Value34:
                return PatternKind2.Value34;

            case FunctionId.Value35:
                return PatternKind2.Value35;

            case FunctionId.Value36:
                return PatternKind2.Value36;

            case FunctionId.Value37:
                return PatternKind2.Value37;

            case FunctionId.Value38:
                return PatternKind2.Value38;

            case FunctionId.Value39:
                return PatternKind2.Value39;

            case FunctionId.Value40:
                return PatternKind2.Value40;

            case FunctionId.Value41:
                return PatternKind2.Value41;

            case FunctionId.Value42:
                return PatternKind2.Value42;

            case FunctionId.Value43:
                return PatternKind2.Value43;

            case FunctionId.Value44:
                return PatternKind2.Value44;

            case FunctionId.Value45:
                return PatternKind2.Value45;

            case FunctionId.Value46:
                return PatternKind2.Value46;

            case FunctionId.Value47:
                return PatternKind2.Value47;

            case FunctionId.Value48:
                return PatternKind2.Value48;

            case FunctionId.Value49:
                return PatternKind2.Value49;

            case FunctionId.Value50:
                return PatternKind2.Value50;

            case FunctionId.Value51:
                return PatternKind2.Value51;

            case FunctionId.Value52:
                return PatternKind2.Value52;

            case FunctionId.Value53:
                return PatternKind2.Value53;

            case FunctionId.Value54:
                return PatternKind2.Value54;

            case FunctionId.Value55:
                return PatternKind2.Value55;

            case FunctionId.Value56:
                return PatternKind2.Value56;

            case FunctionId.Value57:
                return PatternKind2.Value57;

            case FunctionId.Value58:
                return PatternKind2.Value58;

            case FunctionId.Value59:
                return PatternKind2.Value59;

            case FunctionId.Value60:
                return PatternKind2.Value60;

            case FunctionId.Value61:
                return PatternKind2.Value61;

            case FunctionId.Value62:
                return PatternKind2.Value62;

            case FunctionId.Value63:
                return PatternKind2.Value63;

            case FunctionId.Value64:
                return PatternKind2.Value64;

            case FunctionId.Value65:
                return PatternKind2.Value65;

            case FunctionId.Value66:
                return PatternKind2.Value66;

            case FunctionId.Value67:
                return PatternKind2.Value67;

            case FunctionId.Value68:
                return PatternKind2.Value68;

            case FunctionId.Value69:
                return PatternKind2.Value69;

            case FunctionId.Value70:
                return PatternKind2.Value70;

            case FunctionId.Value71:
                return PatternKind2.Value71;

            case FunctionId.Value72:
                return PatternKind2.Value72;
        }

        // Unlisted functions return PatternKind2.Value14, not Value0, so an unrecognised function
        // is reported exactly as FunctionId.Value14 would be.
        return PatternKind2.Value14;
    }

    /// <summary>
    /// The index is kept for Value0 to Value3. Any other kind returns ChartKind.Value2, the same as
    /// ValueKind9.Value2, rather than the zero member.
    /// </summary>
    internal static ChartKind ToAlignKind(ValueKind9 kind)
    {
        switch (kind)
        {
            case ValueKind9.Value0:
                return ChartKind.Value0;

            case ValueKind9.Value1:
                return ChartKind.Value1;

            case ValueKind9.Value2:
                return ChartKind.Value2;

            case ValueKind9.Value3:
                return ChartKind.Value3;
        }

        return ChartKind.Value2;
    }

    /// <summary>
    /// The index is kept for the five listed edges. The fallback is StepKind2.Value1, so an
    /// unrecognised edge reads the same as EdgeCode.Value1.
    /// </summary>
    internal static StepKind2 ToEdgeKind(EdgeCode edge)
    {
        switch (edge)
        {
            case EdgeCode.Value0:
                return StepKind2.Value0;
            case EdgeCode.Value1:
                return StepKind2.Value1;
            case EdgeCode.Value2:
                return StepKind2.Value2;
            case EdgeCode.Value3:
                return StepKind2.Value3;
            case EdgeCode.Value4:
                return StepKind2.Value4;
        }
        return StepKind2.Value1;
    }

    /// <summary>
    /// Only None and Custom are mapped explicitly. ColorKind.Automatic, and any other kind,
    /// yields TextAlign.Value1.
    /// </summary>
    internal static TextAlign ToOrderKind(ColorKind alignment)
    {
        switch (alignment)
        {
            case ColorKind.None:
                return TextAlign.Value0;

            case ColorKind.Custom:
                return TextAlign.Value2;
        }

        // TextAlign.Value3 is never produced here, although ToJoinKind, which returns the same
        // enum, can produce it.
        return TextAlign.Value1;
    }

    /// <summary>
    /// Each record is shifted up one index, from Value0 to Value1 through Value7 to Value8. This
    /// leaves LabelPosition.Value0 as the result only for records with no case.
    /// </summary>
    internal static LabelPosition ToShapeKind(RecordKind3 record)
    {
        switch (record)
        {
            case RecordKind3.Value0:
                return LabelPosition.Value1;

            case RecordKind3.Value1:
                return LabelPosition.Value2;

            case RecordKind3.Value2:
                return LabelPosition.Value3;

            case RecordKind3.Value3:
                return LabelPosition.Value4;

            case RecordKind3.Value4:
                return LabelPosition.Value5;

            case RecordKind3.Value5:
                return LabelPosition.Value6;

            case RecordKind3.Value6:
                return LabelPosition.Value7;

            case RecordKind3.Value7:
                return LabelPosition.Value8;
        }

        return LabelPosition.Value0;
    }

    /// <summary>
    /// Eight alignments map onto six layout modes. Value2 and Value3 cross over to Value5 and
    /// Value4, and Value4, Value5 and Value6 all merge into Value2, so the mapping cannot be
    /// reversed for those three inputs.
    /// </summary>
    internal static LayoutMode2 ToSideKind(AlignmentKind alignment)
    {
        switch (alignment)
        {
            case AlignmentKind.Value0:
                return LayoutMode2.Value0;

            case AlignmentKind.Value1:
                return LayoutMode2.Value1;

            case AlignmentKind.Value2:
                return LayoutMode2.Value5;

            case AlignmentKind.Value3:
                return LayoutMode2.Value4;

            case AlignmentKind.Value4:
                return LayoutMode2.Value2;

            case AlignmentKind.Value5:
                return LayoutMode2.Value2;

            case AlignmentKind.Value6:
                return LayoutMode2.Value2;

            case AlignmentKind.Value7:
                return LayoutMode2.Value3;
        }

        // The fallback is LayoutMode2.Value2, the same merged result, so an unrecognised alignment
        // behaves like AlignmentKind.Value4, Value5 or Value6.
        return LayoutMode2.Value2;
    }

    /// <summary>
    /// The index is kept for Value0 to Value9. Unlisted items return PatternKind.Value1, matching
    /// ItemKind.Value1 rather than Value0.
    /// </summary>
    internal static PatternKind ToWeightKind(ItemKind item)
    {
        switch (item)
        {
            case ItemKind.Value0:
                return PatternKind.Value0;

            case ItemKind.Value1:
                return PatternKind.Value1;

            case ItemKind.Value2:
                return PatternKind.Value2;

            case ItemKind.Value3:
                return PatternKind.Value3;

            case ItemKind.Value4:
                return PatternKind.Value4;

            case ItemKind.Value5:
                return PatternKind.Value5;

            case ItemKind.Value6:
                return PatternKind.Value6;

            case ItemKind.Value7:
                return PatternKind.Value7;

            case ItemKind.Value8:
                return PatternKind.Value8;

            case ItemKind.Value9:
                return PatternKind.Value9;
        }

        return PatternKind.Value1;
    }

    /// <summary>
    /// The index is kept for the four listed modes. Unrecognised modes take Alignment6.Value2, as
    /// SaveMode.Value2 does.
    /// </summary>
    internal static Alignment6 ToFillKind(SaveMode mode)
    {
        switch (mode)
        {
            case SaveMode.Value0:
                return Alignment6.Value0;

            case SaveMode.Value1:
                return Alignment6.Value1;

            case SaveMode.Value2:
                return Alignment6.Value2;

            case SaveMode.Value3:
                return Alignment6.Value3;
        }

        return Alignment6.Value2;
    }

    /// <summary>
    /// The index is kept for Value0 to Value3, with Value0 as the fallback, so an unrecognised
    /// layout reads the same as RowLayout2.Value0.
    /// </summary>
    internal static PaneKind ToStyleKind(RowLayout2 layout)
    {
        switch (layout)
        {
            case RowLayout2.Value0:
                return PaneKind.Value0;

            case RowLayout2.Value1:
                return PaneKind.Value1;

            case RowLayout2.Value2:
                return PaneKind.Value2;

            case RowLayout2.Value3:
                return PaneKind.Value3;
        }

        return PaneKind.Value0;
    }

    /// <summary>
    /// The index is kept for the six listed data types. Unlisted ones return TrendType.Value0, the
    /// same as DataType2.Value0.
    /// </summary>
    internal static TrendType ToCapKind(DataType2 dataType)
    {
        switch (dataType)
        {
            case DataType2.Value0:
                return TrendType.Value0;

            case DataType2.Value1:
                return TrendType.Value1;

            case DataType2.Value2:
                return TrendType.Value2;

            case DataType2.Value3:
                return TrendType.Value3;

            case DataType2.Value4:
                return TrendType.Value4;

            case DataType2.Value5:
                return TrendType.Value5;
        }

        return TrendType.Value0;
    }

    /// <summary>
    /// The first three modes rotate (Value0 to Value1, Value1 to Value2, Value2 to Value0) and
    /// Value3 stays in place. Each TextAlign member comes from exactly one listed mode, and
    /// unrecognised modes return Value1, as FillPatternMode.Value0 does.
    /// </summary>
    internal static TextAlign ToJoinKind(FillPatternMode mode)
    {
        switch (mode)
        {
            case FillPatternMode.Value0:
                return TextAlign.Value1;

            case FillPatternMode.Value1:
                return TextAlign.Value2;

            case FillPatternMode.Value2:
                return TextAlign.Value0;

            case FillPatternMode.Value3:
                return TextAlign.Value3;
        }

        return TextAlign.Value1;
    }

    /// <summary>
    /// Value0, Value1 and Value5 through Value7 keep their index, while the middle three are
    /// permuted: Value2 gives Value4, Value3 gives Value2 and Value4 gives Value3.
    /// </summary>
    internal static ItemStyle ToDashKind(ChartMarkerKind marker)
    {
        switch (marker)
        {
            case ChartMarkerKind.Value0:
                return ItemStyle.Value0;
            case ChartMarkerKind.Value1:
                return ItemStyle.Value1;
            case ChartMarkerKind.Value2:
                return ItemStyle.Value4;
            case ChartMarkerKind.Value3:
                return ItemStyle.Value2;
            case ChartMarkerKind.Value4:
                return ItemStyle.Value3;
            case ChartMarkerKind.Value5:
                return ItemStyle.Value5;
            case ChartMarkerKind.Value6:
                return ItemStyle.Value6;
            case ChartMarkerKind.Value7:
                return ItemStyle.Value7;
        }
        // Unrecognised markers share ItemStyle.Value6 with ChartMarkerKind.Value6. ToTrimKind
        // below uses the same default for its own unlisted inputs.
        return ItemStyle.Value6;
    }

    /// <summary>
    /// This produces ItemStyle like ToDashKind, but from a different table; for example,
    /// BorderSide2.Value2 gives Value10 and Value7 gives Value12. No listed side yields ItemStyle
    /// Value2, Value3, Value4, Value5 or Value7.
    /// </summary>
    internal static ItemStyle ToTrimKind(BorderSide2 side)
    {
        switch (side)
        {
            case BorderSide2.Value1:
                return ItemStyle.Value0;

            case BorderSide2.Value2:
                return ItemStyle.Value10;

            case BorderSide2.Value3:
                return ItemStyle.Value1;

            case BorderSide2.Value4:
                return ItemStyle.Value9;

            case BorderSide2.Value5:
                return ItemStyle.Value6;

            case BorderSide2.Value6:
                return ItemStyle.Value8;

            case BorderSide2.Value7:
                return ItemStyle.Value12;

            case BorderSide2.Value8:
                return ItemStyle.Value11;
        }

        // Unlisted sides share ItemStyle.Value6 with BorderSide2.Value5.
        return ItemStyle.Value6;
    }

    /// <summary>
    /// This returns a plain int from 1 to 3 rather than an enum: Value1 gives 2 and Value2 gives 3,
    /// and every other input, named or not, gives 1. The result is therefore never below 1.
    /// </summary>
    internal static int ToSpanValue(SortOrder3 order)
    {
        switch (order)
        {
            // The two lowest named orders collapse to 1, so a result of 1 does not say which of
            // them, or an unrecognised value, was passed.
            case SortOrder3.ValueMinus1:
            case SortOrder3.Value0:
                return 1;

            case SortOrder3.Value1:
                return 2;

            case SortOrder3.Value2:
                return 3;
        }

        return 1;
    }

    /// <summary>
    /// The index is kept for Value0 to Value4. Unlisted dash styles give Alignment7.Value0.
    /// </summary>
    internal static Alignment7 ToGradientKind(DashStyle2 dashStyle)
    {
        switch (dashStyle)
        {
            case DashStyle2.Value0:
                return Alignment7.Value0;

            case DashStyle2.Value1:
                return Alignment7.Value1;

            case DashStyle2.Value2:
                return Alignment7.Value2;

            case DashStyle2.Value3:
                return Alignment7.Value3;

            case DashStyle2.Value4:
                return Alignment7.Value4;
        }

        return Alignment7.Value0;
    }

    /// <summary>
    /// Value0 to Value2 move up one style index, and Value3 wraps round to Style0, so all four
    /// styles are reachable. Unrecognised colors return Style2, the result of ColorValue.Value1.
    /// </summary>
    internal static LineStyle2 ToTextKind(ColorValue color)
    {
        switch (color)
        {
            case ColorValue.Value0:
                return LineStyle2.Style1;

            case ColorValue.Value1:
                return LineStyle2.Style2;

            case ColorValue.Value2:
                return LineStyle2.Style3;

            case ColorValue.Value3:
                return LineStyle2.Style0;
        }

        return LineStyle2.Style2;
    }

    /// <summary>
    /// This uses the same wrap-round shift as ToTextKind: Value0 to Value2 go up one index, and
    /// Value3 becomes ViewMode2.Value0. Unrecognised anchors return Value1, as AnchorCode.Value0
    /// does.
    /// </summary>
    internal static ViewMode2 ToAnchorKind(AnchorCode anchor)
    {
        switch (anchor)
        {
            case AnchorCode.Value0:
                return ViewMode2.Value1;

            case AnchorCode.Value1:
                return ViewMode2.Value2;

            case AnchorCode.Value2:
                return ViewMode2.Value3;

            case AnchorCode.Value3:
                return ViewMode2.Value0;
        }

        return ViewMode2.Value1;
    }

    /// <summary>
    /// Value1 to Value5 pass through. ArrowHead.Value0 comes back for every other alignment.
    /// </summary>
    internal static ArrowHead ToBlendKind(Alignment9 alignment)
    {
        switch (alignment)
        {
            case Alignment9.Value1:
                return ArrowHead.Value1;

            case Alignment9.Value2:
                return ArrowHead.Value2;

            case Alignment9.Value3:
                return ArrowHead.Value3;

            case Alignment9.Value4:
                return ArrowHead.Value4;

            case Alignment9.Value5:
                return ArrowHead.Value5;
        }

        return ArrowHead.Value0;
    }

    /// <summary>
    /// The index is kept for the three listed summaries. Any other summary returns
    /// AlignmentMode4.Value0.
    /// </summary>
    internal static AlignmentMode4 ToPositionKind(SummaryType summary)
    {
        switch (summary)
        {
            case SummaryType.Value0:
                return AlignmentMode4.Value0;

            case SummaryType.Value1:
                return AlignmentMode4.Value1;

            case SummaryType.Value2:
                return AlignmentMode4.Value2;
        }

        return AlignmentMode4.Value0;
    }

    /// <summary>
    /// The index is kept for the three listed zoom levels. Any other level returns
    /// Alignment3.Value0, the same as ZoomLevel2.Value0.
    /// </summary>
    internal static Alignment3 ToWrapKind(ZoomLevel2 zoom)
    {
        switch (zoom)
        {
            case ZoomLevel2.Value0:
                return Alignment3.Value0;

            case ZoomLevel2.Value1:
                return Alignment3.Value1;

            case ZoomLevel2.Value2:
                return Alignment3.Value2;
        }

        return Alignment3.Value0;
    }

    /// <summary>
    /// The index is kept for Value1 to Value5. Any other kind maps to DataSourceInfo.Value0.
    /// </summary>
    internal static DataSourceInfo ToTileKind(TypeKind kind)
    {
        switch (kind)
        {
            case TypeKind.Value1:
                return DataSourceInfo.Value1;

            case TypeKind.Value2:
                return DataSourceInfo.Value2;

            case TypeKind.Value3:
                return DataSourceInfo.Value3;

            case TypeKind.Value4:
                return DataSourceInfo.Value4;

            case TypeKind.Value5:
                return DataSourceInfo.Value5;
        }

        return DataSourceInfo.Value0;
    }

    /// <summary>
    /// Value1 and Value2 are swapped, giving Circle and Rectangle. The fallback Rectangle
    /// matches the Value2 input (the gradient shape, as ShapeConverter.MapHorizontalAlign maps it).
    /// </summary>
    internal static FillKind ToScaleKind(SizeMode mode)
    {
        // Linear and Path come only from Value0 and Value3. Every other input, named or not, ends
        // as Circle or Rectangle.
        switch (mode)
        {
            case SizeMode.Value0:
                return FillKind.Linear;

            case SizeMode.Value1:
                return FillKind.Circle;

            case SizeMode.Value2:
                return FillKind.Rectangle;

            case SizeMode.Value3:
                return FillKind.Path;
        }

        return FillKind.Rectangle;
    }

    /// <summary>
    /// The index is kept for Value0 to Value4. No listed reason produces the fallback
    /// GradientAngle.Value5, so a Value5 result means the input matched no case.
    /// </summary>
    internal static GradientAngle ToRotateKind(ReasonKind reason)
    {
        switch (reason)
        {
            case ReasonKind.Value0:
                return GradientAngle.Value0;

            case ReasonKind.Value1:
                return GradientAngle.Value1;

            case ReasonKind.Value2:
                return GradientAngle.Value2;

            case ReasonKind.Value3:
                return GradientAngle.Value3;

            case ReasonKind.Value4:
                return GradientAngle.Value4;
        }

        return GradientAngle.Value5;
    }

    /// <summary>
    /// Value0, Value1 and Value2 all collapse to ColorTheme.Value0, and Value3 jumps to Value2.
    /// From Value4 to Value8 the index is kept, so ColorTheme.Value1 and Value3 are never returned.
    /// </summary>
    internal static ColorTheme ToSmoothKind(RangeFlags flags)
    {
        switch (flags)
        {
            case RangeFlags.Value0:
                return ColorTheme.Value0;

            case RangeFlags.Value1:
                return ColorTheme.Value0;

            case RangeFlags.Value2:
                return ColorTheme.Value0;

            case RangeFlags.Value3:
                return ColorTheme.Value2;

            case RangeFlags.Value4:
                return ColorTheme.Value4;

            case RangeFlags.Value5:
                return ColorTheme.Value5;

            case RangeFlags.Value6:
                return ColorTheme.Value6;

            case RangeFlags.Value7:
                return ColorTheme.Value7;

            case RangeFlags.Value8:
                return ColorTheme.Value8;
        }

        // Unlisted flags return ColorTheme.Value7, the same as RangeFlags.Value7, not the Value0
        // shared by the three lowest members.
        return ColorTheme.Value7;
    }

    /// <summary>
    /// Value1 to Value3 pass through. Any other arrow style gives DataValidationType2.Value0.
    /// </summary>
    internal static DataValidationType2 ToRenderKind(ArrowStyle arrow)
    {
        switch (arrow)
        {
            case ArrowStyle.Value1:
                return DataValidationType2.Value1;

            case ArrowStyle.Value2:
                return DataValidationType2.Value2;

            case ArrowStyle.Value3:
                return DataValidationType2.Value3;
        }

        return DataValidationType2.Value0;
    }

    /// <summary>
    /// Value1 and Value2 pass through, and everything else goes to FillKind5.Value0.
    /// </summary>
    internal static FillKind5 ToHintKind(AlignmentMode2 mode)
    {
        switch (mode)
        {
            case AlignmentMode2.Value1:
                return FillKind5.Value1;

            case AlignmentMode2.Value2:
                return FillKind5.Value2;
        }

        return FillKind5.Value0;
    }

    /// <summary>
    /// Each view is shifted up one index, from Value0 to Value1 through Value3 to Value4.
    /// ErrorCode7.Value0 is returned only for a view that matches no case.
    /// </summary>
    internal static ErrorCode7 ToFormatKind(ViewMode4 view)
    {
        switch (view)
        {
            case ViewMode4.Value0:
                return ErrorCode7.Value1;

            case ViewMode4.Value1:
                return ErrorCode7.Value2;

            case ViewMode4.Value2:
                return ErrorCode7.Value3;

            case ViewMode4.Value3:
                return ErrorCode7.Value4;
        }

        return ErrorCode7.Value0;
    }

    /// <summary>
    /// The index is kept for Value0 to Value5. ConnectorKind.Value6 comes only from the fallback,
    /// so it is the result of any unlisted kind and of nothing else.
    /// </summary>
    internal static ConnectorKind ToCompositeKind(ValueKind8 kind)
    {
        switch (kind)
        {
            case ValueKind8.Value0:
                return ConnectorKind.Value0;

            case ValueKind8.Value1:
                return ConnectorKind.Value1;

            case ValueKind8.Value2:
                return ConnectorKind.Value2;

            case ValueKind8.Value3:
                return ConnectorKind.Value3;

            case ValueKind8.Value4:
                return ConnectorKind.Value4;

            case ValueKind8.Value5:
                return ConnectorKind.Value5;
        }

        return ConnectorKind.Value6;
    }

    /// <summary>
    /// The index is kept for Value0 to Value3.
    /// </summary>
    internal static ImageFormat3 ToMaskKind(ResultKind2 result)
    {
        switch (result)
        {
            case ResultKind2.Value0:
                return ImageFormat3.Value0;

            case ResultKind2.Value1:
                return ImageFormat3.Value1;

            case ResultKind2.Value2:
                return ImageFormat3.Value2;

            case ResultKind2.Value3:
                return ImageFormat3.Value3;
        }

        // Unlisted results also return ImageFormat3.Value3, so ResultKind2.Value3 and an
        // unrecognised result cannot be told apart.
        return ImageFormat3.Value3;
    }
}
