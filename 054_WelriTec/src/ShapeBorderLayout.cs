/*
 * Builds the drawable elements for one border edge that runs between two boxes, plus an optional
 * shadow for that edge. Layout stores the boxes and two flags and reads the start and end
 * coordinates from each box's aawu() point. It then moves those endpoints in a fixed order
 * (AdjustEnds, ExtendCorners, AdjustHorizontalInner) before DrawLines emits one element per stroke
 * of the style's width pattern, and DrawShadow adds a shadow line when needed. Side is recomputed
 * from both boxes on every access, and nearly every helper switches on it. The coordinate fields
 * are shared working state that the adjust steps, Offset and DrawShadow all mutate, so they are
 * only meaningful during a Layout call.
 */
using System;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Documents;

internal class ShapeBorderLayout
{
	/// <summary>
	/// A_2 enables corner joining and A_3 selects the vertical kind when the edge is an inner
	/// border, that is, when neither box pair shares an outer side.
	/// </summary>
	internal void Layout(BorderBox A_0, BorderBox A_1, bool A_2, bool A_3, GraphicsStateStack A_4)
	{
		this.startBox = A_0;
		this.endBox = A_1;
		this.joinCorners = A_2;
		this.innerVertical = A_3;
		this.startX = A_0.aawu().X;
		this.startY = A_0.aawu().Y;
		this.endX = A_1.aawu().X;
		this.endY = A_1.aawu().Y;
		// Order matters: ExtendCorners measures from the points AdjustEnds already moved, and
		// DrawLines offsets the final points across the border.
		this.AdjustEnds();
		this.ExtendCorners();
		this.AdjustHorizontalInner();
		this.DrawLines(A_4);
		// DrawShadow rereads the box points itself, so the Offset calls DrawLines leaves behind do
		// not shift the shadow.
		if (this.HasShadow)
		{
			this.DrawShadow(A_4);
		}
	}

	/// <summary>
	/// Applies only to inner horizontal edges and moves both ends down by one full line width.
	/// </summary>
	private void AdjustHorizontalInner()
	{
		if (this.Side != WelriTec.Fields.Shape.BorderType.Horizontal)
		{
			return;
		}
		this.startY += this.LineWidth;
		this.endY += this.LineWidth;
	}

	/// <summary>
	/// Runs only when corners are joined. Horizontal-type sides (Top, Bottom, Horizontal) first
	/// move each end outward by half the corner width of its box. For example, startX 100 with a
	/// corner width of 4 becomes 98.
	/// </summary>
	private void AdjustEnds()
	{
		if (!this.joinCorners)
		{
			return;
		}
		if (this.IsHorizontal)
		{
			PointF pointF = this.GetStartPoint(this.GetCornerWidth(this.startBox) / 2f);
			this.startX = pointF.X;
			this.startY = pointF.Y;
			PointF pointF2 = this.GetEndPoint(this.GetCornerWidth(this.endBox) / 2f);
			this.endX = pointF2.X;
			this.endY = pointF2.Y;
		}
		switch (this.Side)
		{
			case WelriTec.Fields.Shape.BorderType.Bottom:
				// Bottom levels the edge on the end box's Y, then drops both ends by the line
				// width; for example, endY 200 with width 2 gives startY = endY = 202.
				this.startY = this.endY;
				this.startY += this.LineWidth;
				this.endY += this.LineWidth;
				return;
			case WelriTec.Fields.Shape.BorderType.Left:
				// Left moves both ends half a line width toward -X, and Right (via ShiftHalfWidth)
				// moves them toward +X.
				this.startX -= this.LineWidth / 2f;
				this.endX -= this.LineWidth / 2f;
				return;
			case WelriTec.Fields.Shape.BorderType.Right:
				this.ShiftHalfWidth();
				return;
			case WelriTec.Fields.Shape.BorderType.Vertical:
				// For an inner vertical edge, when the end box satisfies both aawz() and aaxn(),
				// the end Y is taken from the aawu() point of the box that aaxe() returns.
				if (this.endBox.aawz() && this.endBox.aaxn())
				{
					this.endY = this.endBox.aaxe().aawu().Y;
				}
				this.ShiftHalfWidth();
				return;
			default:
				return;
		}
	}

	private void ShiftHalfWidth()
	{
		this.startX += this.LineWidth / 2f;
		this.endX += this.LineWidth / 2f;
	}

