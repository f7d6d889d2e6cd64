/*
 * Walks the tracks from context.jsq().Cells() and, for the current track, its children. NextTrack
 * must come first, since NextChild returns null until a track is taken.
 */
using System.Collections;

internal class ChainEnumerator : EnumerableBase
{
	private IEnumerator trackEnumerator;
	private IEnumerator childEnumerator;

	internal ChainEnumerator(SheetContext context)
	{
		trackEnumerator = context.jsq().Cells().GetEnumerator();
	}

	public Track NextTrack()
	{
		if (trackEnumerator != null && trackEnumerator.MoveNext())
		{
			Track track = (Track)trackEnumerator.Current;
			// Each new track restarts child enumeration.
			childEnumerator = track.GetEnumerator();
			return track;
		}
		return null;
	}

	public Cell3 NextChild()
	{
		if (childEnumerator != null && childEnumerator.MoveNext())
		{
			return (Cell3)childEnumerator.Current;
		}
		return null;
	}
}
