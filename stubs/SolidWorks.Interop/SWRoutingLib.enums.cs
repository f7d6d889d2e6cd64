// Stand-in for the SolidWorks interop namespace SolidWorks.Interop.SWRoutingLib: the enumerations the add-in names, with the members it uses.
namespace SolidWorks.Interop.SWRoutingLib
{
    public enum swConnectorOrientation_e
    {

    }

    public enum swConnectorVariableSizeEffect_e
    {

    }

    public enum swRouteUnfoldRouteMode_e
    {

    }

    public enum swUnfoldRouteMode_e
    {

    }
}
