/*
 * Serializes a flag byte that may be followed by an indirect object. Read sets HasValue from the
 * byte, and it reads Value only when the following data matches the object's default header, so
 * Value can stay null. Write writes Value only when it is non-null, whatever HasValue says.
 */
using System.IO;

internal class OptionalValueField : BinaryRecord
{
    #region property

    internal bool HasValue
    {
        get
        {
            return _hasValue;
        }
        set
        {
            _hasValue = value;
        }
    }

    internal IndirectObject Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    #endregion

    #region override

    protected override void Read( BinaryReader reader )
    {
        // Any byte other than 1, including 0, leaves HasValue false.
        HasValue = reader.ReadByte() == 1;

        //the value is only present when its header follows
        if ( ByteBlock2.Matches(IndirectObject.CreateDefault(), reader) )
        {
            Value = new IndirectObject();
            Value.ReadFrom(reader);
        }
    }

    protected override void Write( BinaryWriter writer )
    {
        writer.Write((byte)(HasValue ? 1 : 0));

        // The flag and the object are written independently, so a true flag with a null Value
        // writes only the byte.
        if ( Value != null )
        {
            Value.WriteTo(writer);
        }
    }

    #endregion

    #region Field

    private bool _hasValue;
    private IndirectObject _value;

    #endregion
}
