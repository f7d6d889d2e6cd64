/*
 * Builds and draws one straight stroke for a line shape, placing its two endpoints inside the
 * shape's bounds from the line weight, the arrowheads present and a flip code. CreateBasePath
 * picks one of three layouts: a vertical segment when the width is no larger than the weight, a
 * horizontal one when the height is, and otherwise a diagonal between opposite corners of the
 * bounds. Within each layout the arrow kind and the weight decide how far each endpoint is shifted
 * or pulled in from the edges, and the flip code decides the corner pair and which end the path
 * starts from. DrawShape switches the canvas to antialiased smoothing, draws the outline only when
 * the line is not none, and then restores the earlier smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Declares no fields of its own; the geometry is read from the base class's Shape, and drawing
/// goes through its Canvas, Left and Top.
/// </summary>
internal class OutlineShape2 : ShapeRenderer7
{
   /// <summary>
   /// Hands the canvas, position and style straight to the base constructor and does no setup of
   /// its own.
   /// </summary>
   internal OutlineShape2(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
   {
   }

   /// <summary>
   /// Returns a new path holding one segment, or an empty path when the line is none or, in the
   /// diagonal layout, when Flip is not 1 to 4. The width and height come from bounds, but the
   /// origin comes from Shape.X() and Shape.Y(), not from bounds.X and bounds.Y.
   /// </summary>
   internal override GraphicsPath CreateBasePath(RectangleF bounds)
   {
      // Both offsets stay zero, so the origin used below is exactly Shape.X(), Shape.Y().
      float offsetX = 0f;
      float offsetY = 0f;
      // A single arrow kind drives every offset: the begin arrow is read first and the end arrow
      // overwrites it when set, so with arrows on both ends the end arrow's kind wins. The two
      // flags record only whether each end has any arrow.
      StateKind arrowKind = StateKind.None;
      bool hasBeginArrow = false;
      bool hasEndArrow = false;
      if (Shape.Line().BeginArrow() != StateKind.None)
      {
         arrowKind = Shape.Line().BeginArrow();
         hasBeginArrow = true;
      }
      if (Shape.Line().EndArrow() != StateKind.None)
      {
         arrowKind = Shape.Line().EndArrow();
         hasEndArrow = true;
      }
      // The path is created before the none test so that a none line still returns an empty,
      // usable path and never null.
      GraphicsPath path = new GraphicsPath();
      if (Shape.Line().IsNone())
      {
         return path;
      }
      PointF start = default(PointF);
      PointF end = default(PointF);
      float originX = Shape.X() + offsetX;
      float originY = Shape.Y() + offsetY;
      // The weight both chooses the layout and scales most of the insets below, so a change in
      // weight can move a shape into another layout.
      float weight = Shape.Line().Weight();
      // The vertical test runs first, so a shape that is both narrow and short, such as 2 by 2
      // with weight 3, takes the vertical layout.
      if (Shape.Width() <= weight)
      {
         // The segment runs down the middle of the bounds width; for example originX 10 and width
         // 4 give x = 12.
         float centerX = originX + bounds.Width / 2f;
         switch (arrowKind)
         {
            // arrowKind is only Diamond when at least one end has an arrow, so the test
            // "hasBeginArrow || !hasEndArrow" below holds exactly when there is a begin arrow. In
            // this layout the segment is moved down as a whole, keeping its length, rather than
            // shortened.
            case StateKind.Diamond:
               if (weight <= 1f)
               {
                  if (hasBeginArrow)
                  {
                     // A thin stroke with a begin arrow moves both ends down by 5 × weight; weight
                     // 1 and height 50 give y from originY + 5 to originY + 55.
                     start = new PointF(centerX, originY + weight * 5f);
                     end = new PointF(centerX, originY + Shape.Height() + weight * 5f);
                  }
                  else
                  {
                     // With only an end arrow the thin segment spans the full height unchanged.
                     start = new PointF(centerX, originY);
                     end = new PointF(centerX, originY + Shape.Height());
                  }
               }
               else if (hasBeginArrow || !hasEndArrow)
               {
                  // A thick stroke with a begin arrow moves both ends down by 1.5 × weight + 1;
                  // weight 4 gives a shift of 7.
                  start = new PointF(centerX, originY + 1.5f * weight + 1f);
                  end = new PointF(centerX, originY + Shape.Height() + 1.5f * weight + 1f);
               }
               else
               {
                  // With only an end arrow the thick segment spans the full height unchanged.
                  start = new PointF(centerX, originY);
                  end = new PointF(centerX, originY + Shape.Height());
               }
               break;
            // Oval uses the same numbers as Diamond in this layout, with the begin-arrow test
            // written out directly.
            case StateKind.Oval:
               if (weight <= 1f)
               {
                  if (hasBeginArrow)
                  {
                     start = new PointF(centerX, originY + weight * 5f);
                     end = new PointF(centerX, originY + Shape.Height() + weight * 5f);
                  }
                  else
                  {
                     start = new PointF(centerX, originY);
                     end = new PointF(centerX, originY + Shape.Height());
                  }
               }
               else if (hasBeginArrow)
               {
                  start = new PointF(centerX, originY + 1.5f * weight + 1f);
                  end = new PointF(centerX, originY + Shape.Height() + 1.5f * weight + 1f);
               }
               else
               {
                  start = new PointF(centerX, originY);
                  end = new PointF(centerX, originY + Shape.Height());
               }
               break;
            // Open ignores which ends carry arrows: a thin stroke spans the full height, and a
            // thicker one moves down by half the weight, so weight 6 shifts both ends by 3.
            case StateKind.Open:
               if (weight <= 1f)
               {
                  start = new PointF(centerX, originY);
                  end = new PointF(centerX, originY + Shape.Height());
               }
               else
               {
                  start = new PointF(centerX, originY + weight / 2f);
                  end = new PointF(centerX, originY + Shape.Height() + weight / 2f);
               }
               break;
            // Covers no arrows, Stealth and any other kind: the segment spans the full height with
            // no shift.
            default:
               start = new PointF(centerX, originY);
               end = new PointF(centerX, originY + Shape.Height());
               break;
         }
         // Flip 1 or 4 starts the path at the top; every other value, including ones outside 1 to
         // 4, starts it at the bottom.
         if (Shape.Flip == 1 || Shape.Flip == 4)
         {
            path.AddLine(start, end);
         }
         else
         {
            path.AddLine(end, start);
         }
      }
      else if (Shape.Height() <= weight)
      {
         // Reached only when the width exceeds the weight and the height does not; the y sits at
         // mid height, so originY 20 and height 2 give y = 21.
         float centerY = originY + bounds.Height / 2f;
         switch (arrowKind)
         {
            // Unlike the vertical layout, this one separates three cases: arrows on both ends pull
            // both ends in, a begin arrow alone shifts the whole segment right, and an end arrow
            // alone pulls in only the right end.
            case StateKind.Diamond:
               if (weight <= 1f)
               {
                  if (hasBeginArrow && hasEndArrow)
                  {
                     // Thin with both arrows: weight 1 and width 80 give x from originX + 5 to
                     // originX + 75.
                     start = new PointF(originX + weight * 5f, centerY);
                     end = new PointF(originX + bounds.Width - weight * 5f, centerY);
                  }
                  else if (hasBeginArrow)
                  {
                     // Thin with only a begin arrow: both ends move right by 5 × weight, so with
                     // width 80 the right end reaches originX + 85, past the bounds.
                     start = new PointF(originX + weight * 5f, centerY);
                     end = new PointF(originX + bounds.Width + weight * 5f, centerY);
                  }
                  else
                  {
                     // Thin with only an end arrow: the left end stays on the edge and the right
                     // end comes in by 5 × weight.
                     start = new PointF(originX, centerY);
                     end = new PointF(originX + bounds.Width - 5f * weight, centerY);
                  }
               }
               else if (hasBeginArrow && hasEndArrow)
               {
                  // Thick with both arrows: each end comes in by 1.5 × weight + 1; weight 2 and
                  // width 80 give x from originX + 4 to originX + 76.
                  start = new PointF(originX + 1.5f * weight + 1f, centerY);
                  end = new PointF(originX + bounds.Width - (1.5f * weight + 1f), centerY);
               }
               else if (hasBeginArrow)
               {
                  // Thick with only a begin arrow: the whole segment moves right by 1.5 × weight +
                  // 1, keeping its length.
                  start = new PointF(originX + 1.5f * weight + 1f, centerY);
                  end = new PointF(originX + bounds.Width + 1.5f * weight + 1f, centerY);
               }
               else
               {
                  // Thick with only an end arrow: in the Diamond case the segment keeps the full
                  // width, unlike the Oval case below.
                  start = new PointF(originX, centerY);
                  end = new PointF(originX + bounds.Width, centerY);
               }
               break;
            // Oval matches Diamond in this layout except for a thick stroke with only an end
            // arrow.
            case StateKind.Oval:
               if (weight <= 1f)
               {
                  if (hasBeginArrow && hasEndArrow)
                  {
                     start = new PointF(originX + weight * 5f, centerY);
                     end = new PointF(originX + bounds.Width - weight * 5f, centerY);
                  }
                  else if (hasBeginArrow)
                  {
                     start = new PointF(originX + weight * 5f, centerY);
                     end = new PointF(originX + bounds.Width + weight * 5f, centerY);
                  }
                  else
                  {
                     start = new PointF(originX, centerY);
                     end = new PointF(originX + bounds.Width - 5f * weight, centerY);
                  }
               }
               else if (hasBeginArrow && hasEndArrow)
               {
                  start = new PointF(originX + weight * 1.5f + 1f, centerY);
                  end = new PointF(originX + bounds.Width - (weight * 1.5f + 1f), centerY);
               }
               else if (hasBeginArrow)
               {
                  start = new PointF(originX + weight * 1.5f + 1f, centerY);
                  end = new PointF(originX + bounds.Width + weight * 1.5f + 1f, centerY);
               }
               else
               {
                  // Thick Oval with only an end arrow pulls the right end in by 1.5 × weight + 1;
                  // weight 3 gives 5.5.
                  start = new PointF(originX, centerY);
                  end = new PointF(originX + bounds.Width - (weight * 1.5f + 1f), centerY);
               }
               break;
            // Open ignores which ends carry arrows: a thin stroke spans the full width, and a
            // thicker one pulls in only the right end by half the weight.
            case StateKind.Open:
               if (weight <= 1f)
               {
                  start = new PointF(originX, centerY);
                  end = new PointF(originX + bounds.Width, centerY);
               }
               else
               {
                  start = new PointF(originX, centerY);
                  end = new PointF(originX + bounds.Width - weight / 2f, centerY);
               }
               break;
            // Covers no arrows, Stealth and any other kind: the full width with no inset.
            default:
               start = new PointF(originX, centerY);
               end = new PointF(originX + bounds.Width, centerY);
               break;
         }
         // Here Flip 1 or 2 starts the path at the left and every other value at the right, a
         // different pairing from the vertical layout's 1 or 4.
         if (Shape.Flip == 1 || Shape.Flip == 2)
         {
            path.AddLine(start, end);
         }
         else
         {
            path.AddLine(end, start);
         }
      }
      else
      {
         // The array index names a corner: 0 near the top left, 3 near the bottom right, 1 near
         // the bottom left and 2 near the top right. Each flip case fills only the two slots it
         // draws.
         PointF[] linePoints = new PointF[4];
         PointF[] diamondPoints = new PointF[4];
         PointF[] openPoints = new PointF[4];
         PointF[] ovalPoints = new PointF[4];
         PointF[] stealthPoints = new PointF[4];
         // wide decides which axis takes the thin-stroke insets; a square counts as not wide.
         bool wide = Shape.Width() > Shape.Height();
         switch (arrowKind)
         {
            // Stealth only gets its own handling in the diagonal layout; the vertical and
            // horizontal layouts treat it as the default.
            case StateKind.Stealth:
               // Flips 1 and 3 use the top-left to bottom-right diagonal, and 2 and 4 the
               // bottom-left to top-right one; 3 and 4 draw the same points as 1 and 2 in reverse.
               // Any other Flip value adds nothing, so the path stays empty.
               switch (Shape.Flip)
               {
                  case 1:
                     if (weight > 1f)
                     {
                        // Thick: only the top-left end comes in, by half the weight on both axes,
                        // while the bottom-right end sits on the corner; weight 4 moves the start
                        // by 2 and 2.
                        stealthPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        stealthPoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height);
                     }
                     else if (wide)
                     {
                        // Thin and wide: both ends come in vertically by 4 × weight; weight 1 and
                        // bounds 100 by 40 give (0, 4) to (100, 36) from the origin.
                        stealthPoints[0] = new PointF(originX, originY + weight * 4f);
                        stealthPoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - 4f * weight);
                     }
                     else
                     {
                        // Thin and not wide: the 4 × weight inset moves to the x axis instead.
                        stealthPoints[0] = new PointF(originX + weight * 4f, originY);
                        stealthPoints[3] = new PointF(originX + bounds.Width - weight * 4f, originY + bounds.Height);
                     }
                     // Flip 1 starts the path at the top-left end.
                     path.AddLine(stealthPoints[0], stealthPoints[3]);
                     break;
                  case 2:
                     if (weight > 1f)
                     {
                        // Thick with flip 2 uses the exact corners, with no half-weight inset as
                        // in flip 1.
                        stealthPoints[1] = new PointF(originX, originY + bounds.Height);
                        stealthPoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else if (wide)
                     {
                        stealthPoints[1] = new PointF(originX, originY + bounds.Height - weight * 4f);
                        stealthPoints[2] = new PointF(originX + bounds.Width, originY + 4f * weight);
                     }
                     else
                     {
                        stealthPoints[1] = new PointF(originX + weight * 4f, originY + bounds.Height);
                        stealthPoints[2] = new PointF(originX + bounds.Width - weight * 4f, originY);
                     }
                     // Flip 2 starts the path at the bottom-left end.
                     path.AddLine(stealthPoints[1], stealthPoints[2]);
                     break;
                  case 3:
                     if (weight > 1f)
                     {
                        stealthPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        stealthPoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height);
                     }
                     else if (wide)
                     {
                        stealthPoints[0] = new PointF(originX, originY + weight * 4f);
                        stealthPoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - weight * 4f);
                     }
                     else
                     {
                        stealthPoints[0] = new PointF(originX + weight * 4f, originY);
                        stealthPoints[3] = new PointF(originX + bounds.Width - weight * 4f, originY + bounds.Height);
                     }
                     // Same points as flip 1, but the path starts at the bottom-right end.
                     path.AddLine(stealthPoints[3], stealthPoints[0]);
                     break;
                  case 4:
                     if (weight > 1f)
                     {
                        stealthPoints[1] = new PointF(originX, originY + bounds.Height);
                        stealthPoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else if (wide)
                     {
                        stealthPoints[1] = new PointF(originX, originY + bounds.Height - 4f * weight);
                        stealthPoints[2] = new PointF(originX + bounds.Width, originY + 4f * weight);
                     }
                     else
                     {
                        stealthPoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height);
                        stealthPoints[2] = new PointF(originX + bounds.Width - 4f * weight, originY);
                     }
                     // Same points as flip 2, but the path starts at the top-right end.
                     path.AddLine(stealthPoints[2], stealthPoints[1]);
                     break;
               }
               break;
            // Diamond ignores wide. For flips 1 and 3 the bottom y comes from Shape.Height(),
            // while flips 2 and 4 use bounds.Height.
            case StateKind.Diamond:
               switch (Shape.Flip)
               {
                  case 1:
                     if (weight > 1f)
                     {
                        // Thick: only the top-left end comes in by half the weight; the other end
                        // sits on the corner.
                        diamondPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        diamondPoints[3] = new PointF(originX + bounds.Width, originY + Shape.Height());
                     }
                     else
                     {
                        // Thin diamond lines are inset by 4 × weight on both axes at both ends.
                        diamondPoints[0] = new PointF(originX + weight * 4f, originY + weight * 4f);
                        diamondPoints[3] = new PointF(originX + bounds.Width - 4f * weight, originY + Shape.Height() - 4f * weight);
                     }
                     path.AddLine(diamondPoints[0], diamondPoints[3]);
                     break;
                  // Flip 2 draws from the bottom-left end to the top-right end.
                  case 2:
                     if (weight > 1f)
                     {
                        // Thick with flip 2 uses the exact corners.
                        diamondPoints[1] = new PointF(originX, originY + bounds.Height);
                        diamondPoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else
                     {
                        // Thin: both ends come in by 4 × weight on both axes, so weight 1 and
                        // bounds 60 by 60 give (4, 56) to (56, 4).
                        diamondPoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height - 4f * weight);
                        diamondPoints[2] = new PointF(originX + bounds.Width - 4f * weight, originY + 4f * weight);
                     }
                     path.AddLine(diamondPoints[1], diamondPoints[2]);
                     break;
                  // Same points as flip 1, drawn from the bottom-right end.
                  case 3:
                     if (weight > 1f)
                     {
                        diamondPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        diamondPoints[3] = new PointF(originX + bounds.Width, originY + Shape.Height());
                     }
                     else
                     {
                        diamondPoints[0] = new PointF(originX + weight * 4f, originY + weight * 4f);
                        diamondPoints[3] = new PointF(originX + bounds.Width - weight * 4f, originY + Shape.Height() - 4f * weight);
                     }
                     path.AddLine(diamondPoints[3], diamondPoints[0]);
                     break;
                  // Same points as flip 2, drawn from the top-right end.
                  case 4:
                     if (weight > 1f)
                     {
                        diamondPoints[1] = new PointF(originX, originY + bounds.Height);
                        diamondPoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else
                     {
                        diamondPoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height - 4f * weight);
                        diamondPoints[2] = new PointF(originX + bounds.Width - 4f * weight, originY + 4f * weight);
                     }
                     path.AddLine(diamondPoints[2], diamondPoints[1]);
                     break;
               }
               break;
            // Oval ignores wide and uses larger insets than the other kinds.
            case StateKind.Oval:
               switch (Shape.Flip)
               {
                  case 1:
                     if (weight > 1f)
                     {
                        // Thick: the start comes in by half the weight and the end by 1.5 × weight
                        // + 1 on both axes; weight 2 and bounds 60 by 60 give (1, 1) to (56, 56).
                        ovalPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        ovalPoints[3] = new PointF(originX + bounds.Width - 1.5f * weight - 1f, originY + bounds.Height - 1.5f * weight - 1f);
                     }
                     else
                     {
                        // Thin: both ends come in by 5 × weight on both axes; weight 1 gives (5,
                        // 5) to (W − 5, H − 5).
                        ovalPoints[0] = new PointF(originX + 5f * weight, originY + 5f * weight);
                        ovalPoints[3] = new PointF(originX + bounds.Width - 5f * weight, originY + bounds.Height - 5f * weight);
                     }
                     path.AddLine(ovalPoints[0], ovalPoints[3]);
                     break;
                  case 2:
                     if (weight > 1f)
                     {
                        // Thick with flip 2 uses the exact corners, with no inset at either end.
                        ovalPoints[1] = new PointF(originX, originY + bounds.Height);
                        ovalPoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else
                     {
                        // Thin with flip 2: the same 5 × weight inset on both axes at both ends.
                        ovalPoints[1] = new PointF(originX + 5f * weight, originY + bounds.Height - 5f * weight);
                        ovalPoints[2] = new PointF(originX + bounds.Width - 5f * weight, originY + 5f * weight);
                     }
                     path.AddLine(ovalPoints[1], ovalPoints[2]);
                     break;
                  // Same points as flip 1, drawn from the bottom-right end.
                  case 3:
                     if (weight > 1f)
                     {
                        ovalPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        ovalPoints[3] = new PointF(originX + bounds.Width - 1.5f * weight - 1f, originY + bounds.Height - 1.5f * weight - 1f);
                     }
                     else
                     {
                        ovalPoints[0] = new PointF(originX + weight * 5f, originY + weight * 5f);
                        ovalPoints[3] = new PointF(originX + bounds.Width - weight * 5f, originY + bounds.Height - weight * 5f);
                     }
                     path.AddLine(ovalPoints[3], ovalPoints[0]);
                     break;
                  // Same points as flip 2, drawn from the top-right end.
                  case 4:
                     if (weight > 1f)
                     {
                        ovalPoints[1] = new PointF(originX, originY + bounds.Height);
                        ovalPoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else
                     {
                        ovalPoints[1] = new PointF(originX + 5f * weight, originY + bounds.Height - 5f * weight);
                        ovalPoints[2] = new PointF(originX + bounds.Width - 5f * weight, originY + 5f * weight);
                     }
                     path.AddLine(ovalPoints[2], ovalPoints[1]);
                     break;
               }
               break;
            // Open uses the wide test for thin strokes, and for thick strokes with flip 4.
            case StateKind.Open:
               switch (Shape.Flip)
               {
                  case 1:
                     if (weight > 1f)
                     {
                        // Thick: both ends come in by half the weight on both axes, so weight 4
                        // gives an inset of 2 at each end.
                        openPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        openPoints[3] = new PointF(originX + bounds.Width - weight / 2f, originY + bounds.Height - weight / 2f);
                     }
                     else if (wide)
                     {
                        // Thin and wide: a vertical inset of 4 × weight at both ends; when not
                        // wide the inset moves to the x axis.
                        openPoints[0] = new PointF(originX, originY + weight * 4f);
                        openPoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - weight * 4f);
                     }
                     else
                     {
                        openPoints[0] = new PointF(originX + weight * 4f, originY);
                        openPoints[3] = new PointF(originX + bounds.Width - weight * 4f, originY + bounds.Height);
                     }
                     path.AddLine(openPoints[0], openPoints[3]);
                     break;
                  case 2:
                     if (weight > 1f)
                     {
                        // Thick with flip 2 uses the exact corners.
                        openPoints[1] = new PointF(originX, originY + bounds.Height);
                        openPoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else if (wide)
                     {
                        openPoints[1] = new PointF(originX, originY + bounds.Height - weight * 4f);
                        openPoints[2] = new PointF(originX + bounds.Width, originY + 4f * weight);
                     }
                     else
                     {
                        openPoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height);
                        openPoints[2] = new PointF(originX + bounds.Width - 4f * weight, originY);
                     }
                     path.AddLine(openPoints[1], openPoints[2]);
                     break;
                  // Same points as flip 1, drawn from the bottom-right end.
                  case 3:
                     if (weight > 1f)
                     {
                        openPoints[0] = new PointF(originX + weight / 2f, originY + weight / 2f);
                        openPoints[3] = new PointF(originX + bounds.Width - weight / 2f, originY + bounds.Height - weight / 2f);
                     }
                     else if (wide)
                     {
                        openPoints[0] = new PointF(originX, originY + weight * 4f);
                        openPoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - weight * 4f);
                     }
                     else
                     {
                        openPoints[0] = new PointF(originX + weight * 4f, originY);
                        openPoints[3] = new PointF(originX + bounds.Width - weight * 4f, originY + bounds.Height);
                     }
                     path.AddLine(openPoints[3], openPoints[0]);
                     break;
                  // Same corner pair as flip 2, drawn from the top-right end, but the thick case
                  // differs from flip 2.
                  case 4:
                     if (weight > 1f)
                     {
                        // Thick and wide: only the bottom-left end is raised, by 4 × weight, so
                        // weight 2 lifts it by 8; when not wide both ends sit on the corners.
                        if (wide)
                        {
                           openPoints[1] = new PointF(originX, originY + bounds.Height - weight * 4f);
                           openPoints[2] = new PointF(originX + bounds.Width, originY);
                        }
                        else
                        {
                           openPoints[1] = new PointF(originX, originY + bounds.Height);
                           openPoints[2] = new PointF(originX + bounds.Width, originY);
                        }
                     }
                     else if (wide)
                     {
                        openPoints[1] = new PointF(originX, originY + bounds.Height - weight * 4f);
                        openPoints[2] = new PointF(originX + bounds.Width, originY + weight * 4f);
                     }
                     else
                     {
                        openPoints[1] = new PointF(originX + weight * 4f, originY + bounds.Height);
                        openPoints[2] = new PointF(originX + bounds.Width - weight * 4f, originY);
                     }
                     path.AddLine(openPoints[2], openPoints[1]);
                     break;
               }
               break;
            // Covers no arrows and any arrow kind not handled above. Here the flags matter: both
            // arrows, no begin arrow (which also covers a line with no arrows at all) and a begin
            // arrow only each get their own endpoints.
            default:
               switch (Shape.Flip)
               {
                  case 1:
                     if (weight > 1f)
                     {
                        // Thick and wide uses the exact corners; when not wide the start moves
                        // right by half the weight and the end rises by the full weight.
                        if (wide)
                        {
                           linePoints[0] = new PointF(originX, originY);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height);
                        }
                        else
                        {
                           linePoints[0] = new PointF(originX + weight / 2f, originY);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - weight);
                        }
                     }
                     else if (wide)
                     {
                        // Thin, wide, both arrows: both ends come in vertically by 4 × weight;
                        // weight 1 and 100 by 40 give (0, 4) to (100, 36).
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[0] = new PointF(originX, originY + weight * 4f);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - 4f * weight);
                        }
                        else if (!hasBeginArrow)
                        {
                           // No begin arrow: the start stays on the top-left corner and only the
                           // end rises by 4 × weight.
                           linePoints[0] = new PointF(originX, originY);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - 4f * weight);
                        }
                        else
                        {
                           // Begin arrow only: the start drops by 4 × weight but the end rises by
                           // just the weight; weight 1 gives y 4 at the start and H − 1 at the
                           // end.
                           linePoints[0] = new PointF(originX, originY + weight * 4f);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - weight);
                        }
                     }
                     else
                     {
                        // Not wide: the same three cases with the insets on the x axis.
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[0] = new PointF(originX + 4f * weight, originY);
                           linePoints[3] = new PointF(originX + bounds.Width - 4f * weight, originY + bounds.Height);
                        }
                        else if (!hasBeginArrow)
                        {
                           linePoints[0] = new PointF(originX, originY);
                           linePoints[3] = new PointF(originX + bounds.Width - 4f * weight, originY + bounds.Height);
                        }
                        else
                        {
                           linePoints[0] = new PointF(originX + 4f * weight, originY);
                           linePoints[3] = new PointF(originX + bounds.Width - weight, originY + bounds.Height);
                        }
                     }
                     path.AddLine(linePoints[0], linePoints[3]);
                     break;
                  case 2:
                     // Thick with flip 2 uses the exact corners whether wide or not.
                     if (weight > 1f)
                     {
                        linePoints[1] = new PointF(originX, originY + bounds.Height);
                        linePoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else if (wide)
                     {
                        // Thin, wide, both arrows: the bottom-left end rises and the top-right end
                        // drops, each by 4 × weight.
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[1] = new PointF(originX, originY + bounds.Height - 4f * weight);
                           linePoints[2] = new PointF(originX + bounds.Width, originY + 4f * weight);
                        }
                        else if (!hasBeginArrow)
                        {
                           // No begin arrow: the bottom-left end moves right by a fixed 1 unit,
                           // whatever the weight, and the top-right end drops by 4 × weight.
                           linePoints[1] = new PointF(originX + 1f, originY + bounds.Height);
                           linePoints[2] = new PointF(originX + bounds.Width, originY + 4f * weight);
                        }
                        else
                        {
                           // Begin arrow only: the bottom-left end rises by 4 × weight and the
                           // top-right end stays on its corner.
                           linePoints[1] = new PointF(originX, originY + bounds.Height - 4f * weight);
                           linePoints[2] = new PointF(originX + bounds.Width, originY);
                        }
                     }
                     else
                     {
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height);
                           linePoints[2] = new PointF(originX + bounds.Width - 4f * weight, originY);
                        }
                        else if (!hasBeginArrow)
                        {
                           // Not wide, no begin arrow: the bottom-left end moves right by a fixed
                           // 1 unit and the top-right end comes left by 4 × weight.
                           linePoints[1] = new PointF(originX + 1f, originY + bounds.Height);
                           linePoints[2] = new PointF(originX + bounds.Width - 4f * weight, originY);
                        }
                        else
                        {
                           linePoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height);
                           linePoints[2] = new PointF(originX + bounds.Width, originY);
                        }
                     }
                     path.AddLine(linePoints[1], linePoints[2]);
                     break;
                  // Flip 3 draws the top-left to bottom-right diagonal from the bottom-right end,
                  // with its own one-sided insets.
                  case 3:
                     if (weight > 1f)
                     {
                        // Thick uses the same points as flip 1's thick, not-wide case, whether
                        // wide or not.
                        linePoints[0] = new PointF(originX + weight / 2f, originY);
                        linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - weight);
                     }
                     else if (wide)
                     {
                        // Thin, wide, both arrows: the same vertical 4 × weight inset at both ends
                        // as flip 1.
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[0] = new PointF(originX, originY + 4f * weight);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - 4f * weight);
                        }
                        else if (!hasBeginArrow)
                        {
                           // No begin arrow: the top-left end drops by 4 × weight and the
                           // bottom-right end rises by a fixed 1 unit.
                           linePoints[0] = new PointF(originX, originY + 4f * weight);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - 1f);
                        }
                        else
                        {
                           // Begin arrow only: the top-left end stays on its corner and the
                           // bottom-right end rises by 4 × weight, the reverse of flip 1's
                           // no-begin-arrow case.
                           linePoints[0] = new PointF(originX, originY);
                           linePoints[3] = new PointF(originX + bounds.Width, originY + bounds.Height - 4f * weight);
                        }
                     }
                     else
                     {
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[0] = new PointF(originX + weight * 4f, originY);
                           linePoints[3] = new PointF(originX + bounds.Width - weight * 4f, originY + bounds.Height);
                        }
                        else if (!hasBeginArrow)
                        {
                           // Not wide, no begin arrow: the start comes in by 4 × weight and the
                           // end by just the weight, both on the x axis.
                           linePoints[0] = new PointF(originX + weight * 4f, originY);
                           linePoints[3] = new PointF(originX + bounds.Width - weight, originY + bounds.Height);
                        }
                        else
                        {
                           // Begin arrow only: the start comes in by the weight and the end by 4 ×
                           // weight.
                           linePoints[0] = new PointF(originX + weight, originY);
                           linePoints[3] = new PointF(originX + bounds.Width - weight * 4f, originY + bounds.Height);
                        }
                     }
                     path.AddLine(linePoints[3], linePoints[0]);
                     break;
                  // Flip 4 draws the bottom-left to top-right diagonal from the top-right end.
                  case 4:
                     if (weight > 1f)
                     {
                        // Thick with flip 4 uses the exact corners whether wide or not.
                        linePoints[1] = new PointF(originX, originY + bounds.Height);
                        linePoints[2] = new PointF(originX + bounds.Width, originY);
                     }
                     else if (wide)
                     {
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[1] = new PointF(originX, originY + bounds.Height - 4f * weight);
                           linePoints[2] = new PointF(originX + bounds.Width, originY + 4f * weight);
                        }
                        else if (!hasBeginArrow)
                        {
                           // Thin, wide, no begin arrow: the bottom-left end rises by 4 × weight
                           // and the top-right end stays on its corner.
                           linePoints[1] = new PointF(originX, originY + bounds.Height - 4f * weight);
                           linePoints[2] = new PointF(originX + bounds.Width, originY);
                        }
                        else
                        {
                           // Begin arrow only: the bottom-left end stays on its corner and the
                           // top-right end drops by 4 × weight.
                           linePoints[1] = new PointF(originX, originY + bounds.Height);
                           linePoints[2] = new PointF(originX + bounds.Width, originY + 4f * weight);
                        }
                     }
                     else
                     {
                        if (hasBeginArrow && hasEndArrow)
                        {
                           linePoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height);
                           // This x equals originX + bounds.Width − 4 × weight, written in another
                           // order.
                           linePoints[2] = new PointF(bounds.Width - 4f * weight + originX, originY);
                        }
                        else if (!hasBeginArrow)
                        {
                           // Not wide, no begin arrow: only the bottom-left end moves right by 4 ×
                           // weight.
                           linePoints[1] = new PointF(originX + 4f * weight, originY + bounds.Height);
                           linePoints[2] = new PointF(originX + bounds.Width, originY);
                        }
                        else
                        {
                           // Begin arrow only: only the top-right end moves left by 4 × weight.
                           linePoints[1] = new PointF(originX, originY + bounds.Height);
                           linePoints[2] = new PointF(bounds.Width - 4f * weight + originX, originY);
                        }
                     }
                     path.AddLine(linePoints[2], linePoints[1]);
                     break;
               }
               break;
         }
      }
      // The path is created on each call and is not kept by this class.
      return path;
   }

   /// <summary>
   /// Draws the outline at Left and Top with the size of Shape.Bounds(), under antialiasing that
   /// lasts only for this call.
   /// </summary>
   internal override void DrawShape()
   {
      // The current mode is kept so that it can be put back after drawing.
      SmoothingMode mode = Canvas.SmoothingMode();
      Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
      // A none line draws nothing, though the smoothing mode is still set and restored.
      if (!Shape.Line().IsNone())
      {
         DrawOutline(Canvas, Left, Top, Shape.Bounds().Width, Shape.Bounds().Height);
      }
      // Restoring the mode keeps the antialiasing from carrying over to later drawing on the same
      // canvas.
      Canvas.SetSmoothingMode(mode);
   }
}
