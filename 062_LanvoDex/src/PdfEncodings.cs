internal partial class PdfEncodings : EncodingMap {
  /// <summary>
  /// These four instances are shared and filled once by the static constructor. ForEncoding returns
  /// them directly, so calling Add or Set on a returned map changes it for every later caller.
  /// </summary>
  private static readonly NamedActionPairWriter macRomanEncoding;
  private static readonly DefaultActionPairs standardEncoding;
  private static readonly CharacterCodeTable winAnsiEncoding;
  private static readonly NamedActionBuilder pdfDocEncoding;
  static PdfEncodings() {
    string resourceName = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
    macRomanEncoding = new NamedActionPairWriter();
    standardEncoding = new DefaultActionPairs();
    winAnsiEncoding = new CharacterCodeTable();
    pdfDocEncoding = new NamedActionBuilder();
    // If the resource is missing, stream is null and the StreamReader constructor throws
    // ArgumentNullException. That error surfaces as TypeInitializationException on the first use
    // of the class.
    System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
    try {
      System.IO.StreamReader reader = new System.IO.StreamReader(stream);
      try {
        while (!reader.EndOfStream) {
          // Lines come in pairs: the first line of each pair is discarded and the second is
          // parsed.
          reader.ReadLine();
          string line = reader.ReadLine();
          LabelSpec spec = new LabelSpec(line);
          string name = spec.Label;
          // A zero column means the glyph has no code in that encoding, so code 0 can never be
          // loaded. Each column holds octal digits stored as a decimal int, so XOrigin 101 becomes
          // "101", then 65, in the Standard map. XExtent feeds WinAnsi, YOrigin feeds MacRoman and
          // YExtent feeds PDFDoc.
          if (spec.XOrigin != 0) {
            int standardValue = spec.XOrigin;
            int standardCode = EncodingMap.ParseOctal(standardValue.ToString());
            standardEncoding.Add(standardCode, name);
          }
          if (spec.XExtent != 0) {
            int winAnsiValue = spec.XExtent;
            int winAnsiCode = EncodingMap.ParseOctal(winAnsiValue.ToString());
            winAnsiEncoding.Add(winAnsiCode, name);
          }
          if (spec.YOrigin != 0) {
            int macRomanValue = spec.YOrigin;
            int macRomanCode = EncodingMap.ParseOctal(macRomanValue.ToString());
            macRomanEncoding.Add(macRomanCode, name);
          }
          if (spec.YExtent != 0) {
            int pdfDocValue = spec.YExtent;
            int pdfDocCode = EncodingMap.ParseOctal(pdfDocValue.ToString());
            pdfDocEncoding.Add(pdfDocCode, name);
          }
        }
      } finally {
        if (reader != null) {
          ((System.IDisposable)reader).Dispose();
        }
      }
    } finally {
      if (stream != null) {
        ((System.IDisposable)stream).Dispose();
      }
    }
  }
  /// <summary>
  /// Enum values not listed here throw NotSupportedException.
  /// </summary>
  public static EncodingMap ForEncoding(LanvoDex.General.Render.PdfElement.EncodingType encodingType) {
    switch (encodingType) {
      default:
        throw new System.NotSupportedException();
      case LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding:
        return winAnsiEncoding;
      case LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding:
        return standardEncoding;
      case LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding:
        return pdfDocEncoding;
      case LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding:
        return macRomanEncoding;
    }
  }
  public PdfEncodings() {
  }
}
