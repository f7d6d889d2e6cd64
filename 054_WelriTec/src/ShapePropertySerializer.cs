internal partial class ShapePropertySerializer
{
	/// <summary>
	/// Sink for all output. Every Write method below emits elements and attributes only through
	/// this writer.
	/// </summary>
	private readonly PropertyWriter writer;

	/// <summary>
	/// Flags set by ApplyProperty from ids 507, 383, 380, 378, 379, 382 and 381. Fill, stroke,
	/// shadow and extrusion start true in the constructor; the other three start false.
	/// WriteAllProperties treats those starting values as the state that needs no output.
	/// </summary>
	private bool arrowOk;

	private bool fillOk;

	private bool strokeOk;

	private bool shadowOk;

	private bool extrusionOk;

	private bool gradientShapeOk;

	private bool textPathOk;

	/// <summary>
	/// Set from ids 339 and 340. WriteAllProperties writes them as one formatted attribute only
	/// when either one is nonzero.
	/// </summary>
	private int limoX;

	private int limoY;

	/// <summary>
	/// Enum name from id 344, held as text. It stays null until that id arrives, and both branches
	/// in WriteAllProperties depend on the null.
	/// </summary>
	private string connectType;

	private StoreGroup[] inscribeRects;

	private PathPoint[] connectionSites;

	private int[] connectionAngles;

	/// <summary>
	/// Vertices and segments are used only together. WritePathData lets each segment consume its
	/// point count from this array in order.
	/// </summary>
	private PathPoint[] vertices;

	private PathSegment[] segments;

	/// <summary>
	/// Ten text slots for ids 327 through 336, stored at index id − 327. A null slot means the
	/// value was never supplied.
	/// </summary>
	private readonly string[] adjustValues;

	private ShapeOptions[] formulas;

	private AdjustHandle[] handles;

	/// <summary>
	/// The true defaults here match the third argument passed for the same flags to
	/// WriteBoolAttribute in WriteAllProperties.
	/// </summary>
	internal ShapePropertySerializer(ShapeObject2 owner, PropertyWriter propertyWriter)
	{
		fillOk = true;
		strokeOk = true;
		shadowOk = true;
		extrusionOk = true;
		adjustValues = new string[10];
		writer = propertyWriter;
		shape = owner;
	}

	/// <summary>
	/// Stores one incoming property by id, and a later call with the same id overwrites it. Unknown
	/// ids are ignored. The casts unbox directly, so a value of the wrong boxed type throws
	/// InvalidCastException.
	/// </summary>
	internal void ApplyProperty(int propertyId, object value)
	{
		switch (propertyId)
		{
		default:
			return;
		case 326:
			segments = (PathSegment[])value;
			return;
		case 338:
			connectionAngles = (int[])value;
			return;
		case 339:
			limoX = (int)value;
			return;
		case 340:
			limoY = (int)value;
			return;
		case 344:
			connectType = EnumConverter.ToName((WelriTec.Fields.Shape.ConnectionSiteType)value);
			return;
		case 343:
			inscribeRects = (StoreGroup[])value;
			return;
		case 337:
			connectionSites = (PathPoint[])value;
			return;
		case 325:
			vertices = (PathPoint[])value;
			return;
		case 341:
			handles = (AdjustHandle[])value;
			return;
		case 342:
			formulas = (ShapeOptions[])value;
			return;
		case 380:
			strokeOk = (bool)value;
			return;
		case 379:
			extrusionOk = (bool)value;
			return;
		case 378:
			shadowOk = (bool)value;
			return;
		case 381:
			textPathOk = (bool)value;
			return;
		case 383:
			fillOk = (bool)value;
			return;
		case 382:
			gradientShapeOk = (bool)value;
			return;
		case 507:
			arrowOk = (bool)value;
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
			// Only the adjust ids break out of the switch; every other case returns. For example,
			// id 330 lands in slot 3 as text.
			break;
		}
		adjustValues[propertyId - 327] = NumberParser.ToText((int)value);
	}

	/// <summary>
	/// Writes the adjust slots as one comma list, leaving positions in place for missing slots.
	/// With only slot 0 = "5" and slot 2 = "7" set, the builder holds "5,,7,,,,,,,," and the
	/// written value is "5,,7". Round rectangles write nothing at all.
	/// </summary>
	internal void WriteOptionList()
	{
		if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.RoundRectangle)
		{
			return;
		}
		if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.CustomShape)
		{
			// Custom shapes always get slots 0 and 2 filled, with a fixed default text when
			// ApplyProperty never supplied them.
			if (adjustValues[0] == null)
			{
				adjustValues[0] = Spire.CompoundFile.Doc.ClipboardData.GetString("ͪͨͩͨͭ", 0);
			}
			if (adjustValues[2] == null)
			{
				adjustValues[2] = Spire.CompoundFile.Doc.ClipboardData.GetString("ͪͨͩͨͭ", 0);
			}
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i <= 9; i++)
		{
			if (adjustValues[i] != null)
			{
				stringBuilder.Append(adjustValues[i]);
			}
			stringBuilder.Append(',');
		}
		// TrimEnd strips every trailing comma, so if all slots are empty the written value is an
		// empty string.
		writer.WriteValue(Spire.CompoundFile.Doc.ClipboardData.GetString("ͪͨͩͨͭ", 0), stringBuilder.ToString().TrimEnd(','));
	}

	/// <summary>
	/// Builds the path string by walking the segments in order with one shared vertex cursor. Each
	/// segment writes its type name and then x,y for each point it consumes. For example, segments
	/// needing 1 and then 2 points, over vertices v0 to v2, give the first name with x0,y0 and the
	/// second name with x1,y1,x2,y2. Vertices left over are ignored. Nothing is written if either
	/// array is null or empty.
	/// </summary>
	internal void WritePathData()
	{
		if (vertices == null || vertices.Length == 0)
		{
			return;
		}
		if (segments == null || segments.Length == 0)
		{
			return;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int vertexIndex = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			PathSegment segment = segments[i];
			stringBuilder.Append(EnumConverter.ToName(segment.PathType()));
			int num = segment.GetPointCount();
			for (int j = 0; j < num; j++)
			{
				// Throws when the segments ask for more points than the vertex array holds.
				if (vertexIndex >= vertices.Length)
				{
					throw new System.InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.GetString("ͤͬͥͫͮ", 15));
				}
				PathPoint point = vertices[vertexIndex];
				stringBuilder.Append(FormatVertexValue(point.GetX()));
				stringBuilder.Append(',');
				stringBuilder.Append(FormatVertexValue(point.GetY()));
				stringBuilder.Append(',');
				vertexIndex++;
			}
			// Drops the trailing comma only when points were added, so a zero-point segment
			// contributes just its type name.
			if (num > 0)
			{
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
			}
		}
		writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("ͤͬͥͫͮ", 15), stringBuilder.ToString());
	}

	/// <summary>
	/// A formula coordinate is written as a fixed prefix followed by its raw index. Any other value
	/// goes through NumberParser.ToFixedText.
	/// </summary>
	private string FormatVertexValue(Coordinate value)
	{
		if (value.IsFormula())
		{
			return Spire.CompoundFile.Doc.ClipboardData.GetString("ͣ", 0) + value.GetValue();
		}
		return NumberParser.ToFixedText(value.GetValue());
	}

	/// <summary>
	/// Emits one wrapper element with one child per formula, each carrying FormatFormula's text as
	/// an attribute. A null array writes nothing, but an empty array still writes the empty
	/// wrapper.
	/// </summary>
	internal void WriteFormulas()
	{
		if (formulas == null)
		{
			return;
		}
		writer.StartElement(Spire.CompoundFile.Doc.ClipboardData.GetString("ͧͪͥͦͦͨͩͨͭͯͩͯͩͪͫͭͯͩͯͫͭͭͯͯͭͧͧͯͪͫͥͩͪͣͪͩͫͥͪͥͩͧͧͯͯͨͥͭͦͥͤͨͪͮͩͧͦͭͤͩͪͭͫͯͣͥͦͤͩͣͦͩͬͩͣͤͣͨͣͩͯͣͧͯͪͭͭͨͧͪͨͫͪͯͩͪͦͮͪͭͦͬͨͦͥͣͨͭ͢͢͢", 17));
		for (int i = 0; i < formulas.Length; i++)
		{
			ShapeOptions formula = formulas[i];
			writer.StartElement(Spire.CompoundFile.Doc.ClipboardData.GetString("ͧͪͥͦͦͨͩͨͭͯͩͯͩͪͫͭͯͩͯͫͭͭͯͯͭͧͧͯͪͫͥͩͪͣͪͩͫͥͪͥͩͧͧͯͯͨͥͭͦͥͤͨͪͮͩͧͦͭͤͩͪͭͫͯͣͥͦͤͩͣͦͩͬͩͣͤͣͨͣͩͯͣͧͯͪͭͭͨͧͪͨͫͪͯͩͪͦͮͪͭͦͬͨͦͥͣͨͭ͢͢͢", 17));
			writer.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.GetString("ͨͪͣͨͬͨͨͥͥͪͧͤͪͭͪͭͪͮͦͤͤͪͭͥͨͮͫͤͭͫͤͩͪͩͨͪͬͨͦͯͨͯͫͫͫͮͦͬͬͨͣͤͨͦͦͦͨͪͪͬͬͤͩͧͮͨͮͫͫͪͧͪͫͪͫͣͨͫͫͨͧͦͪͫͫͤͫͥͦͤͤͤͦͪͥͪͯͪͨͮ͢͢", 17), FormatFormula(formula));
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Skips the whole element when every value is at its starting state. That means default flags,
	/// a connect type that is unset or equal to one fixed name, no connection sites or angles, and
	/// no inscribe rectangles. The limo values are not part of this test, so they appear only when
	/// something else forces the element.
	/// </summary>
	internal void WriteAllProperties()
	{
		if (!arrowOk && fillOk && strokeOk && shadowOk && extrusionOk && !gradientShapeOk && !textPathOk
			&& (connectType == null || connectType == Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4))
			&& (connectionSites == null || connectionSites.Length <= 0)
			&& (connectionAngles == null || connectionAngles.Length <= 0)
			&& inscribeRects == null)
		{
			return;
		}
		writer.StartElement(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4));
		writer.WriteBoolAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), arrowOk, false);
		writer.WriteBoolAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), fillOk, true);
		writer.WriteBoolAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), strokeOk, true);
		writer.WriteBoolAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), shadowOk, true);
		writer.WriteBoolAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), extrusionOk, true);
		writer.WriteBoolAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), gradientShapeOk, false);
		writer.WriteBoolAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), textPathOk, false);
		if (limoX != 0 || limoY != 0)
		{
			writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), string.Format(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), limoX, limoY));
		}
		// When sites exist but no type was ever set, a fixed type value is written. Otherwise
		// connectType is passed along with a default value for the writer to compare against.
		if (connectionSites != null && connectionSites.Length > 0 && connectType == null)
		{
			writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4));
		}
		else
		{
			writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), connectType, Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4));
		}
		// These helpers add attributes to the element opened above, so they must run before
		// EndElement closes it.
		WriteConnectionSites();
		WriteConnectionAngles();
		WriteTextBoxRect();
		writer.EndElement();
	}

	/// <summary>
	/// Passes ',' and ';' to FormatPairs as separators for the sites. An empty array writes no
	/// attribute.
	/// </summary>
	private void WriteConnectionSites()
	{
		if (connectionSites == null)
		{
			return;
		}
		if (connectionSites.Length > 0)
		{
			writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 4), ValueFormatter.FormatPairs(connectionSites, ',', ';'));
		}
	}

	/// <summary>
	/// Joins each angle, as formatted by FormatWholeOrDecimal, with commas and removes the final
	/// comma. An empty array writes no attribute.
	/// </summary>
	private void WriteConnectionAngles()
	{
		if (connectionAngles == null)
		{
			return;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(32);
		for (int i = 0; i < connectionAngles.Length; i++)
		{
			int value = connectionAngles[i];
			stringBuilder.Append(ValueFormatter.FormatWholeOrDecimal(value));
			stringBuilder.Append(',');
		}
		if (connectionAngles.Length > 0)
		{
			stringBuilder.Remove(stringBuilder.Length - 1, 1);
			writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 5), stringBuilder.ToString());
		}
	}

	/// <summary>
	/// Explicit inscribe rectangles always win. Without them, only a top-level shape whose owner
	/// paragraph has child objects gets this attribute. A text box derives it from WrapPolygons,
	/// and any other shape gets a fixed value. Child shapes, and shapes in paragraphs without child
	/// objects, get none.
	/// </summary>
	private void WriteTextBoxRect()
	{
		if (inscribeRects != null)
		{
			string text = FormatInscribeRects(inscribeRects);
			writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 13), text);
		}
		else
		{
			if (!shape.IsChildShape() && shape.OwnerParagraph.ChildObjects.Count > 0)
			{
				if (shape.GetShapeType() == WelriTec.Fields.Shape.ShapeType.TextBox)
				{
					string value = FormatInscribeRects(((ShapeObject)(object)shape).WrapPolygons());
					writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 13), value);
					return;
				}
				writer.WriteAttribute(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 13), Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 13));
			}
			return;
		}
	}

	/// <summary>
	/// Writes four comma-separated values per rectangle, in the order HeadBucket, BodyBucket,
	/// TailBucket, FooterBucket. A fixed separator goes between rectangles but not after the last
	/// one. An empty array yields an empty string.
	/// </summary>
	private string FormatInscribeRects(StoreGroup[] rects)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < rects.Length; i++)
		{
			StoreGroup rect = rects[i];
			stringBuilder.Append(ValueFormatter.FormatOptionalNumber(rect.HeadBucket));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueFormatter.FormatOptionalNumber(rect.BodyBucket));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueFormatter.FormatOptionalNumber(rect.TailBucket));
			stringBuilder.Append(',');
			stringBuilder.Append(ValueFormatter.FormatOptionalNumber(rect.FooterBucket));
			if (i < rects.Length - 1)
			{
				stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0370ͭͮͯ", 8));
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes one wrapper with a child per handle, skipping it entirely for a null or empty array.
	/// The position is always written, with both coordinates wrapped as formula references (true),
	/// so FormatHandleCoordinate maps them to names. The other attributes depend on the handle's
	/// switches.
	/// </summary>
	internal void WritePathDefinitions()
	{
		if (handles == null)
		{
			return;
		}
		if (handles.Length <= 0)
		{
			return;
		}
		writer.StartElement(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7));
		for (int i = 0; i < handles.Length; i++)
		{
			AdjustHandle handle = handles[i];
			writer.StartElement(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7));
			WriteCoordinatePair(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7), new Coordinate(handle.PositionX.ToInt(), true), new Coordinate(handle.PositionY.ToInt(), true));
			if (handle.IsSwitched)
			{
				writer.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7), "");
			}
			if (handle.UsePolar)
			{
				WriteCoordinatePair(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7), handle.PolarX, handle.PolarY);
			}
			if (handle.UseRadiusRange)
			{
				WriteCoordinatePair(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7), handle.PolarX, handle.PolarY);
			}
			if (handle.UseMap)
			{
				WriteCoordinatePair(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7), handle.RangeXMin, handle.RangeXMax);
			}
			if (handle.UseRange)
			{
				// A bound pair still at int.MinValue and int.MaxValue is skipped. Only a pair with
				// at least one narrowed bound is written.
				if (handle.RangeXMin.GetValue() != int.MinValue || handle.RangeXMax.GetValue() != int.MaxValue)
				{
					WriteCoordinatePair(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7), handle.RangeXMin, handle.RangeXMax);
				}
				if (handle.RangeYMin.GetValue() != int.MinValue || handle.RangeYMax.GetValue() != int.MaxValue)
				{
					WriteCoordinatePair(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 7), handle.RangeYMin, handle.RangeYMax);
				}
			}
			writer.EndElement();
		}
		writer.EndElement();
	}

	private void WriteCoordinatePair(string name, Coordinate first, Coordinate second)
	{
		// Both coordinates are formatted by FormatHandleCoordinate and then combined by JoinPair's
		// format string into one attribute value.
		writer.WriteAttributeString(name, JoinPair(FormatHandleCoordinate(first), FormatHandleCoordinate(second)));
	}

	private static string JoinPair(string first, string second)
	{
		return string.Format(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0350ͭͮͩͮͪͭͫͬͨͥͮͧͯͣͥͩͯ͢͡͡", 18), first, second);
	}

	/// <summary>
	/// Formula values 0, 1 and 2 map to fixed names. Values 3 to 255 become a prefix plus (value −
	/// 3), and 256 or more become a prefix plus (value − 256). For example, 5 gives the prefix
	/// followed by 2, and 260 gives the prefix followed by 4. Non-formula values are written as
	/// plain integer text.
	/// </summary>
	private static string FormatHandleCoordinate(Coordinate value)
	{
		if (value.IsFormula())
		{
			switch (value.GetValue())
			{
			case 0:
				return Spire.CompoundFile.Doc.ClipboardData.GetString("\u0359ͬͯͨͮͥͨͭ", 12);
			case 1:
				return Spire.CompoundFile.Doc.ClipboardData.GetString("\u0359ͬͯͨͮͥͨͭ", 12);
			case 2:
				return Spire.CompoundFile.Doc.ClipboardData.GetString("\u0359ͬͯͨͮͥͨͭ", 12);
			}
			int num = value.GetValue();
			return (num < 256) ? (Spire.CompoundFile.Doc.ClipboardData.GetString("\u0359ͬͯͨͮͥͨͭ", 12) + (num - 3)) : (Spire.CompoundFile.Doc.ClipboardData.GetString("\u0359ͬͯͨͮͥͨͭ", 12) + (num - 256));
		}
		return value.GetValue().ToString();
	}

	/// <summary>
	/// The number of arguments follows the operation. Sqrt and Abs take one, Mid through Cos take
	/// two, and all others take three. HasBit32, HasBit64 and HasBit128 mark whether Index, Length
	/// and Order are references rather than literals.
	/// </summary>
	private string FormatFormula(ShapeOptions formula)
	{
		// A Sum whose Length and Order are both zero is written in a one-argument form with a
		// fixed name instead of the operation name.
		if (formula.PendingOperation == WelriTec.Fields.Shape.Operation.Sum && formula.Length == 0 && formula.Order == 0)
		{
			return JoinWithSpaces(Spire.CompoundFile.Doc.ClipboardData.GetString("", 14), FormatFormulaArgument(formula.Index, formula.HasBit32()));
		}
		string text = EnumConverter.ToName(formula.PendingOperation);
		switch (formula.PendingOperation)
		{
		case WelriTec.Fields.Shape.Operation.Sqrt:
		case WelriTec.Fields.Shape.Operation.Abs:
			return JoinWithSpaces(text, FormatFormulaArgument(formula.Index, formula.HasBit32()));
		case WelriTec.Fields.Shape.Operation.Mid:
		case WelriTec.Fields.Shape.Operation.Min:
		case WelriTec.Fields.Shape.Operation.Max:
		case WelriTec.Fields.Shape.Operation.Atan2:
		case WelriTec.Fields.Shape.Operation.Sin:
		case WelriTec.Fields.Shape.Operation.Cos:
			return JoinWithSpaces(text, FormatFormulaArgument(formula.Index, formula.HasBit32()), FormatFormulaArgument(formula.Length, formula.HasBit64()));
		default:
			return JoinWithSpaces(text, FormatFormulaArgument(formula.Index, formula.HasBit32()), FormatFormulaArgument(formula.Length, formula.HasBit64()), FormatFormulaArgument(formula.Order, formula.HasBit128()));
		}
	}

	/// <summary>
	/// Puts one space between parts with none at either end, so ("a", "b", "c") gives "a b c".
	/// </summary>
	private static string JoinWithSpaces(params string[] parts)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(32);
		for (int i = 0; i < parts.Length; i++)
		{
			if (i != 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(parts[i]);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Literal arguments go through NumberParser.ToText. References map listed ids to fixed names
	/// first, and ids 1271 through 1279 are matched before the general 1024 rule.
	/// </summary>
	private string FormatFormulaArgument(int argument, bool isReference)
	{
		if (!isReference)
		{
			return NumberParser.ToText(argument);
		}
		switch (argument)
		{
		case 320:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 321:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 322:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 323:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 339:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 340:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 508:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 1271:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 1272:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 1273:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 1276:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 1277:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 1278:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		case 1279:
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7);
		}
		// Any other reference of 1024 or more becomes a prefix plus its offset, so 1030 gives the
		// prefix followed by 6.
		if (argument >= 1024)
		{
			return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7) + (argument - 1024);
		}
		// Below 1024, only 327 through 334 are accepted, each written as a prefix plus (argument −
		// 327), so 329 gives the prefix followed by 2. Every other value throws.
		if (argument < 327 || argument > 334)
		{
			throw new System.InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7));
		}
		return Spire.CompoundFile.Doc.ClipboardData.GetString("‽‾\u200bⅿ‼\u200fⅴ‽‿", 7) + (argument - 327);
	}
}
