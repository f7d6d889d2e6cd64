/*
 * Horizontal alignments start at 1, running from Left 1 to Justify 4.
 */
namespace MellaRio
{
	public enum ChartHorzAlignmentType
	{
		Left	=	0x0001,
		Center,
		Right,
		Justify
	}
}
