/*
 * Gives disposable access to DomNode results: a root, a count, options and a current node, plus
 * Flush. It should be disposed after use.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using LanvoDex.Native;

internal interface IStreamResult : IDisposable {
    [SpecialName]
    DomNode Root();

    [SpecialName]
    int Count();

    [SpecialName]
    StreamOptions Options();

    DomNode Current();

    void Flush();
}
