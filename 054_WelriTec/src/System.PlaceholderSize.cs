/// <summary>
/// Placeholder size kept as "full", "half" or "quarter", defaulting to "full"; SetIfValid ignores
/// any other string. ToByte maps these to 0, 1 and 2, and any other string to 0. FromByte reverses
/// this, and every byte other than 1 or 2, such as 3, decodes to "full".
/// </summary>
internal class PlaceholderSize : EnumAttributeBase
{
    internal PlaceholderSize()
        {
            string_0 = "full";
        }

    internal void SetIfValid(string value)
        {
            if ("full" == value || "half" == value || "quarter" == value)
            {
                string_0 = value;
            }
        }

    internal override byte ToByte()
        {
            if ("full" == string_0)
            {
                return 0;
            }
            if ("half" == string_0)
            {
                return 1;
            }
            if ("quarter" == string_0)
            {
                return 2;
            }
            return 0;
        }

    internal override void FromByte(byte value)
        {
            switch (value)
            {
                case 2:
                    string_0 = "quarter";
                    break;
                case 1:
                    string_0 = "half";
                    break;
                default:
                    string_0 = "full";
                    break;
            }
        }
}
