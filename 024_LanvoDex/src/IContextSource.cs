/*
 * Extends IBaseSource with a parameterless Image method that returns an ImageBox.
 */
using LanvoDex.General.Opentype;

using LanvoDex.General.Shaping.Opentype.Tables;

using LanvoDex.Exceptions;

internal interface IContextSource : IBaseSource
{
    [System.Runtime.CompilerServices.SpecialName]
    ImageBox Image();
}
