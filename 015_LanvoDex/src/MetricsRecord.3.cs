/*
 * Stores two float ratios, two short shifts and five unsigned flag and size values.
 */
using System.Diagnostics.CodeAnalysis;

struct MetricsRecord
{
	public float RatioX, RatioY;
	public short ShiftX, ShiftY;
	public uint Flags0, Flags1, Size0, Size1, Size2;
}
