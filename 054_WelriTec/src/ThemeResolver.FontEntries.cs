using System.Collections.Generic;
using System.IO;

/// <summary>
/// The document's theme (Document.Themes) under the names the docx theme reader (DocxReader.LoadTheme) and writer
/// (DocumentExporter.48) call its tables by: the colour scheme, the major and minor font schemes and the parts kept
/// as they were read (the format scheme).
/// </summary>
internal partial class ThemeResolver
{
	internal Dictionary<string, ThemeColor> FontEntries() { return Colors; }
	internal Dictionary<string, ThemeColor> GetColors() { return Colors; }

	internal Dictionary<string, ThemeFont> EastAsiaFonts() { return MajorFonts; }
	internal Dictionary<string, ThemeFont> GetMajorFonts() { return MajorFonts; }

	internal Dictionary<string, ThemeFont> LatinFonts() { return MinorFonts; }
	internal Dictionary<string, ThemeFont> GetMinorFonts() { return MinorFonts; }

	internal Dictionary<string, Stream> FontStreams() { return Streams; }
	internal Dictionary<string, Stream> GetFormatParts() { return Streams; }
}
