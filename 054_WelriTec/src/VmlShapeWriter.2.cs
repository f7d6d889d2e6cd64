/*
 * Turns a ShapeObject into a shape definition written through an ElementWriter3. WriteShape first
 * evaluates the shape's formula list into formulaValues. It then either writes the
 * rounded-rectangle form, or opens an element, writes the attributes (adjust values, coordinate
 * size, path, text box rectangle, flips, extrusion, connection sites and two lists) and one child
 * element per handle, and closes it. formulaValues is instance state that is replaced on each
 * WriteShape call and read by the coordinate, range and handle formatters, so those helpers give
 * formula-based results only after ComputeFormulas has run for the same shape.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using FlipOrientation = WelriTec.Core.DataStreamParser.Escher.FlipOrientation;

internal class VmlShapeWriter
{
    /// <summary>
    /// Taken from the context once in the constructor; every write in this class goes through this
    /// one instance, so output order follows call order.
    /// </summary>
    private readonly ElementWriter3 writer;
    /// <summary>
    /// Only assigned null in the constructor; FormatRangeValue counts its length, which is zero
    /// while it stays null.
    /// </summary>
    private readonly ShapeFormula[] extraFormulas;
    /// <summary>
    /// Results of ComputeFormulas for the shape currently being written, indexed by formula
    /// position; null when the shape has no formulas, so formula-backed coordinates need a non-null
    /// array here.
    /// </summary>
    private int[] formulaValues;

    internal VmlShapeWriter(DocumentContext context)
    {
        writer = context.afbs();
        extraFormulas = null;
    }

    /// <summary>
    /// Resolves one formula argument index to a value. Indices 1024 to 1151 read earlier formula
    /// results; the listed indices read shape geometry or properties; anything else throws.
    /// </summary>
    private static int GetArgumentValue(ShapeObject shape, int[] values, int index)
    {
        // Index 1026 reads values[2]. Because ComputeFormulas fills values in order and new int
        // arrays start at zero, a reference to the current or a later formula reads 0, and an
        // index at or past values.Length throws IndexOutOfRangeException.
        if (index >= 1024 && index <= 1151)
        {
            return values[index - 1024];
        }

        switch (index)
        {
            case 320:
                // Centre of the coordinate space: with origin 0 and width 21600 this gives 0 +
                // 10800 = 10800; integer division drops the half for odd widths.
                return shape.CoordOriginX + shape.CoordSizeWidth / 2;
            case 321:
                return shape.CoordOriginY + shape.CoordSizeHeight / 2;
            case 322:
                return shape.CoordSizeWidth;
            case 323:
                return shape.CoordSizeHeight;
            case 327:
                return shape.vg(1);
            case 328:
                return shape.vg(2);
            case 329:
                return shape.vg(3);
            case 330:
                return shape.vg(4);
            case 331:
                return shape.vg(5);
            case 332:
                return shape.vg(6);
            case 333:
                return shape.vg(7);
            case 334:
                return shape.vg(8);
            case 339:
                return shape.LimoX;
            case 340:
                return shape.LimoY;
            case 508:
                return shape.IsStroked ? 1 : 0;
            case 1271:
                return (int)UnitConverter.efv((int)shape.LineWidth);
            case 1272:
                return (int)NumberHelper.aadu(shape.Width);
            case 1273:
                return (int)NumberHelper.aadu(shape.Height);
            case 1276:
                return UnitConverter.efw(shape.Width);
            case 1277:
                return UnitConverter.efw(shape.Height);
            case 1278:
                return UnitConverter.efw(shape.Width * 0.5);
            case 1279:
                return UnitConverter.efw(shape.Height * 0.5);
            default:
                // Unlisted indices, including 0 to 319, are rejected rather than read as zero.
                throw new ArgumentOutOfRangeException(ColumnCollection.b("", 11), string.Format(ColumnCollection.b("", 11), (object)index));
        }
    }

    /// <summary>
    /// Evaluates the shape's formulas in array order into a parallel int array. Each formula can
    /// consume earlier results through GetArgumentValue. Returns null when there are no formulas,
    /// which WriteShape stores directly into formulaValues.
    /// </summary>
    internal static int[] ComputeFormulas(ShapeObject shape)
    {
        ShapeFormula[] formulas = shape.Formulas;
        if (formulas == null || formulas.Length == 0)
        {
            return null;
        }

        int[] values = new int[formulas.Length];
        // Declared outside the loop, but every case that does not throw assigns it, so no value
        // carries over between formulas.
        int result = 0;
        for (int i = 0; i < formulas.Length; i++)
        {
            ShapeFormula formula = formulas[i];
            // The paired flag chooses the meaning of each operand: when formula.ods() is true, odp
            // is an argument index resolved through GetArgumentValue; otherwise odp is used as a
            // literal number. The same pattern applies to y and z.
            int x = formula.ods() ? GetArgumentValue(shape, values, formula.odp) : formula.odp;
            int y = formula.odt() ? GetArgumentValue(shape, values, formula.odq) : formula.odq;
            int z = formula.odu() ? GetArgumentValue(shape, values, formula.odr) : formula.odr;

            switch (formula.odn)
            {
                case Operation.Sum:
                    // Example: x=10, y=5, z=3 gives 12. All int arithmetic here is unchecked, so
                    // very large operands wrap instead of throwing.
                    result = x + y - z;
                    break;
                case Operation.Prod:
                    result = x * y;
                    // A zero divisor skips the division and leaves the plain product: x=6, y=4,
                    // z=3 gives 8, while z=0 gives 24.
                    if (z != 0)
                    {
                        result /= z;
                    }
                    break;
                case Operation.Mid:
                    // Integer division truncates toward zero: x=3, y=4 gives 3.
                    result = (x + y) / 2;
                    break;
                case Operation.Abs:
                    result = Math.Abs(x);
                    break;
                case Operation.Min:
                    result = Math.Min(x, y);
                    break;
                case Operation.Max:
                    result = Math.Max(x, y);
                    break;
                case Operation.If:
                    result = x > 0 ? y : z;
                    break;
                case Operation.Mod:
                    // Despite the case name, this computes the integer length of the vector (x, y,
                    // z): 3, 4, 0 gives 5. The squares are summed in int before the conversion, so
                    // large inputs can wrap.
                    result = (int)Math.Sqrt((double)(x * x + y * y + z * z));
                    break;
                case Operation.Atan2:
                    // The angle result is scaled by 65536 and truncated, so angles are carried as
                    // fixed-point integers with 16 fractional bits.
                    result = (int)(AngleMath.aaiz(Math.Atan2((double)y, (double)x)) * 65536d);
                    break;
                case Operation.Sin:
                    // y is read as a fixed-point angle by dividing by 65536f before AngleMath.aaiy
                    // converts it; the product with x is truncated to int.
                    result = (int)(x * Math.Sin(AngleMath.aaiy(y / 65536f)));
                    break;
                case Operation.Cos:
                    result = (int)(x * Math.Cos(AngleMath.aaiy(y / 65536f)));
                    break;
                case Operation.CosAtan2:
                    // Unlike Sin and Cos, the angle here comes directly from Atan2 of z over y,
                    // with no fixed-point scaling.
                    result = (int)(x * Math.Cos(Math.Atan2((double)z, (double)y)));
                    break;
                case Operation.SinAtan2:
                    result = (int)(x * Math.Sin(Math.Atan2((double)z, (double)y)));
                    break;
                case Operation.Sqrt:
                    result = (int)Math.Floor(Math.Sqrt((double)x));
                    break;
                case Operation.SumAngle:
                    // x is kept as is, while y and z are shifted into the 16.16 fixed-point scale:
                    // x=0, y=90, z=45 gives 45 * 65536 = 2949120.
                    result = x + y * 65536 - z * 65536;
                    break;
                case Operation.Ellipse:
                    // Scales z by the ellipse ordinate for x relative to y: x=3, y=5, z=10 gives
                    // 10 * sqrt(1 - 0.36) = 8.
                    result = (int)(z * Math.Sqrt(1d - Math.Pow((double)x / (double)y, 2d)));
                    break;
                case Operation.Tan:
                    result = (int)(x * Math.Tan(AngleMath.aaiy(y / 65536f)));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Stored before the next iteration so later formulas can read it through the
            // 1024-based indices.
            values[i] = result;
        }

        return values;
    }

    /// <summary>
    /// Writes one shape. The converter calls run first, the formulas are evaluated next, and only
    /// then does any output happen, because the path, text box and handle formatters read
    /// formulaValues.
    /// </summary>
    internal void WriteShape(ShapeObject shape)
    {
        ValueConverter3.aeap(1d);
        // The second converter call runs only when the check on the coordinate size returns true;
        // neither call's effect is visible here, but both precede every formatting step below.
        if (ValueConverter3.aeap(shape.CoordSizeWidth, shape.CoordSizeHeight))
        {
            ValueConverter3.aear(shape.CoordSizeWidth, shape.CoordSizeHeight);
        }

        // Overwrites any values left from a previous shape, so the formatters never mix results
        // from two shapes.
        formulaValues = ComputeFormulas(shape);

        if (shape.ShapeType == ShapeType.RoundRectangle)
        {
            // Round rectangles leave through their own writer and never reach WriteShapeAttributes
            // or WriteHandles.
            WriteRoundRectangle(shape);
            return;
        }

        ElementWriter3 elementWriter = writer;
        elementWriter.omd(ColumnCollection.b("", 2));
        // Attributes are written before the handle children, between the omd and omf calls that
        // share the same name argument.
        WriteShapeAttributes(shape);
        WriteHandles(shape);
        elementWriter.omf(ColumnCollection.b("", 2));
    }

    /// <summary>
    /// Writes the shape's attributes in a fixed order: a constant pair, an optional flag, adjust
    /// values, coordinate size, path, text box rectangle, flips, extrusion, connection sites, then
    /// the two property lists.
    /// </summary>
    private void WriteShapeAttributes(ShapeObject shape)
    {
        writer.omx(ColumnCollection.b("", 19), ColumnCollection.b("", 19));

        // Property 241 adds an extra attribute only when it is present and true; a missing
        // property counts as false.
        object flag = shape.ShapePr.ebg(241);
        if (flag != null && (bool)flag)
        {
            writer.omx(ColumnCollection.b("", 19), ColumnCollection.b("", 19));
        }

        WriteAdjustValues(shape);
        WriteCoordSize((ShapeBase)shape);
        WritePath(shape);
        WriteTextBoxRect(shape);

        // Both is checked in each of the two flip tests, so it produces both flip attributes.
        if (shape.FlipOrientation == FlipOrientation.Horizontal || shape.FlipOrientation == FlipOrientation.Both)
        {
            writer.omx(ColumnCollection.b("", 19), ColumnCollection.b("", 19));
        }

        if (shape.FlipOrientation == FlipOrientation.Vertical || shape.FlipOrientation == FlipOrientation.Both)
        {
            writer.omx(ColumnCollection.b("", 19), ColumnCollection.b("", 19));
        }

        WriteExtrusion(shape.ShapePr);

        object connectionSites = shape.ShapePr.ebg(344);
        if (connectionSites != null)
        {
            // Written only when property 344 is present; the boxed value must be a
            // ConnectionSiteType or the cast throws.
            writer.omx(ColumnCollection.b("", 19), DocEnumConverter.kka((ConnectionSiteType)connectionSites));
        }

        WriteVertexList(shape.__nd4735e3a265e16eee03f5971(337));
        WriteIntList(shape.__nd4735e3a265e16eee03f5971(338));
    }

    /// <summary>
    /// Joins the points of a PointValue[] into one attribute value, each coordinate passed through
    /// FormatCoordinate. A null value writes nothing, and a value of another type throws
    /// InvalidCastException.
    /// </summary>
    private void WriteVertexList(object value)
    {
        if (value == null)
        {
            return;
        }

        string text = "";
        PointValue[] points = (PointValue[])value;
        for (int i = 0; i < points.Length; i++)
        {
            PointValue point = points[i];
            // Each step reformats the accumulated string together with the next pair, so the
            // result grows left to right; the trim afterwards removes the surrounding spaces.
            text = string.Format(ColumnCollection.b("", 8), (object)text, (object)FormatCoordinate(point.X()), (object)FormatCoordinate(point.Y()));
        }

        writer.omx(ColumnCollection.b("", 8), text.Trim(new char[] { ' ' }));
    }

    private void WriteIntList(object value)
    {
        if (value == null)
        {
            return;
        }

        string text = "";
        int[] items = (int[])value;
        for (int i = 0; i < items.Length; i++)
        {
            // Same accumulation pattern as WriteVertexList, but for plain ints passed through
            // ValueConverter3.aeat with no formula lookup.
            text = string.Format(ColumnCollection.b("", 17), (object)text, (object)ValueConverter3.aeat(items[i]));
        }

        // The trim set is every character of the format string, removed from both ends of the
        // joined text.
        writer.omx(ColumnCollection.b("", 17), text.Trim(ColumnCollection.b("", 17).ToCharArray()));
    }

    /// <summary>
    /// Writes extrusion attributes only when property 700 is present and true. It starts from
    /// default locals, overrides them from the property entries, then emits each attribute,
    /// skipping several of them when they still hold their default.
    /// </summary>
    private void WriteExtrusion(ShapeAttributes attributes)
    {
        object enabled = attributes.ebg(700);
        if (enabled == null || !(bool)enabled)
        {
            return;
        }

        int skewAmount = 50;
        int skewAngle = 14745600;
        int angleX = 0;
        int angleY = 0;
        int shininess = 5;
        int backDepth = 457200;
        int foreDepth = 0;
        bool metal = false;
        bool hasColor = false;
        int brightness = 19661;
        int specularity = 0;
        int diffusity = 1;
        int viewpointX = 1260000;
        int viewpointY = -1260000;
        int viewpointZ = 9000000;
        int viewpointOriginX = 32768;
        int viewpointOriginY = -32768;
        bool lockRotationCenter = true;
        ThreeDRenderMode renderMode = ThreeDRenderMode.FullRender;
        bool lightFace = true;
        bool lightHarsh = true;
        int lightLevel = 39322;
        int lightX = 50000;
        int lightY = 0;
        int lightZ = 10000;
        bool lightHarsh2 = false;
        int lightLevel2 = 39322;
        int light2X = -50000;
        int light2Y = 0;
        int light2Z = 10000;
        int rotationCenterX = 0;
        int rotationCenterY = 0;
        int rotationCenterZ = 0;
        bool autoRotationCenter = false;

        // Walks every stored entry by position; null values are skipped and unlisted keys are
        // ignored. If a key appears twice, the later entry wins.
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.uzb(i);
            object value = attributes.uzc(i);
            if (value == null)
            {
                continue;
            }

            switch (key)
            {
                case 640:
                    specularity = (int)value;
                    break;
                case 641:
                    diffusity = (int)value;
                    break;
                case 642:
                    shininess = (int)value;
                    break;
                case 644:
                    foreDepth = (int)value;
                    break;
                case 645:
                    backDepth = (int)value;
                    break;
                case 647:
                    // Key 647 marks a colour as present whatever its stored value is.
                    hasColor = true;
                    break;
                case 701:
                    metal = (bool)value;
                    break;
                case 703:
                    lightFace = (bool)value;
                    break;
                case 704:
                    angleY = (int)value;
                    break;
                case 705:
                    angleX = (int)value;
                    break;
                case 710:
                    rotationCenterX = (int)value;
                    break;
                case 711:
                    rotationCenterY = (int)value;
                    break;
                case 712:
                    rotationCenterZ = (int)value;
                    break;
                case 713:
                    renderMode = (ThreeDRenderMode)value;
                    break;
                case 715:
                    viewpointX = (int)value;
                    break;
                case 716:
                    viewpointY = (int)value;
                    break;
                case 717:
                    viewpointZ = (int)value;
                    break;
                case 718:
                    viewpointOriginX = (int)value;
                    break;
                case 719:
                    viewpointOriginY = (int)value;
                    break;
                case 720:
                    skewAngle = (int)value;
                    break;
                case 721:
                    skewAmount = (int)value;
                    break;
                case 722:
                    brightness = (int)value;
                    break;
                case 723:
                    lightX = (int)value;
                    break;
                case 724:
                    lightY = (int)value;
                    break;
                case 725:
                    lightZ = (int)value;
                    break;
                case 726:
                    lightLevel = (int)value;
                    break;
                case 727:
                    light2X = (int)value;
                    break;
                case 728:
                    light2Y = (int)value;
                    break;
                case 729:
                    light2Z = (int)value;
                    break;
                case 730:
                    lightLevel2 = (int)value;
                    break;
                case 764:
                    autoRotationCenter = (bool)value;
                    break;
                case 765:
                    lockRotationCenter = (bool)value;
                    break;
                case 766:
                    lightHarsh = (bool)value;
                    break;
                case 767:
                    lightHarsh2 = (bool)value;
                    break;
            }
        }

        writer.omx(ColumnCollection.b("", 2), ColumnCollection.b("", 2));

        // The rotation centre is written only when at least one axis is non-zero and automatic
        // rotation centring is off; all zeros leave it out.
        if ((rotationCenterX != 0 || rotationCenterY != 0 || rotationCenterZ != 0) && !autoRotationCenter)
        {
            writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)ValueConverter3.aeat(rotationCenterX), (object)ValueConverter3.aeat(rotationCenterY), (object)ValueConverter3.aeat(rotationCenterZ)));
        }

        // The attribute is written in every case, with an empty string while lightFace keeps its
        // default of true; the same empty-for-default pattern is used for the wireframe, lock,
        // colour, specularity, diffusity and metal attributes below.
        writer.omx(ColumnCollection.b("", 2), lightFace ? "" : ColumnCollection.b("", 2));

        writer.omx(ColumnCollection.b("", 2), lightHarsh ? ColumnCollection.b("", 2) : ColumnCollection.b("", 2));
        writer.omx(ColumnCollection.b("", 2), ValueConverter3.aeat(lightLevel));
        writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)ValueConverter3.aeat(lightX), (object)ValueConverter3.aeat(lightY), (object)ValueConverter3.aeat(lightZ)));

        writer.omx(ColumnCollection.b("", 2), lightHarsh2 ? ColumnCollection.b("", 2) : ColumnCollection.b("", 2));
        writer.omx(ColumnCollection.b("", 2), ValueConverter3.aeat(lightLevel2));
        writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)ValueConverter3.aeat(light2X), (object)ValueConverter3.aeat(light2Y), (object)ValueConverter3.aeat(light2Z)));

        // The viewpoint origin is emitted only when either part differs from its initial literal;
        // the viewpoint itself is always written, through aebw rather than aeat.
        if (viewpointOriginX != 32768 || viewpointOriginY != -32768)
        {
            writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)ValueConverter3.aeat(viewpointOriginX), (object)ValueConverter3.aeat(viewpointOriginY)));
        }

        writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)ValueConverter3.aebw(viewpointX), (object)ValueConverter3.aebw(viewpointY), (object)ValueConverter3.aebw(viewpointZ)));
        writer.omx(ColumnCollection.b("", 2), renderMode == ThreeDRenderMode.Wireframe ? ColumnCollection.b("", 2) : "");
        writer.omx(ColumnCollection.b("", 2), lockRotationCenter ? "" : ColumnCollection.b("", 2));

        // The angle pair is written only when at least one axis is non-zero.
        if (angleX != 0 || angleY != 0)
        {
            writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)ValueConverter3.aeat(angleX), (object)ValueConverter3.aeat(angleY)));
        }

        writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)NumberParser.wag(skewAmount), (object)ValueConverter3.aeat(skewAngle)));

        // Depth is written only when either value differs from its initial literal. When foreDepth
        // exceeds backDepth, a fixed string replaces the converted fore depth.
        if (backDepth != 457200 || foreDepth != 0)
        {
            writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)ValueConverter3.aebw(backDepth), (object)(foreDepth > backDepth ? ColumnCollection.b("", 2) : NumberParser.wae(UnitConverter.efs(foreDepth)))));
        }

        writer.omx(ColumnCollection.b("", 2), hasColor ? ColumnCollection.b("", 2) : "");
        writer.omx(ColumnCollection.b("", 2), specularity == 0 ? "" : ValueConverter3.aebk(specularity));
        writer.omx(ColumnCollection.b("", 2), diffusity == 1 ? "" : ValueConverter3.aebk(diffusity));
        writer.omx(ColumnCollection.b("", 2), metal ? ColumnCollection.b("", 2) : "");
        writer.omx(ColumnCollection.b("", 2), ValueConverter3.aebk(brightness));

        // Shininess is written ten times larger: a stored 7 becomes 70, and the default 5 is not
        // written at all.
        if (shininess != 5)
        {
            writer.omx(ColumnCollection.b("", 2), string.Format(ColumnCollection.b("", 2), (object)NumberParser.wag(shininess * 10)));
        }
    }

    /// <summary>
    /// Writes one child element per handle, containing the position and then optional flags and
    /// range limits. Null handles write nothing, and an empty array writes no child elements.
    /// </summary>
    private void WriteHandles(ShapeObject shape)
    {
        ShapeBounds[] handles = shape.Handles;
        if (handles == null)
        {
            return;
        }

        ElementWriter3 elementWriter = writer;
        for (int i = 0; i < handles.Length; i++)
        {
            ShapeBounds handle = handles[i];
            elementWriter.omd(ColumnCollection.b("", 15));
            // The position combines the horizontal part vpl and the vertical part vpm through
            // FormatHandleCoordinate.
            writer.omx(ColumnCollection.b("", 15), FormatHandlePosition(shape, handle.vpl, handle.vpm));

            // Each of the three flags is written only when true, so false never appears in the
            // output.
            if (handle.vpj)
            {
                writer.omt(ColumnCollection.b("", 15), handle.vpj);
            }

            if (handle.vpk)
            {
                writer.omt(ColumnCollection.b("", 15), handle.vpk);
            }

            if (handle.vpi)
            {
                writer.omt(ColumnCollection.b("", 15), handle.vpi);
            }

            // Range limits are considered only when vpf is set. vpp and vpr are skipped at
            // int.MinValue, vpq and vps at int.MaxValue, so those extremes mean that no limit is
            // written.
            if (handle.vpf)
            {
                if (handle.vpp.lvn() != int.MinValue)
                {
                    // The first two limits use horizontal resolution and the last two vertical,
                    // which only changes the result for the codes 0, 1 and 2 in FormatRangeValue.
                    WriteRangeAttribute(ColumnCollection.b("", 15), shape, handle.vpp, true);
                }

                if (handle.vpq.lvn() != int.MaxValue)
                {
                    WriteRangeAttribute(ColumnCollection.b("", 15), shape, handle.vpq, true);
                }

                if (handle.vpr.lvn() != int.MinValue)
                {
                    WriteRangeAttribute(ColumnCollection.b("", 15), shape, handle.vpr, false);
                }

                if (handle.vps.lvn() != int.MaxValue)
                {
                    WriteRangeAttribute(ColumnCollection.b("", 15), shape, handle.vps, false);
                }
            }

            elementWriter.omf(ColumnCollection.b("", 15));
        }
    }

    private void WriteRangeAttribute(string name, ShapeObject shape, CoordinateValue value, bool horizontal)
    {
        writer.omx(name, FormatRangeValue(shape, value, horizontal));
    }

    private string FormatHandlePosition(ShapeObject shape, AdjustHandle x, AdjustHandle y)
    {
        return string.Format(ColumnCollection.b("", 15), (object)FormatHandleCoordinate(shape, x, true), (object)FormatHandleCoordinate(shape, y, false));
    }

    /// <summary>
    /// Resolves a range limit. A non-flagged value is a literal number. A flagged value is read as
    /// a code: 0 and 1 give fixed strings, 2 gives the centre, 256 and above gives an offset form,
    /// and 3 to 255 index the formula results starting at 3.
    /// </summary>
    private string FormatRangeValue(ShapeObject shape, CoordinateValue value, bool horizontal)
    {
        if (!value.lvm())
        {
            return NumberParser.wag(value.lvn());
        }

        switch (value.lvn())
        {
            case 0:
                return horizontal ? ColumnCollection.b("", 12) : ColumnCollection.b("", 12);
            case 1:
                return horizontal ? ColumnCollection.b("", 12) : ColumnCollection.b("", 12);
            case 2:
                if (horizontal)
                {
                    return NumberParser.wag(shape.CoordOriginX + shape.CoordSizeWidth / 2);
                }
                return NumberParser.wag(shape.CoordOriginY + shape.CoordSizeHeight / 2);
        }

        if (value.lvn() >= 256)
        {
            // The code 258 is written with the number 2 inside the format string.
            return string.Format(ColumnCollection.b("", 12), (object)NumberParser.wag(value.lvn() - 256));
        }

        int extraCount = extraFormulas == null ? 0 : extraFormulas.Length;
        if (shape.Formulas == null)
        {
            // A shape without formulas yields null for any code from 3 to 255, before the count
            // check below is reached.
            return null;
        }

        // A code past the formula count falls back to the raw number: with 4 formulas, the code 9
        // gives 9 - 3 = 6 >= 4, so "9" is written.
        if (value.lvn() - 3 >= extraCount + shape.Formulas.Length)
        {
            return NumberParser.wag(value.lvn());
        }

        // With 4 formulas, the code 5 reads formulaValues[2].
        return NumberParser.wag(formulaValues[value.lvn() - 3]);
    }

    /// <summary>
    /// Formats one handle coordinate by its position type. Corner and centre types depend on the
    /// axis; Formula reads formulaValues at adea() directly, with no offset of 3 as in
    /// FormatRangeValue; Adjust wraps the number in a format string; any other type writes adea()
    /// as a plain number.
    /// </summary>
    private string FormatHandleCoordinate(ShapeObject shape, AdjustHandle handle, bool horizontal)
    {
        switch (handle.addz())
        {
            case HandlePositionType.LeftTop:
                return horizontal ? ColumnCollection.b("", 13) : ColumnCollection.b("", 13);
            case HandlePositionType.RightBottom:
                return horizontal ? ColumnCollection.b("", 13) : ColumnCollection.b("", 13);
            case HandlePositionType.Center:
                if (horizontal)
                {
                    return NumberParser.wag(shape.CoordOriginX + shape.CoordSizeWidth / 2);
                }
                return NumberParser.wag(shape.CoordOriginY + shape.CoordSizeHeight / 2);
            case HandlePositionType.Formula:
                return NumberParser.wag(formulaValues[handle.adea()]);
            case HandlePositionType.Adjust:
                return string.Format(ColumnCollection.b("", 13), (object)NumberParser.wag(handle.adea()));
            default:
                return NumberParser.wag(handle.adea());
        }
    }

    private void WriteTextBoxRect(ShapeObject shape)
    {
        Quad[] rects = shape.TextBoxRects;
        if (rects == null || rects.Length <= 0)
        {
            return;
        }

        // When more than one rectangle exists, the second one is used: with 3 rectangles, rects[1]
        // is written and the others are ignored.
        Quad rect = rects.Length == 1 ? rects[0] : rects[1];
        object[] parts = new object[4];
        parts[0] = FormatCoordinate(rect.qhx);
        parts[1] = FormatCoordinate(rect.qhy);
        parts[2] = FormatCoordinate(rect.qhz);
        parts[3] = FormatCoordinate(rect.qia);
        string text = string.Format(ColumnCollection.b("", 0), parts);
        writer.omx(ColumnCollection.b("", 0), text);
    }

    /// <summary>
    /// Writes up to ten adjust values from properties 327 to 336, in order. A missing slot falls
    /// back to the shape-type defaults, and a slot missing from both is dropped, so later values
    /// move left instead of leaving a gap. The attribute is written even when the text ends up
    /// empty.
    /// </summary>
    private void WriteAdjustValues(ShapeObject shape)
    {
        string text = "";
        ShapeAttributes defaults = null;
        for (int i = 0; i < 10; i++)
        {
            object value = shape.ShapePr.ebg(327 + i);
            if (value == null)
            {
                // The defaults are fetched again for each missing slot; when no defaults exist for
                // the type, the slot stays null.
                defaults = ShapeAttributeFactory.ist(shape.ShapeType);
                if (defaults != null)
                {
                    value = defaults.ebg(327 + i);
                }
            }

            if (value != null)
            {
                // The stored value must be a boxed int; it is passed through aeaq before
                // formatting, as path coordinates are.
                int converted = ValueConverter3.aeaq((int)value);
                text = string.Format(ColumnCollection.b("", 5), (object)text, (object)NumberParser.wag(converted));
            }
        }

        writer.omx(ColumnCollection.b("", 5), text.Trim());
    }

    private void WriteCoordSize(ShapeBase shape)
    {
        object[] parts = new object[4];
        // The first two parts are always 0, whatever CoordOriginX and CoordOriginY hold; only the
        // size goes through aeaq.
        parts[0] = 0;
        parts[1] = 0;
        parts[2] = ValueConverter3.aeaq(shape.CoordSizeWidth);
        parts[3] = ValueConverter3.aeaq(shape.CoordSizeHeight);
        writer.omx(ColumnCollection.b("", 8), string.Format(ColumnCollection.b("", 8), parts));
    }

    /// <summary>
    /// Builds the path string from segments and vertices. A command is written only when it
    /// changes, and each segment then consumes its snj() vertices from a running start index.
    /// Returns without writing when Vertices is null.
    /// </summary>
    private void WritePath(ShapeObject shape)
    {
        PathSegment[] segments = shape.SegmentInfo;
        PointValue[] vertices = shape.Vertices;
        if (vertices == null)
        {
            return;
        }

        string path = "";
        string previous = "";
        int start = 0;
        for (int i = 0; i < segments.Length; i++)
        {
            PathSegment segment = segments[i];
            if (segment.snh() == PathType.Unknown)
            {
                continue;
            }

            string command = DocEnumConverter.FormatPathType(segment.snh());
            // Segments whose command string fails StringHelper.gnq are skipped like Unknown ones.
            // start advances only past segments that reach the vertex loop below.
            if (!StringHelper.gnq(command))
            {
                continue;
            }

            int count = segment.snj();
            if (previous != command)
            {
                // The two commands compared here form one group: entering the group from outside
                // writes the command, while moving between group members writes nothing.
                if (command == ColumnCollection.b("", 9) || command == ColumnCollection.b("", 9))
                {
                    if (previous != ColumnCollection.b("", 9) && previous != ColumnCollection.b("", 9))
                    {
                        path = string.Format(ColumnCollection.b("", 9), (object)path, (object)command);
                    }
                }
                else
                {
                    path = string.Format(ColumnCollection.b("", 9), (object)path, (object)command);
                }
            }

            for (int j = start; j < start + count; j++)
            {
                PointValue point = vertices[j];
                bool isAngle;
                if (segment.snh() == PathType.AngleEllipse || segment.snh() == PathType.AngleEllipseTo)
                {
                    // For the two angle-ellipse types, every third point of the segment holds
                    // angles: in a segment of 6 points, j - start = 2 and 5 are divided by 65536
                    // instead of passing through aeaq.
                    isAngle = (j - start + 1) % 3 == 0;
                }
                else
                {
                    isAngle = false;
                }

                path = string.Format(ColumnCollection.b("", 9), (object)path, (object)FormatCoordinate(point.X(), isAngle), (object)FormatCoordinate(point.Y(), isAngle));
            }

            // Moving start only after the segment's own points keeps each segment reading the
            // vertices that follow the previous one.
            start += count;
            previous = command;
        }

        writer.omx(ColumnCollection.b("", 9), path.Trim());
    }

    /// <summary>
    /// Resolves a coordinate either from formulaValues at index lvn() (when lvm() is true) or as a
    /// literal. The value is then scaled as an angle or converted through aeaq.
    /// </summary>
    private string FormatCoordinate(CoordinateValue value, bool isAngle)
    {
        int result = value.lvm() ? formulaValues[value.lvn()] : value.lvn();
        if (isAngle)
        {
            // Integer division drops the 16 fraction bits: 5898240 becomes 90, and negative angles
            // truncate toward zero.
            result /= 65536;
        }
        else
        {
            result = ValueConverter3.aeaq(result);
        }

        return NumberParser.wag(result);
    }

    private string FormatCoordinate(CoordinateValue value)
    {
        return FormatCoordinate(value, false);
    }

    /// <summary>
    /// Writes a separate element for round rectangles, built only from adjust property 327 (0 when
    /// missing), a fixed scale of 46 and the text box rectangle. Handles and the general attributes
    /// are not written.
    /// </summary>
    private void WriteRoundRectangle(ShapeObject shape)
    {
        ElementWriter3 elementWriter = writer;
        elementWriter.omd(ColumnCollection.b("", 10));
        elementWriter.omx(ColumnCollection.b("", 10), ColumnCollection.b("", 10));

        object adjust = shape.ShapePr.ebg(327);
        double scale = 46d;
        int adjustValue = adjust == null ? 0 : (int)adjust;

        // With an adjust value of 3600: arc = 165600, size = 21600 * 46 = 993600, and the middle
        // value of the format is 993600 - 165600 = 828000.
        int arc = (int)(adjustValue * scale);
        int size = (int)(21600d * scale);
        string limo = string.Format(ColumnCollection.b("", 10), (object)arc, (object)(size - arc), (object)size);

        elementWriter.omt(ColumnCollection.b("", 10), arc);
        elementWriter.omx(ColumnCollection.b("", 10), string.Format(ColumnCollection.b("", 10), (object)size));
        elementWriter.omx(ColumnCollection.b("", 10), limo);
        // Written before the closing omf so that it lands inside the round rectangle element; it
        // can read formulaValues, which WriteShape filled before branching here.
        WriteTextBoxRect(shape);
        elementWriter.omf(ColumnCollection.b("", 10));
    }
}
