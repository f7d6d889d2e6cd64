/*
 * Gathers a shape's callout settings as text and writes them out as one VML element. SetProperty
 * maps a numeric property id to a field, stores the value's converted string there and counts
 * calls that depart from a default. Write emits the element with every field in a fixed order, or
 * nothing when that count is zero. Write reads the fields as they stand and resets nothing, so
 * every setting must be made before it is called.
 */
using WelriTec.Fields.Shape;
using WelriTec;

internal class CalloutWriter
{
    private VmlWriter writer;
    /// <summary>
    /// Repeated calls for one id each add to this count, and Write only tests it against zero.
    /// </summary>
    private int changedCount;
    private string calloutType;
    private string gap;
    private string angle;
    private string drop;
    private string distance;
    private string length;
    private string calloutOn;
    private string accentBar;
    private string textBorder;
    private string minusX;
    private string minusY;
    private string dropAuto;
    private string lengthSpecified;

    internal CalloutWriter(VmlWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// The value must be boxed as the type its case casts to, such as an int for 833 or a
    /// CalloutType for 832, or the cast throws InvalidCastException.
    /// </summary>
    internal void SetProperty(int id, object value)
    {
        if (value is bool)
        {
            switch (id)
            {
                case 889:
                case 891:
                    if (!(bool)value)
                        changedCount++;
                    break;
                default:
                    if ((bool)value)
                        changedCount++;
                    break;
            }
        }
        else
        {
            changedCount++;
        }

        // An id outside this switch still updates the count above but sets no field.
        switch (id)
        {
            case 832:
                calloutType = CalloutValueConverter.ToVmlString((CalloutType)value);
                return;
            case 833:
                gap = VmlValueConverter.ToLengthString((int)value);
                return;
            case 834:
                angle = CalloutValueConverter.ToVmlString((CalloutAngle)value);
                return;
            case 835:
                drop = CalloutValueConverter.ToVmlString((CalloutDropType)value);
                return;
            case 836:
                distance = VmlValueConverter.ToLengthString((int)value);
                return;
            case 837:
                length = VmlValueConverter.ToMeasureString((int)value);
                return;
            case 889:
                calloutOn = VmlValueConverter.ToBooleanString(value, true);
                return;
            case 890:
                accentBar = VmlValueConverter.ToBooleanString(value, false);
                return;
            case 891:
                textBorder = VmlValueConverter.ToBooleanString(value, true);
                return;
            case 892:
                minusX = VmlValueConverter.ToBooleanString(value, false);
                return;
            case 893:
                minusY = VmlValueConverter.ToBooleanString(value, false);
                return;
            case 894:
                dropAuto = VmlValueConverter.ToBooleanString(value, false);
                return;
            case 895:
                lengthSpecified = VmlValueConverter.ToBooleanString(value, false);
                return;
        }
    }

    internal void Write()
    {
        int num = 9;
        // Nothing is written when no setting departed from its default.
        if (changedCount <= 0)
            return;

        writer.WriteStartElement(BookmarkStart.b("", num));
        // After a first attribute with a constant value come the thirteen stored fields, and a
        // field that was never set is passed as null.
        writer.WriteAttribute(BookmarkStart.b("", num), BookmarkStart.b("", num));
        writer.WriteAttribute(BookmarkStart.b("", num), calloutType);
        writer.WriteAttribute(BookmarkStart.b("", num), gap);
        writer.WriteAttribute(BookmarkStart.b("", num), angle);
        writer.WriteAttribute(BookmarkStart.b("", num), drop);
        writer.WriteAttribute(BookmarkStart.b("", num), distance);
        writer.WriteAttribute(BookmarkStart.b("", num), length);
        writer.WriteAttribute(BookmarkStart.b("", num), calloutOn);
        writer.WriteAttribute(BookmarkStart.b("", num), accentBar);
        writer.WriteAttribute(BookmarkStart.b("", num), textBorder);
        writer.WriteAttribute(BookmarkStart.b("", num), minusX);
        writer.WriteAttribute(BookmarkStart.b("", num), minusY);
        writer.WriteAttribute(BookmarkStart.b("", num), dropAuto);
        writer.WriteAttribute(BookmarkStart.b("", num), lengthSpecified);
        writer.WriteEndElement();
    }
}
