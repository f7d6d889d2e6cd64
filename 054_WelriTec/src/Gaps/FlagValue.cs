// The three-state (and, for the binary format's toggle properties, five-state) value of an on/off property.

/// <summary>
/// The value of an on/off property where "not set" differs from "off": the RTF reader's character toggles, the VML
/// shape flags ("t" is On) and the binary .doc reader's toggle properties (bold, italic, caps, ...), whose operand
/// may also say "as the style" (0x80) or "the opposite of the style" (0x81). The readers of those toggles name the
/// values azg (off), azh (on), azi (as the style) and azj (the opposite of the style).
/// </summary>
internal enum FlagValue
{
	Undefined = 0,
	Off = 1,
	On = 2,
	AsStyle = 3,
	OppositeOfStyle = 4,

	False = Off,
	True = On,
	azg = Off,
	azh = On,
	azi = AsStyle,
	azj = OppositeOfStyle
}
