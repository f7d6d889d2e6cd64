/*
 * Collects a shape's geometry and protection settings from integer-keyed options, then writes them
 * out through the writer as comma- and space-separated text values. ApplyOption must run for every
 * option before any Write or Build method, since those methods only read the fields it fills and
 * never change them. The constructor binds one shape and one writer, and the shape's type and
 * child state decide the defaults that are written for adjust values and inscribe rectangles. Each
 * output method stands alone, skips itself when its data is absent, and leaves the choice of which
 * groups to emit, and in what order, to the caller.
 */
using System;
using System.Text;

internal class ShapeSerializer2
{
    private readonly Utf8RtfWriter writer;
    private readonly WelriTec.Fields.Shape.ShapeBase shape;
    /// <summary>
    /// These flags start at the defaults that WriteShape compares against: arrowheads, fill shade
    /// and text path off, and fill, line, shadow and 3D on. WriteShape writes nothing while all of
    /// them still hold these values and there is no connection data.
    /// </summary>
    private bool arrowheadsOk;
    private bool fillOk = true;
    private bool lineOk = true;
    private bool shadowOk = true;
    private bool threeDOk = true;
    private bool fillShadeOk;
    private bool textPathOk;
    /// <summary>
    /// Both coordinates start at zero, and WriteShape writes the pair only when at least one of
    /// them is non-zero.
    /// </summary>
    private int limoX;
    private int limoY;
    private string connectionType;
    private StoreGroup[] inscribeRects;
    private PathPoint2[] connectionSites;
    private int[] connectionSiteDirections;
    private PathPoint2[] vertices;
    private PathSegment[] segments;
    /// <summary>
    /// There are ten slots, one for each option key from 327 to 336. Each holds an already
    /// formatted string, and null means the key was never set.
    /// </summary>
    private readonly string[] adjustValues = new string[10];
    private ShapeOptions[] guides;
    private EdgeFlags[] handles;

    internal ShapeSerializer2(WelriTec.Fields.Shape.ShapeBase shape, Utf8RtfWriter writer)
    {
        this.writer = writer;
        this.shape = shape;
    }

    /// <summary>
    /// Stores one option by its numeric key, casting the value to the type that key expects. A
    /// value of the wrong type throws InvalidCastException. Unknown keys are dropped silently, and
    /// a repeated key overwrites the earlier value.
    /// </summary>
    internal void ApplyOption(int key, object value)
    {
        switch (key)
        {
            case 325:
                this.vertices = (PathPoint2[]) value;
                return;

            case 326:
                this.segments = (PathSegment[]) value;
                return;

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
                // The slot index is the key minus 327, so key 330 fills slot 3.
                this.adjustValues[key - 327] = NumberParser.adfm((int) value);
                return;

            case 337:
                this.connectionSites = (PathPoint2[]) value;
                return;

            case 338:
                this.connectionSiteDirections = (int[]) value;
                return;

            case 339:
                this.limoX = (int) value;
                return;

            case 340:
                this.limoY = (int) value;
                return;

            case 341:
                this.handles = (EdgeFlags[]) value;
                return;

            case 342:
                this.guides = (ShapeOptions[]) value;
                return;

            case 343:
                this.inscribeRects = (StoreGroup[]) value;
                return;

            case 344:
                this.connectionType = ShapeEnumConverter.ConnectionSiteTypeToName((WelriTec.Fields.Shape.ConnectionSiteType) value);
                return;

            case 378:
                this.shadowOk = (bool) value;
                return;

            case 379:
                this.threeDOk = (bool) value;
                return;

            case 380:
                this.lineOk = (bool) value;
                return;

            case 381:
                this.textPathOk = (bool) value;
                return;

            case 382:
                this.fillShadeOk = (bool) value;
                return;

            case 383:
                this.fillOk = (bool) value;
                return;

            case 507:
                this.arrowheadsOk = (bool) value;
                return;

            default:
                return;
        }
    }

