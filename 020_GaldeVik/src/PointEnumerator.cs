/*
 * Abstract enumerator over Points; the untyped IEnumerator.Current boxes the Point that the typed
 * Current returns.
 */
using System.Collections;
using System.Drawing;

internal abstract class PointEnumerator : sprᠣ
{
	internal abstract int IndexOf(Point point);

	public abstract bool MoveNext();

	public abstract void Reset();

	public abstract Point Current { get; }

	object IEnumerator.Current
	{
		get
		{
			return Current;
		}
	}
}
