/*
 * Builds a bent arrow: a leg m thick runs along one side edge, turns through a rounded corner into
 * a shaft, and ends in a triangular head at the far side. Shape.aorn gives up to four sizes as
 * fractions of the shorter side, and Shape.aora picks the bend corner and head direction. Other
 * aora values give an empty figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SnipRoundedRectangle : ShapeRenderer7 {
#region Constructors
internal SnipRoundedRectangle(Canvas canvas, float x, float y, ShapeStyle5 style) : base(canvas, x, y, style) {
}
#endregion
#region Methods
internal override GraphicsPath CreateBasePath(RectangleF bounds) { 
float sx=bounds.X;
float sy=bounds.Y;
float width=bounds.Width;
float height=bounds.Height;
float num=0f;
float num2=0f;
float num3=0f;
float num4=0f;
// Each value is in 1/100000 units of the shorter side; without values the thickness is 0.2383, the
// head's half-span and length are 0.25, and the outer bend radius is 0.4375.
float num5=Math.Min(width, height);
// Values missing after the first take their defaults.
if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
{
num = num5 * (Convert.ToSingle(Shape.aorn.ktl[0])/100000f);
num2 = num5 * (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : 25000f)/100000f;
num3 = num5 * (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 25000f)/100000f;
num4 = num5 * (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : 43750f)/100000f;
}
else
{
num = num5 * 0.2383f;
num2 = num5 * 0.25f;
num3 = num5 * 0.25f;
num4 = num5 * 0.4375f;
}
float m=num;
float arrowHeadWidth=num4;
float arrowWidth=num3;
float arrowHeight=num2;
float arrowLength=arrowHeadWidth;
// The inner bend radius is the outer radius minus the thickness, which keeps the curved leg m
// wide.
float num6=arrowHeadWidth - m;
// The shaft spans arrowHeight ± m/2 from the head-side edge, centred on the tip; on a 100 box with
// the defaults it runs from 13.085 to 36.915 around 25.
float num7=arrowHeight - m/2f;
GraphicsPath graphicsPath = new GraphicsPath();
switch (Shape.aora)
{
case 1:
// The outer arc rises from the left edge into the shaft's top edge, and the head tip sits at
// arrowHeight.
graphicsPath.AddArc(sx, sy + num7, 2f * arrowLength, 2f * arrowLength, 180f, 90f);
graphicsPath.AddLine(sx + arrowHeadWidth, sy + num7, sx + (width - arrowWidth), sy + num7);
graphicsPath.AddLine(sx + (width - arrowWidth), sy + num7, sx + (width - arrowWidth), sy);
graphicsPath.AddLine(sx + (width - arrowWidth), sy, sx + width, sy + arrowHeight);
graphicsPath.AddLine(sx + width, sy + arrowHeight, sx + (width - arrowWidth), sy + 2f * arrowHeight);
// arrowHeight + m/2 equals 2 * arrowHeight - num7, so the inner shaft edge is horizontal; AddLine
// joins it to the head's lower corner.
graphicsPath.AddLine(sx + (width - arrowWidth), sy + arrowHeight + m / 2f, sx + arrowHeadWidth, sy + 2f * arrowHeight - num7);
graphicsPath.AddArc(sx + m, sy + arrowHeight + m / 2f, 2f * num6, 2f * num6, 270f, -90f);
// The leg ends on the bottom edge between sx and sx + m.
graphicsPath.AddLine(sx + m, sy + height, sx, sy + height);
break;
// Case 2 mirrors case 1 top to bottom, so the leg hangs from the top edge.
case 2:
graphicsPath.AddArc(sx, sy + height - num7 - 2f * arrowLength, 2f * arrowLength, 2f * arrowLength, 180f, -90f);
graphicsPath.AddLine(sx + arrowHeadWidth, sy + height - num7, sx + (width - arrowWidth), sy + height - num7);
graphicsPath.AddLine(sx + (width - arrowWidth), sy + height - num7, sx + (width - arrowWidth), sy + height);
graphicsPath.AddLine(sx + (width - arrowWidth), sy + height, sx + width, sy + height - arrowHeight);
graphicsPath.AddLine(sx + width, sy + height - arrowHeight, sx + (width - arrowWidth), sy + height - 2f * arrowHeight);
graphicsPath.AddLine(sx + (width - arrowWidth), sy + height - m - num7, sx + arrowHeadWidth, sy + height - m - num7);
graphicsPath.AddArc(sx + m, sy + height - m - num7 - 2f * num6, 2f * num6, 2f * num6, 90f, 90f);
graphicsPath.AddLine(sx + m, sy, sx, sy);
break;
// Case 3 mirrors case 2 left to right, so the head points left.
case 3:
graphicsPath.AddArc(sx + width - 2f * arrowLength, sy + height - num7 - 2f * arrowLength, 2f * arrowLength, 2f * arrowLength, 0f, 90f);
graphicsPath.AddLine(sx + width - arrowHeadWidth, sy + height - num7, sx + arrowWidth, sy + height - num7);
graphicsPath.AddLine(sx + arrowWidth, sy + height - num7, sx + arrowWidth, sy + height);
graphicsPath.AddLine(sx + arrowWidth, sy + height, sx, sy + height - arrowHeight);
graphicsPath.AddLine(sx, sy + height - arrowHeight, sx + arrowWidth, sy + height - 2f * arrowHeight);
graphicsPath.AddLine(sx + arrowWidth, sy + height - m - num7, sx + width - arrowHeadWidth, sy + height - m - num7);
graphicsPath.AddArc(sx + width - m - 2f * num6, sy + height - m - num7 - 2f * num6, 2f * num6, 2f * num6, 90f, -90f);
graphicsPath.AddLine(sx + width - m, sy, sx + width, sy);
break;
// Case 4 mirrors case 1 left to right.
case 4:
graphicsPath.AddArc(sx + width - 2f * arrowLength, sy + num7, 2f * arrowLength, 2f * arrowLength, 0f, -90f);
graphicsPath.AddLine(sx + width - arrowHeadWidth, sy + num7, sx + arrowWidth, sy + num7);
graphicsPath.AddLine(sx + arrowWidth, sy + num7, sx + arrowWidth, sy);
graphicsPath.AddLine(sx + arrowWidth, sy, sx, sy + arrowHeight);
graphicsPath.AddLine(sx, sy + arrowHeight, sx + arrowWidth, sy + 2f * arrowHeight);
graphicsPath.AddLine(sx + arrowWidth, sy + m + num7, sx + width - arrowHeadWidth, sy + m + num7);
graphicsPath.AddArc(sx + width - m - 2f * num6, sy + m + num7, 2f * num6, 2f * num6, 270f, 90f);
graphicsPath.AddLine(sx + width - m, sy + height, sx + width, sy + height);
break;
}
// Closes from the leg's end back to the outer arc's start.
graphicsPath.CloseFigure();
return graphicsPath;}
#endregion
}
