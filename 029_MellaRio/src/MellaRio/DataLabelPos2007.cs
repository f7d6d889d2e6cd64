/*
 * Label positions carry explicit values 1 to 9, listed out of numeric order.
 */
namespace MellaRio
{
	public enum DataLabelPos2007
	{
		Bottom = 6, bestFit = 9, ctr = 3, inBase = 4, inEnd = 2, Left = 7, outEnd = 1, Right = 8, Top = 5
	}
}
