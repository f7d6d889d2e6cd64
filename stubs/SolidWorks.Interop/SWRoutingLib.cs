// Stand-in for the SolidWorks interop namespace SolidWorks.Interop.SWRoutingLib (SOLIDWORKS Routing): the route
// objects the harness service reads and drives, as plain interfaces; no routing engine.
using System;
using System.Collections.Generic;

namespace SolidWorks.Interop.SWRoutingLib
{
    public interface IRouteManager
    {
        ElectricalRoute GetElectricalRoute();

        AutoRoute GetAutoRoute();

        bool ImportFromToList(string fromToFileName, string componentsLibraryPath, string cablesLibraryPath, bool autoRoute, bool useExistingRoute, bool replaceExisting);

        void EditRoute();

        void ExitRoute();
    }

    public interface ElectricalRoute
    {
        object GetActiveRouteSketch();

        object[] GetCables();

        object[] GetWires();

        int GetRouteSegmentID(object sketchSegment);
    }

    public interface IWire
    {
        string FromComponentReference { get; }

        string FromPinReference { get; }

        string ToComponentReference { get; }

        string ToPinReference { get; }

        WireProperty GetWireProperty();

        double GetCuttingLength();

        object GetRouteSegmentIDs();

        int GetRouteSegmentIDsCount();
    }

    public interface ICable
    {
        CableProperty GetCableProperty();

        double GetCuttingLength();

        /// <summary>The cores as IWire objects (late bound, as the interop hands them).</summary>
        dynamic GetCores();
    }

    public interface WireProperty
    {
        string Name { get; }

        string Size { get; }

        string PartNumber { get; }
    }

    public interface CableProperty
    {
        string Name { get; }
    }

    public interface AutoRoute
    {
        void ShowGuidelines();

        void ClearPoints();

        /// <summary>A sketch point or line end the route passes through.</summary>
        bool AddPoint(object point);

        /// <summary>Routes through the points added; false when no route is found.</summary>
        bool Route();

        /// <summary>The names of the route segments the last route took, joined; null before a route.</summary>
        string GetRoutePath();
    }
}
