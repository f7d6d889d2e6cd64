/// <summary>
/// Exposes a marker character, an alignment and a spacing kind as typed accessors over attribute
/// keys 15280, 15290 and 15300, read with dbg and written with SetAttr. SetAttr's third argument is
/// true only when the value differs from '⏟', Center or the default SpacingKind.
/// </summary>
internal class CharacterStyle2 : AttributeBase
{
	internal const char MarkerChar = '⏟';

	internal override AttributeCategory Category()
	{
		return AttributeCategory.CharacterMarker;
	}

	internal char Marker()
	{
		return (char)dbg(15280);
	}

	internal void Marker(char value)
	{
		SetAttr(15280, value, value != '⏟');
	}

	internal Alignment3 Alignment()
	{
		return (Alignment3)dbg(15290);
	}

	internal void Alignment(Alignment3 value)
	{
		SetAttr(15290, value, value != Alignment3.Center);
	}

	internal SpacingKind Spacing()
	{
		return (SpacingKind)dbg(15300);
	}

	internal void Spacing(SpacingKind value)
	{
		SetAttr(15300, value, value != default(SpacingKind));
	}
}