	/// <summary>
	/// GetStartPoint(-w) adds w to the start coordinate and GetEndPoint(-w) subtracts w from the
	/// end, so with start before end the segment is shortened at each end by that box's corner
	/// width; for example, X 10..110 with widths 3 and 5 becomes 13..105.
	/// </summary>
	private void ExtendCorners()
	{
		if (this.ExtendsStart())
		{
			PointF pointF = this.GetStartPoint(-this.GetCornerWidth(this.startBox));
			this.startX = pointF.X;
			this.startY = pointF.Y;
		}
		if (this.ExtendsEnd())
		{
			PointF pointF2 = this.GetEndPoint(-this.GetCornerWidth(this.endBox));
			this.endX = pointF2.X;
			this.endY = pointF2.Y;
		}
	}

	private bool ExtendsStart()
	{
		// Vertical-type edges always move the start; other edges move it only when the start box
		// reports aaxk() or aaxj().
		return this.IsVertical || this.startBox.aaxk() || this.startBox.aaxj();
	}

	private bool ExtendsEnd()
	{
		if (this.IsVertical)
		{
			// A vertical-type end moves only for an aawz() end box, and never when corners are
			// joined, since AdjustEnds already placed that end.
			return this.endBox.aawz() && !this.joinCorners;
		}
		return this.endBox.aaxj() || this.endBox.aaxk();
	}

