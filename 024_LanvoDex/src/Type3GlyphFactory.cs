/*
 * Delegate that builds Type3FontGraphics from a glyph object, resources, a matrix and graphics;
 * width is passed by reference, so the delegate can change the caller's value.
 */
using System.Security.Permissions;
using LanvoDex.General.Render.Font;

internal delegate Type3FontGraphics Type3GlyphFactory(PdfObject2 glyph, PdfDictionary resources, System.Drawing.Drawing2D.Matrix matrix, Type3FontGraphics graphics, ref float width);
