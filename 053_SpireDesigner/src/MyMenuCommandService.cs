/*
 * Declares a delegate that takes the primary selected component and a designer verb and returns a
 * bool.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace Spire.Designer
{
    public delegate bool AddingVerbHandler(IComponent primarySelection, DesignerVerb verb);
}
