/*
 * Wraps another IChainNode and forwards validity, dirty-state and disposal calls to it, while
 * keeping its own set of change handlers. Clone2 and CreateChild replace the wrapped node with the
 * result of the same call on it and return this wrapper, so callers keep one outer object while
 * the inner chain moves on. Handlers added through Attach are invoked by OnChanged, which
 * subclasses call with a string.
 */
using LanvoDex.Actions;
using System;
using System.Threading;

internal abstract class ChainNodeBase : IChainNode {
    private IChainNode inner;
    private ContentChangedHandler changed;
    public abstract object Clone();
    /// <summary>
    /// A null inner node is rejected with ArgumentNullException, so every wrapper starts with a
    /// node to forward to.
    /// </summary>
    public ChainNodeBase(IChainNode A_0) {
        int stringKey = 1;
        if (A_0 == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", stringKey));
        }
        inner = A_0;
    }

    public void Attach(ContentChangedHandler A_0) {
        // Lock-free add: combines against a snapshot of the field and retries whenever another
        // thread replaced it between the read and the CompareExchange.
        ContentChangedHandler current = changed;
        ContentChangedHandler previous;
        do {
            previous = current;
            ContentChangedHandler combined = (ContentChangedHandler)Delegate.Combine(previous, A_0);
            current = Interlocked.CompareExchange(ref changed, combined, previous);
        } while ((object)current != (object)previous);
    }

    public void Detach(ContentChangedHandler A_0) {
        ContentChangedHandler current = changed;
        ContentChangedHandler previous;
        do {
            previous = current;
            ContentChangedHandler reduced = (ContentChangedHandler)Delegate.Remove(previous, A_0);
            current = Interlocked.CompareExchange(ref changed, reduced, previous);
        } while ((object)current != (object)previous);
    }

    public bool GetIsValid() {
        if (inner != null) {
            return inner.GetIsValid();
        }
        return false;
    }

    public bool GetIsDirty() {
        if (inner != null) {
            return inner.GetIsDirty();
        }
        return false;
    }

    public IChainNode Clone2() {
        inner = inner.Clone2();
        return this;
    }

    /// <summary>
    /// Returns null and leaves the inner node in place when it is not dirty; otherwise swaps in the
    /// inner node's child.
    /// </summary>
    public IChainNode CreateChild() {
        if (!inner.GetIsDirty()) {
            return null;
        }
        inner = inner.CreateChild();
        return this;
    }

    internal IChainNode Next {
        get { return inner; }
    }

    protected void OnChanged(string A_0) {
        if (changed != null) {
            changed.Invoke(A_0);
        }
    }

    public void Dispose() {
        if (Next != null) {
            Next.Dispose();
        }
    }
}
