/*
 * Abstract base for readers whose subclasses implement ReadBlock, Read and Skip and report
 * progress through the protected EndOfInputFlag and PositionValue, which EndOfInput and Position
 * return. Disposing runs the virtual DisposeCore, empty here, and Attach does nothing unless it is
 * overridden.
 */
using System;

internal abstract class TokenReaderBase : System.IDisposable
{
    protected bool EndOfInputFlag;
    protected int PositionValue;
    public abstract bool ReadBlock(ref char[] A_0, ref int A_1, ref int A_2, ref int A_3);

    public abstract int Read(int A_0, int A_1);

    public abstract void Skip(int A_0);

    protected TokenReaderBase()
    {
    }

    protected virtual void DisposeCore()
    {
    }

    public virtual void Attach(IFlushable A_0)
    {
    }

    void System.IDisposable.Dispose()
    {
        this.DisposeCore();
        System.GC.SuppressFinalize(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool EndOfInput()
    {
        return EndOfInputFlag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Position()
    {
        return PositionValue;
    }
}
