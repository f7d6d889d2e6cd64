/*
 * Walks a Track's events by index through the non-generic IEnumerator contract, starting before
 * the first item so that the first MoveNext lands on position 0.
 */
using System.Collections;
using System.Reflection;

internal class ItemEnumerator : IEnumerator
{
    private Track track;
    private int position = -1;
    internal ItemEnumerator(Track track)
    {
        this.track = track;
        this.position = -1;
    }

    public bool MoveNext()
    {
        ++this.position;
        return this.position < this.track.Count;
    }

    object System.Collections.IEnumerator.Current
    {
        get
      {
            // Returns null rather than throwing when positioned before the start or past the end.
            return this.position < 0 || this.position >= this.track.Count ? null : this.track.GetEvent(this.position);
      }
    }

    public void Reset()
    {
      this.position = -1;
    }
}
