/// <summary>
/// Splits a flags integer into a one-bit field from bit 2 and a two-bit field from bits 3 and 4,
/// and stores both in the inherited flags collection next to the raw value.
/// </summary>
internal class DefaultPixelFlags : LanvoDex.General.Render.Decode.JBIG2.JBIG2BaseFlags
{
    internal const string DefaultPixelValue = "DEFAULT_PIXEL_VALUE";
    internal const string DefaultCombinationOperator = "DEFAULT_COMBINATION_OPERATOR";
    public override void setFlags(int flagsValue)
    {
        int stringKey = 0;
        flagsAsInt = flagsValue;
        flags.Add((object)LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            (object)new System.Nullable<int>(flagsValue >> 2 & 1));
        // Example: flagsValue 28 gives 28 >> 3 = 3 and 3 & 3 = 3; the mask keeps this field within
        // 0 to 3, while the first field is only 0 or 1.
        flags.Add((object)LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            (object)new System.Nullable<int>(flagsValue >> 3 & 3));
    }
}
