/*
 * Each Create call builds and returns a separate new InstanceFactory instance.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

internal class InstanceFactory : FactoryBase, IFactory
{
    public override IFactory Create()
    {
        return new InstanceFactory();
    }

    public InstanceFactory()
    {
    }
}