    /// <summary>
    /// Joins the ten adjust slots into one comma-separated value. Round rectangles write nothing at
    /// all, and custom shapes get fixed defaults in slots 0 and 2 when those were not set.
    /// </summary>
    internal void BuildPendingValues()
    {
        if (this.shape.ShapeType == WelriTec.Fields.Shape.ShapeType.RoundRectangle)
        {
            return;
        }
        if (this.shape.ShapeType == WelriTec.Fields.Shape.ShapeType.CustomShape)
        {
            if (this.adjustValues[0] == null)
            {
                this.adjustValues[0] = WelriTec.BookmarkStart.b("", 6);
            }
            if (this.adjustValues[2] == null)
            {
                this.adjustValues[2] = WelriTec.BookmarkStart.b("", 6);
            }
        }
        StringBuilder builder = new StringBuilder();
        for (int j = 0; j <= 9; j++)
        {
            if (this.adjustValues[j] != null)
            {
                builder.Append(this.adjustValues[j]);
            }
            // A comma follows every slot, empty or not, so each value keeps its position in the
            // list.
            builder.Append(',');
        }
        // TrimEnd removes only trailing commas, so gaps before the last set slot survive. For
        // example, with slots 0 and 2 set to a and c, the text a,,c,,,,,,, becomes a,,c. If no
        // slot is set, the value is an empty string.
        this.writer.WriteObject(WelriTec.BookmarkStart.b("", 6), builder.ToString().TrimEnd(new char[] { ',' }));
    }

