#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
internal partial class MappedPointEnumerator : PointSequence, IEnumerator
{
    internal MappedPointEnumerator(PointEnumerator A_0, CoordinateMapper A_1)
    {
        mapper = A_1;
        source = A_0;
    }

    internal override int MapPoint(Point A_0)
    {
        return mapper.Map(A_0.X, A_0.Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Point CurrentPoint()
    {
        return source.GetCurrent();
    }

    /// <summary>
    /// Moves to the next element in the collection.
    /// </summary>
    /// <returns>True if the enumerator was successfully advanced to the next element, and false if the enumerator has passed the end of the collection.</returns>
    public override bool MoveNext()
    {
        return source.MoveNext();
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    /// <summary>
    /// Sets the enumerator to its initial position, which is before the first element in the collection.
    /// </summary>
    public override void Reset()
    {
        source.Reset();
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal MappedPointEnumerator Clone()
    {
        return new MappedPointEnumerator(source, mapper);
    }
}
