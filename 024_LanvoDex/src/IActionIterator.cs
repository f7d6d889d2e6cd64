/*
 * Disposable cursor over ActionBase items, stepping forward or backward, with Reset and Count.
 */
using System;

internal interface IActionIterator : IDisposable {
    ActionBase Current { get; }

    int Count { get; }

    spr5570 Source { get; }

    bool MoveNext();

    ActionBase ReadNext();

    ActionBase ReadPrevious();

    void Reset();
}
