/*
 * Adds frozen and disposed queries, plus separate shallow and deep clones returning this
 * interface, to invalidation, cloning and disposal.
 */
using System;

internal interface ICloneableDisposable : IInvalidationSource, ICloneable, IDisposable
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsFrozen();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsDisposed();

    ICloneableDisposable CloneShallow();

    ICloneableDisposable CloneDeep();
}