    /// <summary>
    /// Writes the path as each segment's type name followed by its points. The segments consume the
    /// vertex array in order, so the vertices must be stored in segment order. The method does
    /// nothing if either array is null or empty.
    /// </summary>
    internal void WritePathSegments()
    {
        if ((this.vertices == null) || (this.vertices.Length == 0))
        {
            return;
        }
        if ((this.segments == null) || (this.segments.Length == 0))
        {
            return;
        }
        StringBuilder builder = new StringBuilder();
        int vertexIndex = 0;
        for (int j = 0; j < this.segments.Length; j++)
        {
            PathSegment segment = this.segments[j];
            builder.Append(ShapeEnumConverter.PathTypeToName(segment.PathType));
            // Each segment takes as many vertices as its point count says. For example, counts of
            // 1 and 2 take vertices 0, then 1 and 2. Vertices left over after the last segment are
            // ignored.
            int count = segment.GetPointCount();
            for (int k = 0; k < count; k++)
            {
                // Throws when the segments ask for more points than there are vertices, so no
                // partial path is written.
                if (vertexIndex >= this.vertices.Length)
                {
                    throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 15));
                }
                PathPoint2 point = this.vertices[vertexIndex];
                builder.Append(this.FormatCoordinate(point.GetFirst()));
                builder.Append(',');
                builder.Append(this.FormatCoordinate(point.GetSecond()));
                builder.Append(',');
                vertexIndex++;
            }
            // Removes the comma after the segment's last coordinate. A segment with zero points
            // adds only its name, with no comma to remove.
            if (count > 0)
            {
                builder.Remove(builder.Length - 1, 1);
            }
        }
        this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 15), builder.ToString());
    }

    /// <summary>
    /// An enabled value is written as a fixed prefix plus its raw number. A disabled value is
    /// formatted by NumberParser instead.
    /// </summary>
    private string FormatCoordinate(TitledValue value)
    {
        if (value.IsEnabled())
        {
            return (WelriTec.BookmarkStart.b("", 8) + value.GetLevel());
        }
        return NumberParser.adfv(value.GetLevel());
    }

    /// <summary>
    /// Writes each guide as its own line inside an outer group. A null array writes nothing, while
    /// an empty array still writes the opening text and the closing EndLine.
    /// </summary>
    internal void WriteLineStyles()
    {
        if (this.guides != null)
        {
            this.writer.WriteText(WelriTec.BookmarkStart.b("", 19));
            for (int i = 0; i < this.guides.Length; i++)
            {
                ShapeOptions guide = this.guides[i];
                this.writer.WriteText(WelriTec.BookmarkStart.b("", 19));
                this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", 19), this.FormatGuide(guide));
                this.writer.EndLine();
            }
            this.writer.EndLine();
        }
    }

    /// <summary>
    /// Returns early when every flag still has its default and there is no connection type other
    /// than the default token, no connection sites or directions, and no explicit inscribe
    /// rectangles. In that case nothing is written.
    /// </summary>
    internal void WriteShape()
    {
        if (!this.arrowheadsOk && this.fillOk && this.lineOk && this.shadowOk && this.threeDOk && !this.fillShadeOk && !this.textPathOk
            && ((this.connectionType == null) || (this.connectionType == WelriTec.BookmarkStart.b("", 12)))
            && ((this.connectionSites == null) || (this.connectionSites.Length <= 0))
            && ((this.connectionSiteDirections == null) || (this.connectionSiteDirections.Length <= 0))
            && (this.inscribeRects == null))
        {
            return;
        }
        this.writer.WriteText(WelriTec.BookmarkStart.b("", 12));
        // Each flag is passed with its default as the third argument, the same defaults used in
        // the field initializers and the early-return test.
        this.writer.WriteBoolIfChanged(WelriTec.BookmarkStart.b("", 12), this.arrowheadsOk, false);
        this.writer.WriteBoolIfChanged(WelriTec.BookmarkStart.b("", 12), this.fillOk, true);
        this.writer.WriteBoolIfChanged(WelriTec.BookmarkStart.b("", 12), this.lineOk, true);
        this.writer.WriteBoolIfChanged(WelriTec.BookmarkStart.b("", 12), this.shadowOk, true);
        this.writer.WriteBoolIfChanged(WelriTec.BookmarkStart.b("", 12), this.threeDOk, true);
        this.writer.WriteBoolIfChanged(WelriTec.BookmarkStart.b("", 12), this.fillShadeOk, false);
        this.writer.WriteBoolIfChanged(WelriTec.BookmarkStart.b("", 12), this.textPathOk, false);
        if ((this.limoX != 0) || (this.limoY != 0))
        {
            this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 12), string.Format(WelriTec.BookmarkStart.b("", 12), this.limoX, this.limoY));
        }
        // When sites exist but no connection type was set, a fixed type is written so the sites
        // still get one. Otherwise the stored type is written only if it differs from its default.
        if ((this.connectionSites != null) && (this.connectionSites.Length > 0) && (this.connectionType == null))
        {
            this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        else
        {
            this.writer.WriteStringIfChanged(WelriTec.BookmarkStart.b("", 12), this.connectionType, WelriTec.BookmarkStart.b("", 12));
        }
        // The connection sites, their directions and the inscribe rectangles are written in this
        // fixed order before the line is closed.
        this.WriteConnectionSites();
        this.WriteConnectionDirections();
        this.WriteInscribeRects();
        this.writer.EndLine();
    }

    private void WriteConnectionSites()
    {
        if ((this.connectionSites != null) && (this.connectionSites.Length > 0))
        {
            this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 9), PropertyFormatter.FormatCoordinatePairs(this.connectionSites, ',', ';'));
        }
    }

    /// <summary>
    /// Joins the direction values with commas. Because the array is known to be non-empty here, at
    /// least one comma has been appended, so the Remove call always has a character to drop.
    /// </summary>
    private void WriteConnectionDirections()
    {
        if ((this.connectionSiteDirections != null) && (this.connectionSiteDirections.Length > 0))
        {
            StringBuilder builder = new StringBuilder(0x20);
            for (int i = 0; i < this.connectionSiteDirections.Length; i++)
            {
                int direction = this.connectionSiteDirections[i];
                builder.Append(PropertyFormatter.FormatIntOrDecimal(direction));
                builder.Append(',');
            }
            builder.Remove(builder.Length - 1, 1);
            this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 12), builder.ToString());
        }
    }

    /// <summary>
    /// Explicit inscribe rectangles take priority. Without them, groups and shapes without child
    /// elements write nothing, text boxes use their own text box rectangles, and any other shape
    /// writes a fixed value.
    /// </summary>
    private void WriteInscribeRects()
    {
        if (this.inscribeRects != null)
        {
            string str2 = this.FormatRects(this.inscribeRects);
            this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 0), str2);
            return;
        }
        if (this.shape.IsGroup || !this.shape.HasChildElements)
        {
            return;
        }
        if (this.shape.ShapeType == WelriTec.Fields.Shape.ShapeType.TextBox)
        {
            // This cast assumes every text box shape is a ShapeObject, and it throws
            // InvalidCastException for any other type.
            string str = this.FormatRects(((ShapeObject) this.shape).TextBoxRects);
            this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 0), str);
        }
        else
        {
            this.writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        }
    }

    /// <summary>
    /// Writes each rectangle as four comma-joined measures. For example, two rectangles give
    /// h,b,t,f, then the separator, then h,b,t,f. An empty array returns an empty string.
    /// </summary>
    private string FormatRects(StoreGroup[] rects)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < rects.Length; i++)
        {
            StoreGroup rect = rects[i];
            builder.Append(PropertyFormatter.FormatMeasure(rect.HeadBucket));
            builder.Append(',');
            builder.Append(PropertyFormatter.FormatMeasure(rect.BodyBucket));
            builder.Append(',');
            builder.Append(PropertyFormatter.FormatMeasure(rect.TailBucket));
            builder.Append(',');
            builder.Append(PropertyFormatter.FormatMeasure(rect.FooterBucket));
            // The separator goes only between rectangles, never after the last one.
            if (i < rects.Length - 1)
            {
                builder.Append(WelriTec.BookmarkStart.b("", 18));
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes one line per handle inside an outer group. The position pair is always written, with
    /// both values wrapped as enabled. Each flag that is set on the handle adds one more attribute.
    /// </summary>
    internal void WriteStyleOptions()
    {
        if ((this.handles != null) && (this.handles.Length > 0))
        {
            this.writer.WriteText(WelriTec.BookmarkStart.b("", 14));
            for (int i = 0; i < this.handles.Length; i++)
            {
                EdgeFlags handle = this.handles[i];
                this.writer.WriteText(WelriTec.BookmarkStart.b("", 14));
                this.WritePair(WelriTec.BookmarkStart.b("", 14), new TitledValue(handle.PrimaryOptions.Value(), true), new TitledValue(handle.SecondaryOptions.Value(), true));
                if (handle.Selected)
                {
                    this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", 14), "");
                }
                if (handle.Visible)
                {
                    this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.TopEdge, handle.BottomEdge);
                }
                if (handle.Highlighted)
                {
                    this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.TopEdge, handle.BottomEdge);
                }
                if (handle.Hidden)
                {
                    this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.LeftEdge, handle.RightEdge);
                }
                // Each locked range pair is written only when it is narrower than the full span
                // from int.MinValue to int.MaxValue. That span means the range has no limit, so
                // there is nothing to write.
                if (handle.Locked)
                {
                    if ((handle.LeftEdge.GetLevel() != int.MinValue) || (handle.RightEdge.GetLevel() != int.MaxValue))
                    {
                        this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.LeftEdge, handle.RightEdge);
                    }
                    if ((handle.InsideEdge.GetLevel() != int.MinValue) || (handle.OutsideEdge.GetLevel() != int.MaxValue))
                    {
                        this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.InsideEdge, handle.OutsideEdge);
                    }
                }
                this.writer.EndLine();
            }
            this.writer.EndLine();
        }
    }

    /// <summary>
    /// Formats both values and writes them as one attribute, using the pattern in FormatPair.
    /// </summary>
    private void WritePair(string name, TitledValue first, TitledValue second)
    {
        this.writer.WriteAttribute(name, FormatPair(FormatValue(first), FormatValue(second)));
    }

    private static string FormatPair(string first, string second)
    {
        return string.Format(WelriTec.BookmarkStart.b("", 1), first, second);
    }

    /// <summary>
    /// A disabled value is written as its plain decimal number. An enabled value is mapped to a
    /// named token or to a prefix plus an offset.
    /// </summary>
    private static string FormatValue(TitledValue value)
    {
        if (!value.IsEnabled())
        {
            return value.GetLevel().ToString();
        }
        switch (value.GetLevel())
        {
            case 0:
                return WelriTec.BookmarkStart.b("", 12);

            case 1:
                return WelriTec.BookmarkStart.b("", 12);

            case 2:
                return WelriTec.BookmarkStart.b("", 12);
        }
        // Values from 256 upward drop that base, so 261 becomes the prefix plus 5.
        if (value.GetLevel() >= 0x100)
        {
            return (WelriTec.BookmarkStart.b("", 12) + (value.GetLevel() - 0x100));
        }
        // Enabled values from 3 to 255 drop 3, so 5 becomes the prefix plus 2. Negative enabled
        // values also land here, so -1 gives the prefix plus -4.
        return (WelriTec.BookmarkStart.b("", 12) + (value.GetLevel() - 3));
    }

    /// <summary>
    /// Builds a guide formula as space-separated tokens. The operation name is followed by one, two
    /// or three operands, depending on the operation. A separate bit decides whether each operand
    /// is a reference or a literal.
    /// </summary>
    private string FormatGuide(ShapeOptions guide)
    {
        // A Sum whose second and third operands are both zero is written in a short form, with a
        // fixed token followed by only the first operand.
        if ((guide.PendingOperation == WelriTec.Fields.Shape.Operation.Sum) && (guide.Length == 0) && (guide.Order == 0))
        {
            string[] valueParts = new string[] { WelriTec.BookmarkStart.b("", 15), this.FormatOperand(guide.Index, guide.HasBit32()) };
            return JoinWithSpaces(valueParts);
        }
        string str2 = ShapeEnumConverter.OperationToName(guide.PendingOperation);
        switch (guide.PendingOperation)
        {
            case WelriTec.Fields.Shape.Operation.Mid:
            case WelriTec.Fields.Shape.Operation.Min:
            case WelriTec.Fields.Shape.Operation.Max:
            case WelriTec.Fields.Shape.Operation.Atan2:
            case WelriTec.Fields.Shape.Operation.Sin:
            case WelriTec.Fields.Shape.Operation.Cos:
                string[] twoArgumentParts = new string[3];
                twoArgumentParts[0] = str2;
                twoArgumentParts[1] = this.FormatOperand(guide.Index, guide.HasBit32());
                twoArgumentParts[2] = this.FormatOperand(guide.Length, guide.HasBit64());
                return JoinWithSpaces(twoArgumentParts);

            case WelriTec.Fields.Shape.Operation.Abs:
            case WelriTec.Fields.Shape.Operation.Sqrt:
                string[] oneArgumentParts = new string[] { str2, this.FormatOperand(guide.Index, guide.HasBit32()) };
                return JoinWithSpaces(oneArgumentParts);
        }
        // Operations not listed above take all three operands, in the order Index, Length, Order.
        string[] threeArgumentParts = new string[4];
        threeArgumentParts[0] = str2;
        threeArgumentParts[1] = this.FormatOperand(guide.Index, guide.HasBit32());
        threeArgumentParts[2] = this.FormatOperand(guide.Length, guide.HasBit64());
        threeArgumentParts[3] = this.FormatOperand(guide.Order, guide.HasBit128());
        return JoinWithSpaces(threeArgumentParts);
    }

    /// <summary>
    /// Joins the parts with single spaces. The array must have at least one element, because
    /// parts[0] is read unconditionally.
    /// </summary>
    private static string JoinWithSpaces(params string[] parts)
    {
        StringBuilder builder = new StringBuilder(0x20);
        builder.Append(parts[0]);
        for (int i = 1; i < parts.Length; i++)
        {
            builder.Append(' ');
            builder.Append(parts[i]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Literal operands go through NumberParser. Reference operands name a property or another
    /// guide, and any reference outside the known ranges throws.
    /// </summary>
    private string FormatOperand(int value, bool isReference)
    {
        if (!isReference)
        {
            return NumberParser.adfm(value);
        }
        // These ids are matched before the range checks below, so 1271 to 1279 get their own
        // tokens even though they are at least 1024.
        switch (value)
        {
            case 320:
                return WelriTec.BookmarkStart.b("", 19);

            case 321:
                return WelriTec.BookmarkStart.b("", 19);

            case 322:
                return WelriTec.BookmarkStart.b("", 19);

            case 323:
                return WelriTec.BookmarkStart.b("", 19);

            case 339:
                return WelriTec.BookmarkStart.b("", 19);

            case 340:
                return WelriTec.BookmarkStart.b("", 19);

            case 508:
                return WelriTec.BookmarkStart.b("", 19);

            case 1271:
                return WelriTec.BookmarkStart.b("", 19);

            case 1272:
                return WelriTec.BookmarkStart.b("", 19);

            case 1273:
                return WelriTec.BookmarkStart.b("", 19);

            case 1276:
                return WelriTec.BookmarkStart.b("", 19);

            case 1277:
                return WelriTec.BookmarkStart.b("", 19);

            case 1278:
                return WelriTec.BookmarkStart.b("", 19);

            case 0x4ff:
                return WelriTec.BookmarkStart.b("", 19);
        }
        // References from 1024 upward point to other guides by index, so 1026 gives the prefix
        // plus 2.
        if (value >= 0x400)
        {
            return (WelriTec.BookmarkStart.b("", 19) + (value - 0x400));
        }
        // The remaining accepted references are 327 to 334, the first eight of the adjust keys
        // that ApplyOption stores. For example, 329 gives the prefix plus 2.
        if ((value < 327) || (value > 334))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 19));
        }
        return (WelriTec.BookmarkStart.b("", 19) + (value - 327));
    }
}
