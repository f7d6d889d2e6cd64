/*
 * Builds four shared encoding tables (Standard, Mac Roman, WinAnsi and PDFDoc) once, from a single
 * embedded resource, and hands them out by encoding type. The static constructor reads the
 * resource row by row. It adds each row's glyph name to every encoding whose column in that row is
 * nonzero. GetEncoding then returns the matching prebuilt instance.
 */
using System;
using System.IO;
using System.Reflection;
class EncodingFactory : EncodingBase {
    private static readonly MacRomanEncoding2 macRomanEncoding;
    private static readonly NamedActionBatch2 standardEncoding;
    private static readonly NamedActionTableBuilder winAnsiEncoding;
    private static readonly PdfDocEncoding pdfDocEncoding;
    static EncodingFactory() {
        EncodingRow row;
        string name;
        string resourceName = LanvoDex.Actions.PdfNamedAction.b("", 4);
        macRomanEncoding = new MacRomanEncoding2();
        standardEncoding = new NamedActionBatch2();
        winAnsiEncoding = new NamedActionTableBuilder();
        pdfDocEncoding = new PdfDocEncoding();
        // GetManifestResourceStream returns null when no resource has this name. The StreamReader
        // constructor then throws, so the type fails to initialize on first use.
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        try {
            StreamReader reader = new StreamReader(stream);
            try {
                while (!reader.EndOfStream) {
                    // Each pass reads and discards one line before parsing the next, so only every
                    // second line reaches EncodingRow.
                    reader.ReadLine();
                    string line = reader.ReadLine();
                    row = new EncodingRow(line);
                    name = row.aaxc();
                    if (row.aaxe() != 0) {
                        // The column value is printed in decimal and read back as octal, so a
                        // value of 101 becomes code 65. A digit 8 or 9 in the value would throw.
                        int standardCode = EncodingBase.ParseOctal(row.aaxe().ToString());
                        standardEncoding.AddMapping(standardCode, name);
                    }
                    if (row.aaxh() != 0) {
                        int winAnsiCode = EncodingBase.ParseOctal(row.aaxh().ToString());
                        winAnsiEncoding.AddMapping(winAnsiCode, name);
                    }
                    if (row.aaxg() != 0) {
                        int macRomanCode = EncodingBase.ParseOctal(row.aaxg().ToString());
                        macRomanEncoding.AddMapping(macRomanCode, name);
                    }
                    if (row.aaxd() != 0) {
                        int pdfDocCode = EncodingBase.ParseOctal(row.aaxd().ToString());
                        pdfDocEncoding.AddMapping(pdfDocCode, name);
                    }
                }
            } finally {
                if (reader != null) {
                    ((IDisposable)reader).Dispose();
                }
            }
        } finally {
            if (stream != null) {
                ((IDisposable)stream).Dispose();
            }
        }
    }
    /// <summary>
    /// Every call returns the same static instance, so mappings added through it are seen by all
    /// callers. An unlisted type throws NotSupportedException.
    /// </summary>
    public static EncodingBase GetEncoding(LanvoDex.General.Render.PdfElement.EncodingType type) {
        switch (type) {
        case LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding:
            return standardEncoding;

        case LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding:
            return macRomanEncoding;

        case LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding:
            return winAnsiEncoding;

        case LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding:
            return pdfDocEncoding;

        default:
            throw new NotSupportedException();
        }
    }
}
