// Class held by no folder: the xml helpers of the xlsx writers and readers, written from their calls (members so
// far: the writer over a text writer or a stream, the reader over a part's stream, the part-name helper, the date
// number conversions of the cells and a formula text's leading '=').
// The overloads with a further bool (CreateWriter(writer, true), CreateReader(stream, true)) stay to be written:
// no caller shows what the flag means.
using System.IO;
using System.Text;
using System.Xml;

namespace MellaRio.Core.Spreadsheet
{
    internal static class UtilityMethods
    {
        // Writes straight into the text writer (the callers flush the writer, then the text writer).
        internal static XmlWriter CreateWriter(TextWriter writer)
        {
            return new XmlTextWriter(writer);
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

        // A part name as the archive holds it: without the leading '/' of a package part name.
        internal static string TrimLeadingSlash(string path)
        {
            if (path != null && path.Length > 0 && path[0] == '/')
                return path.Substring(1);
            return path;
        }
    }
}
