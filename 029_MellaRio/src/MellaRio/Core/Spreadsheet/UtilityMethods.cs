// Class held by no folder: the xml helpers of the xlsx writers and readers, written from their calls (members so
// far: the writer over a text writer or a stream, the reader over a part's stream, the part-name helper, the date
// number conversions of the cells, a formula text's leading '=', a reference's '$' marks, stream copies and the
// sheet size of a file format).
// The overloads with a further bool take its meaning from the same helpers of the project's Word library
// (TextFormatHelpers: CreateIndentedXmlWriter(writer, indent), CreateXmlReader(stream, skipToElement)).
using System.IO;
using System.Text;
using System.Xml;

namespace MellaRio.Core.Spreadsheet
{
    internal static partial class UtilityMethods
    {
        // Writes straight into the text writer (the callers flush the writer, then the text writer).
        internal static XmlWriter CreateWriter(TextWriter writer)
        {
            return new XmlTextWriter(writer);
        }

        // As above, indented when indent is true (the vml drawings and control properties parts).
        internal static XmlWriter CreateWriter(TextWriter writer, bool indent)
        {
            XmlTextWriter result = new XmlTextWriter(writer);
            if (indent)
                result.Formatting = System.Xml.Formatting.Indented;
            return result;
        }

        internal static XmlWriter CreateWriter(Stream stream, Encoding encoding)
        {
            return new XmlTextWriter(stream, encoding);
        }

        // A reader on the first element of the part (the callers test its LocalName at once); the stream stays
        // open, as the callers seek and read it again.
        internal static XmlReader CreateReader(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.CloseInput = false;
            XmlReader reader = XmlReader.Create(stream, settings);
            reader.MoveToContent();
            return reader;
        }

        // A reader on the part read from its start; with skipToElement it stands on the first element.
        internal static XmlReader CreateReader(Stream stream, bool skipToElement)
        {
            stream.Position = 0;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.CloseInput = false;
            XmlReader reader = XmlReader.Create(stream, settings);
            if (skipToElement)
            {
                while (reader.NodeType != XmlNodeType.Element)
                    reader.Read();
            }
            return reader;
        }

        // A row or column of a reference without its blanks and absolute marks ("$1" -> "1", "$A" -> "A"), as the
        // range parser converts it to a number (XlsRange.ParseRangeString).
        internal static string Trim(string value)
        {
            return value.Trim().Trim('$');
        }

        // A cell's date number (1900 date system) as a date, and back.
        internal static System.DateTime DoubleToDate(double value)
        {
            return ExcelDateConverter.ToDateTime(value, false);
        }

        internal static double DateToDouble(System.DateTime value)
        {
            return ExcelDateConverter.ToSerialDays(value, false);
        }

        // A formula's text without its leading '=' (text without one is returned as it is).
        internal static string RemoveEqualSign(string formula)
        {
            if (!string.IsNullOrEmpty(formula) && formula[0] == '=')
                return formula.Substring(1);
            return formula;
        }

        // A copy of the stream's bytes that can grow, at its start (the source keeps its position).
        internal static MemoryStream CloneStream(MemoryStream stream)
        {
            MemoryStream copy = new MemoryStream();
            byte[] data = stream.ToArray();
            copy.Write(data, 0, data.Length);
            copy.Position = 0;
            return copy;
        }

        // The rest of the source from its position into the destination at its position.
        internal static void CopyStream(Stream source, Stream destination)
        {
            source.CopyTo(destination);
        }

        // The sheet size of a file format: 65536 rows and 256 columns for .xls, 1048576 and 16384 after.
        internal static void GetMaxRowColumnCount(out int maxRows, out int maxColumns, ExcelVersion version)
        {
            if (version == ExcelVersion.Version97to2003)
            {
                maxRows = 65536;
                maxColumns = 256;
            }
            else
            {
                maxRows = 1048576;
                maxColumns = 16384;
            }
        }

        // A part name as the archive holds it: without the leading '/' of a package part name.
        internal static string TrimLeadingSlash(string path)
        {
            if (path != null && path.Length > 0 && path[0] == '/')
                return path.Substring(1);
            return path;
        }

        // A UNC path without its first backslash (XlsWorkbook.EncodeName: the 0x06 mark stands for it, and DecodeName
        // gives it back).
        internal static string TrimLeadingBackslash(string path)
        {
            if (path != null && path.Length > 0 && path[0] == '\\')
                return path.Substring(1);
            return path;
        }
    }
}
