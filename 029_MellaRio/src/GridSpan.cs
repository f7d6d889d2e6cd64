/// <summary>
/// Plain holder of three unsigned 16-bit values named start, end and interval.
/// </summary>
internal class GridSpan
{
	internal ushort StartValue;

	internal ushort EndValue;

	internal ushort Interval;
}
