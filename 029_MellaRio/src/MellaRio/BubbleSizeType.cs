/*
 * Bubble sizing starts at 1: Area 1 and Width 2, so 0 names neither.
 */
namespace MellaRio
{
	public enum BubbleSizeType
	{
		Area = 1,
		Width
	}
}
