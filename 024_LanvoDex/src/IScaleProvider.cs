/*
 * An interface that produces a glyph run for a given float scale.
 */
using System.CodeDom.Compiler;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;

internal interface IScaleProvider
{
	GlyphRun GetGlyphRun(float scale);
}
