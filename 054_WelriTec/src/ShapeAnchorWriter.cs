/*
 * Converts a shape's geometry and formatting into vector markup, either a shape element or, for
 * rounded rectangles, a shadow element. WriteShape is the entry point. It resets and sets the
 * scale in UnitConverter4, then computes the shape's formula results into m_guide, then writes
 * attributes and child handle elements. The path, handle, adjust and coordinate formatters all
 * read that shared guide array and the static scale, so both must be in place before any attribute
 * is written. ComputeFormulas evaluates formulas in order, and each one may refer to earlier
 * results through EvaluateOperand.
 */
using System;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapeAnchorWriter
{
    /// <summary>
    /// Every element and attribute goes through this writer, which is taken from the context once
    /// at construction.
    /// </summary>
    private readonly MarkupWriter m_Document;
    /// <summary>
    /// Formula results for the shape currently being written, indexed by formula position.
    /// WriteShape overwrites it for each shape, and it is null when the shape has no formulas.
    /// </summary>
    private int[] m_guide;

    internal ShapeAnchorWriter(DocumentContext2 context)
    {
        this.m_Document = context.GetDmlWriter();
    }

    /// <summary>
    /// Resolves one referenced operand to a number. Operands 1024 through 1151 index the guide
    /// array directly, so 1026 reads guides[2]. Other codes read shape geometry, adjust values 1 to
    /// 8, or converted sizes. Any unlisted code throws ArgumentOutOfRangeException.
    /// </summary>
    private static int EvaluateOperand(ShapeObject shape, int[] guides, int operand)
    {
        if (operand >= 1024 && operand <= 1151)
        {
            // The guide array is still being filled by ComputeFormulas, so a reference to a later
            // formula reads 0, the array's default. An index past the array's end throws
            // IndexOutOfRangeException.
            return guides[operand - 1024];
        }
        switch (operand)
        {
            case 320:
                // Midpoint of the coordinate space: with origin 0 and width 21600 this returns
                // 10800, using integer division.
                return shape.CoordOriginX + shape.CoordSizeWidth / 2;
            case 321:
                return shape.CoordOriginY + shape.CoordSizeHeight / 2;
            case 322:
                return shape.CoordSizeWidth;
            case 323:
                return shape.CoordSizeHeight;
            case 327:
                return shape.GetAdjustValue(1);
            case 328:
                return shape.GetAdjustValue(2);
            case 329:
                return shape.GetAdjustValue(3);
            case 330:
                return shape.GetAdjustValue(4);
            case 331:
                return shape.GetAdjustValue(5);
            case 332:
                return shape.GetAdjustValue(6);
            case 333:
                return shape.GetAdjustValue(7);
            case 334:
                return shape.GetAdjustValue(8);
            case 339:
                return shape.LimoX;
            case 340:
                return shape.LimoY;
            case 508:
                // Turns the stroked flag into 1 or 0 so formulas can use it as a number.
                if (shape.IsStroked)
                {
                    return 1;
                }
                return 0;
            case 1271:
                return (int)UnitConverter3.ToLineUnits((int)shape.LineWidth);
            case 1272:
                return (int)TextDecoder.Evaluate(shape.Width);
            case 1273:
                return (int)TextDecoder.Evaluate(shape.Height);
            case 1276:
                return UnitConverter3.ToShapeUnits(shape.Width);
            case 1277:
                return UnitConverter3.ToShapeUnits(shape.Height);
            case 1278:
                // The half is taken before conversion, so rounding happens once on the halved
                // size.
                return UnitConverter3.ToShapeUnits(shape.Width * 0.5);
            case 1279:
                return UnitConverter3.ToShapeUnits(shape.Height * 0.5);
        }
        throw new ArgumentOutOfRangeException("opcode", String.Format("Invalid formula opcode '{0}'", operand));
    }

    /// <summary>
    /// Evaluates every formula entry in array order and returns one integer per entry. It returns
    /// null when the shape has no formulas or an empty list. Each operand is either a literal or a
    /// reference resolved through EvaluateOperand. All three operands are resolved before the
    /// opcode is looked at, so a bad reference in an unused operand still throws.
    /// </summary>
    internal static int[] ComputeFormulas(ShapeObject shape)
    {
        FormulaEntry[] array = shape.Formulas;
        if (array == null || array.Length == 0)
        {
            return null;
        }
        // Results are stored as they are computed, which is what lets later entries refer to
        // earlier ones.
        int[] local_array = new int[array.Length];
        for (int local_i = 0; local_i < array.Length; local_i++)
        {
            FormulaEntry local_gd = array[local_i];
            int local_x = local_gd.IsOperand1Reference() ? EvaluateOperand(shape, local_array, local_gd.Operand1) : local_gd.Operand1;
            int local_y = local_gd.IsOperand2Reference() ? EvaluateOperand(shape, local_array, local_gd.Operand2) : local_gd.Operand2;
            int local_z = local_gd.IsOperand3Reference() ? EvaluateOperand(shape, local_array, local_gd.Operand3) : local_gd.Operand3;
            int local_result;
            switch (local_gd.Opcode)
            {
                case GlyphKind.Sum:
                    {
                        // Computes x plus y minus z, e.g. 10, 6 and 4 give 12.
                        local_result = local_x + local_y - local_z;
                        break;
                    }
                case GlyphKind.Product:
                    {
                        local_result = local_x * local_y;
                        // A zero divisor skips the division instead of failing, e.g. 10, 6 and 4
                        // give 60/4 = 15, but 10, 6 and 0 give 60.
                        if (local_z != 0)
                        {
                            local_result /= local_z;
                        }
                        break;
                    }
                case GlyphKind.Mid:
                    {
                        // Integer halving truncates, so 3 and 4 give 3.
                        local_result = (local_x + local_y) / 2;
                        break;
                    }
                case GlyphKind.Abs:
                    {
                        local_result = Math.Abs(local_x);
                        break;
                    }
                case GlyphKind.Min:
                    {
                        local_result = Math.Min(local_x, local_y);
                        break;
                    }
                case GlyphKind.Max:
                    {
                        local_result = Math.Max(local_x, local_y);
                        break;
                    }
                case GlyphKind.IfThenElse:
                    {
                        // Only a strictly positive x picks y, so x = 0 picks z.
                        local_result = local_x > 0 ? local_y : local_z;
                        break;
                    }
                case GlyphKind.Mod:
                    {
                        // Computes the length of the vector (x, y, z), truncated, e.g. 3, 4 and 0
                        // give 5.
                        local_result = (int)Math.Sqrt((double)(local_x * local_x + local_y * local_y + local_z * local_z));
                        break;
                    }
                case GlyphKind.AngleTx:
                    {
                        // The angle of the point (x, y) in degrees, times 65536, so angles are
                        // held as fixed-point degrees. For x = 1 and y = 0 the result is 0.
                        local_result = (int)(MathUtil.RadToDeg(Math.Atan2((double)local_y, (double)local_x)) * 65536d);
                        break;
                    }
                case GlyphKind.Sin:
                    {
                        // y is an angle in degrees times 65536 and is scaled back before
                        // conversion to radians. The product is truncated toward zero, e.g. x =
                        // 1000 and y = 0 give 1000 for Cos.
                        local_result = (int)(local_x * Math.Sin(MathUtil.DegToRad(local_y / 65536f)));
                        break;
                    }
                case GlyphKind.Cos:
                    {
                        local_result = (int)(local_x * Math.Cos(MathUtil.DegToRad(local_y / 65536f)));
                        break;
                    }
                case GlyphKind.CosAtan2Tx:
                    {
                        // Scales x by the cosine of the angle of the point (y, z). Note the
                        // argument order: z is the first argument to Atan2.
                        local_result = (int)(local_x * Math.Cos(Math.Atan2((double)local_z, (double)local_y)));
                        break;
                    }
                case GlyphKind.SinAtan2Ty:
                    {
                        local_result = (int)(local_x * Math.Sin(Math.Atan2((double)local_z, (double)local_y)));
                        break;
                    }
                case GlyphKind.SquareRoot:
                    {
                        // Floor of the square root, e.g. 10 gives 3.
                        local_result = (int)Math.Floor(Math.Sqrt((double)local_x));
                        break;
                    }
                case GlyphKind.SumAngle:
                    {
                        // Adds y whole degrees to the fixed-point angle x and subtracts z whole
                        // degrees.
                        local_result = local_x + local_y * 65536 - local_z * 65536;
                        break;
                    }
                case GlyphKind.EllipticalTy:
                    {
                        // Computes z times sqrt(1 - (x/y)^2), e.g. 3, 5 and 10 give about 8.
                        local_result = (int)(local_z * Math.Sqrt(1d - Math.Pow((double)local_x / (double)local_y, 2d)));
                        break;
                    }
                case GlyphKind.Tan:
                    {
                        local_result = (int)(local_x * Math.Tan(MathUtil.DegToRad(local_y / 65536f)));
                        break;
                    }
                default:
                    // An opcode not handled above stops the whole evaluation with an exception.
                    throw new ArgumentOutOfRangeException();
            }
            local_array[local_i] = local_result;
        }
        return local_array;
    }

    /// <summary>
    /// Resets the scale to 1 before each shape so the previous shape's coordinate size does not
    /// carry over. A custom coordinate size is then applied, and every later Scale call uses it.
    /// </summary>
    internal void WriteShape(ShapeObject shape)
    {
        UnitConverter4.SetScale(1d);
        if (UnitConverter4.HasCustomSize(shape.CoordSizeWidth, shape.CoordSizeHeight))
        {
            UnitConverter4.ApplyCoordSize(shape.CoordSizeWidth, shape.CoordSizeHeight);
        }
        // Must run before any attribute is written, because path, handle and text-box formatting
        // read m_guide.
        m_guide = ComputeFormulas(shape);
        // Rounded rectangles are written only as a shadow element, with no shape element,
        // attributes or handles.
        if (shape.ShapeType == ShapeType.RoundRectangle)
        {
            WriteShadow(shape);
            return;
        }
        MarkupWriter local_wt = m_Document;
        local_wt.WriteStartElement("v:shape");
        // Attributes are written before the handle child elements, since attributes belong to the
        // start tag that is still open.
        WriteShapePr(shape);
        WriteHandles(shape);
        local_wt.WriteEndElement("v:shape");
    }

    private void WriteShapePr(ShapeObject shape)
    {
        // The order of the calls below fixes the order of attributes in the output.
        m_Document.WriteAttributeString("style", "");
        // Property 241 must be present and true for the stroked attribute to be written. The cast
        // throws if the stored value is not a bool.
        object local_stroked = shape.ShapePr.GetValue(241);
        if (local_stroked != null && (bool)local_stroked)
        {
            m_Document.WriteAttributeString("stroked", "");
        }
        WriteAdjustValues(shape);
        WriteCoordSize(shape);
        WritePath(shape);
        WriteTextBoxRect(shape);
        // Both satisfies this check and the next one, so it writes the x flip and then the y flip.
        if (shape.FlipOrientation == FlipKind.Horizontal || shape.FlipOrientation == FlipKind.Both)
        {
            m_Document.WriteAttributeString("flip", "x");
        }
        if (shape.FlipOrientation == FlipKind.Vertical || shape.FlipOrientation == FlipKind.Both)
        {
            m_Document.WriteAttributeString("flip", "y");
        }
        WriteExtrusion(shape.ShapePr);
        // Property 344, if set, is turned into a type name through CharacterCodes.GetNameOf.
        object local_spType = shape.ShapePr.GetValue(344);
        if (local_spType != null)
        {
            m_Document.WriteAttributeString("type", CharacterCodes.GetNameOf((CodeEntry)local_spType));
        }
        WriteConnectLocations(shape.GetPropertyValue(337));
        WriteConnectAngles(shape.GetPropertyValue(338));
    }

    /// <summary>
    /// Writes nothing when the property is absent. Otherwise it casts the value to a point array
    /// and folds each point's formatted coordinates into one string, then trims the spaces from its
    /// ends.
    /// </summary>
    private void WriteConnectLocations(object value)
    {
        if (value == null)
        {
            return;
        }
        string local_r = "";
        foreach (AttributePair local_gd in (AttributePair[])value)
        {
            local_r = String.Format("", local_r, FormatCoordinate(local_gd.GetX()), FormatCoordinate(local_gd.GetY()));
        }
        m_Document.WriteAttributeString("", local_r.Trim(' '));
    }

    /// <summary>
    /// Same pattern as WriteConnectLocations, for an int array of angles formatted by
    /// UnitConverter4.FormatFixed.
    /// </summary>
    private void WriteConnectAngles(object value)
    {
        if (value == null)
        {
            return;
        }
        string local_r = "";
        int[] local_rec = (int[])value;
        foreach (int local_i in local_rec)
        {
            local_r = String.Format("", local_r, UnitConverter4.FormatFixed(local_i));
        }
        m_Document.WriteAttributeString("", local_r.Trim());
    }

    /// <summary>
    /// Writes extrusion attributes only when property 700 is present and true. Each setting starts
    /// from a default, is overridden from the property list, and then is written. Some settings are
    /// written only when they differ from their defaults.
    /// </summary>
    private void WriteExtrusion(ShapeProperties properties)
    {
        object local_enabled = properties.GetValue(700);
        if (local_enabled == null || !(bool)local_enabled)
        {
            return;
        }
        int local_skewAmount = 50;
        int local_skewAngle = 14745600;
        int local_rotationX = 0;
        int local_rotationY = 0;
        int local_shininess = 5;
        int local_backward = 457200;
        int local_forward = 0;
        bool local_metal = false;
        bool local_hasColor = false;
        int local_ambient = 19661;
        int local_specular = 0;
        int local_diffuse = 1;
        int local_viewX = 1260000;
        int local_viewY = -1260000;
        int local_viewZ = 9000000;
        int local_originX = 32768;
        int local_originY = -32768;
        bool local_constrained = true;
        FillType2 local_renderMode = FillType2.Parallel;
        bool local_lightFace = true;
        bool local_keyHarsh = true;
        int local_keyIntensity = 39322;
        int local_keyX = 50000;
        int local_keyY = 0;
        int local_keyZ = 10000;
        bool local_fillHarsh = false;
        int local_fillIntensity = 39322;
        int local_fillX = -50000;
        int local_fillY = 0;
        int local_fillZ = 10000;
        int local_axisX = 0;
        int local_axisY = 0;
        int local_axisZ = 0;
        bool local_autoCenter = false;
        // Scans every stored property rather than looking up keys one by one. Null values keep the
        // default, and a value of the wrong type throws InvalidCastException at its cast.
        for (int local_i = 0; local_i < properties.Count; local_i++)
        {
            int local_key = properties.GetKey(local_i);
            object local_value = properties.GetValueAt(local_i);
            if (local_value == null)
            {
                continue;
            }
            switch (local_key)
            {
                case 640:
                    local_specular = (int)local_value;
                    break;
                case 641:
                    local_diffuse = (int)local_value;
                    break;
                case 642:
                    local_shininess = (int)local_value;
                    break;
                case 644:
                    local_forward = (int)local_value;
                    break;
                case 645:
                    local_backward = (int)local_value;
                    break;
                case 647:
                    // Only the key's presence is recorded; the stored value is ignored.
                    local_hasColor = true;
                    break;
                case 701:
                    local_metal = (bool)local_value;
                    break;
                case 703:
                    local_lightFace = (bool)local_value;
                    break;
                case 704:
                    local_rotationY = (int)local_value;
                    break;
                case 705:
                    local_rotationX = (int)local_value;
                    break;
                case 710:
                    local_axisX = (int)local_value;
                    break;
                case 711:
                    local_axisY = (int)local_value;
                    break;
                case 712:
                    local_axisZ = (int)local_value;
                    break;
                case 713:
                    local_renderMode = (FillType2)local_value;
                    break;
                case 715:
                    local_viewX = (int)local_value;
                    break;
                case 716:
                    local_viewY = (int)local_value;
                    break;
                case 717:
                    local_viewZ = (int)local_value;
                    break;
                case 718:
                    local_originX = (int)local_value;
                    break;
                case 719:
                    local_originY = (int)local_value;
                    break;
                case 720:
                    local_skewAngle = (int)local_value;
                    break;
                case 721:
                    local_skewAmount = (int)local_value;
                    break;
                case 722:
                    local_ambient = (int)local_value;
                    break;
                case 723:
                    local_keyX = (int)local_value;
                    break;
                case 724:
                    local_keyY = (int)local_value;
                    break;
                case 725:
                    local_keyZ = (int)local_value;
                    break;
                case 726:
                    local_keyIntensity = (int)local_value;
                    break;
                case 727:
                    local_fillX = (int)local_value;
                    break;
                case 728:
                    local_fillY = (int)local_value;
                    break;
                case 729:
                    local_fillZ = (int)local_value;
                    break;
                case 730:
                    local_fillIntensity = (int)local_value;
                    break;
                case 764:
                    local_autoCenter = (bool)local_value;
                    break;
                case 765:
                    local_constrained = (bool)local_value;
                    break;
                case 766:
                    local_keyHarsh = (bool)local_value;
                    break;
                case 767:
                    local_fillHarsh = (bool)local_value;
                    break;
            }
        }
        m_Document.WriteAttributeString("", "");
        // An explicit rotation axis is written only when it is nonzero and automatic centring is
        // off.
        if ((local_axisX != 0 || local_axisY != 0 || local_axisZ != 0) && !local_autoCenter)
        {
            m_Document.WriteAttributeString("", String.Format("", UnitConverter4.FormatFixed(local_axisX), UnitConverter4.FormatFixed(local_axisY), UnitConverter4.FormatFixed(local_axisZ)));
        }
        m_Document.WriteAttributeString("", local_lightFace ? "" : "");
        m_Document.WriteAttributeString("", local_keyHarsh ? "" : "");
        m_Document.WriteAttributeString("", UnitConverter4.FormatFixed(local_keyIntensity));
        m_Document.WriteAttributeString("", String.Format("", UnitConverter4.FormatFixed(local_keyX), UnitConverter4.FormatFixed(local_keyY), UnitConverter4.FormatFixed(local_keyZ)));
        m_Document.WriteAttributeString("", local_fillHarsh ? "" : "");
        m_Document.WriteAttributeString("", UnitConverter4.FormatFixed(local_fillIntensity));
        m_Document.WriteAttributeString("", String.Format("", UnitConverter4.FormatFixed(local_fillX), UnitConverter4.FormatFixed(local_fillY), UnitConverter4.FormatFixed(local_fillZ)));
        // The origin is written only when either coordinate differs from its default.
        if (local_originX != 32768 || local_originY != -32768)
        {
            m_Document.WriteAttributeString("", String.Format("", UnitConverter4.FormatFixed(local_originX), UnitConverter4.FormatFixed(local_originY)));
        }
        m_Document.WriteAttributeString("", String.Format("", UnitConverter4.FormatEmu(local_viewX), UnitConverter4.FormatEmu(local_viewY), UnitConverter4.FormatEmu(local_viewZ)));
        m_Document.WriteAttributeString("", local_renderMode == FillType2.Perspective ? "" : "");
        m_Document.WriteAttributeString("", local_constrained ? "" : "");
        // Rotation is written only when at least one angle is nonzero.
        if (local_rotationX != 0 || local_rotationY != 0)
        {
            m_Document.WriteAttributeString("", String.Format("", UnitConverter4.FormatFixed(local_rotationX), UnitConverter4.FormatFixed(local_rotationY)));
        }
        m_Document.WriteAttributeString("", String.Format("", ValueConverter.ToText(local_skewAmount), UnitConverter4.FormatFixed(local_skewAngle)));
        // Depth is written only when backward or forward differs from its default. A forward
        // amount larger than backward replaces the converted forward value.
        if (local_backward != 457200 || local_forward != 0)
        {
            m_Document.WriteAttributeString("", String.Format("", UnitConverter4.FormatEmu(local_backward), local_forward > local_backward ? "" : ValueConverter.DoubleToText(UnitConverter3.ToPoints(local_forward))));
        }
        m_Document.WriteAttributeString("", local_hasColor ? "" : "");
        m_Document.WriteAttributeString("", local_specular == 0 ? "" : UnitConverter4.FormatFraction(local_specular));
        m_Document.WriteAttributeString("", local_diffuse == 1 ? "" : UnitConverter4.FormatFraction(local_diffuse));
        m_Document.WriteAttributeString("", local_metal ? "" : "");
        m_Document.WriteAttributeString("", UnitConverter4.FormatFraction(local_ambient));
        // Shininess is omitted at its default of 5. Otherwise it is written times ten, e.g. 8
        // gives 80.
        if (local_shininess == 5)
        {
            return;
        }
        m_Document.WriteAttributeString("", String.Format("", ValueConverter.ToText(local_shininess * 10)));
    }

    /// <summary>
    /// Writes one child element per handle, with its position, any set invert or switch flags, and
    /// the range bounds. No handle array means no elements.
    /// </summary>
    private void WriteHandles(ShapeObject shape)
    {
        FlaggedRecord[] local_handles = shape.Handles;
        if (local_handles == null)
        {
            return;
        }
        MarkupWriter local_wt = m_Document;
        foreach (FlaggedRecord local_h in local_handles)
        {
            local_wt.WriteStartElement("");
            m_Document.WriteAttributeString("", FormatPosition(shape, local_h.PositionX, local_h.PositionY));
            if (local_h.InvertX)
            {
                m_Document.WriteAttribute("", local_h.InvertX);
            }
            if (local_h.InvertY)
            {
                m_Document.WriteAttribute("", local_h.InvertY);
            }
            if (local_h.SwitchXY)
            {
                m_Document.WriteAttribute("", local_h.SwitchXY);
            }
            if (local_h.HasRange)
            {
                // int.MinValue and int.MaxValue mark an unbounded side, so only real bounds are
                // written. X bounds are formatted as x, and Y bounds as y.
                if (local_h.RangeXMin.GetRawValue() != int.MinValue)
                {
                    WriteHandleAttribute("", shape, local_h.RangeXMin, true);
                }
                if (local_h.RangeXMax.GetRawValue() != int.MaxValue)
                {
                    WriteHandleAttribute("", shape, local_h.RangeXMax, true);
                }
                if (local_h.RangeYMin.GetRawValue() != int.MinValue)
                {
                    WriteHandleAttribute("", shape, local_h.RangeYMin, false);
                }
                if (local_h.RangeYMax.GetRawValue() != int.MaxValue)
                {
                    WriteHandleAttribute("", shape, local_h.RangeYMax, false);
                }
            }
            local_wt.WriteEndElement("");
        }
    }

    private void WriteHandleAttribute(string name, ShapeObject shape, CoordinateValue value, bool isX)
    {
        m_Document.WriteAttributeString(name, this.FormatHandleCoordinate(shape, value, isX));
    }

    /// <summary>
    /// Formats a handle position as "x y", each part resolved by FormatDimension.
    /// </summary>
    private string FormatPosition(ShapeObject shape, DimensionValue x, DimensionValue y)
    {
        return String.Format("{0} {1}", this.FormatDimension(shape, x, true), this.FormatDimension(shape, y, false));
    }

    /// <summary>
    /// Literal values are written as their number. References 0 to 2 map to fixed positions, with 2
    /// being the coordinate centre. References of 256 and up become adjust references, e.g. 258
    /// gives "#2". References from 3 upward read m_guide at raw minus 3, e.g. 5 reads m_guide[2].
    /// </summary>
    private string FormatHandleCoordinate(ShapeObject shape, CoordinateValue value, bool isX)
    {
        int local_raw = value.GetRawValue();
        if (!value.IsReference())
        {
            return ValueConverter.ToText(local_raw);
        }
        switch (local_raw)
        {
            case 0:
                return isX ? "" : "";
            case 1:
                return isX ? "" : "";
            case 2:
                if (isX)
                {
                    return ValueConverter.ToText(shape.CoordOriginX + shape.CoordSizeWidth / 2);
                }
                return ValueConverter.ToText(shape.CoordOriginY + shape.CoordSizeHeight / 2);
        }
        if (local_raw >= 256)
        {
            return String.Format("#{0}", ValueConverter.ToText(local_raw - 256));
        }
        // Returns null when the shape has no formulas, before any guide index is tried.
        if (shape.Formulas == null)
        {
            return null;
        }
        // A reference past the end of the formula list is written as its raw number instead of a
        // guide value.
        if (local_raw - 3 >= shape.Formulas.Length)
        {
            return ValueConverter.ToText(local_raw);
        }
        return ValueConverter.ToText(m_guide[local_raw - 3]);
    }

    /// <summary>
    /// Resolves a position by kind. Centre computes the midpoint of the coordinate space on the
    /// chosen axis. Formula reads the guide at the offset. Adjust gives "#" plus the offset. Any
    /// other kind gives the offset as a plain number.
    /// </summary>
    private string FormatDimension(ShapeObject shape, DimensionValue value, bool isX)
    {
        switch (value.Kind())
        {
            case WelriTec.Fields.Shape.HandlePositionType.LeftTop:
                return isX ? "" : "";
            case WelriTec.Fields.Shape.HandlePositionType.RightBottom:
                return isX ? "" : "";
            case WelriTec.Fields.Shape.HandlePositionType.Center:
                {
                    int local_p = isX
                        ? shape.CoordOriginX + shape.CoordSizeWidth / 2
                        : shape.CoordOriginY + shape.CoordSizeHeight / 2;
                    return ValueConverter.ToText(local_p);
                }
            case WelriTec.Fields.Shape.HandlePositionType.Formula:
                return ValueConverter.ToText(m_guide[value.Offset()]);
            case WelriTec.Fields.Shape.HandlePositionType.Adjust:
                return String.Format("#{0}", ValueConverter.ToText(value.Offset()));
            default:
                return ValueConverter.ToText(value.Offset());
        }
    }

    private void WriteTextBoxRect(ShapeObject shape)
    {
        TextBoxRect[] local_geo = shape.TextBoxRects;
        if (local_geo == null || local_geo.Length <= 0)
        {
            return;
        }
        // With two or more rectangles the second is used; with exactly one, the first is used.
        TextBoxRect local_gd = local_geo.Length == 1 ? local_geo[0] : local_geo[1];
        string local_r = String.Format("{0},{1},{2},{3}", FormatCoordinate(local_gd.Left), FormatCoordinate(local_gd.Top), FormatCoordinate(local_gd.Right), FormatCoordinate(local_gd.Bottom));
        m_Document.WriteAttributeString("textboxrect", local_r);
    }

    /// <summary>
    /// Collects up to ten adjust values from properties 327 to 336. A missing slot falls back to
    /// the shape type's defaults. Slots missing from both sources are skipped, so later values move
    /// up a position. Each value is scaled by the current UnitConverter4 scale.
    /// </summary>
    private void WriteAdjustValues(ShapeObject shape)
    {
        string local_r = "";
        for (int local_i = 0; local_i < 10; local_i++)
        {
            object local_value = shape.ShapePr.GetValue(327 + local_i);
            if (local_value == null)
            {
                ShapeProperties local_defaults = ShapeFactory.GetDefaults(shape.ShapeType);
                if (local_defaults != null)
                {
                    local_value = local_defaults.GetValue(327 + local_i);
                }
            }
            if (local_value != null)
            {
                int local_adj = UnitConverter4.Scale((int)local_value);
                local_r = String.Format("{0} {1}", local_r, ValueConverter.ToText(local_adj));
            }
        }
        // Trimming removes the leading space left by the first join. With no values the attribute
        // is still written, with no numbers in it.
        m_Document.WriteAttributeString("adj", local_r.Trim());
    }

    private void WriteCoordSize(WelriTec.Fields.Shape.ShapeBase shape)
    {
        m_Document.WriteAttributeString("", String.Format("", 0, 0, UnitConverter4.Scale(shape.CoordSizeWidth), UnitConverter4.Scale(shape.CoordSizeHeight)));
    }

    /// <summary>
    /// Builds the path string from segment records and a flat vertex array. Each segment consumes
    /// its count of vertices starting where the previous segment stopped. The command name is
    /// emitted only when it changes from the last one, with a pair of commands treated as a
    /// continuation. Segments with no state or no command name are skipped without consuming
    /// vertices.
    /// </summary>
    private void WritePath(ShapeObject shape)
    {
        ScoreCalculator[] local_src = shape.SegmentInfo;
        AttributePair[] local_vertices = shape.Vertices;
        if (local_vertices == null)
        {
            return;
        }
        string local_str = "";
        string local_last = "";
        int local_start = 0;
        for (int local_i = 0; local_i < local_src.Length; local_i++)
        {
            ScoreCalculator local_segment = local_src[local_i];
            if (local_segment.GetState() == CharacterCode2.None)
            {
                continue;
            }
            string local_command = CharacterCodes.CodeToName(local_segment.GetState());
            if (!SupportUtils.HasText(local_command))
            {
                continue;
            }
            int local_count = local_segment.ComputeTotal();
            if (local_last != local_command)
            {
                // When the command changes to one of the paired commands and the previous command
                // was also one of them, no new command name is added.
                bool local_continues = (local_command == "" || local_command == "")
                    && (local_last == "" || local_last == "");
                if (!local_continues)
                {
                    local_str = String.Format("", local_str, local_command);
                }
            }
            for (int local_j = local_start; local_j < local_start + local_count; local_j++)
            {
                AttributePair local_point = local_vertices[local_j];
                // In angle-ellipse segments every third vertex holds angles rather than
                // coordinates, e.g. the 3rd and 6th vertices of the segment.
                bool local_isAngle = (local_segment.GetState() == CharacterCode2.AngleEllipse || local_segment.GetState() == CharacterCode2.AngleEllipseTo)
                    && (local_j - local_start + 1) % 3 == 0;
                local_str = String.Format("", local_str, this.FormatVertex(local_point.GetX(), local_isAngle), this.FormatVertex(local_point.GetY(), local_isAngle));
            }
            local_start += local_count;
            local_last = local_command;
        }
        m_Document.WriteAttributeString("path", local_str.Trim());
    }

    /// <summary>
    /// A reference reads m_guide directly at the raw index, without the offset of 3 used for
    /// handles. Angles are fixed-point degrees reduced to whole degrees by truncating division,
    /// e.g. 5898240 gives 90. Other values are scaled by the current scale.
    /// </summary>
    private string FormatVertex(CoordinateValue value, bool isAngle)
    {
        int local_value = value.IsReference() ? m_guide[value.GetRawValue()] : value.GetRawValue();
        if (isAngle)
        {
            local_value /= 65536;
        }
        else
        {
            local_value = UnitConverter4.Scale(local_value);
        }
        return ValueConverter.ToText(local_value);
    }

    private string FormatCoordinate(CoordinateValue value)
    {
        return this.FormatVertex(value, false);
    }

    /// <summary>
    /// Writes a shadow element whose offsets come from the first adjust value, read as 0 when it is
    /// absent, times the factor 46. For an adjust of 5400, offset is 248400, the column is 21600 *
    /// 46 = 993600, and origin is "248400, 745200, 993600".
    /// </summary>
    private void WriteShadow(ShapeObject shape)
    {
        MarkupWriter local_wt = m_Document;
        local_wt.WriteStartElement("v:shadow");
        local_wt.WriteAttributeString("on", "t");
        object local_obj = shape.ShapePr.GetValue(327);
        double local_span = 46d;
        int local_length = local_obj == null ? 0 : (int)local_obj;
        int local_offset = (int)(local_length * local_span);
        int local_column = (int)(21600d * local_span);
        string local_t = String.Format("{0}, {1}, {2}", local_offset, local_column - local_offset, local_column);
        local_wt.WriteAttribute("offset", local_offset);
        local_wt.WriteAttributeString("offset2", String.Format("{0}pt", local_column));
        local_wt.WriteAttributeString("origin", local_t);
        // Adds the text-box rectangle inside the shadow element, using the same rectangle choice
        // as a normal shape.
        WriteTextBoxRect(shape);
        local_wt.WriteEndElement("v:shadow");
    }
}
