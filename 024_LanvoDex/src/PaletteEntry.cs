/*
 * Unpacks a 32-bit palette value into bytes: red is the low byte, then green, blue and PeFlags in
 * the top byte.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

/// <summary>
/// Palette entry packed into a single integer.
/// </summary>
internal class PaletteEntry
{
	readonly int _value;

	internal PaletteEntry( int value )
	{
		_value = value;
	}

	public int Red()
	{
		return _value & 0xFF;
	}

	public int Green()
	{
		return ( _value >> 8 ) & 0xFF;
	}

	public int Blue()
	{
		// Example: 0x01FF8000 gives red 0x00, green 0x80, blue 0xFF and flags 0x01.
		return ( _value >> 16 ) & 0xFF;
	}

	internal PeFlags Flags()
	{
		return (PeFlags)( ( _value >> 24 ) & 0xFF );
	}
}
