// Written from its callers (the RTF writer RtfExporter.TableStyles): the frame's horizontal position as the
// posx value, in twips like its sibling FrameYEx (the special anchors 0, -4 ... -16 are written by their own words).
namespace WelriTec.Formatting
{
	public partial class ParagraphFormat
	{
		internal float FrameXEx
		{
			get { return FrameX; }
		}
	}
}
