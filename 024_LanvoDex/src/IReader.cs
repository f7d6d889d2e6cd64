/*
 * Disposable reader over TreeNode items with current, next, peek, reset, count and open state.
 */
using System;

internal interface IReader : IDisposable
{
    TreeNode Current();

    int Count();

    IShortReader Converter();

    bool IsOpen();

    TreeNode Next();

    TreeNode Peek();

    void Reset();
}
