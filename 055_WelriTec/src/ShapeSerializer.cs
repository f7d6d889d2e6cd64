/*
 * Collects the path, connection and layout settings of one shape and then writes them as markup
 * through the supplied MarkupWriter. SetAttribute files each value, chosen by an integer code,
 * into a field. The Build and Write methods then read those fields, so every setting must be
 * stored before the method that writes it is called. WriteShapeAttributes emits one element only
 * when a setting differs from its default, and nests the connection data and text box rectangles
 * inside it. Formulas and handles become separate elements, and their numeric references are
 * turned into text by FormatArgument and WriteVmlMeasurement.
 */
using System;
using System.Collections.Generic;
using System.Text;

using WelriTec.Fields.Shape;

/// <summary>
/// Writes the path settings of a shape.
/// </summary>
internal partial class ShapeSerializer
{
    /// <summary>
    /// These defaults match the defaults that WriteShapeAttributes compares against, so a flag left
    /// untouched is neither counted as a setting nor written.
    /// </summary>
    bool _isBehindText;
    bool _isAllowInTableCell = true;
    bool _isVerticalAnchor = true;
    bool _isHorizontalAnchor = true;
    bool _isAllowOverlap = true;
    bool _isLayoutInTableCell;

    bool _layoutFlowAlt;
    int _zOrder;
    int _wrapCoordinates;
    string _connectionSiteAngle;
    /// <summary>
    /// Ten slots, filled by the ten consecutive codes 327 to 336; a null slot means that adjustment
    /// was never set.
    /// </summary>
    readonly string[] _adjustValues = new string[10];
    PathRect[] _vmlElement;
    PointWrapper[] _connectionLocations;
    int[] _connectionAngles;
    PointWrapper[] _pathPoints;
    PathSegment[] _pathSegments;
    ConnectionSite[] _formulas;
    ViewState[] _handles;

    /// <summary>
    /// Creates a new instance for the given shape.
    /// </summary>
    /// <param name="shape">The shape whose settings are written.</param>
    /// <param name="writer">The writer that receives the markup.</param>
    internal ShapeSerializer(ShapeObject2 shape, MarkupWriter writer)
    {
        // Both references are stored as given without a null check; a null shape fails later, when
        // the write methods dereference it.
        this._writer = writer;
        this._shape = shape;
    }

