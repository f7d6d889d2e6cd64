// Written from its callers (ShapeXmlWriter3.WriteLinePattern/WritePatternFill and XlsPicturesCollection.Add,
// which called it by the hashed name tex; the out twin ShapeXmlWriter.2 names it LoadImage): the image held in a
// stream (a picture added from a file or stream, the pattern bitmap built from the shape fill resources).
using System.Drawing;
using System.IO;

internal partial class UnitConverter
{
    internal static Image LoadImage(Stream stream)
    {
        return Image.FromStream(stream);
    }
}
