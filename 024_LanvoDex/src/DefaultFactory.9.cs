/*
 * Defines a factory whose CreateInstance override hands back a new DefaultFactory as its product.
 */
using System.Security;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.Web;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using Spire.License;
using System.Xml.Schema;


internal class DefaultFactory : FactoryBase
{
    public override FactoryProduct CreateInstance()
    {
        // Allocates per call, so separate calls get distinct objects.
        return new DefaultFactory();
    }
}
