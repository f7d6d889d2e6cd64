/// <summary>
/// Copies text box layout between a formatting object and two record kinds: a ShapeData record, in
/// both directions, and a ShapeFormat plus its ShapeContainer3 table of numbered properties.
/// Positions and sizes are scaled by 20, and margins, line widths and wrap distances by 12700. Each
/// writer multiplies what its reader divides and rounds to the nearest integer. Most getters return
/// uint.MaxValue for an absent value, which leaves the format field unchanged, though a few flags
/// are reset to false instead. ReadTextBoxProperties calls its two private helpers last, so
/// transform positions and internal margins override anything set before them.
/// </summary>
internal class TextBoxFormatConverter
{
    public static void ReadTextBoxFormat(ShapeData shapeData, WelriTec.Formatting.TextBoxFormat format)
    {
        // Top feeds HorizontalPosition, Left feeds VerticalPosition, Height feeds Width and Width
        // feeds Height. WriteTextBoxFormat uses the same pairing in reverse, so a round trip
        // returns each value to its field. For example, Top 1440 gives 72.
        format.HorizontalPosition = shapeData.Top() / 20.0f;
        format.VerticalPosition = shapeData.Left() / 20.0f;
        format.Width = shapeData.Height() / 20.0f;
        format.Height = shapeData.Width() / 20.0f;
        // A stored margin of 91440 becomes 91440 / 12700 = 7.2; a missing margin keeps the
        // format's current value.
        if (shapeData.MarginLeft() != uint.MaxValue)
            format.InternalMargin.Left = (float)shapeData.MarginLeft() / 12700.0f;
        if (shapeData.MarginTop() != uint.MaxValue)
            format.InternalMargin.Top = (float)shapeData.MarginTop() / 12700.0f;
        if (shapeData.MarginRight() != uint.MaxValue)
            format.InternalMargin.Right = (float)shapeData.MarginRight() / 12700.0f;
        if (shapeData.MarginBottom() != uint.MaxValue)
            format.InternalMargin.Bottom = (float)shapeData.MarginBottom() / 12700.0f;
        format.HorizontalAlignment = shapeData.HorizontalAlignment();
        format.VerticalAlignment = shapeData.VerticalAlignment();
        format.HorizontalOrigin = shapeData.HorizontalOrigin();
        format.VerticalOrigin = shapeData.VerticalOrigin();
        format.FillColor = shapeData.FillColor();
        format.LineColor = shapeData.LineColor();
        format.LineDashing = shapeData.LineDashing();
        format.LineStyle = shapeData.LineStyle();
        format.LineWidth = shapeData.LineWidth();
        format.NoLine = shapeData.NoLine();
        format.TextWrappingStyle = shapeData.WrappingStyle();
        format.TextWrappingType = shapeData.WrappingType();
        format.WrappingMode = shapeData.WrappingMode();
        format.IsBelowText = shapeData.IsInTable();
        format.IsFitShapeToText = shapeData.IsLayoutInCell();
        format.TextBoxIdentificator = shapeData.TextBoxIdentificator();
        format.IsHeaderTextBox = shapeData.LockAnchor();
        format.TextBoxShapeID = shapeData.ShapeId();
    }
    public static void WriteTextBoxFormat(WelriTec.Formatting.TextBoxFormat format, ShapeData shapeData)
    {
        // Multiplying 12.34 by 20 gives 246.8, which Math.Round makes 247 before the int cast.
        shapeData.Top((int)System.Math.Round((double)(format.HorizontalPosition * 20.0f)));
        shapeData.Left((int)System.Math.Round((double)(format.VerticalPosition * 20.0f)));
        shapeData.Height((int)System.Math.Round((double)(format.Width * 20.0f)));
        shapeData.Width((int)System.Math.Round((double)(format.Height * 20.0f)));
        // A margin exactly equal to 7.2 (left and right) or 3.6 (top and bottom) is not written,
        // so the record keeps whatever margin it already held. Any other value is scaled, e.g. 5
        // gives 63500.
        if (format.InternalMargin.Left != 7.2f)
            shapeData.MarginLeft((uint)System.Math.Round((double)(format.InternalMargin.Left * 12700.0f)));
        if (format.InternalMargin.Top != 3.6f)
            shapeData.MarginTop((uint)System.Math.Round((double)(format.InternalMargin.Top * 12700.0f)));
        if (format.InternalMargin.Right != 7.2f)
            shapeData.MarginRight((uint)System.Math.Round((double)(format.InternalMargin.Right * 12700.0f)));
        if (format.InternalMargin.Bottom != 3.6f)
            shapeData.MarginBottom((uint)System.Math.Round((double)(format.InternalMargin.Bottom * 12700.0f)));
        shapeData.HorizontalOrigin(format.HorizontalOrigin);
        shapeData.VerticalOrigin(format.VerticalOrigin);
        shapeData.HorizontalAlignment(format.HorizontalAlignment);
        shapeData.VerticalAlignment(format.VerticalAlignment);
        shapeData.FillColor(format.FillColor);
        shapeData.LineColor(format.LineColor);
        shapeData.LineDashing(format.LineDashing);
        shapeData.LineStyle(format.LineStyle);
        shapeData.LineWidth(format.LineWidth);
        shapeData.NoLine(format.NoLine);
        shapeData.WrappingStyle(format.TextWrappingStyle);
        shapeData.WrappingType(format.TextWrappingType);
        shapeData.WrappingMode(format.WrappingMode);
        shapeData.IsInTable(format.IsBelowText);
        shapeData.IsLayoutInCell(format.IsFitShapeToText);
        shapeData.ShapeId(format.TextBoxShapeID);
        shapeData.TextBoxIdentificator(format.TextBoxIdentificator);
    }
    /// <summary>
    /// Fills the format first from the shape's own fields and then from the container's numbered
    /// properties. ignoreOrigin skips only the origins taken from the shape; ReadTransformPosition
    /// can still set both origins when the container has a transform.
    /// </summary>
    internal static void ReadTextBoxProperties(ShapeContainer3 container, ShapeFormat shape, WelriTec.Formatting.TextBoxFormat format, bool ignoreOrigin)
    {
        format.HorizontalPosition = shape.Top() / 20.0f;
        format.VerticalPosition = shape.Left() / 20.0f;
        if (!ignoreOrigin)
        {
            format.HorizontalOrigin = shape.HorizontalOrigin();
            format.VerticalOrigin = shape.VerticalOrigin();
        }
        format.Width = shape.Height() / 20.0f;
        format.Height = shape.Width() / 20.0f;
        format.TextWrappingStyle = shape.WrappingStyle();
        format.TextWrappingType = shape.WrappingType();
        format.IsHeaderTextBox = shape.LockAnchor();
        format.TextBoxShapeID = shape.ShapeId();
        // Runs before the numbered properties, so any field it sets is replaced when a property
        // below supplies the same field.
        format.ApplyShapeProperties(container, format.Document);
        uint value = container.GetUIntProperty(459);
        if (value != uint.MaxValue)
            format.LineWidth = (float)value / 12700.0f;
        // Raw values are cast straight to the enum, so a number with no named member is kept as
        // that number.
        value = container.GetUIntProperty(461);
        if (value != uint.MaxValue)
            format.LineStyle = (WelriTec.Documents.TextBoxLineStyle)(int)value;
        value = container.GetUIntProperty(462);
        if (value != uint.MaxValue)
            format.LineDashing = (WelriTec.LineDashing)(int)value;
        value = container.GetUIntProperty(133);
        if (value != uint.MaxValue)
            format.WrappingMode = (WelriTec.WrapMode)(int)value;
        value = container.GetUIntProperty(191);
        // Passes when bit 1 is set, whatever the other bits, so 2, 3 and 6 all give true. An
        // absent value resets the flag to false instead of keeping the previous one.
        if (value != uint.MaxValue)
            format.IsFitShapeToText = (value & 2) == 2;
        else
            format.IsFitShapeToText = false;
        value = container.GetUIntProperty(136);
        if (value != uint.MaxValue)
            format.LayoutFlowAlt = (WelriTec.Documents.TextDirection)(int)value;
        value = container.GetUIntProperty(135);
        if (value != uint.MaxValue)
            format.TextAnchor = (WelriTec.ShapeVerticalAlignment)(int)value;
        // A found color applies only when the fill effects report NoBackground. When the color is
        // absent, bit 16 of property 447 selects white instead.
        value = container.GetUIntProperty(385);
        if (value != uint.MaxValue)
        {
            if (format.FillEfects.Type == WelriTec.Documents.BackgroundType.NoBackground)
                format.FillColor = NamedColor.UnpackColor(value);
        }
        else
        {
            value = container.GetUIntProperty(447);
            if ((value & 16) == 16)
                format.FillColor = System.Drawing.Color.White;
        }
        // A value of 32768 gives 1 - 0.50000763, which rounds to 0.5. A value of 0 takes the else
        // branch and gives 0, and 65535 also gives 0.
        value = container.GetUIntProperty(386);
        if (value != uint.MaxValue)
        {
            if (value != 0)
                format.Opacity = (float)System.Math.Round((double)(1f - (float)value / 65535f), 2);
            else
                format.Opacity = (float)value;
        }
        // Property 447 is read again regardless of the branch above. When bit 16 is clear and bit
        // 1048576 is set, the fill becomes Color.Empty, overriding both earlier outcomes.
        value = container.GetUIntProperty(447);
        bool isFilled = (value & 16) == 16;
        if (!isFilled && (value & 1048576) == 1048576)
            format.FillColor = System.Drawing.Color.Empty;
        value = container.GetUIntProperty(448);
        if (value != uint.MaxValue)
            format.LineColor = NamedColor.UnpackColor(value);
        // NoLine is true when bit 8 is clear, so 0 gives true and 8 gives false.
        value = container.GetUIntProperty(511);
        if (value != uint.MaxValue)
            format.NoLine = (value & 8) == 0;
        format.TextBoxIdentificator = (float)container.GetUIntProperty(128);
        // Bit 32 decides the flag, and an absent value resets it to false, as with the fit-to-text
        // flag above.
        value = container.GetUIntProperty(959);
        if (value != uint.MaxValue)
            format.IsBelowText = (value & 32) == 32;
        else
            format.IsBelowText = false;
        // The four distances come from 900 (left), 902 (right), 903 (bottom) and 901 (top). Each
        // is applied on its own and scaled like the margins.
        value = container.GetUIntProperty(900);
        if (value != uint.MaxValue)
            format.WrapDistanceLeft = (float)value / 12700.0f;
        value = container.GetUIntProperty(902);
        if (value != uint.MaxValue)
            format.WrapDistanceRight = (float)value / 12700.0f;
        value = container.GetUIntProperty(903);
        if (value != uint.MaxValue)
            format.WrapDistanceBottom = (float)value / 12700.0f;
        value = container.GetUIntProperty(901);
        if (value != uint.MaxValue)
            format.WrapDistanceTop = (float)value / 12700.0f;
        // Skipped when the container has no transform. When present, it runs after the shape
        // origins were read, so its values win.
        if (container.Transform() != null)
            ReadTransformPosition(container, format);
        ReadInternalMargins(container, format);
    }
    /// <summary>
    /// Sets only the shape's own fields, with the same swapped pairing as ReadTextBoxProperties.
    /// Nothing is written back to a container's numbered properties.
    /// </summary>
    internal static void WriteTextBoxProperties(ShapeFormat shape, WelriTec.Formatting.TextBoxFormat format)
    {
        shape.Top((int)System.Math.Round((double)(format.HorizontalPosition * 20.0f)));
        shape.Left((int)System.Math.Round((double)(format.VerticalPosition * 20.0f)));
        shape.Height((int)System.Math.Round((double)(format.Width * 20.0f)));
        shape.Width((int)System.Math.Round((double)(format.Height * 20.0f)));
        shape.HorizontalOrigin(format.HorizontalOrigin);
        shape.VerticalOrigin(format.VerticalOrigin);
        shape.WrappingStyle(format.TextWrappingStyle);
        shape.WrappingType(format.TextWrappingType);
        shape.IsInTable(format.IsBelowText);
        shape.IsLayoutInCell(format.IsFitShapeToText);
        shape.ShapeId(format.TextBoxShapeID);
    }
    /// <summary>
    /// Each of the four transform values is applied only when it differs from uint.MaxValue. Two of
    /// them replace origins and two replace alignments.
    /// </summary>
    private static void ReadTransformPosition(ShapeContainer3 container, WelriTec.Formatting.TextBoxFormat format)
    {
        if (container.Transform().PositionRelativeH() != uint.MaxValue)
            format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)(int)container.Transform().PositionRelativeH();
        if (container.Transform().PositionV() != uint.MaxValue)
            format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)(int)container.Transform().PositionV();
        if (container.Transform().PositionRelativeV() != uint.MaxValue)
            format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)(int)container.Transform().PositionRelativeV();
        if (container.Transform().PositionH() != uint.MaxValue)
            format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)(int)container.Transform().PositionH();
    }
    /// <summary>
    /// Properties 129 to 132 give the left, top, right and bottom margins, divided by 12700 like
    /// those in ReadTextBoxFormat. Because this runs last, these margins override any set earlier.
    /// </summary>
    private static void ReadInternalMargins(ShapeContainer3 container, WelriTec.Formatting.TextBoxFormat format)
    {
        uint value = container.GetUIntProperty(129);
        if (value != uint.MaxValue)
            format.InternalMargin.Left = (float)value / 12700.0f;
        value = container.GetUIntProperty(130);
        if (value != uint.MaxValue)
            format.InternalMargin.Top = (float)value / 12700.0f;
        value = container.GetUIntProperty(131);
        if (value != uint.MaxValue)
            format.InternalMargin.Right = (float)value / 12700.0f;
        value = container.GetUIntProperty(132);
        if (value != uint.MaxValue)
            format.InternalMargin.Bottom = (float)value / 12700.0f;
    }
}
