// The colour packing of the Office drawing and .doc records (055 NamedColor: COLORREF-style packed uint, red in the low byte) under the
// names its ColorConverter callers use (ewk/edg/ᜀ pack a colour, sfe/edi/ewm/FromColorRef/ᜀ unpack one, ewm(colour, true) packs it
// without alpha). No built file means System.Drawing.ColorConverter.
global using ColorConverter = NamedColor;
using System.Drawing;

internal partial class NamedColor
{
	internal static uint ewk(Color color) { return ToPacked(color); }

	internal static uint edg(Color color) { return ToPacked(color); }

	internal static uint ᜀ(Color color) { return ToPacked(color); }

	internal static uint ewm(Color color, bool ignoreAlpha) { return PackColor(color, ignoreAlpha); }

	internal static Color ewm(uint value) { return UnpackColor(value); }

	internal static Color sfe(uint value) { return UnpackColor(value); }

	internal static Color edi(uint value) { return UnpackColor(value); }

	internal static Color FromColorRef(uint value) { return UnpackColor(value); }

	internal static Color ᜀ(int value) { return UnpackColor((uint)value); }
}
