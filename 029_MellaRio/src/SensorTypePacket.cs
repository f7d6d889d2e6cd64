/*
 * Builds a record with id 0x172. Its five-byte payload is the first four bytes from the value's
 * pdz followed by a one-byte code for its error kind.
 */
using System;

internal class SensorTypePacket : BiffRecord
{
	internal SensorTypePacket() : base()
	{
		recordId = 0x172;
	}
    internal void Encode(NumericValue value)
    {
        payload = new Byte[5];
        Array.Copy(BitConverter.GetBytes(value.pdz), 0, payload, 0, 4);
        Byte code = ToWireCode((ErrorValue2)value.pea);
        payload[4] = code;
    }

    /// <summary>
    /// Any error kind not listed here maps to 0.
    /// </summary>
    internal static Byte ToWireCode(ErrorValue2 value)
    {
        switch (value)
        {
            case ErrorValue2.Div0: return 7;
            case ErrorValue2.NA: return 42;
            case ErrorValue2.Name: return 29;
            case ErrorValue2.Num: return 36;
            case ErrorValue2.Ref: return 23;
            case ErrorValue2.Value: return 15;
            default:
                break;
        }

        return 0;
    }
}
