/*
 * Describes a text anchor by its TextAnchoringType, an integer index and a double offset, each
 * read through a SpecialName method.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface ITextAnchor
{
    [System.Runtime.CompilerServices.SpecialName]
    TextAnchoringType AnchoringType();

    [System.Runtime.CompilerServices.SpecialName]
    int Index();

    [System.Runtime.CompilerServices.SpecialName]
    double Offset();
}
