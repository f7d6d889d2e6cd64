/// <summary>
/// Builds Type3FontGraphics from flags, a dictionary and a matrix; width is passed by reference so
/// the callee can change it.
/// </summary>
internal delegate LanvoDex.General.Render.Font.Type3FontGraphics Type3GlyphFactory(IFlagHolder flags, PdfDictionary dictionary, System.Windows.Media.Matrix matrix, LanvoDex.General.Render.Font.Type3FontGraphics graphics, ref float width);
