/*
 * Holds a position in a CharSource with the value read there; MoveNext advances Index by one and
 * reloads Current from the source at that index.
 */
using System;

internal class SourceCursor

{

    public int Index;

    public CharSource Source;

    public int Current;



    public SourceCursor(CharSource source, int index, int current)

    {

        this.Source = source;

        this.Index = index;

        this.Current = current;

    }



    public bool HasCurrent()

    {

        return this.Source.iqf() <= this.Index;

    }



    public void MoveNext()

    {

        this.Index++;

        this.Current = this.Source.iqe(this.Index);

    }

}
