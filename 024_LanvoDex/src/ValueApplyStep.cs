/*
 * Defines a Replicable step whose context overload hands kwu's result to aleg on context.wsd(),
 * and whose parameterless overload returns a new instance that first passes through kws.
 */
using Spire.License;
using LanvoDex.Widget;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.General.Find;
using LanvoDex.Exporting.XPS.Resource;
using LanvoDex.Exporting.XPS;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Forms;
using LanvoDex.Exporting.XPS.Exceptions;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Fonts;

internal class ValueApplyStep
: Replicable
{
    public override void __n4e07408562bedb8b60ce05c1(HostContext context)
    {
        context.wsd().aleg(kwu());
    }
    public override Replicable __n4e07408562bedb8b60ce05c1()
    {
        ValueApplyStep copy = new ValueApplyStep();
        // The fresh copy goes through kws before the caller receives it.
        kws(copy);
        return copy;
    }
}
