/*
 * Provides an abstract base for character sources: subclasses supply ReadBuffer, Read and Skip and
 * keep the protected EndReached and Position fields current for the two getters. Dispose calls the
 * overridable ReleaseResources, then suppresses finalization. Attach does nothing unless
 * overridden.
 */
using System;
internal abstract class TextScanner : System.IDisposable {
    protected bool EndReached;
    protected int Position;

    public abstract bool ReadBuffer(ref char[] buffer, ref int offset, ref int count, ref int end);

    public abstract int Read(int offset, int count);

    public abstract void Skip(int count);

    protected TextScanner() {
    }

    protected virtual void ReleaseResources() {
    }

    public virtual void Attach(CharBufferSink sink) {
    }

    void System.IDisposable.Dispose() {
        this.ReleaseResources();
        System.GC.SuppressFinalize(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEndReached() {
        return EndReached;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int CurrentPosition() {
        return Position;
    }
}
