/*
 * Kinds of PostScript font object: name, integer or real number.
 */
namespace LanvoDex.General.Paper.Font.PostScript.Objects
{
    internal enum PSObjectTypeEnum
    {
        Name,
        Int,
        Real
    }
}
