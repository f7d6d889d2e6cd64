/*
 * Describes a node read through accessor-style methods. It has a name and ValueBase children with
 * a count, text content and a scale, and an emptiness flag. It also carries minimum and maximum X
 * and Y extents, origin and size matrices, and font flags. Glyphs are reachable as a collection or
 * one at a time by index. Attributes come as a non-generic Hashtable, so keys and values are
 * untyped objects. get_CachedLayout returns another IDocumentNode, so one node can refer to a
 * cached layout node.
 */
using LanvoDex.General.Render.ViewLayer.Entities;
using System.Collections;

internal interface IDocumentNode
{
    [System.Runtime.CompilerServices.SpecialName]
    IDocumentNode get_CachedLayout();

    [System.Runtime.CompilerServices.SpecialName]
    string Name();

    [System.Runtime.CompilerServices.SpecialName]
    ValueBase[] Children();

    [System.Runtime.CompilerServices.SpecialName]
    int Count();

    [System.Runtime.CompilerServices.SpecialName]
    ITextRun Content();

    [System.Runtime.CompilerServices.SpecialName]
    double Scale();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsEmpty();

    [System.Runtime.CompilerServices.SpecialName]
    Hashtable Attributes();

    [System.Runtime.CompilerServices.SpecialName]
    double MinX();

    [System.Runtime.CompilerServices.SpecialName]
    double MinY();

    [System.Runtime.CompilerServices.SpecialName]
    ITransformMatrix Origin();

    [System.Runtime.CompilerServices.SpecialName]
    ITransformMatrix Size();

    [System.Runtime.CompilerServices.SpecialName]
    FontFlags Flags();

    [System.Runtime.CompilerServices.SpecialName]
    double MaxX();

    [System.Runtime.CompilerServices.SpecialName]
    double MaxY();

    [System.Runtime.CompilerServices.SpecialName]
    IGlyphCollection Image();

    IGlyphCell GetGlyph(int index);
}
