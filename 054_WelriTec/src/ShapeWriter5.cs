/*
 * Writes a shape's geometry as markup: it evaluates the shape's formula list, then emits one
 * element whose attributes carry adjustments, coordinate size, path, text box, flips, extrusion
 * and vertex or integer lists, followed by one child element per handle. Round rectangles take a
 * separate, simpler branch. The formulaResults field is shared state: WriteShape fills it first,
 * and the path, text box and handle formatters index into it. Calling a formatting method before
 * WriteShape has set it for the current shape reads stale or null results.
 */
using System;
using WelriTec;
using WelriTec.Fields;

internal class ShapeWriter5
{
	/// <summary>
	/// Output sink shared by every write method, taken from the context in the constructor.
	/// </summary>
	private readonly MarkupWriter2 writer;

	/// <summary>
	/// Read only by FormatEdgeValue, where a null array counts as length zero in the formula bound
	/// check.
	/// </summary>
	private readonly DrawingState[] handleStates;

	/// <summary>
	/// Results of ComputeFormulaResults for the shape being written; null when that shape has no
	/// formulas, and replaced on each WriteShape call.
	/// </summary>
	private int[] formulaResults;

	internal ShapeWriter5(DocumentContext2 context)
	{
		this.writer = context.zre();
		this.handleStates = null;
	}

