/*
 * Gathers OLE-related property values by numeric id and later writes some of them as one element
 * to an AttributeSink. SetAttribute formats each recognised value into its own field; for the four
 * flag ids it stores a value and increments count only when the value is true. WriteAttributes
 * must run after the SetAttribute calls. It writes nothing unless count is positive, and otherwise
 * writes one start element, five attributes and the matching end element.
 */
using System.Windows.Forms;
using LanvoDex.Widget;

using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Reporting;
using WelriTec.Collections;
using WelriTec.Interface;

using WelriTec;

internal class OleAttributeWriter
{
    /// <summary>
    /// Receives the element written by WriteAttributes; it is supplied once, by the constructor.
    /// </summary>
    private AttributeSink sink;

    /// <summary>
    /// Counts true flag settings. Each true call adds one, even for an id already set, so setting
    /// 120 to true twice gives 2.
    /// </summary>
    private int count;

    private string value119;

    private string value120;

    private string value121;

    private string value122;

    private string value123;

    private string value124;

    private string value125;

    private string value126;

    private string value127;

    private string value828;

    internal OleAttributeWriter(AttributeSink attributeSink)
    {
        sink = attributeSink;
    }

    /// <summary>
    /// Ids without a case are ignored. The flag ids unbox value as bool, so a null or non-bool
    /// value throws; false leaves both the field and count unchanged.
    /// </summary>
    internal void SetAttribute(int propertyId, object value)
    {
        switch (propertyId)
        {
            case 119:
                value119 = ValueFormatter.FormatValue(value, throwOnError: false);
                break;

            case 121:
                value121 = ValueFormatter.FormatValue(value, throwOnError: false);
                break;

            case 126:
                value126 = ValueFormatter.FormatValue(value, throwOnError: false);
                break;

            case 127:
                value127 = ValueFormatter.FormatValue(value, throwOnError: false);
                break;

            case 123:
                value123 = ValueFormatter.FormatValue(value, throwOnError: false);
                break;

            case 122:
                value122 = ValueFormatter.FormatValue(value, throwOnError: false);
                break;

            case 125:
                if ((bool)value)
                {
                    value125 = ValueFormatter.FormatValue(value, throwOnError: false);
                    count++;
                }
                break;

            case 120:
                if ((bool)value)
                {
                    value120 = ValueFormatter.FormatBoolean(value);
                    count++;
                }
                break;

            case 124:
                if ((bool)value)
                {
                    value124 = ValueFormatter.FormatValue(value, throwOnError: false);
                    count++;
                }
                break;

            case 828:
                if ((bool)value)
                {
                    value828 = ValueFormatter.FormatValue(value, throwOnError: false);
                    count++;
                }
                break;
        }
    }

    internal void WriteAttributes()
    {
        int fieldIndex = 5;
        // With no true flags, no element is produced at all, not even an empty one.
        if (count <= 0)
        {
            return;
        }
        sink.WriteStartElement(WelriTec.BookmarkStart.DecodeString("", fieldIndex));
        sink.WriteAttribute(WelriTec.BookmarkStart.DecodeString("", fieldIndex), WelriTec.BookmarkStart.DecodeString("", fieldIndex));
        sink.WriteAttribute(WelriTec.BookmarkStart.DecodeString("", fieldIndex), value120);
        sink.WriteAttribute(WelriTec.BookmarkStart.DecodeString("", fieldIndex), value124);
        sink.WriteAttribute(WelriTec.BookmarkStart.DecodeString("", fieldIndex), value125);
        sink.WriteAttribute(WelriTec.BookmarkStart.DecodeString("", fieldIndex), value828);
        sink.WriteEndElement();
    }
}
