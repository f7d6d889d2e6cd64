/*
 * Builds the outline of a horizontal double-headed arrow as a closed ten-point figure. Zero, one
 * or two path tokens on the item set the shaft height and the head length. Each token value is
 * taken on a 21600 scale of the bounds. When the shaft height drops to zero or below, some head
 * lengths replace the arrow with a triangle or three open lines. The bounds supply only the size;
 * the position comes from CurrentX and CurrentY.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MultiPathShape2 : ShapeRenderer2
{
    internal MultiPathShape2(Canvas context, float x, float y, ShapeNode node)
      : base(context, x, y, node)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
      // num1 is the shaft height; num2 is the x of the right head's base, and the left base
      // mirrors it at width minus num2.
      float num1 = 1f;
      float num2 = 1f;
      PointF[] p = new PointF[10];
      GraphicsPath graphicsPath = new GraphicsPath();
      int count = this.Item.Cursor.Items.Count;
      // One token sets head length (code 327) or shaft gap (any other code). Two tokens set both
      // in list order, whatever their codes. Zero or three or more tokens use the fixed default
      // fractions.
      switch (count)
      {
        case 1:
          if (((PathToken) this.Item.Cursor.Items[0]).Code == 327)
          {
            // Width 216 and value 5400 give num2 = 216 - 54 = 162, so the left head ends at x 54
            // and the right one starts at 162.
            num2 = bounds.Width - Convert.ToSingle(((PathToken) this.Item.Cursor.Items[0]).Value) / 21600f * bounds.Width;
            num1 = bounds.Height - 2f * (bounds.Height * 0.2336574f);
          }
          else
          {
            num2 = bounds.Width * 0.74703705f;
            // The value is the gap above the shaft: height 100 and value 5400 give num1 = 50, a
            // shaft from y 25 to 75.
            num1 = bounds.Height - 2f * (Convert.ToSingle(((PathToken) this.Item.Cursor.Items[0]).Value) / 21600f * bounds.Height);
          }
          break;
        case 2:
          num2 = bounds.Width - Convert.ToSingle(((PathToken) this.Item.Cursor.Items[0]).Value) / 21600f * bounds.Width;
          num1 = bounds.Height - 2f * (Convert.ToSingle(((PathToken) this.Item.Cursor.Items[1]).Value) / 21600f * bounds.Height);
          break;
        default:
          num1 = bounds.Height - 2f * (bounds.Height * 0.2336574f);
          num2 = bounds.Width * 0.74703705f;
          break;
      }

      // With no shaft height, num2 equal to the width (value 0) gives three open lines meeting at
      // the right middle, and num2 at or below zero gives a right-pointing triangle. Any other
      // num2 falls through to the normal outline.
      if (num1 <= 0f)
      {
        if (num2 == bounds.Width)
        {
          p[0] = new PointF(this.CurrentX, bounds.Height / 2f + this.CurrentY);
          p[1] = new PointF(bounds.Width + this.CurrentX, this.CurrentY);
          p[2] = new PointF(bounds.Width + this.CurrentX, bounds.Height / 2f + this.CurrentY);
          p[3] = new PointF(bounds.Width + this.CurrentX, bounds.Height + this.CurrentY);
          graphicsPath.AddLine(p[0], p[2]);
          graphicsPath.AddLine(p[1], p[2]);
          graphicsPath.AddLine(p[2], p[3]);
          return graphicsPath;
        }
        if (num2 <= 0f)
        {
          p[0] = new PointF(this.CurrentX, this.CurrentY);
          p[1] = new PointF(bounds.Width + this.CurrentX, bounds.Height / 2f + this.CurrentY);
          p[2] = new PointF(this.CurrentX, bounds.Height + this.CurrentY);
          graphicsPath.AddLine(p[0], p[1]);
          graphicsPath.AddLine(p[1], p[2]);
          graphicsPath.AddLine(p[2], p[0]);
          return graphicsPath;
        }
      }

      // Only levels 1 to 4 fill the points; for any other level all ten stay at (0, 0).
      switch (this.Item.Level)
      {
        case 1:
        case 2:
        case 3:
        case 4:
          p[0] = new PointF(this.CurrentX, bounds.Height / 2f + this.CurrentY);
          p[1] = new PointF(bounds.Width - num2 + this.CurrentX, this.CurrentY);
          p[2] = new PointF(bounds.Width - num2 + this.CurrentX, (bounds.Height - num1) / 2f + this.CurrentY);
          p[3] = new PointF(num2 + this.CurrentX, (bounds.Height - num1) / 2f + this.CurrentY);
          p[4] = new PointF(num2 + this.CurrentX, this.CurrentY);
          p[5] = new PointF(bounds.Width + this.CurrentX, bounds.Height / 2f + this.CurrentY);
          p[6] = new PointF(num2 + this.CurrentX, bounds.Height + this.CurrentY);
          p[7] = new PointF(num2 + this.CurrentX, (bounds.Height - num1) / 2f + num1 + this.CurrentY);
          p[8] = new PointF(bounds.Width - num2 + this.CurrentX, (bounds.Height - num1) / 2f + num1 + this.CurrentY);
          p[9] = new PointF(bounds.Width - num2 + this.CurrentX, bounds.Height + this.CurrentY);
          break;
      }

      graphicsPath.AddLine(p[0], p[1]);
      graphicsPath.AddLine(p[1], p[2]);
      graphicsPath.AddLine(p[2], p[3]);
      graphicsPath.AddLine(p[3], p[4]);
      graphicsPath.AddLine(p[4], p[5]);
      graphicsPath.AddLine(p[5], p[6]);
      graphicsPath.AddLine(p[6], p[7]);
      graphicsPath.AddLine(p[7], p[8]);
      graphicsPath.AddLine(p[8], p[9]);
      graphicsPath.AddLine(p[9], p[0]);
      graphicsPath.CloseFigure();
      return graphicsPath;
    }
}
