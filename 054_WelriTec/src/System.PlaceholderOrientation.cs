/// <summary>
/// Placeholder orientation kept as "horz" or "vert", defaulting to "vert"; SetIfValid ignores other
/// strings. ToByte maps "horz" to 0 and anything else to 1, and FromByte turns 0 into "horz" and
/// every other byte into "vert".
/// </summary>
internal class PlaceholderOrientation : EnumAttributeBase
{
    internal PlaceholderOrientation()
        {
            string_0 = "vert";
        }

    internal void SetIfValid(string value)
        {
            if ("horz" == value || "vert" == value)
            {
                string_0 = value;
            }
        }

    internal override byte ToByte()
        {
            if ("horz" == string_0)
            {
                return 0;
            }
            return 1;
        }

    internal override void FromByte(byte value)
        {
            if (value == 0)
            {
                string_0 = "horz";
            }
            else
            {
                string_0 = "vert";
            }
        }
}
