/*
 * Builds Shape2 line shapes between two points: a plain one from arc parameters, and bordered,
 * double or layered ones whose point paths run along one axis. The patterned builders measure the
 * run with GetLength, fill a flat array of alternating X and Y values, wrap it in a PointSequence
 * and attach a bounds rectangle through AddBounds.
 */
using System.Drawing;

internal class ShapeFactory

{

internal static Shape2 Create(PointF start, PointF end, float width, ArgbColor color)

{

return Create(start, end, new ArcParams(color, width));

}

internal static Shape2 Create(PointF start, PointF end, ArcParams arcParams)

{

Shape2 shape = Shape2.ᜁ(start, end); shape.ᜀ(arcParams);

return shape;

}

internal static Shape2 CreateBordered(PointF start, PointF end, float width, ArgbColor color, bool horizontal)

{

Shape2 shape = new Shape2(new ArcParams(color));

float length = GetLength(start, end, horizontal);

shape.ᜁ(CreateZigzag(start, length, width, horizontal));

// The zigzag reaches width/2 on each side, so bounds 1.5 wider still enclose it.
AddBounds(shape, start, length, width + 1.5f, horizontal);

return shape;

}

internal static Shape2 CreateDouble(PointF start, PointF end, float width, ArgbColor color, bool horizontal)

{

Shape2 shape = new Shape2(new ArcParams(color));

float length = GetLength(start, end, horizontal);

PointF first, second;

if (horizontal)

{

// Each half-width zigzag sits a quarter width off the line; for width 4 they sit at ±1 and each
// swings ±1, filling the same ±2 band.
first = new PointF(start.X, start.Y - (float)(width * 0.25f));

second = new PointF(start.X, start.Y + (float)(width * 0.25f));

}

else

{

first = new PointF(start.X - (float)(width * 0.25f), start.Y);

second = new PointF(start.X + (float)(width * 0.25f), start.Y);

}

shape.ᜁ(CreateZigzag(first, length, width * 0.5f, horizontal));

shape.ᜁ(CreateZigzag(second, length, width * 0.5f, horizontal));

AddBounds(shape, start, length, width + 1.5f, horizontal);

return shape;

}

private static sprề CreateZigzag(PointF start, float length, float step, bool horizontal)

{

float size = step;

// For length 10 and step 4, the count is 4: the start point plus points at start+2, +6 and +10
// along the axis.
sprề path = new sprề(); int count = (int)(length / size) + 2;

float[] points = new float[count * 2]; points[0] = start.X; points[1] = start.Y;

if (horizontal)

{

for (int p = 0; p < count - 1; p++)

{

points[p * 2 + 2] = (float)(start.X + (float)(p * size)) + (float)(size / 2f);

// FlagChecker.ᜀ(p) picks which side of the line, half a step away, each point falls on.
if (FlagChecker.ᜀ(p))

points[p * 2 + 3] = start.Y + (float)(size / 2f);

else

points[p * 2 + 3] = start.Y - (float)(size / 2f);

}

}

else

{

for (int s = 0; s < count - 1; s++)

{

if (FlagChecker.ᜀ(s))

points[s * 2 + 2] = start.X + (float)(size / 2f);

else

points[s * 2 + 2] = start.X - (float)(size / 2f);

points[s * 2 + 3] = (float)(start.Y + (float)(s * size)) + (float)(size / 2f);

}

}

PointSequence sequence = new PointSequence(points);

path.ᜁ(sequence);

return path;

}

internal static Shape2 CreateLayered(PointF start, PointF end, float width, ArgbColor color, bool horizontal)

{

Shape2 shape = new Shape2(new ArcParams(color));

// The origin sits one gap back along the axis and half a gap to one side; extent adds a gap at
// each end, and two points are allotted per unit of it.
float gap = width + 3f; PointF origin;

if (horizontal)

origin = new PointF(start.X - gap, start.Y + (float)(gap / 2f));

else

origin = new PointF(start.X + (float)(gap / 2f), start.Y - gap);

sprề path = new sprề();

shape.ᜁ(path); float length = GetLength(start, end, horizontal);

float extent = length + (float)(gap * 2f);

int count = (int)(extent * 2f) + 1; float[] points = new float[count * 2]; points[0] = origin.X;

points[1] = origin.Y;

int dashIndex = 0;

if (horizontal)

{

float bottomX = origin.X; float topX = bottomX + gap;

for (int i = 0; i < count - 1; i++)

{

// Bit 2 of i switches sides every two points, so i 0-1 fall on one side and 2-3 on the other. On
// each odd i, the current side advances by NextStep and the other side is held one gap away.
if ((i & 2) != 2)

{

if ((i & 1) == 1)

{

bottomX += NextStep(ref dashIndex);

topX = bottomX + gap;

}

points[i * 2 + 2] = bottomX;

points[i * 2 + 3] = start.Y + (float)(gap / 2f);

}

else

{

if ((i & 1) == 1)

{

topX += NextStep(ref dashIndex);

bottomX = topX - gap;

}

points[i * 2 + 2] = topX;

points[i * 2 + 3] = start.Y - (float)(gap / 2f);

}

}

}

else

{

float rightY = origin.Y; float leftY = rightY + gap;

for (int i = 0; i < count - 1; i++)

{

if ((i & 2) != 2)

{

if ((i & 1) == 1)

{

rightY += NextStep(ref dashIndex);

leftY = rightY + gap;

}

points[i * 2 + 2] = start.X + (float)(gap / 2f);

points[i * 2 + 3] = rightY;

}

else

{

if ((i & 1) == 1)

{

leftY += NextStep(ref dashIndex);

rightY = leftY - gap;

}

points[i * 2 + 2] = start.X - (float)(gap / 2f);

points[i * 2 + 3] = leftY;

}

}

}

PointSequence sequence = new PointSequence(points);

path.ᜁ(sequence);

AddBounds(shape, start, length, width, horizontal);

return shape;

}

/// <summary>
/// Steps 1 to 4 return 0.75, while steps 5 and 6 return 2.25, and step 6 also resets the counter,
/// so each six-step cycle advances 7.5.
/// </summary>
private static float NextStep(ref int index)

{

index++;

if (index % 5 == 0)

{

return 2.25f;

}

else if (index % 6 == 0)

{

index = 0;

return 2.25f;

}

return 0.75f;

}

private static void AddBounds(Shape2 shape, PointF start, float length, float width, bool horizontal)

{

// Centred across the start point, extending length along Y unless horizontal.
RectangleF bounds = new RectangleF(start.X - (float)(width / 2f), start.Y, width, length);

if (horizontal)

bounds = new RectangleF(start.X, start.Y - (float)(width / 2f), length, width);

shape.ᜀ(Shape2.ᜂ(bounds));

}

private static float GetLength(PointF start, PointF end, bool horizontal)

{

// The difference is signed, so an end before the start gives a negative length.
if (horizontal)

return end.X - start.X;

return end.Y - start.Y;

}

}
