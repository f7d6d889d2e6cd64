/*
 * Builds one straight GraphicsPath segment for a shape node and draws it with anti-aliasing.
 * CreatePath reads values from Item and Item.apvf() and picks one of three cases. It draws a
 * vertical line when apve() is at most afuv(), a horizontal line when apvg() is at most afuv(),
 * and a diagonal across the bounds otherwise. In each case a PaintSource value chooses inset
 * amounts scaled by afuv(); that value comes from afuz() if nonzero, else afuw() if nonzero, else
 * 1. Item.Level then chooses which end the line starts from. Render saves the canvas smoothing
 * mode, draws through DrawShape unless afuo() is true, and restores the mode.
 */
namespace LordeTo {
	
	
	/// <summary>
	/// Renderer whose path is a single line segment; Item, Canvas, OriginX and OriginY used below
	/// are inherited from ShapeRenderer2.
	/// </summary>
	internal class FramePathShape : ShapeRenderer2 {
		/// <summary>
		/// Passes canvas, origin and node straight to the base constructor and adds no state of its
		/// own.
		/// </summary>
		internal FramePathShape(Canvas context, float originX, float originY, ShapeNode node) : 
				base(context, originX, originY, node) {
		}
		/// <summary>
		/// Returns a path holding at most one line. Width and height of bounds set the centre and
		/// far edges, while apvh() and apvj() give the base x and y of every point.
		/// </summary>
		internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
			// offsetX and offsetY stay zero throughout, so every point is placed from apvh() and
			// apvj() alone.
			float offsetX = 0f;
			float offsetY = 0f;
			// Defaults to 1. The diagonal branch has its own case for 1, while the vertical and
			// horizontal branches send 1 to their default case.
			PaintSource style = (PaintSource)1;
			bool hasPrimaryStyle = false;
			bool hasSecondaryStyle = false;
			// A nonzero afuw() sets the style and marks hasPrimaryStyle.
			if ( (int)Item.apvf().afuw() != 0 ) {
				style = Item.apvf().afuw();
				hasPrimaryStyle = true;
			}
			// afuz() is checked second, so when both are nonzero afuz() wins while both flags stay
			// true, and both flags then still change the insets below. Example: afuw() giving 3
			// and afuz() giving 4 yields style 4 with both flags set.
			if ( (int)Item.apvf().afuz() != 0 ) {
				style = Item.apvf().afuz();
				hasSecondaryStyle = true;
			}
			// The path exists before the afuo() test, so callers get an empty path rather than
			// null when nothing is drawn.
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			// When afuo() is true no line is added; Render skips drawing on the same test.
			if ( Item.apvf().afuo() ) {
				return path;
			}
			System.Drawing.PointF start = default(System.Drawing.PointF);
			System.Drawing.PointF end = default(System.Drawing.PointF);
			int orientation;
			// Vertical case. The line runs at x = apvh() + bounds.Width/2, from y = apvj() to
			// apvj() + apvg(), and some styles push it down.
			if ( Item.apve() <= Item.apvf().afuv() ) {
				switch ( style ) {
					case (PaintSource)3:
						if ( Item.apvf().afuv() <= 1f ) {
							if ( hasPrimaryStyle ) {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvf().afuv() * 5f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg() + Item.apvf().afuv() * 5f);
							}
							else {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg());
							}
						}
						else if ( hasPrimaryStyle || !hasSecondaryStyle ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + 1.5f * Item.apvf().afuv() + 1f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg() + 1.5f * Item.apvf().afuv() + 1f);
						}
						else {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg());
						}
						break;
					case (PaintSource)4:
						// Style 4 thin case matches style 3: a 5*afuv() downward shift only when
						// hasPrimaryStyle is set.
						if ( Item.apvf().afuv() <= 1f ) {
							if ( hasPrimaryStyle ) {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvf().afuv() * 5f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg() + Item.apvf().afuv() * 5f);
							}
							else {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg());
							}
						}
						else if ( hasPrimaryStyle ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + 1.5f * Item.apvf().afuv() + 1f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg() + 1.5f * Item.apvf().afuv() + 1f);
						}
						else {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg());
						}
						break;
					case (PaintSource)5:
						// Style 5 with afuv() at most 1 puts the line at x = apvh() itself rather
						// than the centre. Above 1 it is centred and shifted down by afuv()/2, so
						// afuv() = 3 moves it 1.5.
						if ( Item.apvf().afuv() <= 1f ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY);
							end = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + Item.apvg());
						}
						else {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvf().afuv() / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg() + Item.apvf().afuv() / 2f);
						}
						break;
					// Any other style, including the default 1, draws the unshifted centre line.
					default:
						start = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY);
						end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width / 2f, Item.apvj() + offsetY + Item.apvg());
						break;
				}
				// Levels 1 and 4 run from the smaller y to the larger y. Every other Level,
				// including values outside 1 to 4, runs the other way.
				if ( Item.Level == 1 || Item.Level == 4 ) {
					path.AddLine(start, end);
				}
				else {
					path.AddLine(end, start);
				}
				return path;
			}
			// Horizontal case, reached only when the vertical test failed. The line lies at y =
			// apvj() + bounds.Height/2, between apvh() and apvh() + bounds.Width, with
			// style-dependent x insets.
			if ( Item.apvg() <= Item.apvf().afuv() ) {
				switch ( style ) {
					case (PaintSource)3:
						// Style 3 with afuv() at most 1 has three outcomes. Both flags trim both
						// ends by 5*afuv(). The primary flag alone moves both ends right by
						// 5*afuv(). Otherwise only the right end is trimmed. Example: afuv() = 0.8
						// and Width = 100 with both flags gives x from 4 to 96 past apvh().
						if ( Item.apvf().afuv() <= 1f ) {
							if ( hasPrimaryStyle && hasSecondaryStyle ) {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
							}
							else if ( hasPrimaryStyle ) {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width + Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
							}
							else {
								start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + bounds.Height / 2f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 5f * Item.apvf().afuv(), Item.apvj() + offsetY + bounds.Height / 2f);
							}
						}
						else if ( hasPrimaryStyle && hasSecondaryStyle ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + 1.5f * Item.apvf().afuv() + 1f, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - (1.5f * Item.apvf().afuv() + 1f), Item.apvj() + offsetY + bounds.Height / 2f);
						}
						else if ( hasPrimaryStyle ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + 1.5f * Item.apvf().afuv() + 1f, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width + 1.5f * Item.apvf().afuv() + 1f, Item.apvj() + offsetY + bounds.Height / 2f);
						}
						else {
							start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height / 2f);
						}
						break;
					case (PaintSource)4:
						// Style 4 at most 1 repeats style 3's thin rules exactly.
						if ( Item.apvf().afuv() <= 1f ) {
							if ( hasPrimaryStyle && hasSecondaryStyle ) {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
							}
							else if ( hasPrimaryStyle ) {
								start = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width + Item.apvf().afuv() * 5f, Item.apvj() + offsetY + bounds.Height / 2f);
							}
							else {
								start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + bounds.Height / 2f);
								end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 5f * Item.apvf().afuv(), Item.apvj() + offsetY + bounds.Height / 2f);
							}
						}
						else if ( hasPrimaryStyle && hasSecondaryStyle ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 1.5f + 1f, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - (Item.apvf().afuv() * 1.5f + 1f), Item.apvj() + offsetY + bounds.Height / 2f);
						}
						else if ( hasPrimaryStyle ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 1.5f + 1f, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width + Item.apvf().afuv() * 1.5f + 1f, Item.apvj() + offsetY + bounds.Height / 2f);
						}
						else {
							start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - (Item.apvf().afuv() * 1.5f + 1f), Item.apvj() + offsetY + bounds.Height / 2f);
						}
						break;
					case (PaintSource)5:
						// Style 5 spans the full width when afuv() is at most 1. Above 1 it trims
						// only the right end by afuv()/2.
						if ( Item.apvf().afuv() <= 1f ) {
							start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height / 2f);
						}
						else {
							start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + bounds.Height / 2f);
							end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() / 2f, Item.apvj() + offsetY + bounds.Height / 2f);
						}
						break;
					// Any other style, including 1, spans the full width with no inset.
					default:
						start = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + bounds.Height / 2f);
						end = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height / 2f);
						break;
				}
				// Levels 1 and 2 run from left to right; every other Level runs right to left.
				if ( Item.Level == 1 || Item.Level == 2 ) {
					path.AddLine(start, end);
				}
				else {
					path.AddLine(end, start);
				}
				return path;
			}
			// Diagonal case. In each array, slots 0 and 3 hold the ends of the top-left to
			// bottom-right diagonal, and slots 1 and 2 hold the bottom-left to top-right ends.
			// Only the array for the current style is filled.
			System.Drawing.PointF[] points1 = new System.Drawing.PointF[4];
			System.Drawing.PointF[] points3 = new System.Drawing.PointF[4];
			System.Drawing.PointF[] points5 = new System.Drawing.PointF[4];
			System.Drawing.PointF[] points4 = new System.Drawing.PointF[4];
			System.Drawing.PointF[] points2 = new System.Drawing.PointF[4];
			// A style outside 1 to 5, or a Level outside 1 to 4, matches no case and leaves the
			// path empty.
			switch ( style ) {
				case (PaintSource)1:
					// Style 1 handles each Level separately. For thin lines, comparing apve() with
					// apvg() decides whether insets move the ends along y (apve() larger) or along
					// x.
					orientation = Item.Level;
					switch ( orientation ) {
						case 1:
							// Above 1, when apve() is larger, the full corner-to-corner diagonal
							// is used. Otherwise the start moves right by afuv()/2 and the end
							// rises by afuv(). Example: afuv() = 2 moves the start 1 right and the
							// end 2 up.
							if ( Item.apvf().afuv() > 1f ) {
								if ( Item.apve() > Item.apvg() ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height);
								}
								else {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() / 2f, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - Item.apvf().afuv());
								}
							}
							else if ( Item.apve() > Item.apvg() ) {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + Item.apvf().afuv() * 4f);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - 4f * Item.apvf().afuv());
								}
								else if ( hasPrimaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + Item.apvf().afuv() * 4f);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - 1f * Item.apvf().afuv());
								}
								else {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - 4f * Item.apvf().afuv());
								}
							}
							else {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX + 4f * Item.apvf().afuv(), Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 4f * Item.apvf().afuv(), Item.apvj() + offsetY + bounds.Height);
								}
								else if ( hasPrimaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX + 4f * Item.apvf().afuv(), Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 1f * Item.apvf().afuv(), Item.apvj() + offsetY + bounds.Height);
								}
								else {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 4f * Item.apvf().afuv(), Item.apvj() + offsetY + bounds.Height);
								}
							}
							// Level 1 adds the line from the top-left end to the bottom-right end.
							path.AddLine(points1[0], points1[3]);
							break;
						case 2:
							// Above 1 this is the full bottom-left to top-right diagonal. At most
							// 1 the same flag-driven 4*afuv() insets apply, and the unflagged
							// branches add a fixed 1 to the bottom-left x.
							if ( Item.apvf().afuv() > 1f ) {
								points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj());
								points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
							}
							else if ( Item.apve() > Item.apvg() ) {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj() - 4f * Item.apvf().afuv());
									points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY + 4f * Item.apvf().afuv());
								}
								else if ( hasPrimaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj() - 4f * Item.apvf().afuv());
									points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
								}
								else {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX + 1f, bounds.Height + offsetY + Item.apvj());
									points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY + 4f * Item.apvf().afuv());
								}
							}
							else {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX + 4f * Item.apvf().afuv(), bounds.Height + offsetY + Item.apvj());
									points1[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX - 4f * Item.apvf().afuv(), Item.apvj() + offsetY);
								}
								else if ( hasPrimaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX + 4f * Item.apvf().afuv(), bounds.Height + offsetY + Item.apvj());
									points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
								}
								else {
									points1[1] = new System.Drawing.PointF(Item.apvh() + 1f + offsetX, bounds.Height + offsetY + Item.apvj());
									points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh() - 4f * Item.apvf().afuv(), Item.apvj() + offsetY);
								}
							}
							// Level 2 runs from bottom-left to top-right.
							path.AddLine(points1[1], points1[2]);
							break;
						case 3:
							// Unlike Level 1, Level 3 above 1 always uses the afuv()/2 and afuv()
							// insets without testing apve() against apvg(). Its thin branches
							// place the 4*afuv(), 1*afuv() and fixed 1 amounts at different ends
							// than Level 1.
							if ( Item.apvf().afuv() > 1f ) {
								points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() / 2f, Item.apvj() + offsetY);
								points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - Item.apvf().afuv());
							}
							else if ( Item.apve() > Item.apvg() ) {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + 4f * Item.apvf().afuv());
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - 4f * Item.apvf().afuv());
								}
								else if ( hasPrimaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - 4f * Item.apvf().afuv());
								}
								else {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + 4f * Item.apvf().afuv());
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - 1f);
								}
							}
							else {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 4f, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() * 4f, Item.apvj() + offsetY + bounds.Height);
								}
								else if ( hasPrimaryStyle ) {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 1f, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() * 4f, Item.apvj() + offsetY + bounds.Height);
								}
								else {
									points1[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 4f, Item.apvj() + offsetY);
									points1[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() * 1f, Item.apvj() + offsetY + bounds.Height);
								}
							}
							// Added reversed, from bottom-right to top-left.
							path.AddLine(points1[3], points1[0]);
							break;
						case 4:
							// Above 1 this is the full diagonal as in Level 2. At most 1 the
							// primary and unflagged branches swap which end receives the 4*afuv()
							// inset.
							if ( Item.apvf().afuv() > 1f ) {
								points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj());
								points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
							}
							else if ( Item.apve() > Item.apvg() ) {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj() - 4f * Item.apvf().afuv());
									points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY + 4f * Item.apvf().afuv());
								}
								else if ( hasPrimaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj());
									points1[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY + 4f * Item.apvf().afuv());
								}
								else {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj() - 4f * Item.apvf().afuv());
									points1[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
								}
							}
							else {
								if ( hasPrimaryStyle && hasSecondaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX + 4f * Item.apvf().afuv(), bounds.Height + offsetY + Item.apvj());
									points1[2] = new System.Drawing.PointF(bounds.Width - 4f * Item.apvf().afuv() + Item.apvh() + offsetX, Item.apvj() + offsetY);
								}
								else if ( hasPrimaryStyle ) {
									points1[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY);
									points1[2] = new System.Drawing.PointF(bounds.Width - 4f * Item.apvf().afuv() + Item.apvh() + offsetX, Item.apvj() + offsetY);
								}
								else {
									points1[1] = new System.Drawing.PointF(Item.apvh() + 4f * Item.apvf().afuv() + offsetX, bounds.Height + Item.apvj() + offsetY);
									points1[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY);
								}
							}
							// Added reversed, from top-right to bottom-left.
							path.AddLine(points1[2], points1[1]);
							break;
					}
					break;
				// In style 2, Levels 1 and 3 share point math and differ only in direction, as do
				// Levels 2 and 4. The flags play no part here.
				case (PaintSource)2:
					orientation = Item.Level;
					switch ( orientation ) {
						case 1:
						case 3:
							// Above 1, the top-left end moves in by afuv()/2 on both axes while
							// the other end stays at the corner; afuv() = 3 moves it by 1.5.
							if ( Item.apvf().afuv() > 1f ) {
								points2[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() / 2f, Item.apvj() + offsetY + Item.apvf().afuv() / 2f);
								points2[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height);
							}
							else if ( Item.apve() > Item.apvg() ) {
								points2[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + Item.apvf().afuv() * 4f);
								points2[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - 4f * Item.apvf().afuv());
							}
							else {
								points2[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 4f, Item.apvj() + offsetY);
								points2[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() * 4f, Item.apvj() + offsetY + bounds.Height);
							}
							// Level 1 runs top-left to bottom-right; Level 3 runs the reverse.
							if ( orientation == 1 ) {
								path.AddLine(points2[0], points2[3]);
							}
							else {
								path.AddLine(points2[3], points2[0]);
							}
							break;
						case 2:
						case 4:
							// Above 1 this is the full bottom-left to top-right diagonal. At most
							// 1 it uses the same 4*afuv() axis choice as above.
							if ( Item.apvf().afuv() > 1f ) {
								points2[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + offsetY + Item.apvj());
								points2[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
							}
							else if ( Item.apve() > Item.apvg() ) {
								points2[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY - Item.apvf().afuv() * 4f);
								points2[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY + 4f * Item.apvf().afuv());
							}
							else {
								points2[1] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 4f, bounds.Height + offsetY + Item.apvj());
								points2[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX - Item.apvf().afuv() * 4f, Item.apvj() + offsetY);
							}
							// Level 2 runs bottom-left to top-right; Level 4 runs the reverse.
							if ( orientation == 2 ) {
								path.AddLine(points2[1], points2[2]);
							}
							else {
								path.AddLine(points2[2], points2[1]);
							}
							break;
					}
					break;
				// In style 3, the bottom-right y for Levels 1 and 3 uses apvg() instead of
				// bounds.Height. In the thin case it adds 4*afuv() to that y while insetting the
				// other coordinates.
				case (PaintSource)3:
					orientation = Item.Level;
					switch ( orientation ) {
						case 1:
						case 3:
							if ( Item.apvf().afuv() > 1f ) {
								points3[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() / 2f, Item.apvj() + offsetY + Item.apvf().afuv() / 2f);
								points3[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + Item.apvg());
							}
							else {
								points3[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 4f, Item.apvj() + offsetY + Item.apvf().afuv() * 4f);
								points3[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 4f * Item.apvf().afuv(), Item.apvj() + offsetY + Item.apvg() + 4f * Item.apvf().afuv());
							}
							if ( orientation == 1 ) {
								path.AddLine(points3[0], points3[3]);
							}
							else {
								path.AddLine(points3[3], points3[0]);
							}
							break;
						case 2:
						case 4:
							// For Levels 2 and 4, above 1 gives the full diagonal. At most 1 moves
							// both ends inward by 4*afuv() on both axes, with no apve() test.
							if ( Item.apvf().afuv() > 1f ) {
								points3[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY);
								points3[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
							}
							else {
								points3[1] = new System.Drawing.PointF(Item.apvh() + offsetX + 4f * Item.apvf().afuv(), bounds.Height + Item.apvj() - 4f * Item.apvf().afuv() + offsetY);
								points3[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() - 4f * Item.apvf().afuv() + offsetX, Item.apvj() + 4f * Item.apvf().afuv() + offsetY);
							}
							if ( orientation == 2 ) {
								path.AddLine(points3[1], points3[2]);
							}
							else {
								path.AddLine(points3[2], points3[1]);
							}
							break;
					}
					break;
				// Above 1, the start moves in by afuv()/2 and the end moves in by 1.5*afuv()+1 on
				// both axes; afuv() = 2 gives 1 and 4. At most 1, both ends move in by 5*afuv().
				case (PaintSource)4:
					orientation = Item.Level;
					switch ( orientation ) {
						case 1:
						case 3:
							if ( Item.apvf().afuv() > 1f ) {
								points4[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() / 2f, Item.apvj() + offsetY + Item.apvf().afuv() / 2f);
								points4[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 1.5f * Item.apvf().afuv() - 1f, Item.apvj() + offsetY + bounds.Height - 1.5f * Item.apvf().afuv() - 1f);
							}
							else {
								points4[0] = new System.Drawing.PointF(Item.apvh() + offsetX + 5f * Item.apvf().afuv(), Item.apvj() + offsetY + 5f * Item.apvf().afuv());
								points4[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - 5f * Item.apvf().afuv(), Item.apvj() + offsetY + bounds.Height - 5f * Item.apvf().afuv());
							}
							if ( orientation == 1 ) {
								path.AddLine(points4[0], points4[3]);
							}
							else {
								path.AddLine(points4[3], points4[0]);
							}
							break;
						case 2:
						case 4:
							// Above 1 this is the full bottom-left to top-right diagonal. At most
							// 1, both ends move inward by 5*afuv() on both axes.
							if ( Item.apvf().afuv() > 1f ) {
								points4[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY);
								points4[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh(), Item.apvj() + offsetY);
							}
							else {
								points4[1] = new System.Drawing.PointF(Item.apvh() + offsetX + 5f * Item.apvf().afuv(), bounds.Height + Item.apvj() + offsetY - 5f * Item.apvf().afuv());
								points4[2] = new System.Drawing.PointF(bounds.Width + offsetX + Item.apvh() - 5f * Item.apvf().afuv(), Item.apvj() + offsetY + 5f * Item.apvf().afuv());
							}
							if ( orientation == 2 ) {
								path.AddLine(points4[1], points4[2]);
							}
							else {
								path.AddLine(points4[2], points4[1]);
							}
							break;
					}
					break;
				// In style 5, above 1 both ends of the Levels 1 and 3 diagonal move inward by
				// afuv()/2 on each axis. At most 1, the 4*afuv() inset follows the apve()/apvg()
				// axis test.
				case (PaintSource)5:
					orientation = Item.Level;
					switch ( orientation ) {
						case 1:
						case 3:
							if ( Item.apvf().afuv() > 1f ) {
								points5[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() / 2f, Item.apvj() + offsetY + Item.apvf().afuv() / 2f);
								points5[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() / 2f, Item.apvj() + offsetY + bounds.Height - Item.apvf().afuv() / 2f);
							}
							else if ( Item.apve() > Item.apvg() ) {
								points5[0] = new System.Drawing.PointF(Item.apvh() + offsetX, Item.apvj() + offsetY + Item.apvf().afuv() * 4f);
								points5[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width, Item.apvj() + offsetY + bounds.Height - Item.apvf().afuv() * 4f);
							}
							else {
								points5[0] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 4f, Item.apvj() + offsetY);
								points5[3] = new System.Drawing.PointF(Item.apvh() + offsetX + bounds.Width - Item.apvf().afuv() * 4f, Item.apvj() + offsetY + bounds.Height);
							}
							if ( orientation == 1 ) {
								path.AddLine(points5[0], points5[3]);
							}
							else {
								path.AddLine(points5[3], points5[0]);
							}
							break;
						// Style 5 handles Level 2 apart from Level 4 because their thicker cases
						// differ.
						case 2:
							if ( Item.apvf().afuv() > 1f ) {
								points5[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY);
								points5[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY);
							}
							else if ( Item.apve() > Item.apvg() ) {
								points5[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY - Item.apvf().afuv() * 4f);
								points5[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY + 4f * Item.apvf().afuv());
							}
							else {
								points5[1] = new System.Drawing.PointF(Item.apvh() + offsetX + 4f * Item.apvf().afuv(), bounds.Height + Item.apvj() + offsetY);
								points5[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX - 4f * Item.apvf().afuv(), Item.apvj() + offsetY);
							}
							path.AddLine(points5[1], points5[2]);
							break;
						case 4:
							// Level 4 above 1 raises the bottom-left end by 4*afuv() only when
							// apve() is larger, so afuv() = 2 raises it 8. Otherwise it uses the
							// full diagonal.
							if ( Item.apvf().afuv() > 1f ) {
								if ( Item.apve() > Item.apvg() ) {
									points5[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY - Item.apvf().afuv() * 4f);
									points5[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY);
								}
								else {
									points5[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY);
									points5[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY);
								}
							}
							else if ( Item.apve() > Item.apvg() ) {
								points5[1] = new System.Drawing.PointF(Item.apvh() + offsetX, bounds.Height + Item.apvj() + offsetY - Item.apvf().afuv() * 4f);
								points5[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX, Item.apvj() + offsetY + Item.apvf().afuv() * 4f);
							}
							else {
								points5[1] = new System.Drawing.PointF(Item.apvh() + offsetX + Item.apvf().afuv() * 4f, bounds.Height + offsetY + Item.apvj());
								points5[2] = new System.Drawing.PointF(bounds.Width + Item.apvh() + offsetX - Item.apvf().afuv() * 4f, Item.apvj() + offsetY);
							}
							// Added from top-right to bottom-left.
							path.AddLine(points5[2], points5[1]);
							break;
					}
					break;
			}
			// Reached after any diagonal case; the path is empty when no case matched.
			return path;
		}
		/// <summary>
		/// Forces anti-aliasing for this draw and restores the previous mode afterwards, so the
		/// smoothing change does not outlast this call on the shared Canvas.
		/// </summary>
		internal override void Render() {
			System.Drawing.Drawing2D.SmoothingMode previousMode = Canvas.SmoothingMode();
			Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			// Same afuo() test that makes CreatePath return an empty path. When it is true nothing
			// is drawn, but the smoothing mode is still restored.
			if ( !Item.apvf().afuo() ) {
				// Size comes from Item.OuterBounds and position from the stored origin.
				this.DrawShape(Canvas, OriginX, OriginY, Item.OuterBounds.Width, Item.OuterBounds.Height);
			}
			Canvas.SetSmoothingMode(previousMode);
		}
	}
}
