/// <summary>
/// Collects shape properties by numeric id and then writes them out as one record through a
/// DocumentWriter3. Every SetProperty call must come before WriteRecords, because WriteRecords only
/// reads the fields that SetProperty filled. Text ids are stored through StringEncoder helpers, and
/// flag ids store a fixed string only when true. WriteRecords writes the header value, then the
/// thirteen style values grouped into one PropertyBag, then the type value and the four attributes.
/// </summary>
internal class ShapeInfoWriter
{
    private DocumentWriter3 writer;
    /// <summary>
    /// Counts SetProperty calls, including calls with unknown ids, and decides whether WriteRecords
    /// writes anything.
    /// </summary>
    private int propertyCount;
    private object headerValue;
    private string typeValue;
    private string firstAttribute;
    private string secondAttribute;
    private string thirdAttribute;
    private string fourthAttribute;
    private string formatArgument;
    private string styleValue1;
    private string styleValue2;
    private string styleValue3;
    private string styleValue4;
    private string styleValue5;
    private string styleValue6;
    private string styleValue7;
    private string styleValue8;
    private string styleValue9;
    private string styleValue10;
    private string styleValue11;
    private string styleValue12;
    private string styleValue13;

    internal ShapeInfoWriter(DocumentWriter3 writer)
    {
        this.writer = writer;
    }

    internal void SetProperty(int id, object value)
    {
        // The count goes up before the switch, so SetProperty(999, x) stores nothing but still
        // makes WriteRecords write a record.
        propertyCount++;
        // Each case casts value to the type it expects, so a value of another type throws
        // InvalidCastException.
        switch (id)
        {
            case 192:
                fourthAttribute = (string)value;
                break;
            case 194:
                styleValue5 = EnumFormatter.aewr((FormatValue)value);
                break;
            case 195:
                // Unlike id 196, id 195 gets a fixed suffix appended after the number is
                // converted.
                styleValue1 = StringEncoder.ryt((int)value) + WelriTec.BookmarkStart.b("", 1);
                break;
            case 196:
                styleValue6 = StringEncoder.ryt((int)value);
                break;
            case 197:
                formatArgument = (string)value;
                break;
            case 240:
                styleValue7 = StringEncoder.ryq(value);
                break;
            case 241:
                headerValue = StringEncoder.ryq(value);
                break;
            case 242:
                styleValue8 = StringEncoder.ryq(value);
                break;
            case 243:
                styleValue9 = StringEncoder.ryq(value);
                break;
            case 244:
                // A false flag leaves the field as it was, null unless set earlier;
                // SetProperty(244, false) raises the count to 1 but leaves styleValue10 null.
                if ((bool)value)
                    styleValue10 = WelriTec.BookmarkStart.b("", 1);
                break;
            case 245:
                typeValue = StringEncoder.ryq(value);
                break;
            case 246:
                firstAttribute = StringEncoder.ryq(value);
                break;
            case 247:
                secondAttribute = StringEncoder.ryq(value);
                break;
            case 248:
                styleValue11 = StringEncoder.ryq(value);
                break;
            case 249:
                thirdAttribute = StringEncoder.ryq(value);
                break;
            case 250:
                if ((bool)value)
                    styleValue2 = WelriTec.BookmarkStart.b("", 1);
                break;
            case 251:
                if ((bool)value)
                    styleValue3 = WelriTec.BookmarkStart.b("", 1);
                break;
            case 252:
                if ((bool)value)
                    styleValue13 = WelriTec.BookmarkStart.b("", 1);
                break;
            case 253:
                if ((bool)value)
                    styleValue12 = WelriTec.BookmarkStart.b("", 1);
                break;
            case 254:
                if ((bool)value)
                    styleValue4 = WelriTec.BookmarkStart.b("", 1);
                break;
            case 255:
                if ((bool)value)
                    styleValue13 = WelriTec.BookmarkStart.b("", 1);
                break;
        }
    }

    internal void WriteRecords()
    {
        // If SetProperty was never called, nothing is written at all, not even the opening jii
        // call or the closing jij call.
        if (propertyCount <= 0)
        {
            return;
        }
        writer.jii(WelriTec.BookmarkStart.b("", 6));
        writer.pwf(WelriTec.BookmarkStart.b("", 6), headerValue, WelriTec.BookmarkStart.b("", 6));
        PropertyBag properties = new PropertyBag();
        // The formatted entry is added only when formatArgument is non-empty, so a null or empty
        // value for id 197 adds nothing to the bag.
        if (!string.IsNullOrEmpty(formatArgument))
        {
            properties.mwl(WelriTec.BookmarkStart.b("", 6), string.Format(WelriTec.BookmarkStart.b("", 6), formatArgument));
        }
        // The style values go into the bag in a fixed order, whether or not they were set.
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue1);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue2);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue3);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue4);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue5);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue6);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue7);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue8);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue9);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue10);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue11);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue12);
        properties.mwl(WelriTec.BookmarkStart.b("", 6), styleValue13);
        // StringEncoder.ryq turns the whole bag into one string, which is written as a single
        // value.
        writer.pwl(WelriTec.BookmarkStart.b("", 6), StringEncoder.ryq(properties));
        writer.pwf(WelriTec.BookmarkStart.b("", 6), typeValue, WelriTec.BookmarkStart.b("", 6));
        // The four attributes are written in this fixed order after the type value, each taken as
        // it was stored by SetProperty.
        writer.pwk(WelriTec.BookmarkStart.b("", 6), firstAttribute);
        writer.pwk(WelriTec.BookmarkStart.b("", 6), secondAttribute);
        writer.pwk(WelriTec.BookmarkStart.b("", 6), thirdAttribute);
        writer.pwk(WelriTec.BookmarkStart.b("", 6), fourthAttribute);
        writer.jij();
    }
}
