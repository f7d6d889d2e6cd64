/// <summary>
/// Named uint constants. Apart from the two zeros, every value is a multiple of 16777216 (1
/// &lt;&lt; 24), so only the top byte is set. For example, 251658240 = 15 &lt;&lt; 24.
/// </summary>
internal class BitMasks
{
	internal const uint Mask251658240 = 251658240u;

	internal const uint MaskZero = 0u;

	internal const uint Mask234881024 = 234881024u;

	internal const uint Mask771751936 = 771751936u;

	internal const uint Mask872415232 = 872415232u;

	internal const uint Mask855638016 = 855638016u;

	internal const uint Mask905969664 = 905969664u;

	internal const uint Mask889192448 = 889192448u;

	internal const uint Mask218103808 = 218103808u;

	internal const uint Mask721420288 = 721420288u;

	internal const uint Mask704643072 = 704643072u;

	/// <summary>
	/// This has the same value as MaskZero, so both names compare equal.
	/// </summary>
	internal const uint MaskZeroAlt = 0u;

	internal const uint Mask805306368 = 805306368u;

	internal const uint Mask939524096 = 939524096u;

	internal const uint Mask738197504 = 738197504u;

	internal const uint Mask1174405120 = 1174405120u;

	internal const uint Mask1207959552 = 1207959552u;

	internal const uint Mask1191182336 = 1191182336u;

	internal const uint Mask788529152 = 788529152u;

	internal const uint Mask687865856 = 687865856u;

	internal const uint Mask671088640 = 671088640u;

	internal const uint Mask956301312 = 956301312u;

	internal const uint Mask486539264 = 486539264u;

	internal const uint Mask536870912 = 536870912u;

	internal const uint Mask452984832 = 452984832u;

	internal const uint Mask503316480 = 503316480u;

	internal const uint Mask469762048 = 469762048u;

	internal const uint Mask436207616 = 436207616u;

	internal const uint Mask419430400 = 419430400u;

	internal const uint Mask520093696 = 520093696u;

	internal const uint Mask369098752 = 369098752u;

	internal const uint Mask352321536 = 352321536u;

	internal const uint Mask285212672 = 285212672u;

	internal const uint Mask402653184 = 402653184u;

	internal const uint Mask385875968 = 385875968u;

	internal const uint Mask268435456 = 268435456u;

	internal const uint Mask318767104 = 318767104u;

	internal const uint Mask335544320 = 335544320u;

	internal const uint Mask301989888 = 301989888u;

	internal const uint Mask201326592 = 201326592u;

	internal const uint Mask134217728 = 134217728u;

	internal const uint Mask922746880 = 922746880u;

	internal const uint Mask822083584 = 822083584u;

	internal const uint Mask16777216 = 16777216u;

	internal const uint Mask754974720 = 754974720u;

	internal const uint Mask838860800 = 838860800u;

	internal const uint Mask973078528 = 973078528u;
}