    /// <summary>
    /// Stores a shape setting.
    /// </summary>
    /// <param name="propertyCode">Property code as int.</param>
    /// <param name="val">Property value.</param>
    internal void SetAttribute(int propertyCode, object val)
    {
        // Codes not listed fall to the default branch and are ignored. A repeated code overwrites
        // the earlier value. A val of the wrong type throws InvalidCastException, and a null val
        // for an int or bool case throws NullReferenceException when it is unboxed.
        switch (propertyCode)
        {
            case 325:
                this._pathPoints = (PointWrapper[])val;
                break;
            case 326:
                this._pathSegments = (PathSegment[])val;
                break;
            case 327:
            case 328:
            case 329:
            case 330:
            case 331:
            case 332:
            case 333:
            case 334:
            case 335:
            case 336:
                // The slot is found by offset, so code 330 lands in slot 3. The value is converted
                // to text at once rather than when it is written.
                _adjustValues[propertyCode - 327] = IntConverter.ToVmlString((int)val);
                break;
            case 337:
                this._connectionLocations = (PointWrapper[])val;
                break;
            case 338:
                this._connectionAngles = (int[])val;
                break;
            case 339:
                this._zOrder = (int)val;
                break;
            case 340:
                this._wrapCoordinates = (int)val;
                break;
            case 341:
                this._handles = (ViewState[])val;
                break;
            case 342:
                this._formulas = (ConnectionSite[])val;
                break;
            case 343:
                this._vmlElement = (PathRect[])val;
                break;
            case 344:
                this._connectionSiteAngle = EnumConverter.ToVmlString((ConnectionSiteType)val);
                break;
            case 378:
                this._isHorizontalAnchor = (bool)val;
                break;
            case 379:
                this._isAllowOverlap = (bool)val;
                break;
            case 380:
                this._isVerticalAnchor = (bool)val;
                break;
            case 381:
                this._layoutFlowAlt = (bool)val;
                break;
            case 382:
                this._isLayoutInTableCell = (bool)val;
                break;
            case 383:
                this._isAllowInTableCell = (bool)val;
                break;
            case 507:
                this._isBehindText = (bool)val;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Writes the adjustment values.
    /// </summary>
    internal void BuildAdjustValues()
    {
        // Round rectangles write no adjustment value at all, whatever slots were set.
        if (_shape.GetShapeType() == ShapeType.RoundRectangle)
        {
            return;
        }

        // For custom shapes, unset slots 0 and 2 are filled here; this changes the stored array,
        // which keeps the change for any later call.
        if (_shape.GetShapeType() == ShapeType.CustomShape)
        {
            if (_adjustValues[0] == null)
            {
                _adjustValues[0] = "";
            }
            if (_adjustValues[2] == null)
            {
                _adjustValues[2] = "";
            }
        }

        System.Text.StringBuilder connectSites = new System.Text.StringBuilder();
        // Every slot contributes a comma whether it is set or not, so the positions are kept. For
        // example, slots 0 and 3 holding "a" and "b" give "a,,,b,,,,,," before trimming.
        for (int i = 0; i <= 9; i++)
        {
            if (_adjustValues[i] != null)
            {
                connectSites.Append(_adjustValues[i]);
            }
            connectSites.Append(',');
        }
        //There might be extra commas at the end; trims them off.
        _writer.WriteBoxedValue("", connectSites.ToString().TrimEnd(','));
    }

    /// <summary>
    /// Writes the path segments with their points.
    /// </summary>
    internal void WriteGeometry()
    {
        // Both arrays are needed; if either is null or empty, nothing is written.
        if (_pathPoints == null || _pathPoints.Length == 0)
        {
            return;
        }
        if (_pathSegments == null || _pathSegments.Length == 0)
        {
            return;
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Points are used in order across all segments, so this index is not reset for each
        // segment.
        int index = 0;
        for (int segmentIndex = 0; segmentIndex < _pathSegments.Length; segmentIndex++)
        {
            PathSegment segment = _pathSegments[segmentIndex];
            // Each segment writes its type text, followed by its own share of the points.
            sb.Append(EnumConverter.ToVmlString(segment.GetSegmentType()));

            //The number of points in this segment.
            int count = segment.GetPointCount();
            for (int num = 0; num < count; num++)
            {
                //Can't have more points than the path holds.
                if (index >= _pathPoints.Length)
                {
                    // Thrown when the segments together ask for more points than the path holds.
                    // Points left over after the last segment are not written.
                    throw new System.InvalidOperationException("");
                }

                //Add two coordinates to the string.
                PointWrapper point = _pathPoints[index];
                sb.Append(FormatCoordinate(point.Horizontal()));
                sb.Append(',');
                sb.Append(FormatCoordinate(point.Vertical()));
                sb.Append(',');

                index++;
            }

            // This drops the comma after the last y of the segment. For example, segments with
            // counts 2 and 1 give "T1x0,y0,x1,y1T2x2,y2". A segment with no points writes only its
            // type.
            if (count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
        }
        _writer.WriteNonEmpty("", sb.ToString());
    }

    /// <summary>
    /// Formats a single coordinate of a path point.
    /// </summary>
    string FormatCoordinate(PathValue value)
    {
        // Formula values are written with a prefix and their raw number. Plain values go through
        // the coordinate converter.
        if (value.IsFormula())
        {
            return string.Concat("", value.GetValue());
        }
        return IntConverter.ToCoordinateString(value.GetValue());
    }

    /// <summary>
    /// Writes the formulas element.
    /// </summary>
    internal void WriteVertices()
    {
        // Only a null array skips the element; an empty array still writes the container, with no
        // children.
        if (_formulas == null)
        {
            return;
        }

        _writer.WriteStartElement("");
        for (int index = 0; index < _formulas.Length; index++)
        {
            ConnectionSite formula = _formulas[index];
            _writer.WriteStartElement("");
            // Each formula becomes one child element, whose single attribute holds the equation
            // text built by BuildFormula.
            _writer.WriteAttribute("", BuildFormula(formula));
            _writer.WriteEndElement();
        }
        _writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the path element when any setting differs from its default.
    /// </summary>
    internal void WriteShapeAttributes()
    {
        // This is true when any flag differs from its field default, when a connection site type,
        // locations or angles are set, or when text box rectangles were given.
        bool hasSettings = _isBehindText
            || !_isAllowInTableCell
            || !_isVerticalAnchor
            || !_isHorizontalAnchor
            || !_isAllowOverlap
            || _isLayoutInTableCell
            || _layoutFlowAlt
            || (_connectionSiteAngle != null && _connectionSiteAngle != "")
            || (_connectionLocations != null && _connectionLocations.Length > 0)
            || (_connectionAngles != null && _connectionAngles.Length > 0)
            || _vmlElement != null;
        if (!hasSettings)
        {
            return;
        }

        _writer.WriteStartElement("");
        _writer.WriteBoolIfDifferent("", _isBehindText, false);
        _writer.WriteBoolIfDifferent("", _isAllowInTableCell, true);
        _writer.WriteBoolIfDifferent("", _isVerticalAnchor, true);
        _writer.WriteBoolIfDifferent("", _isHorizontalAnchor, true);
        _writer.WriteBoolIfDifferent("", _isAllowOverlap, true);
        _writer.WriteBoolIfDifferent("", _isLayoutInTableCell, false);
        _writer.WriteBoolIfDifferent("", _layoutFlowAlt, false);

        // The two numbers are written together as one formatted value if either is nonzero.
        if (_zOrder != 0 || _wrapCoordinates != 0)
        {
            _writer.WriteNonEmpty("", string.Format("", _zOrder, _wrapCoordinates));
        }

        // When locations are present but no connection site type was set, a fixed value is written
        // in its place. Otherwise the stored type text goes through WriteIfNotEqual.
        if (_connectionLocations != null && _connectionLocations.Length > 0 && _connectionSiteAngle == null)
        {
            _writer.WriteNonEmpty("", "");
        }
        else
        {
            _writer.WriteIfNotEqual("", _connectionSiteAngle, "");
        }

        // These run inside the open element, so their values land on it before it is closed.
        WriteConnectionLocations();
        WriteConnectAngles();
        WriteTxbxContent();
        _writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the connection locations.
    /// </summary>
    void WriteConnectionLocations()
    {
        if (_connectionLocations == null || _connectionLocations.Length <= 0)
        {
            return;
        }
        _writer.WriteNonEmpty("", ValueConverter.JoinPoints(_connectionLocations, ',', ';'));
    }

    /// <summary>
    /// Writes the connection angles.
    /// </summary>
    void WriteConnectAngles()
    {
        if (_connectionAngles == null || _connectionAngles.Length <= 0)
        {
            return;
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
        for (int index = 0; index < _connectionAngles.Length; index++)
        {
            // Each angle is formatted separately and followed by a comma. The guard above ensures
            // at least one angle, so the final Remove always has a comma to drop; for example, two
            // angles give "A1,A2".
            sb.Append(ValueConverter.FormatAngle(_connectionAngles[index]));
            sb.Append(',');
        }
        sb.Remove(sb.Length - 1, 1);
        _writer.WriteNonEmpty("", sb.ToString());
    }

    /// <summary>
    /// Writes the text box rectangles of the shape.
    /// </summary>
    void WriteTxbxContent()
    {
        // Explicitly stored rectangles take priority over anything derived from the shape.
        if (_vmlElement != null)
        {
            string vmlElements = WriteVmlElements(_vmlElement);
            _writer.WriteNonEmpty("", vmlElements);
            return;
        }

        // Group shapes, and shapes whose owner paragraph has no child objects, write nothing here.
        if (_shape.IsGroup() || _shape.OwnerParagraph.ChildObjects.Count <= 0)
        {
            return;
        }

        if (_shape.GetShapeType() == ShapeType.TextBox)
        {
            // The cast throws InvalidCastException unless the shape object really is a
            // ShapeObject3; the rectangles come from its wrap polygon.
            string tx = WriteVmlElements(((ShapeObject3)_shape).WrapPolygon());
            _writer.WriteNonEmpty("", tx);
            return;
        }

        // Any other shape type writes a fixed value.
        _writer.WriteNonEmpty("", "");
    }

    /// <summary>
    /// Joins rectangles into one string.
    /// </summary>
    /// <returns>string elements.</returns>
    string WriteVmlElements(PathRect[] elements)
    {
        //This contains the complete result of the joining.
        System.Text.StringBuilder textBox = new System.Text.StringBuilder();
        // Each rectangle writes left, top, right and bottom, separated by commas. The separator
        // between rectangles is added only before the next one, so none follows the last. An empty
        // array gives an empty string.
        for (int index = 0; index < elements.Length; index++)
        {
            PathRect element = elements[index];
            textBox.Append(ValueConverter.FormatValue(element.Left));
            textBox.Append(',');
            textBox.Append(ValueConverter.FormatValue(element.Top));
            textBox.Append(',');
            textBox.Append(ValueConverter.FormatValue(element.Right));
            textBox.Append(',');
            textBox.Append(ValueConverter.FormatValue(element.Bottom));

            if (index < elements.Length - 1)
            {
                textBox.Append("");
            }
        }
        return textBox.ToString();
    }

    /// <summary>
    /// Writes the handles element.
    /// </summary>
    internal void WriteHandles()
    {
        if (_handles == null || _handles.Length <= 0)
        {
            return;
        }

        _writer.WriteStartElement("");
        for (int index = 0; index < _handles.Length; index++)
        {
            ViewState handle = _handles[index];
            _writer.WriteStartElement("");
            // The position attribute is built from the indices of Primary and Secondary, marked as
            // formula values so that WriteVmlMeasurement writes them in reference form.
            WritePointAttribute("", new PathValue(handle.Primary.GetIndex(), true), new PathValue(handle.Secondary.GetIndex(), true));

            if (handle.IsReadOnly)
            {
                _writer.WriteAttribute("", "");
            }
            if (handle.IsEnabled)
            {
                WritePointAttribute("", handle.Frame, handle.Outline);
            }
            if (handle.IsVisible)
            {
                WritePointAttribute("", handle.Frame, handle.Outline);
            }
            if (handle.IsLocked)
            {
                WritePointAttribute("", handle.Grid, handle.Ruler);
            }
            if (handle.IsSelected)
            {
                // In a selected handle, each pair is skipped only when its first value is
                // int.MinValue and its second is int.MaxValue. A change to either value writes the
                // pair.
                if (handle.Grid.GetValue() != int.MinValue || handle.Ruler.GetValue() != int.MaxValue)
                {
                    WritePointAttribute("", handle.Grid, handle.Ruler);
                }
                if (handle.Guide.GetValue() != int.MinValue || handle.Anchor.GetValue() != int.MaxValue)
                {
                    WritePointAttribute("", handle.Guide, handle.Anchor);
                }
            }

            _writer.WriteEndElement();
        }
        _writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an attribute holding a pair of values.
    /// </summary>
    void WritePointAttribute(string name, PathValue first, PathValue second)
    {
        // Both values are converted first and then joined into one attribute value by FormatPoint.
        _writer.WriteAttribute(name, FormatPoint(WriteVmlMeasurement(first), WriteVmlMeasurement(second)));
    }

    /// <summary>
    /// Formats a pair of values.
    /// </summary>
    static string FormatPoint(string first, string second)
    {
        return string.Format("", first, second);
    }

    /// <summary>
    /// Writes string representation of a path value.
    /// </summary>
    /// <param name="data">The data to write.</param>
    static string WriteVmlMeasurement(PathValue data)
    {
        //Value is an int.
        if (!data.IsFormula())
        {
            // A non-formula value is written as its plain decimal number.
            return data.GetValue().ToString();
        }

        // Formula values 0, 1 and 2 each map to a fixed text.
        switch (data.GetValue())
        {
            case 0:
                return "";
            case 1:
                return "";
            case 2:
                return "";
        }

        // Values from 256 upward are shifted down by 256, so 258 gives 2 with this prefix. Values
        // from 3 to 255 are shifted by 3 under another prefix, so 5 also gives 2. A negative
        // formula value takes the lower branch and gives a negative number.
        if (data.GetValue() >= 256)
        {
            return string.Concat("", data.GetValue() - 256);
        }
        return string.Concat("", data.GetValue() - 3);
    }

    /// <summary>
    /// Builds the equation text of a formula.
    /// </summary>
    string BuildFormula(ConnectionSite formula)
    {
        // With the default operation and both later arguments zero, only the first argument is
        // written, under a fixed leading word.
        if (formula.Op == default(Operation) && formula.Argument2 == 0 && formula.Argument3 == 0)
        {
            return JoinWithSpaces("", FormatArgument(formula.Argument1, formula.IsArgument1Formula()));
        }

        string operation = EnumConverter.ToVmlString(formula.Op);
        // The number of arguments follows the operation: Abs and Sqrt take one, the six listed
        // next take two, and every other operation takes three. For example, Max with a plain 5
        // and a reference 1030 gives the Max text, then 5, then the reference form of 6.
        switch (formula.Op)
        {
            case Operation.Abs:
            case Operation.Sqrt:
                return JoinWithSpaces(
                    operation,
                    FormatArgument(formula.Argument1, formula.IsArgument1Formula()));
            case Operation.Mid:
            case Operation.Min:
            case Operation.Max:
            case Operation.Atan2:
            case Operation.Sin:
            case Operation.Cos:
                return JoinWithSpaces(
                    operation,
                    FormatArgument(formula.Argument1, formula.IsArgument1Formula()),
                    FormatArgument(formula.Argument2, formula.IsArgument2Formula()));
            default:
                return JoinWithSpaces(
                    operation,
                    FormatArgument(formula.Argument1, formula.IsArgument1Formula()),
                    FormatArgument(formula.Argument2, formula.IsArgument2Formula()),
                    FormatArgument(formula.Argument3, formula.IsArgument3Formula()));
        }
    }

    /// <summary>
    /// Joins the parts with single spaces.
    /// </summary>
    static string JoinWithSpaces(params string[] parts)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
        // At least one part is required, or parts[0] throws IndexOutOfRangeException. Every call
        // in this class passes two or more.
        sb.Append(parts[0]);
        for (int index = 1; index < parts.Length; index++)
        {
            sb.Append(' ');
            sb.Append(parts[index]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Formats a formula argument.
    /// </summary>
    /// <param name="value">The argument value.</param>
    /// <param name="isReference">Whether the value refers to another value.</param>
    string FormatArgument(int value, bool isReference)
    {
        // Plain arguments go straight through IntConverter. Only references are decoded below.
        if (!isReference)
        {
            return IntConverter.ToVmlString(value);
        }

        // The fixed codes are split into two groups by this threshold. A reference that matches
        // none of them falls through to the range checks below.
        if (value > 340)
        {
            if (value == 508)
            {
                return "";
            }
            switch (value)
            {
                case 1271:
                    return "";
                case 1272:
                    return "";
                case 1273:
                    return "";
                case 1276:
                    return "";
                case 1277:
                    return "";
                case 1278:
                    return "";
                case 1279:
                    return "";
            }
        }
        else
        {
            switch (value)
            {
                case 320:
                    return "";
                case 321:
                    return "";
                case 322:
                    return "";
                case 323:
                    return "";
                case 339:
                    return "";
                case 340:
                    return "";
            }
        }

        // References from 1024 upward are offsets, so 1030 gives 6. This check comes after the
        // fixed codes, so those codes keep their own texts.
        if (value >= 1024)
        {
            return string.Concat("", value - 1024);
        }
        // Any remaining reference must lie in 327 to 334, or an exception is thrown. Values
        // between 341 and 1023 other than 508, and values below 320, end up here.
        if (value < 327 || value > 334)
        {
            throw new System.InvalidOperationException("Invalid ElementAlign: ");
        }
        // The offset is taken from 327, so 330 gives 3, in line with how SetAttribute maps codes
        // to adjustment slots.
        return string.Concat("", value - 327);
    }
}
