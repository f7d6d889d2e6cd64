/*
 * Empty subclass of ElementBase that adds no members of its own.
 */
#region Using directives

using System.Windows.Forms;

#endregion

internal class ElementOptions : ElementBase
{
}
