/// <summary>
/// Collects numbered properties through SetProperty and writes some of them as one element through
/// FormattedWriter in Emit. Ids 120, 124, 125 and 828 act as flags: the value is cast to bool, so
/// any other type throws InvalidCastException, and only a true value is stored and counted. A later
/// false leaves an earlier true in place. Other listed ids store their converted string without
/// counting, and unknown ids are ignored. Emit writes nothing until some flag was set true, and
/// then writes only the four flag values through WriteStringIfNotEmpty.
/// </summary>
internal class RtfPropertyWriter
{
    private FormattedWriter _writer;
    private int _propertyCount;
    private string _value119;
    private string _value120;
    private string _value121;
    private string _value122;
    private string _value123;
    private string _value124;
    private string _value125;
    private string _value126;
    private string _value127;
    private string _value828;

    internal RtfPropertyWriter(FormattedWriter writer)
    {
        this._writer = writer;
    }

    internal void SetProperty(int propertyId, object value)
    {
        switch (propertyId)
        {
            case 119:
                _value119 = ObjectConverter.ToStringValue(value, false);
                break;
            case 120:
                if ((bool)value)
                {
                    _value120 = ObjectConverter.ToRawString(value);
                    _propertyCount++;
                }
                break;
            case 121:
                _value121 = ObjectConverter.ToStringValue(value, false);
                break;
            case 122:
                _value122 = ObjectConverter.ToStringValue(value, false);
                break;
            case 123:
                _value123 = ObjectConverter.ToStringValue(value, false);
                break;
            case 124:
                if ((bool)value)
                {
                    _value124 = ObjectConverter.ToStringValue(value, false);
                    _propertyCount++;
                }
                break;
            case 125:
                if ((bool)value)
                {
                    _value125 = ObjectConverter.ToStringValue(value, false);
                    _propertyCount++;
                }
                break;
            case 126:
                _value126 = ObjectConverter.ToStringValue(value, false);
                break;
            case 127:
                _value127 = ObjectConverter.ToStringValue(value, false);
                break;
            case 828:
                if ((bool)value)
                {
                    _value828 = ObjectConverter.ToStringValue(value, false);
                    _propertyCount++;
                }
                break;
        }
    }

    internal void Emit()
    {
        if (_propertyCount <= 0)
        {
            return;
        }

        this._writer.WriteStartElement("");
        this._writer.WriteStringIfNotEmpty("", "");
        this._writer.WriteStringIfNotEmpty("", _value120);
        this._writer.WriteStringIfNotEmpty("", _value124);
        this._writer.WriteStringIfNotEmpty("", _value125);
        this._writer.WriteStringIfNotEmpty("", _value828);
        this._writer.WriteEndElement();
    }
}
