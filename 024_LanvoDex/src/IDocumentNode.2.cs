/*
 * Exposes a ThemeSegment array through Children and a ParentContainer through Parent.
 */
using LanvoDex.General.Opentype;



internal interface IDocumentNode
{
    [System.Runtime.CompilerServices.SpecialName]
    ThemeSegment[] Children();

    [System.Runtime.CompilerServices.SpecialName]
    ParentContainer Parent();
}
