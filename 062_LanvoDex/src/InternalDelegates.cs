using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font;

#if LANVODEX_062_UNNAMED_DECLS // SampleCallback: named by no compiled file; its FontRecord is out (LanvoDex.Graphics.props)
internal delegate int SampleCallback(FontRecord record);
#endif

#if LANVODEX_062_UNNAMED_DECLS // FontContext (Type 3 glyph callback): named by no compiled file; the name goes to 015 FontContext.cs, the byte holder the built Type 1 parse nodes (015 SourcedNode and subclasses) take
internal delegate Type3FontGraphics FontContext(PdfObject glyph, PdfDictionary resources, Matrix matrix, Type3FontGraphics graphics);
#endif

// The same StringTransform delegate is declared in 015 protected.cs (built).
#if LANVODEX_062_STRINGTRANSFORM_COPY
internal delegate string StringTransform(string value);
#endif

internal delegate void UrlActionEventHandler(object sender, UrlActionEventArgs e);

internal delegate IByteProperty ObjectSource(double x, double y, object[] arguments, object state);

// used only by 062 FontTables.cs and GlyphFormatInfo.cs (out, LanvoDex.Front.props); over CharMapContext, which no file holds
#if LANVODEX_062_FONT_TABLES
internal delegate int CharMapTable(FontRecord record, CharMapContext context);
#endif

internal delegate int OffsetTable(ulong code, char[] buffer);
