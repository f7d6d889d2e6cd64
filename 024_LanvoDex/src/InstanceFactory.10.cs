/*
 * Supplies a factory whose CreateInstance returns a new InstanceFactory on each call.
 */
using Spire;
using System.Web;



internal class InstanceFactory : FactoryBase
{
    public override FactoryProduct CreateInstance()
    {
        return new InstanceFactory();
    }
}
