/*
 * A delegate type that builds Type 3 font graphics from a PDF object, its resources, a matrix and
 * existing graphics. The width is passed by reference, so the callee can update the caller's value
 * directly.
 */
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Printing;
using System.Web;
using System.Web.SessionState;

internal delegate LanvoDex.General.Render.Font.Type3FontGraphics Type3GraphicsFactory(PdfObject source, PdfDictionary resources, System.Drawing.Drawing2D.Matrix matrix, LanvoDex.General.Render.Font.Type3FontGraphics graphics, ref float width);
