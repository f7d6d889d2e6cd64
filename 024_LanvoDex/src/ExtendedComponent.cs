/*
 * Declares a partial subclass of BaseComponent with an empty parameterless constructor.
 */
using System.Windows.Forms;

using System.Drawing.Text;
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class ExtendedComponent : BaseComponent
{
    /// <summary>
    /// The body is empty, but BaseComponent's parameterless constructor still runs first.
    /// </summary>
    public ExtendedComponent()
    {

    }
}
