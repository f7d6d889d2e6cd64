/*
 * A value type grouping the parts related to one glyph: a format value, outline and extent data, a
 * maxp table, a payload and a ChunkReceivedHandler field.
 */
using System.Web;
using System.Web.SessionState;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Drawing.Text;

internal struct GlyphDescriptor
{
	public LanvoDex.General.Paper.Font.Rendering.Renderers.Version1.FD_Glyph_Format Format;

	public GlyphMetrics2 Outline;

	public ChunkReceivedHandler Bounds;

	public GlyphExtent Metrics;

	public FontMaxpTable Cache;

	public GlyphPayload Payload;
}
