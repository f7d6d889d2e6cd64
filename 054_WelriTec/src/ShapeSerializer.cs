/*
 * Collects shape geometry and option values through SetProps, keyed by integer property IDs, and
 * later turns them into markup through the writer given to the constructor. The fields are the
 * shared state: SetProps calls must come before the Write methods, because each Write method reads
 * only what has been stored and returns early when its data is null or empty. WritePath pairs each
 * path segment with the next run of vertices. WriteEquations and WriteHandles write one child
 * element per entry, and WritePathElement writes a flags-and-connections element only when
 * something differs from its defaults.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeSerializer
{
	#region Fields

	private readonly BookmarkWriter2 formatter;
	private readonly ShapeBase shapeObject;

	private bool arrowOk;
	private bool gradientShapeOk;
	private bool textPathOk;
	private int limoX;
	private int limoY;
	private string connectType;
	private TextBoxRect[] textBoxRects;
	private ColumnBounds[] connectLocations;
	private int[] connectAngles;
	private ColumnBounds[] vertices;
	private PathElement[] segments;
	private ShapeEquation[] equations;
	private FlagRecord[] handles;
	/// <summary>
	/// Fill, stroke, shadow and extrusion start as true, matching the true defaults passed for them
	/// in WritePathElement; the other flags start as false.
	/// </summary>
	private bool fillOk = true;
	private bool strokeOk = true;
	private bool shadowOk = true;
	private bool extrusionOk = true;
	/// <summary>
	/// Ten slots, one for each ID from 327 to 336; a null slot means no value was set.
	/// </summary>
	private readonly string[] adjustValues = new string[10];

	#endregion

	#region Constructors

	/// <summary>
	/// The constructor.
	/// </summary>
	/// <param name="shapeObject">Shape object used for generating.</param>
	/// <param name="formatter">Writer used for the output.</param>
	internal ShapeSerializer(ShapeBase shapeObject, BookmarkWriter2 formatter)
	{
		this.formatter = formatter;
		this.shapeObject = shapeObject;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Setting the properties for generating the shape markup.
	/// </summary>
	/// <param name="propID">Property ID.</param>
	/// <param name="propValue">Property value.</param>
	internal void SetProps(int propID, object propValue)
	{
		// IDs without a case are ignored. Each case casts propValue directly, so a value of the
		// wrong type throws InvalidCastException, and a null where an int or bool is expected
		// throws NullReferenceException.
		switch (propID)
		{
			case 325:
				vertices = (ColumnBounds[])propValue;
				break;
			case 326:
				segments = (PathElement[])propValue;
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
				// IDs map to slots by subtraction, so 330 lands in slot 3.
				adjustValues[propID - 327] = Formatter.ConvertFromInt32((int)propValue);
				break;
			case 337:
				connectLocations = (ColumnBounds[])propValue;
				break;
			case 338:
				connectAngles = (int[])propValue;
				break;
			case 339:
				limoX = (int)propValue;
				break;
			case 340:
				limoY = (int)propValue;
				break;
			case 341:
				handles = (FlagRecord[])propValue;
				break;
			case 342:
				equations = (ShapeEquation[])propValue;
				break;
			case 343:
				textBoxRects = (TextBoxRect[])propValue;
				break;
			case 344:
				connectType = EditAsConverter.ToValue((ConnectionSiteType)propValue);
				break;
			case 378:
				shadowOk = (bool)propValue;
				break;
			case 379:
				extrusionOk = (bool)propValue;
				break;
			case 380:
				strokeOk = (bool)propValue;
				break;
			case 381:
				textPathOk = (bool)propValue;
				break;
			case 382:
				gradientShapeOk = (bool)propValue;
				break;
			case 383:
				fillOk = (bool)propValue;
				break;
			case 507:
				arrowOk = (bool)propValue;
				break;
		}
	}

	/// <summary>
	/// Writing the adjust values.
	/// </summary>
	internal void WriteParameters()
	{
		// Round rectangles get no adjust list at all.
		if (shapeObject.ShapeType == ShapeType.RoundRectangle)
			return;

		if (shapeObject.ShapeType == ShapeType.CustomShape)
		{
			// For custom shapes, slots 0 and 2 get a fixed value when unset, before the join
			// below.
			if (adjustValues[0] == null)
				adjustValues[0] = BookmarkStart.b("", 1);
			if (adjustValues[2] == null)
				adjustValues[2] = BookmarkStart.b("", 1);
		}

		// Every slot adds a comma, so unset slots leave gaps and TrimEnd strips only the trailing
		// ones: values a and c in slots 0 and 2 give "a,,c". With all slots null the result is an
		// empty string.
		StringBuilder sb = new StringBuilder();
		for (int g = 0; g < adjustValues.Length; ++g)
		{
			if (adjustValues[g] != null)
				sb.Append(adjustValues[g]);
			sb.Append(',');
		}

		formatter.WriteAttributeValue(BookmarkStart.b("", 1), (object)sb.ToString().TrimEnd(','));
	}

	internal void WritePath()
	{
		// Both vertices and segments are required; otherwise no path is written.
		if (vertices == null || vertices.Length == 0)
			return;
		if (segments == null || segments.Length == 0)
			return;

		StringBuilder sb = new StringBuilder();
		// vertexIndex carries across segments, so vertices are consumed in order. The segment
		// counts must not add up to more than vertices.Length, or the throw below fires. Vertices
		// beyond that total are not written.
		int vertexIndex = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			PathElement segment = segments[i];
			// Each segment writes its type token followed by its points, for example token then
			// x1,y1,x2,y2 for a count of 2.
			sb.Append(EditAsConverter.ToValue(segment.GetSegmentType()));
			int count = segment.GetCount();
			for (int p = 0; p < count; p++)
			{
				if (vertexIndex >= vertices.Length)
				{
					throw new InvalidOperationException(BookmarkStart.b("", 4));
				}
				ColumnBounds vertex = vertices[vertexIndex];
				sb.Append(FormatPathValue(vertex.GetX()));
				sb.Append(',');
				sb.Append(FormatPathValue(vertex.GetY()));
				sb.Append(',');
				vertexIndex++;
			}
			// Removes the trailing comma only when points were added; a zero-count segment
			// contributes just its token.
			if (count > 0)
				sb.Remove(sb.Length - 1, 1);
		}
		formatter.WriteOptionalAttribute(BookmarkStart.b("", 4), sb.ToString());
	}

	private string FormatPathValue(BoundValue value)
	{
		// Formula values get a fixed prefix plus the raw number; plain values go through
		// Formatter.ConvertToCoordinate.
		if (value.IsFormula())
			return string.Concat(BookmarkStart.b("", 15), value.GetValue());
		return Formatter.ConvertToCoordinate(value.GetValue());
	}

	internal void WriteEquations()
	{
		// Null writes nothing, but an empty array still writes an empty outer element.
		if (equations == null)
			return;
		formatter.WriteStartElement(BookmarkStart.b("", 17));
		for (int g = 0; g < equations.Length; ++g)
		{
			ShapeEquation equation = equations[g];
			formatter.WriteStartElement(BookmarkStart.b("", 17));
			formatter.WriteAttribute(BookmarkStart.b("", 17), FormatEquation(equation));
			formatter.WriteEndElement();
		}
		formatter.WriteEndElement();
	}

	internal void WritePathElement()
	{
		// The element is skipped when every flag equals its default and there is no limo offset
		// source, connection or text box data. A connectType equal to one fixed value also counts
		// as default.
		bool isDefault = !arrowOk && fillOk && strokeOk && shadowOk && extrusionOk && !gradientShapeOk && !textPathOk
			&& (connectType == null || connectType == BookmarkStart.b("", 18))
			&& (connectLocations == null || connectLocations.Length <= 0)
			&& (connectAngles == null || connectAngles.Length <= 0)
			&& textBoxRects == null;
		if (isDefault)
			return;

		formatter.WriteStartElement(BookmarkStart.b("", 18));
		// The third argument is each flag's default value, matching the field initializers.
		formatter.WriteAttributeValue(BookmarkStart.b("", 18), arrowOk, false);
		formatter.WriteAttributeValue(BookmarkStart.b("", 18), fillOk, true);
		formatter.WriteAttributeValue(BookmarkStart.b("", 18), strokeOk, true);
		formatter.WriteAttributeValue(BookmarkStart.b("", 18), shadowOk, true);
		formatter.WriteAttributeValue(BookmarkStart.b("", 18), extrusionOk, true);
		formatter.WriteAttributeValue(BookmarkStart.b("", 18), gradientShapeOk, false);
		formatter.WriteAttributeValue(BookmarkStart.b("", 18), textPathOk, false);

		// Written only when at least one value is nonzero; limoX 10 and limoY 20 give "0,0,10,20".
		if (limoX != 0 || limoY != 0)
			formatter.WriteOptionalAttribute(BookmarkStart.b("", 18), string.Format("0,0,{0},{1}", limoX, limoY));

		// When locations exist but no type was set, a fixed value is written. Otherwise
		// connectType goes through WriteAttributeValue with a fixed third argument.
		if (connectLocations != null && connectLocations.Length > 0 && connectType == null)
			formatter.WriteOptionalAttribute(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		else
			formatter.WriteAttributeValue(BookmarkStart.b("", 18), connectType, BookmarkStart.b("", 18));

		// These run while the element is still open, so their attributes attach to it.
		// WriteTextBoxRects can write even when textBoxRects is null.
		WriteConnectLocations();
		WriteConnectAngles();
		WriteTextBoxRects();
		formatter.WriteEndElement();
	}

	private void WriteConnectLocations()
	{
		if (connectLocations == null || connectLocations.Length <= 0)
			return;
		// The points are formatted by CoordinateFormatter with ',' and ';' passed as the
		// separators.
		formatter.WriteOptionalAttribute(BookmarkStart.b("", 5), CoordinateFormatter.Format(connectLocations, ',', ';'));
	}

	private void WriteConnectAngles()
	{
		if (connectAngles == null || connectAngles.Length <= 0)
			return;
		StringBuilder sb = new StringBuilder(32);
		for (int g = 0; g < connectAngles.Length; ++g)
		{
			int angle = connectAngles[g];
			sb.Append(CoordinateFormatter.FormatValue(angle));
			sb.Append(',');
		}
		// The guard above ensures at least one angle, so there is always a trailing comma to
		// remove.
		sb.Remove(sb.Length - 1, 1);
		formatter.WriteOptionalAttribute(BookmarkStart.b("", 10), sb.ToString());
	}

	internal void WriteTextBoxRects()
	{
		string se;
		// Rectangles set through SetProps take priority over the shape's own.
		if (textBoxRects != null)
		{
			se = ToValue(textBoxRects);
			formatter.WriteOptionalAttribute(BookmarkStart.b("", 10), se);
			return;
		}
		// Groups, and shapes without child elements, get no attribute when none were set.
		if (shapeObject.IsGroup || !shapeObject.HasChildElements)
			return;
		if (shapeObject.ShapeType == ShapeType.TextBox)
		{
			// The cast requires a ShapeObject and throws InvalidCastException otherwise.
			se = ToValue(((ShapeObject)shapeObject).TextBoxRects);
			formatter.WriteOptionalAttribute(BookmarkStart.b("", 10), se);
		}
		else
		{
			// Other shapes with child elements get a fixed value.
			formatter.WriteOptionalAttribute(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
		}
	}

	private string ToValue(TextBoxRect[] rects)
	{
		StringBuilder sb = new StringBuilder();
		for (int g = 0; g < rects.Length; g++)
		{
			TextBoxRect rect = rects[g];
			sb.Append(CoordinateFormatter.Format(rect.Left));
			sb.Append(',');
			sb.Append(CoordinateFormatter.Format(rect.Top));
			sb.Append(',');
			sb.Append(CoordinateFormatter.Format(rect.Right));
			sb.Append(',');
			sb.Append(CoordinateFormatter.Format(rect.Bottom));
			// Each rectangle is left,top,right,bottom, with a separator between rectangles but not
			// after the last. An empty array yields an empty string.
			if (g < rects.Length - 1)
				sb.Append(BookmarkStart.b("", 4));
		}
		return sb.ToString();
	}

	internal void WriteHandles()
	{
		if (handles == null || handles.Length <= 0)
			return;
		formatter.WriteStartElement(BookmarkStart.b("", 2));
		for (int g = 0; g < handles.Length; g++)
		{
			FlagRecord handle = handles[g];
			formatter.WriteStartElement(BookmarkStart.b("", 2));
			// The position is always written, rebuilt as new BoundValue instances with true as the
			// second argument.
			WriteHandlePair(BookmarkStart.b("", 2), new BoundValue(handle.PositionX.GetValue(), true), new BoundValue(handle.PositionY.GetValue(), true));
			if (handle.HasSwitch)
				formatter.WriteAttribute(BookmarkStart.b("", 2), "");
			if (handle.IsPolar)
				WriteHandlePair(BookmarkStart.b("", 2), handle.CenterX, handle.CenterY);
			if (handle.IsMapped)
				WriteHandlePair(BookmarkStart.b("", 2), handle.CenterX, handle.CenterY);
			if (handle.HasRadiusRange)
				WriteHandlePair(BookmarkStart.b("", 2), handle.RangeMinimumX, handle.RangeMaximumX);
			if (handle.HasRange)
			{
				// An axis whose range is exactly int.MinValue to int.MaxValue is left out; if
				// either end differs, that axis is written.
				if (handle.RangeMinimumX.GetValue() != int.MinValue || handle.RangeMaximumX.GetValue() != int.MaxValue)
					WriteHandlePair(BookmarkStart.b("", 2), handle.RangeMinimumX, handle.RangeMaximumX);
				if (handle.RangeMinimumY.GetValue() != int.MinValue || handle.RangeMaximumY.GetValue() != int.MaxValue)
					WriteHandlePair(BookmarkStart.b("", 2), handle.RangeMinimumY, handle.RangeMaximumY);
			}
			formatter.WriteEndElement();
		}
		formatter.WriteEndElement();
	}

	private void WriteHandlePair(string name, BoundValue first, BoundValue second)
	{
		formatter.WriteAttribute(name, FormatPair(FormatHandleValue(first), FormatHandleValue(second)));
	}

	private static string FormatPair(string first, string second)
	{
		// first and second fill placeholders 0 and 1 of a fixed format string.
		return string.Format(BookmarkStart.b("", 11), first, second);
	}

	private static string FormatHandleValue(BoundValue value)
	{
		// Plain values are printed as decimal integers by int.ToString.
		if (!value.IsFormula())
		{
			int number = value.GetValue();
			return number.ToString();
		}
		switch (value.GetValue())
		{
			case 0:
				return BookmarkStart.b("", 15);
			case 1:
				return BookmarkStart.b("", 15);
			case 2:
				return BookmarkStart.b("", 15);
		}
		// Formula values 0 to 2 map to fixed tokens. Values of 256 or more become the prefix plus
		// value minus 256, so 258 gives prefix 2. Everything else, including negatives, becomes
		// the prefix plus value minus 3, so 5 gives prefix 2.
		if (value.GetValue() >= 256)
			return string.Concat(BookmarkStart.b("", 15), value.GetValue() - 256);
		return string.Concat(BookmarkStart.b("", 15), value.GetValue() - 3);
	}

	private string FormatEquation(ShapeEquation equation)
	{
		// An equation with the default operation and zero second and third parameters is written
		// as a fixed word plus its first operand only.
		if (equation.Operation == default(Operation) && equation.Parameter2 == 0 && equation.Parameter3 == 0)
		{
			string[] single = new string[2];
			single[0] = BookmarkStart.b("", 10);
			single[1] = ToValue(equation.Parameter1, equation.IsParameter1Reference());
			return ToValue(single);
		}

		string operationName = EditAsConverter.ToValue(equation.Operation);
		// The listed two-argument operations write name p1 p2, Abs and Sqrt write name p1, and
		// every other operation writes all three parameters, each joined by spaces.
		switch (equation.Operation)
		{
			case Operation.Mid:
			case Operation.Min:
			case Operation.Max:
			case Operation.Atan2:
			case Operation.Sin:
			case Operation.Cos:
				string[] b3 = new string[3];
				b3[0] = operationName;
				b3[1] = ToValue(equation.Parameter1, equation.IsParameter1Reference());
				b3[2] = ToValue(equation.Parameter2, equation.IsParameter2Reference());
				return ToValue(b3);
			case Operation.Abs:
			case Operation.Sqrt:
				string[] b2 = new string[2];
				b2[0] = operationName;
				b2[1] = ToValue(equation.Parameter1, equation.IsParameter1Reference());
				return ToValue(b2);
			default:
				string[] b4 = new string[4];
				b4[0] = operationName;
				b4[1] = ToValue(equation.Parameter1, equation.IsParameter1Reference());
				b4[2] = ToValue(equation.Parameter2, equation.IsParameter2Reference());
				b4[3] = ToValue(equation.Parameter3, equation.IsParameter3Reference());
				return ToValue(b4);
		}
	}

	/// <summary>
	/// Joins with single spaces. At least one element is needed, or a[0] throws
	/// IndexOutOfRangeException.
	/// </summary>
	private static string ToValue(params string[] a)
	{
		StringBuilder sb = new StringBuilder(32);
		sb.Append(a[0]);
		for (int g = 1; g < a.Length; g++)
		{
			sb.Append(' ');
			sb.Append(a[g]);
		}
		return sb.ToString();
	}

	private string ToValue(int unit, bool isReference)
	{
		// Literal operands are converted by Formatter.ConvertFromInt32.
		if (!isReference)
			return Formatter.ConvertFromInt32(unit);

		// These reference IDs map to fixed tokens.
		switch (unit)
		{
			case 320:
				return BookmarkStart.b("", 6);
			case 321:
				return BookmarkStart.b("", 6);
			case 322:
				return BookmarkStart.b("", 6);
			case 323:
				return BookmarkStart.b("", 6);
			case 339:
				return BookmarkStart.b("", 6);
			case 340:
				return BookmarkStart.b("", 6);
			case 508:
				return BookmarkStart.b("", 6);
			case 1271:
				return BookmarkStart.b("", 6);
			case 1272:
				return BookmarkStart.b("", 6);
			case 1273:
				return BookmarkStart.b("", 6);
			case 1276:
				return BookmarkStart.b("", 6);
			case 1277:
				return BookmarkStart.b("", 6);
			case 1278:
				return BookmarkStart.b("", 6);
			case 1279:
				return BookmarkStart.b("", 6);
		}

		// IDs of 1024 and up become the prefix plus an offset index, so 1026 gives prefix 2. Any
		// other ID must lie in 327 to 334, giving prefix 0 to 7 (329 gives 2), or
		// InvalidOperationException is thrown.
		if (unit >= 1024)
			return string.Concat(BookmarkStart.b("", 6), unit - 1024);
		if (unit < 327 || unit > 334)
			throw new InvalidOperationException(BookmarkStart.b("", 6));
		return string.Concat(BookmarkStart.b("", 6), unit - 327);
	}

	#endregion
}