	/// <summary>
	/// Operands from 1024 through 1151 read an earlier formula result by index, so 1030 returns
	/// results[6]; the listed ids read shape geometry or properties, and any other value throws.
	/// Because results is filled in order, a slot at or after the current formula but inside the
	/// array still reads 0.
	/// </summary>
	private static int ResolveOperand(ShapeObject shape, int[] results, int value)
	{
		int key = 7;
		if (value >= 1024 && value <= 1151)
		{
			return results[value - 1024];
		}
		switch (value)
		{
			// Cases 320 and 321 give the centre of the coordinate space: origin 0 with width 21600
			// yields 10800.
			case 320:
				return shape.CoordOriginX + shape.CoordSizeWidth / 2;
			case 321:
				return shape.CoordOriginY + shape.CoordSizeHeight / 2;
			case 322:
				return shape.CoordSizeWidth;
			case 323:
				return shape.CoordSizeHeight;
			case 327:
				return shape.rj(1);
			case 328:
				return shape.rj(2);
			case 329:
				return shape.rj(3);
			case 330:
				return shape.rj(4);
			case 331:
				return shape.rj(5);
			case 332:
				return shape.rj(6);
			case 333:
				return shape.rj(7);
			case 334:
				return shape.rj(8);
			case 339:
				return shape.LimoX;
			case 340:
				return shape.LimoY;
			case 508:
				return shape.IsStroked ? 1 : 0;
			case 1271:
				return (int)UnitConverter2.abnp((int)shape.LineWidth);
			case 1272:
				return (int)PointConverter.llv(shape.Width);
			case 1273:
				return (int)PointConverter.llv(shape.Height);
			case 1276:
				return UnitConverter2.abnq(shape.Width);
			case 1277:
				return UnitConverter2.abnq(shape.Height);
			case 1278:
				return UnitConverter2.abnq(shape.Width * 0.5);
			case 1279:
				return UnitConverter2.abnq(shape.Height * 0.5);
		}
		throw new ArgumentOutOfRangeException(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), value));
	}

	/// <summary>
	/// Each formula combines up to three operands. Each operand is used literally unless its flag
	/// (IsVisible, IsLocked or IsSelected respectively) marks it for ResolveOperand. A null or
	/// empty formula list returns null rather than an empty array.
	/// </summary>
	internal static int[] ComputeFormulaResults(ShapeObject shape)
	{
		DrawingState[] formulas = shape.Formulas;
		if (formulas == null)
		{
			return null;
		}
		if (formulas.Length == 0)
		{
			return null;
		}
		// Entry i can use results 0 to i-1, since results are stored in evaluation order.
		int[] results = new int[formulas.Length];
		for (int i = 0; i < formulas.Length; i++)
		{
			DrawingState formula = formulas[i];
			int first = formula.IsVisible() ? ResolveOperand(shape, results, formula.PositionX) : formula.PositionX;
			int second = formula.IsLocked() ? ResolveOperand(shape, results, formula.PositionY) : formula.PositionY;
			int third = formula.IsSelected() ? ResolveOperand(shape, results, formula.Order) : formula.Order;
			int result;
			switch (formula.Owner)
			{
				// Worked example: operands 100, 50 and 30 give 120.
				case DrawingObject.Sum:
					result = first + second - third;
					break;
				// The division happens only for a non-zero third operand, so 6, 4, 0 gives 24
				// while 6, 4, 3 gives 8.
				case DrawingObject.Product:
					result = first * second;
					if (third != 0)
					{
						result /= third;
					}
					break;
				case DrawingObject.Mid:
					result = (first + second) / 2;
					break;
				case DrawingObject.Abs:
					result = Math.Abs(first);
					break;
				case DrawingObject.Min:
					result = Math.Min(first, second);
					break;
				case DrawingObject.Max:
					result = Math.Max(first, second);
					break;
				// Zero or negative first operands select third.
				case DrawingObject.If:
					result = first > 0 ? second : third;
					break;
				case DrawingObject.Mod:
					// Returns the truncated length of the three-operand vector: 3, 4, 0 gives 5.
					result = (int)Math.Sqrt((double)(first * first + second * second + third * third));
					break;
				// Angles come out in degrees scaled by 65536: Atan2(1, 1) is 45 degrees, stored as
				// 2949120.
				case DrawingObject.Atan2:
					result = (int)(MathUtil.ToDegrees(Math.Atan2((double)second, (double)first)) * 65536d);
					break;
				// Sin, Cos and Tan read their angle operand in the same 1/65536-degree units, so
				// second = 5898240 means 90 degrees and Sin returns first.
				case DrawingObject.Sin:
					result = (int)(first * Math.Sin(MathUtil.ToRadians(second / 65536f)));
					break;
				case DrawingObject.Cos:
					result = (int)(first * Math.Cos(MathUtil.ToRadians(second / 65536f)));
					break;
				// The two Atan2 forms apply cos or sin of the angle of vector (second, third)
				// directly in radians, with no 65536 scaling.
				case DrawingObject.CosAtan2:
					result = (int)(first * Math.Cos(Math.Atan2((double)third, (double)second)));
					break;
				case DrawingObject.SinAtan2:
					result = (int)(first * Math.Sin(Math.Atan2((double)third, (double)second)));
					break;
				// Floor of the square root: 17 gives 4.
				case DrawingObject.Sqrt:
					result = (int)Math.Floor(Math.Sqrt((double)first));
					break;
				// Second and third are whole degrees scaled into 65536 units before being
				// combined: 0, 90, 0 gives 5898240.
				case DrawingObject.SumAngle:
					result = first + second * 65536 - third * 65536;
					break;
				// Computes third times sqrt(1 - (first/second)^2): first 3, second 5, third 10
				// gives 8.
				case DrawingObject.Ellipse:
					result = (int)(third * Math.Sqrt(1d - Math.Pow((double)first / (double)second, 2d)));
					break;
				case DrawingObject.Tan:
					result = (int)(first * Math.Tan(MathUtil.ToRadians(second / 65536f)));
					break;
				// An unknown operation kind aborts the whole computation, and the field is left as
				// it was.
				default:
					throw new ArgumentOutOfRangeException();
			}
			results[i] = result;
		}
		return results;
	}

	/// <summary>
	/// The order is: UnitConverter3 calls, formula evaluation, then either the round-rectangle
	/// branch or the shape element. Inside the shape element, path attributes are written before
	/// the handle elements.
	/// </summary>
	internal void WriteShape(ShapeObject shape)
	{
		int key = 17;
		UnitConverter3.nsc(1d);
		if (UnitConverter3.nsc(shape.CoordSizeWidth, shape.CoordSizeHeight))
		{
			UnitConverter3.nse(shape.CoordSizeWidth, shape.CoordSizeHeight);
		}
		// Must run before any Format method, because they index formulaResults.
		this.formulaResults = ComputeFormulaResults(shape);
		// Round rectangles skip path attributes and handles and write their own element.
		if (shape.ShapeType == WelriTec.Documents.ShapeType.RoundRectangle)
		{
			this.WriteRoundRectangle(shape);
			return;
		}
		MarkupWriter2 markup = this.writer;
		markup.jha(BookmarkStart.b("", key));
		this.WritePathAttributes(shape);
		this.WriteHandles(shape);
		markup.jhc(BookmarkStart.b("", key));
	}

	/// <summary>
	/// Attributes are written in a fixed order. Property 241 adds one attribute only when it holds
	/// a boxed true, and each flip direction adds its own attribute.
	/// </summary>
	private void WritePathAttributes(ShapeObject shape)
	{
		int key = 3;
		this.writer.WriteStringValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
		object value = shape.ShapePr.dbf(241);
		if (value != null && (bool)value)
		{
			this.writer.WriteStringValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		this.WriteAdjustments(shape);
		this.WriteCoordinateSize(shape);
		this.WritePath(shape);
		this.WriteTextBoxRect(shape);
		// Both counts for the horizontal and the vertical check, so it writes both attributes.
		if (shape.FlipOrientation == FlipMode2.Horizontal || shape.FlipOrientation == FlipMode2.Both)
		{
			this.writer.WriteStringValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		if (shape.FlipOrientation == FlipMode2.Vertical || shape.FlipOrientation == FlipMode2.Both)
		{
			this.writer.WriteStringValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		this.WriteExtrusion(shape.ShapePr);
		object color = shape.ShapePr.dbf(344);
		if (color != null)
		{
			this.writer.WriteStringValue(BookmarkStart.b("", key), DocEnumConverter.FormatKind((ColorValue)color));
		}
		// Values for ids 337 and 338 are cast to CoordinatePair[] and int[] by the writers, and a
		// null value writes nothing.
		this.WriteVertexPairs(shape.IsInline(337));
		this.WriteIntegerList(shape.IsInline(338));
	}

	/// <summary>
	/// Folds every pair into one string by reformatting the accumulated text with both coordinates
	/// of each pair, then trims spaces from both ends. An empty array still writes the attribute,
	/// with empty text.
	/// </summary>
	private void WriteVertexPairs(object value)
	{
		int key = 4;
		if (value == null)
		{
			return;
		}
		string text = "";
		CoordinatePair[] pairs = (CoordinatePair[])value;
		for (int i = 0; i < pairs.Length; i++)
		{
			CoordinatePair pair = pairs[i];
			text = string.Format(BookmarkStart.b("", key), text, this.FormatVertex(pair.yqp()), this.FormatVertex(pair.yqq()));
		}
		this.writer.WriteStringValue(BookmarkStart.b("", key), text.Trim(new char[] { ' ' }));
	}

	/// <summary>
	/// Uses the same accumulation as WriteVertexPairs, but passes each integer through nsg and
	/// trims the characters of another BookmarkStart.b value instead of a plain space.
	/// </summary>
	private void WriteIntegerList(object value)
	{
		int key = 15;
		if (value == null)
		{
			return;
		}
		string text = "";
		int[] values = (int[])value;
		for (int i = 0; i < values.Length; i++)
		{
			text = string.Format(BookmarkStart.b("", key), text, UnitConverter3.nsg(values[i]));
		}
		this.writer.WriteStringValue(BookmarkStart.b("", key), text.Trim(BookmarkStart.b("", key).ToCharArray()));
	}

	/// <summary>
	/// Runs only when property 700 is a boxed true. Locals start at default values and are
	/// overridden by matching ids in the attribute collection. Several outputs appear only when
	/// they differ from those defaults: the origin unless it is 32768, -32768; depth unless back is
	/// 457200 and fore is 0; rotation unless both angles are 0; shininess unless it is 5.
	/// </summary>
	private void WriteExtrusion(ShapeAttributes attributes)
	{
		int key = 19;
		object enabled = attributes.dbf(700);
		if (enabled == null || !(bool)enabled)
		{
			return;
		}
		int skewAmount = 50;
		int skewAngle = 14745600;
		int rotationX = 0;
		int rotationY = 0;
		int shininess = 5;
		int backDepth = 457200;
		int foreDepth = 0;
		bool metal = false;
		bool colorSet = false;
		int ambientIntensity = 19661;
		int specularity = 0;
		int diffusity = 1;
		int viewpointX = 1260000;
		int viewpointY = -1260000;
		int viewpointZ = 9000000;
		int originX = 32768;
		int originY = -32768;
		bool parallel = true;
		ShapeStyleFlag renderMode = default(ShapeStyleFlag);
		bool lightFace = true;
		bool keyHarsh = true;
		int keyIntensity = 39322;
		int keyX = 50000;
		int keyY = 0;
		int keyZ = 10000;
		bool fillHarsh = false;
		int fillIntensity = 39322;
		int fillX = -50000;
		int fillY = 0;
		int fillZ = 10000;
		int rotationCenterX = 0;
		int rotationCenterY = 0;
		int rotationCenterZ = 0;
		bool autoRotationCenter = false;
		// Scans the collection by index, with jcq giving the id and jcr the value. A later
		// duplicate id overwrites an earlier one, and null values and unlisted ids are skipped.
		for (int i = 0; i < attributes.Count; i++)
		{
			int id = attributes.jcq(i);
			object value = attributes.jcr(i);
			if (value == null)
			{
				continue;
			}
			switch (id)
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
					backDepth = (int)value;
					break;
				case 645:
					foreDepth = (int)value;
					break;
				// Only the presence of id 647 matters; its value is never read.
				case 647:
					colorSet = true;
					break;
				case 701:
					metal = (bool)value;
					break;
				case 703:
					lightFace = (bool)value;
					break;
				case 704:
					rotationY = (int)value;
					break;
				case 705:
					rotationX = (int)value;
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
					renderMode = (ShapeStyleFlag)value;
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
					originX = (int)value;
					break;
				case 719:
					originY = (int)value;
					break;
				case 720:
					skewAngle = (int)value;
					break;
				case 721:
					skewAmount = (int)value;
					break;
				case 722:
					ambientIntensity = (int)value;
					break;
				case 723:
					keyX = (int)value;
					break;
				case 724:
					keyY = (int)value;
					break;
				case 725:
					keyZ = (int)value;
					break;
				case 726:
					keyIntensity = (int)value;
					break;
				case 727:
					fillX = (int)value;
					break;
				case 728:
					fillY = (int)value;
					break;
				case 729:
					fillZ = (int)value;
					break;
				case 730:
					fillIntensity = (int)value;
					break;
				case 764:
					autoRotationCenter = (bool)value;
					break;
				case 765:
					parallel = (bool)value;
					break;
				case 766:
					keyHarsh = (bool)value;
					break;
				case 767:
					fillHarsh = (bool)value;
					break;
			}
		}
		this.writer.WriteStringValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
		// The rotation centre is written only when some coordinate is non-zero and the
		// automatic-centre flag is false.
		if ((rotationCenterX != 0 || rotationCenterY != 0 || rotationCenterZ != 0) && !autoRotationCenter)
		{
			this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), UnitConverter3.nsg(rotationCenterX), UnitConverter3.nsg(rotationCenterY), UnitConverter3.nsg(rotationCenterZ)));
		}
		// The lighting, render mode, parallel, colour, specularity, diffusity and metal attributes
		// are always written, with an empty value in their default state.
		this.writer.WriteStringValue(BookmarkStart.b("", key), lightFace ? "" : BookmarkStart.b("", key));
		this.writer.WriteStringValue(BookmarkStart.b("", key), keyHarsh ? BookmarkStart.b("", key) : BookmarkStart.b("", key));
		this.writer.WriteStringValue(BookmarkStart.b("", key), UnitConverter3.nsg(keyIntensity));
		this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), UnitConverter3.nsg(keyX), UnitConverter3.nsg(keyY), UnitConverter3.nsg(keyZ)));
		this.writer.WriteStringValue(BookmarkStart.b("", key), fillHarsh ? BookmarkStart.b("", key) : BookmarkStart.b("", key));
		this.writer.WriteStringValue(BookmarkStart.b("", key), UnitConverter3.nsg(fillIntensity));
		this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), UnitConverter3.nsg(fillX), UnitConverter3.nsg(fillY), UnitConverter3.nsg(fillZ)));
		if (originX != 32768 || originY != -32768)
		{
			this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), UnitConverter3.nsg(originX), UnitConverter3.nsg(originY)));
		}
		// The viewpoint goes through ntk, while the light positions above use nsg.
		this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), UnitConverter3.ntk(viewpointX), UnitConverter3.ntk(viewpointY), UnitConverter3.ntk(viewpointZ)));
		this.writer.WriteStringValue(BookmarkStart.b("", key), renderMode == ShapeStyleFlag.Wireframe ? BookmarkStart.b("", key) : "");
		this.writer.WriteStringValue(BookmarkStart.b("", key), parallel ? "" : BookmarkStart.b("", key));
		if (rotationX != 0 || rotationY != 0)
		{
			this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), UnitConverter3.nsg(rotationX), UnitConverter3.nsg(rotationY)));
		}
		this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), ValueConverter2.FormatIntegerDefault(skewAmount), UnitConverter3.nsg(skewAngle)));
		if (backDepth != 457200 || foreDepth != 0)
		{
			// When fore depth exceeds back depth, a fixed string replaces the converted fore
			// depth: back 457200 with fore 500000 writes that fixed text.
			this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), UnitConverter3.ntk(backDepth), foreDepth > backDepth ? BookmarkStart.b("", key) : ValueConverter2.FormatDoubleWidthTen(UnitConverter2.abnm(foreDepth))));
		}
		this.writer.WriteStringValue(BookmarkStart.b("", key), colorSet ? BookmarkStart.b("", key) : "");
		this.writer.WriteStringValue(BookmarkStart.b("", key), specularity == 0 ? "" : UnitConverter3.nsy(specularity));
		this.writer.WriteStringValue(BookmarkStart.b("", key), diffusity == 1 ? "" : UnitConverter3.nsy(diffusity));
		this.writer.WriteStringValue(BookmarkStart.b("", key), metal ? BookmarkStart.b("", key) : "");
		this.writer.WriteStringValue(BookmarkStart.b("", key), UnitConverter3.nsy(ambientIntensity));
		if (shininess != 5)
		{
			// Shininess is multiplied by ten before formatting, so 7 writes 70.
			this.writer.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), ValueConverter2.FormatIntegerDefault(shininess * 10)));
		}
	}

	/// <summary>
	/// Each handle gets a child element with a position attribute, plus boolean attributes written
	/// only when true. Limits are written only for locked handles, and each limit is skipped at its
	/// sentinel: int.MinValue for left and inside, int.MaxValue for right and outside.
	/// </summary>
	private void WriteHandles(ShapeObject shape)
	{
		int key = 10;
		EdgeFlags[] handles = shape.Handles;
		if (handles == null)
		{
			return;
		}
		MarkupWriter2 markup = this.writer;
		for (int i = 0; i < handles.Length; i++)
		{
			EdgeFlags handle = handles[i];
			markup.jha(BookmarkStart.b("", key));
			this.writer.WriteStringValue(BookmarkStart.b("", key), this.FormatHandlePosition(shape, handle.PrimaryOptions, handle.SecondaryOptions));
			if (handle.Enabled)
			{
				this.writer.WriteBoolValue(BookmarkStart.b("", key), handle.Enabled);
			}
			if (handle.ReadOnly)
			{
				this.writer.WriteBoolValue(BookmarkStart.b("", key), handle.ReadOnly);
			}
			if (handle.Selected)
			{
				this.writer.WriteBoolValue(BookmarkStart.b("", key), handle.Selected);
			}
			if (handle.Locked)
			{
				if (handle.LeftEdge.pfj() != int.MinValue)
				{
					this.WriteHandleLimit(BookmarkStart.b("", key), shape, handle.LeftEdge, true);
				}
				if (handle.RightEdge.pfj() != int.MaxValue)
				{
					this.WriteHandleLimit(BookmarkStart.b("", key), shape, handle.RightEdge, true);
				}
				if (handle.InsideEdge.pfj() != int.MinValue)
				{
					this.WriteHandleLimit(BookmarkStart.b("", key), shape, handle.InsideEdge, false);
				}
				if (handle.OutsideEdge.pfj() != int.MaxValue)
				{
					this.WriteHandleLimit(BookmarkStart.b("", key), shape, handle.OutsideEdge, false);
				}
			}
			markup.jhc(BookmarkStart.b("", key));
		}
	}

	private void WriteHandleLimit(string name, ShapeObject shape, EdgeStyle edge, bool isX)
	{
		this.writer.WriteStringValue(name, this.FormatEdgeValue(shape, edge, isX));
	}

	/// <summary>
	/// X comes from the first option and Y from the second.
	/// </summary>
	private string FormatHandlePosition(ShapeObject shape, CellOptions first, CellOptions second)
	{
		int key = 14;
		return string.Format(BookmarkStart.b("", key), this.FormatHandleCoordinate(shape, first, true), this.FormatHandleCoordinate(shape, second, false));
	}

	/// <summary>
	/// Edges not flagged by pfi format their raw number. Flagged values map as follows: 0 and 1
	/// give fixed per-axis strings, 2 gives the centre, 256 and above format value minus 256 (258
	/// gives 2), and 3 upward read formulaResults[value - 3] (5 reads slot 2). Values beyond the
	/// formula count fall back to the raw number, and a shape without formulas returns null.
	/// </summary>
	private string FormatEdgeValue(ShapeObject shape, EdgeStyle edge, bool isX)
	{
		int key = 7;
		if (!edge.pfi())
		{
			return ValueConverter2.FormatIntegerDefault(edge.pfj());
		}
		switch (edge.pfj())
		{
			case 0:
				return isX ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			case 1:
				return isX ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			case 2:
				return ValueConverter2.FormatIntegerDefault(isX ? shape.CoordOriginX + shape.CoordSizeWidth / 2 : shape.CoordOriginY + shape.CoordSizeHeight / 2);
		}
		if (edge.pfj() >= 256)
		{
			return string.Format(BookmarkStart.b("", key), ValueConverter2.FormatIntegerDefault(edge.pfj() - 256));
		}
		// The bound check adds this length to the formula count, and the length is zero when
		// handleStates is null.
		int offset = this.handleStates == null ? 0 : this.handleStates.Length;
		if (shape.Formulas == null)
		{
			return null;
		}
		if (edge.pfj() - 3 >= offset + shape.Formulas.Length)
		{
			return ValueConverter2.FormatIntegerDefault(edge.pfj());
		}
		return ValueConverter2.FormatIntegerDefault(this.formulaResults[edge.pfj() - 3]);
	}

	/// <summary>
	/// The handle kind from cuj selects the branch. Formula indexes formulaResults with cuk, Adjust
	/// wraps cuk in a format, and any other kind formats cuk directly.
	/// </summary>
	private string FormatHandleCoordinate(ShapeObject shape, CellOptions option, bool isX)
	{
		int key = 4;
		switch (option.cuj())
		{
			case HandleType.TopLeft:
				return isX ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			case HandleType.BottomRight:
				return isX ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			case HandleType.Center:
				return ValueConverter2.FormatIntegerDefault(isX ? shape.CoordOriginX + shape.CoordSizeWidth / 2 : shape.CoordOriginY + shape.CoordSizeHeight / 2);
			case HandleType.Formula:
				return ValueConverter2.FormatIntegerDefault(this.formulaResults[option.cuk()]);
			case HandleType.Adjust:
				return string.Format(BookmarkStart.b("", key), ValueConverter2.FormatIntegerDefault(option.cuk()));
			default:
				return ValueConverter2.FormatIntegerDefault(option.cuk());
		}
	}

	/// <summary>
	/// A single rectangle is used as is; with two or more, the second one is written. Corners go
	/// through FormatVertex, so flagged corners resolve to formula results.
	/// </summary>
	private void WriteTextBoxRect(ShapeObject shape)
	{
		int key = 4;
		TextBoxRect[] rects = shape.TextBoxRects;
		if (rects == null || rects.Length <= 0)
		{
			return;
		}
		TextBoxRect rect = rects[rects.Length == 1 ? 0 : 1];
		string format = BookmarkStart.b("", key);
		object[] values = new object[4];
		values[0] = this.FormatVertex(rect.cub);
		values[1] = this.FormatVertex(rect.cuc);
		values[2] = this.FormatVertex(rect.cud);
		values[3] = this.FormatVertex(rect.cue);
		string text = string.Format(format, values);
		this.writer.WriteStringValue(BookmarkStart.b("", key), text);
	}

	/// <summary>
	/// Reads the ten adjustment ids 327 to 336. A missing value falls back to the shape type's
	/// defaults from nmz. Values still null are dropped, so the list shrinks instead of keeping
	/// placeholders, and the attribute is written even when the list is empty.
	/// </summary>
	private void WriteAdjustments(ShapeObject shape)
	{
		int key = 13;
		string text = "";
		for (int i = 0; i < 10; i++)
		{
			object value = shape.ShapePr.dbf(327 + i);
			if (value == null)
			{
				ShapeAttributes defaults = ShapeTypeInfo.nmz(shape.ShapeType);
				if (defaults != null)
				{
					value = defaults.dbf(327 + i);
				}
			}
			if (value != null)
			{
				int converted = UnitConverter3.nsd((int)value);
				text = string.Format(BookmarkStart.b("", key), text, ValueConverter2.FormatIntegerDefault(converted));
			}
		}
		this.writer.WriteStringValue(BookmarkStart.b("", key), text.Trim());
	}

	/// <summary>
	/// The origin is always written as 0, 0, with the size passed through nsd.
	/// </summary>
	private void WriteCoordinateSize(WelriTec.Fields.Shape.ShapeBase shape)
	{
		int key = 12;
		MarkupWriter2 markup = this.writer;
		string name = BookmarkStart.b("", key);
		string format = BookmarkStart.b("", key);
		object[] values = new object[4];
		values[0] = 0;
		values[1] = 0;
		values[2] = UnitConverter3.nsd(shape.CoordSizeWidth);
		values[3] = UnitConverter3.nsd(shape.CoordSizeHeight);
		markup.WriteStringValue(name, string.Format(format, values));
	}

	/// <summary>
	/// Each segment consumes qnb vertices from a running start index. A command equal to the
	/// previous one is not repeated. A command from the two-member repeatable set is also omitted
	/// when the previous command was from that set, even if it differs. Segments of type None or
	/// with a command rejected by nns are skipped without advancing the vertex index.
	/// </summary>
	private void WritePath(ShapeObject shape)
	{
		int key = 17;
		PathSegment[] segments = shape.SegmentInfo;
		CoordinatePair[] vertices = shape.Vertices;
		if (vertices == null)
		{
			return;
		}
		string path = "";
		string previous = "";
		int vertexStart = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			PathSegment segment = segments[i];
			if (segment.qmz() == SegmentType.None)
			{
				continue;
			}
			string command = DocEnumConverter.FormatConnectorCode(segment.qmz());
			if (!StringHelper.nns(command))
			{
				continue;
			}
			int count = segment.qnb();
			if (previous != command)
			{
				bool repeatable = command == BookmarkStart.b("", key) || command == BookmarkStart.b("", key);
				if (!repeatable || (previous != BookmarkStart.b("", key) && previous != BookmarkStart.b("", key)))
				{
					path = string.Format(BookmarkStart.b("", key), path, command);
				}
			}
			for (int index = vertexStart; index < vertexStart + count; index++)
			{
				CoordinatePair vertex = vertices[index];
				bool isAngle;
				// In angle-ellipse segments every third vertex holds angles: with six vertices,
				// the third and sixth are treated as angles.
				if (segment.qmz() == SegmentType.AngleEllipse || segment.qmz() == SegmentType.AngleEllipseTo)
				{
					isAngle = (index - vertexStart + 1) % 3 == 0;
				}
				else
				{
					isAngle = false;
				}
				path = string.Format(BookmarkStart.b("", key), path, this.FormatVertexValue(vertex.yqp(), isAngle), this.FormatVertexValue(vertex.yqq(), isAngle));
			}
			vertexStart += count;
			previous = command;
		}
		this.writer.WriteStringValue(BookmarkStart.b("", key), path.Trim());
	}

	/// <summary>
	/// Flagged values read formulaResults[value]. Angles are divided by 65536 with integer
	/// truncation, so 5898240 becomes 90; other values go through nsd.
	/// </summary>
	private string FormatVertexValue(EdgeStyle value, bool isAngle)
	{
		int result = value.pfi() ? this.formulaResults[value.pfj()] : value.pfj();
		if (isAngle)
		{
			result /= 65536;
		}
		else
		{
			result = UnitConverter3.nsd(result);
		}
		return ValueConverter2.FormatIntegerDefault(result);
	}

	private string FormatVertex(EdgeStyle value)
	{
		return this.FormatVertexValue(value, false);
	}

	/// <summary>
	/// The arc is the first adjustment times 46, and the size is 21600 * 46 = 993600. An adjustment
	/// of 3600 gives arc 165600, so the text holds 165600, 828000 and 993600. A missing adjustment
	/// gives arc 0. The text box rectangle is written before the element closes.
	/// </summary>
	private void WriteRoundRectangle(ShapeObject shape)
	{
		int key = 3;
		MarkupWriter2 markup = this.writer;
		markup.jha(BookmarkStart.b("", key));
		markup.WriteStringValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
		object adjust = shape.ShapePr.dbf(327);
		double scale = 46d;
		int adjustValue = adjust == null ? 0 : (int)adjust;
		int arc = (int)(adjustValue * scale);
		int size = (int)(21600d * scale);
		string text = string.Format(BookmarkStart.b("", key), arc, size - arc, size);
		markup.WriteIntValue(BookmarkStart.b("", key), arc);
		markup.WriteStringValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), size));
		markup.WriteStringValue(BookmarkStart.b("", key), text);
		this.WriteTextBoxRect(shape);
		markup.jhc(BookmarkStart.b("", key));
	}
}
