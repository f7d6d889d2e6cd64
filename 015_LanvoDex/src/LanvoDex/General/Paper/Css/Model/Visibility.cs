/*
 * Visibility states; Visible, numbered 0, is the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Visibility : int
    {
        Visible, 
        Hidden,
        Collapse,
    }
}