	/// <summary>
	/// Chooses which of the box's border objects supplies the corner width for this side; inner
	/// edges choose by a box flag. An unknown side throws.
	/// </summary>
	private float GetCornerWidth(BorderBox A_0)
	{
		switch (this.Side)
		{
			case WelriTec.Fields.Shape.BorderType.Bottom:
				return A_0.aawv().acvk();
			case WelriTec.Fields.Shape.BorderType.Left:
				return A_0.aaxb().acvk();
			case WelriTec.Fields.Shape.BorderType.Right:
				return A_0.aaxa().acvk();
			case WelriTec.Fields.Shape.BorderType.Top:
				return A_0.aaxc().acvk();
			case WelriTec.Fields.Shape.BorderType.Horizontal:
				if (A_0.aaxo())
				{
					return A_0.aawv().acvk();
				}
				return A_0.aaxc().acvk();
			case WelriTec.Fields.Shape.BorderType.Vertical:
				if (A_0.aaxn())
				{
					return A_0.aaxb().acvk();
				}
				return A_0.aaxa().acvk();
			default:
				break;
		}
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Walks across the border one pattern entry at a time and emits a line or an art-border strip
	/// for each stroke that is drawn.
	/// </summary>
	private void DrawLines(GraphicsStateStack A_0)
	{
		float[] startWidths = null;
		int[] startOrder = null;
		bool startJoined = this.StartJoined;
		if (startJoined)
		{
			// Each true flag flips the start pattern's order once; for example, aaxh() true and
			// ReverseStartLines true with the other two false leaves the order unreversed.
			bool reverseStart = this.startBox.aaxh() ^ this.ReverseStartLines ^ this.StartFlip ^ this.ReverseLines;
			startWidths = this.GetLineWidths(reverseStart);
			startOrder = this.GetLineOrder(this.startBox);
		}
		float[] endWidths = null;
		int[] endOrder = null;
		bool endJoined = this.EndJoined;
		if (endJoined)
		{
			bool reverseEnd = this.endBox.aaxh() ^ this.ReverseEndLines ^ this.EndFlip ^ this.ReverseLines;
			endWidths = this.GetLineWidths(reverseEnd);
			endOrder = this.GetLineOrder(this.endBox);
		}
		// Indexes into widths line up with the startOrder and endOrder tables, so all three must
		// follow the same stroke numbering.
		float[] widths = this.GetLineWidths(this.ReverseLines);
		for (int index = 0; index < widths.Length; index++)
		{
			float half = widths[index] / 2f;
			// Offsetting by half the width before and after a stroke centres it in its band. For
			// widths {1,2,1} the centres fall at 0.5, 2 and 3.5, and the total advance is 4.
			this.Offset(half);
			// An index for which this helper returns true is not drawn, but its width is still
			// offset, so it leaves a gap of that width.
			if (!FileHelper.__n5feceb66ffc86f38d952786c((long)index))
			{
				PointF p1;
				if (startJoined)
				{
					// At a joined start, the stroke begins earlier by the sum of the last
					// startOrder[index] pattern widths. With order {3,0,1} and widths {1,2,1},
					// index 0 is pulled back 4 and index 2 is pulled back 1.
					p1 = this.GetStartPoint(ShapeBorderLayout.SumLastWidths(startOrder[index], startWidths));
				}
				else
				{
					p1 = new PointF(this.startX, this.startY);
				}
				PointF p2;
				if (endJoined)
				{
					p2 = this.GetEndPoint(ShapeBorderLayout.SumLastWidths(endOrder[index], endWidths));
				}
				else
				{
					p2 = new PointF(this.endX, this.endY);
				}
				IShapeElement element;
				if (this.IsArtBorder)
				{
					element = this.CreateArtBorder(p1, p2, widths[index]);
				}
				else
				{
					element = this.CreateLine(p1, p2, index, widths);
				}
				A_0.Emit(element);
			}
			this.Offset(half);
		}
	}

	/// <summary>
	/// A fixed per-side parity that DrawLines XORs into the start pattern's reversal flag; an
	/// unknown side throws.
	/// </summary>
	private bool ReverseStartLines
	{
		get
		{
			switch (this.Side)
			{
				case WelriTec.Fields.Shape.BorderType.Bottom:
					return true;
				case WelriTec.Fields.Shape.BorderType.Left:
					return false;
				case WelriTec.Fields.Shape.BorderType.Right:
					return true;
				case WelriTec.Fields.Shape.BorderType.Top:
					return false;
				case WelriTec.Fields.Shape.BorderType.Horizontal:
					return true;
				case WelriTec.Fields.Shape.BorderType.Vertical:
					return true;
				default:
					break;
			}
			throw new InvalidOperationException();
		}
	}

	private bool ReverseEndLines
	{
		get
		{
			switch (this.Side)
			{
				case WelriTec.Fields.Shape.BorderType.Bottom:
					return false;
				case WelriTec.Fields.Shape.BorderType.Left:
					return true;
				case WelriTec.Fields.Shape.BorderType.Right:
					return false;
				case WelriTec.Fields.Shape.BorderType.Top:
					return true;
				case WelriTec.Fields.Shape.BorderType.Horizontal:
					return false;
				case WelriTec.Fields.Shape.BorderType.Vertical:
					return false;
				default:
					break;
			}
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Only Bottom and Right let Border.acvr() flip the start order.
	/// </summary>
	private bool StartFlip
	{
		get
		{
			switch (this.Side)
			{
				case WelriTec.Fields.Shape.BorderType.Bottom:
				case WelriTec.Fields.Shape.BorderType.Right:
					return this.Border.acvr();
				case WelriTec.Fields.Shape.BorderType.Left:
				case WelriTec.Fields.Shape.BorderType.Top:
				case WelriTec.Fields.Shape.BorderType.Horizontal:
				case WelriTec.Fields.Shape.BorderType.Vertical:
					return false;
				default:
					break;
			}
			throw new InvalidOperationException();
		}
	}

	private bool EndFlip
	{
		get
		{
			switch (this.Side)
			{
				case WelriTec.Fields.Shape.BorderType.Bottom:
					return false;
				case WelriTec.Fields.Shape.BorderType.Left:
					// Left flips only with an aawz() end box, while Right flips only without one;
					// both then defer to Border.acvr().
					if (!this.endBox.aawz())
					{
						return false;
					}
					return this.Border.acvr();
				case WelriTec.Fields.Shape.BorderType.Right:
					if (this.endBox.aawz())
					{
						return false;
					}
					return this.Border.acvr();
				case WelriTec.Fields.Shape.BorderType.Top:
					return this.Border.acvr();
				case WelriTec.Fields.Shape.BorderType.Horizontal:
					return this.Border.acvr();
				case WelriTec.Fields.Shape.BorderType.Vertical:
					return false;
				default:
					break;
			}
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Sets the order of the main width pattern. Bottom and Right reverse when Border.acvr() is
	/// false, Left and Top never reverse, and inner edges always reverse. Create3DHighlight reuses
	/// this so the shade order tracks the stroke order.
	/// </summary>
	private bool ReverseLines
	{
		get
		{
			switch (this.Side)
			{
				case WelriTec.Fields.Shape.BorderType.Bottom:
				case WelriTec.Fields.Shape.BorderType.Right:
					return !this.Border.acvr();
				case WelriTec.Fields.Shape.BorderType.Left:
				case WelriTec.Fields.Shape.BorderType.Top:
					return false;
				case WelriTec.Fields.Shape.BorderType.Horizontal:
				case WelriTec.Fields.Shape.BorderType.Vertical:
					return true;
				default:
					break;
			}
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Returns the style's pattern scaled by UnitWidth; when A_0 is set, the returned array is
	/// reversed in place.
	/// </summary>
	private float[] GetLineWidths(bool A_0)
	{
		float[] array = Border2.GetAbsolutePattern(this.Style, this.UnitWidth);
		if (A_0)
		{
			Array.Reverse(array);
		}
		return array;
	}

	/// <summary>
	/// The pattern is taken at scale 1 and set on the highlight only when it is non-null.
	/// </summary>
	private void ApplyDashPattern(Highlight A_0)
	{
		float[] array = Border2.GetScaledPattern(this.Style, 1f);
		if (array != null)
		{
			A_0.__ne629fa6598d732768f7c726b(array);
		}
	}

	/// <summary>
	/// Resets all four coordinates from the boxes, discarding every earlier adjustment, then moves
	/// half a line width opposite to the normal Offset direction. This places a stroke of LineWidth
	/// just outside the edge.
	/// </summary>
	private void DrawShadow(GraphicsStateStack A_0)
	{
		this.startX = this.startBox.aawu().X;
		this.startY = this.startBox.aawu().Y;
		this.endX = this.endBox.aawu().X;
		this.endY = this.endBox.aawu().Y;
		this.Offset(-this.LineWidth / 2f);
		PointF p = this.GetStartPoint(-this.LineWidth);
		// Horizontal edges keep the end where it is (factor 0). Vertical edges extend it by
		// LineWidth, so startY 10 and endY 100 with width 2 become 12..102.
		int num = (this.IsHorizontal) ? 0 : 1;
		float num2 = (float)num;
		PointF p2 = this.GetEndPoint(this.LineWidth * num2);
		GeometryHelper3 line = GeometryHelper3.__n5ef6fdf32513aa7cd11f72be(p, p2);
		line.__n454f63ac30c8322997ef025e(new Highlight(ArgbColor.__n4fc82b26aecb47d2868c4efb, this.LineWidth));
		A_0.Emit(line);
	}

	/// <summary>
	/// Moves both endpoints across the border by A_0: Top and Left go toward +Y or +X, and Bottom,
	/// Right and both inner kinds go the other way. An unknown side throws.
	/// </summary>
	private void Offset(float A_0)
	{
		switch (this.Side)
		{
			case WelriTec.Fields.Shape.BorderType.Top:
				this.startY += A_0;
				this.endY += A_0;
				return;
			case WelriTec.Fields.Shape.BorderType.Bottom:
				this.startY -= A_0;
				this.endY -= A_0;
				return;
			case WelriTec.Fields.Shape.BorderType.Left:
				this.startX += A_0;
				this.endX += A_0;
				return;
			case WelriTec.Fields.Shape.BorderType.Right:
				this.startX -= A_0;
				this.endX -= A_0;
				return;
			case WelriTec.Fields.Shape.BorderType.Horizontal:
				this.startY -= A_0;
				this.endY -= A_0;
				return;
			case WelriTec.Fields.Shape.BorderType.Vertical:
				this.startX -= A_0;
				this.endX -= A_0;
				return;
			default:
				break;
		}
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Returns a point moved back along the edge's axis by A_0 without changing the fields; a
	/// negative A_0 moves it forward.
	/// </summary>
	private PointF GetStartPoint(float A_0)
	{
		if (this.IsVertical)
		{
			return new PointF(this.startX, this.startY - A_0);
		}

		return new PointF(this.startX - A_0, this.startY);
	}

	private PointF GetEndPoint(float A_0)
	{
		if (this.IsVertical)
		{
			return new PointF(this.endX, this.endY + A_0);
		}
		return new PointF(this.endX + A_0, this.endY);
	}

	/// <summary>
	/// Only Border.acvx() values 3 and 5 have order tables; any other value yields null.
	/// </summary>
	private int[] GetLineOrder(BorderBox A_0)
	{
		int num = this.Border.acvx();
		if (num != 3)
		{
			if (num != 4)
			{
				if (num == 5)
				{
					return this.SelectLineOrder(A_0, ShapeBorderLayout.fiveOrderFirst, ShapeBorderLayout.fiveOrderSecond, ShapeBorderLayout.fiveOrderThird);
				}
			}
			return null;
		}
		return this.SelectLineOrder(A_0, ShapeBorderLayout.tripleOrderFirst, ShapeBorderLayout.tripleOrderSecond, ShapeBorderLayout.tripleOrderThird);
	}

	/// <summary>
	/// Picks a table by the box's aaxl() value. Value 2 or 3 chooses by box flags for inner edges
	/// and uses the first table for outer sides, value 4 always uses the third table, and any other
	/// value throws.
	/// </summary>
	private int[] SelectLineOrder(BorderBox A_0, int[] A_1, int[] A_2, int[] A_3)
	{
		switch (A_0.aaxl())
		{
			case 2:
				switch (this.Side)
				{
					case WelriTec.Fields.Shape.BorderType.Horizontal:
						if (A_0.aaxo())
						{
							return A_1;
						}
						return A_2;
					case WelriTec.Fields.Shape.BorderType.Vertical:
						if (A_0.aaxm())
						{
							return A_1;
						}
						return A_2;
					default:
						return A_1;
				}
			case 3:
				switch (this.Side)
				{
					case WelriTec.Fields.Shape.BorderType.Horizontal:
						if (A_0.aaxo())
						{
							if (A_0.aaxp())
							{
								return A_3;
							}
							return A_1;
						}
						return A_2;
					case WelriTec.Fields.Shape.BorderType.Vertical:
						if (A_0.aaxm())
						{
							if (A_0.aaxn())
							{
								return A_3;
							}
							return A_1;
						}
						return A_2;
					default:
						return A_1;
				}
			case 4:
				return A_3;
			default:
				break;
		}
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Sums the last A_0 entries of A_1, so A_0 of 0 gives 0, and A_0 must not exceed the array
	/// length. For example, 1 on {1,2,1} gives 1 and 3 gives 4.
	/// </summary>
	private static float SumLastWidths(int A_0, float[] A_1)
	{
		float num = 0f;
		int num2 = A_1.Length - 1;
		while (A_0 > 0)
		{
			num += A_1[num2];
			num2--;
			A_0--;
		}
		return num;
	}

	/// <summary>
	/// A vertical-type edge is joined at its start through the start box's aaxp(); other edges use
	/// aaxn().
	/// </summary>
	private bool StartJoined
	{
		get
		{
			if (this.IsVertical)
			{
				return this.startBox.aaxp();
			}
			return this.startBox.aaxn();
		}
	}

	private bool EndJoined
	{
		get
		{
			if (this.IsVertical)
			{
				return this.endBox.aaxo();
			}
			return this.endBox.aaxm();
		}
	}

	/// <summary>
	/// Straight styles draw this stroke's own pattern width. The wave and stroker styles draw the
	/// whole LineWidth along the edge's orientation, and the 3D styles colour each stroke by its
	/// index. Styles not listed leave result null and throw.
	/// </summary>
	private GeometryHelper3 CreateLine(PointF A_0, PointF A_1, int A_2, float[] A_3)
	{
		float num = A_3[A_2];
		GeometryHelper3 result = null;
		switch (this.Style)
		{
			case WelriTec.Documents.BorderStyle.Single:
			case WelriTec.Documents.BorderStyle.Thick:
			case WelriTec.Documents.BorderStyle.Double:
			case WelriTec.Documents.BorderStyle.Hairline:
			case WelriTec.Documents.BorderStyle.Dot:
			case WelriTec.Documents.BorderStyle.DashLargeGap:
			case WelriTec.Documents.BorderStyle.DotDash:
			case WelriTec.Documents.BorderStyle.DotDotDash:
			case WelriTec.Documents.BorderStyle.Triple:
			case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
			case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
			case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
			case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
			case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
			case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
			case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
			case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
			case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
			case WelriTec.Documents.BorderStyle.DashSmallGap:
			case WelriTec.Documents.BorderStyle.Outset:
			case WelriTec.Documents.BorderStyle.Inset:
				result = EdgeFactory.CreateEdge(A_0, A_1, num, this.Color);
				break;
			case WelriTec.Documents.BorderStyle.Wave:
				result = EdgeFactory.CreateForkedEdge(A_0, A_1, this.LineWidth, this.Color, this.IsHorizontal);
				break;
			case WelriTec.Documents.BorderStyle.DoubleWave:
				result = EdgeFactory.CreateSplitEdge(A_0, A_1, this.LineWidth, this.Color, this.IsHorizontal);
				break;
			case WelriTec.Documents.BorderStyle.DashDotStroker:
				result = EdgeFactory.BuildElbowEdge(A_0, A_1, this.LineWidth, this.Color, this.IsHorizontal);
				break;
			case WelriTec.Documents.BorderStyle.Emboss3D:
				result = EdgeFactory.CreateEdgeWithStyle(A_0, A_1, this.Create3DHighlight(A_2, num, false));
				break;
			case WelriTec.Documents.BorderStyle.Engrave3D:
				result = EdgeFactory.CreateEdgeWithStyle(A_0, A_1, this.Create3DHighlight(A_2, num, true));
				break;
			default:
				break;
		}
		if (result == null)
		{
			throw new InvalidOperationException();
		}
		// A dash pattern is applied only when the style's pattern has a single stroke.
		if (A_3.Length == 1)
		{
			this.ApplyDashPattern(result.__nf6e0a1e2ac41945a9aa7ff8a());
		}
		return result;
	}

	private CompositeShape CreateArtBorder(PointF A_0, PointF A_1, float A_2)
	{
		return this.CreateArtBorder(A_0, A_1, A_2, this.IsHorizontal);
	}

	/// <summary>
	/// Tiles border images along the edge. Horizontal edges get a Start tile and an End tile A_2
	/// long, with stretched Middle tiles between them. For example, length 110, thickness 10 and
	/// ratio 2 give 6 tiles: 10 + 4×22.5 + 10 = 110.
	/// </summary>
	private CompositeShape CreateArtBorder(PointF A_0, PointF A_1, float A_2, bool A_3)
	{
		BorderImages images = BorderCache.GetBorder((KeyCode3)this.Style);
		// Length is measured from A_0 to A_1 along the axis, so A_1 is expected to lie beyond A_0.
		float length = A_3 ? A_1.X - A_0.X : A_1.Y - A_0.Y;
		float ratio = A_3 ? images.GetRatioX() : images.GetRatioY();
		ratio = this.FitRatio(ratio, length, A_2, A_3);
		int count = this.GetImageCount(length, A_2, ratio, A_3);
		float extra = this.GetExtraLength(length, A_2, ratio, A_3);
		float offset = 0f;
		CompositeShape composite = new CompositeShape();
		for (int i = 0; i < count; i++)
		{
			State state = this.GetImageState(i, count, A_3);
			float imageLength = this.GetImageLength(A_2, ratio, extra, state);
			SizeF size = A_3 ? new SizeF(imageLength, A_2) : new SizeF(A_2, imageLength);
			EmbeddedImageShape image = new EmbeddedImageShape(this.GetImageLocation(A_0, offset, A_2, A_3), size, images.GetBorder(this.Side, state));
			((BrushSettings)composite).__n454f63ac30c8322997ef025e(image);
			offset += imageLength;
		}
		return composite;
	}

	/// <summary>
	/// If the space left after the two end tiles cannot hold one tile of thickness × ratio, the
	/// ratio shrinks to fill it exactly; for example, space 15 with thickness 10 turns ratio 2 into
	/// 1.5.
	/// </summary>
	private float FitRatio(float A_0, float A_1, float A_2, bool A_3)
	{
		int ends = A_3 ? 2 : 0;
		float rest = A_1 - (float)ends * A_2;
		if (rest < A_2 * A_0)
		{
			A_0 = rest / A_2;
		}
		return A_0;
	}

	/// <summary>
	/// Vertical edges use only Middle tiles; horizontal edges mark the first and last tiles as
	/// Start and End.
	/// </summary>
	private State GetImageState(int A_0, int A_1, bool A_2)
	{
		if (!A_2)
		{
			return State.Middle;
		}
		if (A_0 == 0)
		{
			return State.Start;
		}
		if (A_0 == A_1 - 1)
		{
			return State.End;
		}
		return State.Middle;
	}

	/// <summary>
	/// Middle tiles stretch by the shared extra length so the tiles fill the edge exactly; end
	/// tiles stay square at the thickness.
	/// </summary>
	private float GetImageLength(float A_0, float A_1, float A_2, State A_3)
	{
		if (A_3 == State.Middle)
		{
			return A_0 * A_1 + A_2;
		}
		return A_0;
	}

	/// <summary>
	/// Centres the image across the line by backing off half the thickness, and places it A_1 along
	/// the edge.
	/// </summary>
	private PointF GetImageLocation(PointF A_0, float A_1, float A_2, bool A_3)
	{
		if (!A_3)
			return new PointF(A_0.X - A_2 / 2f, A_0.Y + A_1);
		return new PointF(A_0.X + A_1, A_0.Y - A_2 / 2f);
	}

	private int GetImageCount(float A_0, float A_1, float A_2, bool A_3)
	{
		int num;
		if (A_3)

			num = 2;
		else
			num = 0;

		// Two end tiles are reserved for horizontal edges, and the remaining space holds as many
		// whole middle tiles as fit, truncated. For example, (110 - 20) / 20 gives 4 middle tiles.
		return num + (int)((A_0 - (float)num * A_1) / (A_1 * A_2));
	}

	private float GetExtraLength(float A_0, float A_1, float A_2, bool A_3)
	{
		int num;
		if (A_3)
		{
			num = 2;
		}
		else
		{

			num = 0;
		}

		float num2 = (float)(this.GetImageCount(A_0, A_1, A_2, A_3) - num);
		// Spreads the leftover that whole middle tiles cannot fill evenly across them; for
		// example, (90 - 4×20) / 4 = 2.5.
		return (A_0 - (float)num * A_1 - num2 * A_1 * A_2) / num2;
	}

	/// <summary>
	/// Lays out five colours as shade, fixed separator colour, shade, separator, shade. Engrave and
	/// Emboss order the three shades oppositely, and A_0 picks the stroke's entry, so the pattern
	/// may have at most five strokes.
	/// </summary>
	private Highlight Create3DHighlight(int A_0, float A_1, bool A_2)
	{
		ArgbColor[] shades = this.GetShades();
		ArgbColor[] array;
		if (A_2)
		{
			array = new ArgbColor[5];
			array[0] = shades[0];
			array[1] = ArgbColor.__nbe47addbcb8f60566a3d7fd5;
			array[2] = shades[1];
			array[3] = ArgbColor.__nbe47addbcb8f60566a3d7fd5;
			array[4] = shades[2];
		}
		else
		{
			array = new ArgbColor[5];
			array[0] = shades[2];
			array[1] = ArgbColor.__nbe47addbcb8f60566a3d7fd5;
			array[2] = shades[1];
			array[3] = ArgbColor.__nbe47addbcb8f60566a3d7fd5;
			array[4] = shades[0];
		}

		if (this.ReverseLines)
		{
			Array.Reverse(array);
		}
		return new Highlight(array[A_0], A_1);
	}

	/// <summary>
	/// Places Color at position 0, 1 or 2 depending on which band (below 85, below 170, or above)
	/// the AngleVector value falls in, and derives the others with ±85 and ±170 offsets; a value of
	/// 100 gives (-85, Color, +85).
	/// </summary>
	private ArgbColor[] GetShades()
	{
		var ret = new ArgbColor[3];

		var lineInheader = new AngleVector(Color);

		if (lineInheader.__n7902699be42c8a8e46fbbb45() < 85f)
		{
			ret[0] = Color;
			ret[1] = AngleVector.__n4b227777d4dd1fc61c6f884f(Color, 85f);
			ret[2] = AngleVector.__n4b227777d4dd1fc61c6f884f(Color, 170f);
		}
		else if (lineInheader.__n7902699be42c8a8e46fbbb45() < 170f)
		{
			ret[0] = AngleVector.__n4b227777d4dd1fc61c6f884f(Color, -85f);
			ret[1] = Color;
			ret[2] = AngleVector.__n4b227777d4dd1fc61c6f884f(Color, 85f);
		}
		else
		{
			ret[0] = AngleVector.__n4b227777d4dd1fc61c6f884f(Color, -170f);
			ret[1] = AngleVector.__n4b227777d4dd1fc61c6f884f(Color, -85f);
			ret[2] = Color;
		}

		return ret;
	}

	/// <summary>
	/// All width, style and colour data comes from the start box only: aaxc() for vertical-type
	/// edges and aaxb() otherwise.
	/// </summary>
	private Border2 Border
	{
		get
		{
			if (this.IsVertical)
			{
				return this.startBox.aaxc();
			}
			return this.startBox.aaxb();
		}
	}

	/// <summary>
	/// Checks the box pairs in priority order Left, Right, Top, Bottom; only when no pair matches
	/// does innerVertical choose between the two inner kinds.
	/// </summary>
	private WelriTec.Fields.Shape.BorderType Side
	{
		get
		{
			if (this.startBox.aaww() && this.endBox.aaww())
			{
				return WelriTec.Fields.Shape.BorderType.Left;
			}
			if (this.startBox.aawx() && this.endBox.aawx())
			{
				return WelriTec.Fields.Shape.BorderType.Right;
			}
			if (this.startBox.aawy() && this.endBox.aawy())
			{
				return WelriTec.Fields.Shape.BorderType.Top;
			}
			if (this.startBox.aawz() && this.endBox.aawz())
			{
				return WelriTec.Fields.Shape.BorderType.Bottom;
			}
			if (this.innerVertical)
			{
				return WelriTec.Fields.Shape.BorderType.Vertical;
			}
			return WelriTec.Fields.Shape.BorderType.Horizontal;
		}
	}

	private ArgbColor Color
	{
		get
		{
			ArgbColor result = ArgbColor.__ne7f6c011776e8db7cd330b54(this.Border.acvn());
			// When the converted colour passes this check, a fixed colour is used instead.
			if (result.__n2c624232cdd221771294dfbb())
			{
				return ArgbColor.__n4fc82b26aecb47d2868c4efb;
			}
			return result;
		}
	}

	private float BaseWidth
	{
		get
		{
			return (float)this.Border.acve();
		}
	}

	private float LineWidth
	{
		get
		{
			return this.Border.acvk();
		}
	}

	/// <summary>
	/// Chooses the unit the style pattern is scaled by. Single-line styles use the full LineWidth,
	/// Thick, Hairline, Outset and Inset use 1, and multi-line and 3D styles use BaseWidth.
	/// </summary>
	private float UnitWidth
	{
		get
		{
			switch (this.Style)
			{
				case WelriTec.Documents.BorderStyle.Single:
				case WelriTec.Documents.BorderStyle.Dot:
				case WelriTec.Documents.BorderStyle.DashLargeGap:
				case WelriTec.Documents.BorderStyle.DotDash:
				case WelriTec.Documents.BorderStyle.DotDotDash:
				case WelriTec.Documents.BorderStyle.Wave:
				case WelriTec.Documents.BorderStyle.DoubleWave:
				case WelriTec.Documents.BorderStyle.DashSmallGap:
				case WelriTec.Documents.BorderStyle.DashDotStroker:
					return this.LineWidth;
				case WelriTec.Documents.BorderStyle.Thick:
				case WelriTec.Documents.BorderStyle.Hairline:
					return 1f;
				case WelriTec.Documents.BorderStyle.Double:
				case WelriTec.Documents.BorderStyle.Triple:
				case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
				case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
				case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
				case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
				case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
				case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
				case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
				case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
				case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
				case WelriTec.Documents.BorderStyle.Emboss3D:
				case WelriTec.Documents.BorderStyle.Engrave3D:
					return this.BaseWidth;
				case WelriTec.Documents.BorderStyle.Outset:
				case WelriTec.Documents.BorderStyle.Inset:
					return 1f;
				default:
					return this.LineWidth;
			}
		}
	}

	private WelriTec.Documents.BorderStyle Style
	{
		get
		{
			return this.Border.acvc();
		}
	}

	private bool IsArtBorder
	{
		get
		{
			return this.Border.acvh();
		}
	}

	/// <summary>
	/// Only Bottom and Right edges get a shadow, and only when Border.acvq() is true.
	/// </summary>
	private bool HasShadow
	{
		get
		{
			if (!this.Border.acvq())
			{
				return false;
			}
			if (this.Side == WelriTec.Fields.Shape.BorderType.Bottom)
			{
				return true;
			}
			return this.Side == WelriTec.Fields.Shape.BorderType.Right;
		}
	}

	private bool IsHorizontal
	{
		get
		{
			switch (this.Side)
			{
				case WelriTec.Fields.Shape.BorderType.Top:
				case WelriTec.Fields.Shape.BorderType.Bottom:
				case WelriTec.Fields.Shape.BorderType.Horizontal:
					return true;
				case WelriTec.Fields.Shape.BorderType.Left:
				case WelriTec.Fields.Shape.BorderType.Right:
				case WelriTec.Fields.Shape.BorderType.Vertical:
					return false;
				default:
					return false;
			}
		}
	}

	/// <summary>
	/// Bottom falls through to false, so every known side is horizontal-type or vertical-type but
	/// never both.
	/// </summary>
	private bool IsVertical
	{
		get
		{
			switch (this.Side)
			{
				case WelriTec.Fields.Shape.BorderType.Top:
				case WelriTec.Fields.Shape.BorderType.Horizontal:
					return false;
				case WelriTec.Fields.Shape.BorderType.Bottom:
					break;
				case WelriTec.Fields.Shape.BorderType.Left:
				case WelriTec.Fields.Shape.BorderType.Right:
				case WelriTec.Fields.Shape.BorderType.Vertical:
					return true;
				default:
					break;
			}
			return false;
		}
	}

	private BorderBox startBox;

	private BorderBox endBox;

	/// <summary>
	/// Working endpoint coordinates; the adjust steps, Offset and DrawShadow all move them in
	/// place.
	/// </summary>
	private float startX;

	private float startY;

	private float endX;

	private float endY;

	private bool joinCorners;

	private bool innerVertical;

	/// <summary>
	/// Each entry is the number of trailing pattern widths by which the stroke at that index
	/// extends at a joined corner; the zero entries belong to the positions that DrawLines does not
	/// draw.
	/// </summary>
	private static readonly int[] tripleOrderFirst = new int[] { 3, 0, 1 };

	private static readonly int[] tripleOrderSecond = new int[] { 1, 0, 3 };

	private static readonly int[] tripleOrderThird = new int[] { 1, 0, 1 };

	private static readonly int[] fiveOrderFirst = new int[] { 5, 0, 3, 0, 1 };

	private static readonly int[] fiveOrderSecond = new int[] { 1, 0, 3, 0, 5 };

	private static readonly int[] fiveOrderThird = new int[] { 1, 0, 3, 0, 1 };
}
