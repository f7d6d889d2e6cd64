/*
 * Converts between binary rectangle lists, GDI+ regions and LineShape rectangle collections, and
 * offers culture-invariant char helpers. ReadRegion builds a Region from a stream, and
 * GetRegionScans breaks a Region back into rectangles.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;

#endregion

internal class CharUtil
{
private CharUtil()
{
}

public static char ToUpperInvariant(char value)
{
return char.ToUpper(value, CultureInfo.InvariantCulture);
}

public static char ToLowerInvariant(char value)
{
return char.ToLower(value, CultureInfo.InvariantCulture);
}

public static bool IsPrivateUseChar(char value)
{
return char.GetUnicodeCategory(value) == UnicodeCategory.PrivateUse;
}
}

internal class RegionReader
{
private RegionReader()
{
}

public static Region ReadRegion(BinaryReader reader)
{
reader.ReadUInt32();
reader.ReadUInt32();

// The third header value is the rectangle count; the other header values and the bounding
// rectangle read next are skipped.
uint num = reader.ReadUInt32();
reader.ReadUInt32();

ReadRectangle(reader);
using (GraphicsPath graphicsPath = new GraphicsPath())
{
for (int i = 0; i < num; i++)
{
graphicsPath.AddRectangle(ReadRectangle(reader));
}

return new Region(graphicsPath);
}
}

private static RectangleF ReadRectangle(BinaryReader reader)
{
// Reads four 32-bit integers in left, top, right, bottom order.
return RectangleF.FromLTRB((float)reader.ReadInt32(), (float)reader.ReadInt32(),
(float)reader.ReadInt32(), (float)reader.ReadInt32());
}

public static LineShape GetRegionScans(Region region)
{
LineShape lineShape = new LineShape();

RectangleF[] regionScans;
using (Matrix matrix = new Matrix())
{
// An identity matrix returns the scans in the region's own coordinates.
regionScans = region.GetRegionScans(matrix);
}

foreach (RectangleF rect in regionScans)
{
lineShape.Add3(PdfPath2.CreateRectangle(rect));
}

return lineShape;
}
}
