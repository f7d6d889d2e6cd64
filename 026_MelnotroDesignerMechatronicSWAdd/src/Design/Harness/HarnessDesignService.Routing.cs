/*
 * Routes newly added wires and cables through a SolidWorks harness assembly and then tidies the
 * routing sketch they produce. DoRouting enters assembly, harness, route and sketch editing in
 * that order, gathers connector descriptors and the sketch lines that stand for connection points,
 * and passes them with an AutoRoute to RouteWire for each wire. The context's RoutingPathsForWires
 * and FromToForWires dictionaries are reset before routing and read afterwards to warn about wires
 * that may have alternate paths. MakeTangentToConnectionPoints then adds tangent constraints
 * between splines and the lines their ends touch. The nested descriptor classes carry connector
 * and connection point data between these steps.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.SWRoutingLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Media3D;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
  public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
  {
    /// <summary>
    /// Builds a map from connection point designator to the routing sketch line whose name equals
    /// that connection point's Tag. Returns an empty map when there is no routing sketch or it has
    /// no segments; the error text from GetRoutingSketch is not used. If two lines resolve to the
    /// same designator, the later one overwrites the earlier.
    /// </summary>
    private Dictionary<string, ISketchLine> GetConnectionPointsFromSketch()
    {
      using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
      {
        string error;
        ISketch routingSketch = this.context.Harness.GetRoutingSketch(out error);
        Dictionary<string, ISketchLine> fromSketch = new Dictionary<string, ISketchLine>();
        if (routingSketch != null)
        {
          object[] sketchSegments = (object[]) routingSketch.GetSketchSegments();
          if (sketchSegments == null)
            return fromSketch;
          foreach (SketchSegment sketchSegment in sketchSegments)
          {
            // Segment type 0 is a line in the SolidWorks sketch segment enumeration; arcs, splines
            // and other kinds are skipped.
            if (((ISketchSegment) sketchSegment).GetType() == 0)
            {
              ISketchLine isketchLine = sketchSegment as ISketchLine;
              // The first connection point whose Tag matches the segment name wins; unmatched
              // lines are left out of the map.
              ConnectionPoint connectionPoint = this.context.WorkingDesign.ConnectionPoints.FirstOrDefault<ConnectionPoint>(c => c.Tag == sketchSegment.GetName());
              if (connectionPoint != null)
                fromSketch[connectionPoint.Designator] = isketchLine;
            }
          }
        }
        return fromSketch;
      }
    }

    /// <summary>
    /// For each spline in the routing sketch, finds a line that has an endpoint close to either end
    /// of the spline and constrains the two to be tangent. Lines from the sketch connection point
    /// map are searched first, and connector lines from the descriptors only when none of those
    /// match.
    /// </summary>
    private void MakeTangentToConnectionPoints(
      Dictionary<string, ISketchLine> connetionPointsFromDesign,
      Dictionary<string, HarnessDesignService.DesignConnector> connectiosFromDesign)
    {
      using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
      {
        string error;
        ISketch routingSketch = this.context.Harness.GetRoutingSketch(out error);
        object[] sketchSegments = (object[]) routingSketch.GetSketchSegments();
        if (sketchSegments == null)
          return;
        // Flattens every connector's connection points into their sketch lines, skipping points
        // that have no line descriptor or whose descriptor has no line.
        List<ISketchLine> connectionLines = connectiosFromDesign.Values.SelectMany<HarnessDesignService.DesignConnector, HarnessDesignService.ConnectionPointDescriptor>(c => c.ConnectionPoints).Select<HarnessDesignService.ConnectionPointDescriptor, HarnessDesignService.ConnectionLineDescriptor>(cm => cm.ConnectionLineDescriptor).Where<HarnessDesignService.ConnectionLineDescriptor>(cp => cp?.Line != null).Select<HarnessDesignService.ConnectionLineDescriptor, ISketchLine>(cp => cp.Line).ToList<ISketchLine>();
        ModelDoc2 modelDoc2 = (ModelDoc2) this.context.Assembly;
        foreach (SketchSegment segment in sketchSegments)
        {
          // Type 3 is a spline in the sketch segment enumeration.
          if (((ISketchSegment) segment).GetType() == 3)
          {
            ISketchSpline spline = segment as ISketchSpline;
            ISketchPoint startPoint = null;
            ISketchPoint endPoint = null;
            // Keeps the first and last points and ignores the rest; for spline points P1, P2, P3
            // the ends are P1 and P3.
            foreach (object point in (IEnumerable) spline.GetPoints2())
            {
              ISketchPoint splinePoint = (ISketchPoint) point;
              if (startPoint == null)
                startPoint = splinePoint;
              endPoint = splinePoint;
            }
            // Both stay null only when the spline reports no points.
            if (endPoint != null && startPoint != null)
            {
              // Any of the four end pairings counts as touching, so a spline may attach at either
              // of its ends to either end of the line.
              ISketchLine touchingLine = connetionPointsFromDesign.Values.FirstOrDefault<ISketchLine>(l => startPoint.IsCloseTo((ISketchPoint) l.IGetEndPoint2()) || startPoint.IsCloseTo((ISketchPoint) l.IGetStartPoint2()) || endPoint.IsCloseTo((ISketchPoint) l.IGetEndPoint2()) || endPoint.IsCloseTo((ISketchPoint) l.IGetStartPoint2()));
              if (touchingLine == null)
                touchingLine = connectionLines.FirstOrDefault<ISketchLine>(l => startPoint.IsCloseTo((ISketchPoint) l.IGetEndPoint2()) || startPoint.IsCloseTo((ISketchPoint) l.IGetStartPoint2()) || endPoint.IsCloseTo((ISketchPoint) l.IGetEndPoint2()) || endPoint.IsCloseTo((ISketchPoint) l.IGetStartPoint2()));
              if (touchingLine != null)
              {
                SketchSegment lineSegment = touchingLine as SketchSegment;
                // Clearing first makes the spline and the line, both appended, the only selection
                // that the tangent constraint acts on; clearing afterwards keeps it from carrying
                // into the next spline.
                modelDoc2.ClearSelection();
                modelDoc2.Extension.SelectByID2(segment.GetName(), "SKETCHSEGMENT", 0.0, 0.0, 0.0, true, 0, null, 0);
                modelDoc2.Extension.SelectByID2(lineSegment.GetName(), "SKETCHSEGMENT", 0.0, 0.0, 0.0, true, 0, null, 0);
                modelDoc2.SketchAddConstraints("sgTANGENT");
                modelDoc2.ClearSelection();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Routes every wire and cable added in changes, then post-processes the sketch. Loose added
    /// wires are routed one by one, but those of subtype WireInCable are skipped here because they
    /// are routed through their cable's Wires list instead. Wires lacking a From or To designator
    /// are not routed and are reported together in one warning. Progress runs as three setup steps,
    /// one per wire, one per cable, then two closing steps.
    /// </summary>
    public void DoRouting(IList<DesignChangeItem> changes, UiProgressData progressData = null)
    {
      using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
      {
        progressData?.StartNewProgress("Routing cables and wires...", 3);
        // Connector data and sketch lines are gathered while the assembly is being edited, before
        // harness and route editing start.
        this.GetAssemblyDocForSketchOperations().EditAssembly();
        Dictionary<string, HarnessDesignService.DesignConnector> connectorsInfo = this.GetConnectorsInfo();
        Dictionary<string, ISketchLine> pointsFromDesign = this.GetConnectionPointsFromSketch();
        IRouteManager routeManager = this.GetRouteManager();
        // Fresh dictionaries for each run, so the alternate path check sees only wires routed by
        // this call.
        this.context.RoutingPathsForWires = new Dictionary<string, HashSet<string>>();
        this.context.FromToForWires = new Dictionary<string, HashSet<string>>();
        this.EditHarness();
        progressData?.IncProgress();
        // Lets the finally block call ExitRoute only when EditRoute succeeded.
        bool editStarted = false;
        try
        {
          routeManager.EditRoute();
          editStarted = true;
          progressData?.IncProgress();
          AutoRoute autoRoute = routeManager.GetAutoRoute();
          autoRoute.ShowGuidelines();
          this.EditSketch();
          progressData?.IncProgress();
          List<DesignChangeItem> addedWireChanges = changes.Where<DesignChangeItem>(c => c.ObjectType == DataChangeObjectType.Wire && c.ChangeType == DataChangeType.Add).ToList<DesignChangeItem>();
          progressData?.StartNewProgress("Routing wires...", addedWireChanges.Count);
          List<string> unroutableWires = new List<string>();
          foreach (DesignChangeItem designChangeItem in addedWireChanges)
          {
            Wire wire = designChangeItem.NewObject as Wire;
            progressData?.IncProgress();
            if (designChangeItem.ChangeSubType != DataChangeSubType.WireInCable)
            {
              if (string.IsNullOrEmpty(wire.DesignatorFrom) || string.IsNullOrEmpty(wire.DesignatorTo))
                unroutableWires.Add(wire.Designator);
              else
                this.RouteWire(autoRoute, wire, connectorsInfo, pointsFromDesign, null);
            }
          }
          List<Cable> addedCables = changes.Where<DesignChangeItem>(c => c.ObjectType == DataChangeObjectType.Cable && c.ChangeType == DataChangeType.Add).Select<DesignChangeItem, Cable>(c => c.NewObject as Cable).ToList<Cable>();
          progressData?.StartNewProgress("Routing cables...", addedCables.Count);
          foreach (Cable cable in addedCables)
          {
            progressData?.IncProgress();
            foreach (Wire wire in cable.Wires)
            {
              if (string.IsNullOrEmpty(wire.DesignatorFrom) || string.IsNullOrEmpty(wire.DesignatorTo))
                unroutableWires.Add(wire.Designator);
              else
                this.RouteWire(autoRoute, wire, connectorsInfo, pointsFromDesign, cable);
            }
          }
          if (unroutableWires.Any<string>())
            this.errorHandlingService.LogWarning("Unable to route the following wires: " + string.Join(",", unroutableWires) + ". The problem is: connectivities are not set.");
          progressData?.StartNewProgress("Routing cables and wires...", 2);
          this.MakeTangentToConnectionPoints(pointsFromDesign, connectorsInfo);
          progressData?.IncProgress();
          HashSet<string> alternatePathWires = new HashSet<string>();
          // Each FromToForWires entry holding more than one wire is checked against the routing
          // paths; if those wires overlap more than one path entry, every wire in the set is
          // flagged. Example: W1 and W2 share an entry, W1 lies on path A and W2 on path B, so two
          // paths overlap and both are flagged; if both lay only on A, the count is 1 and neither
          // is flagged.
          foreach (HashSet<string> wireset in this.context.FromToForWires.Where<KeyValuePair<string, HashSet<string>>>(m => m.Value.Count > 1).Select<KeyValuePair<string, HashSet<string>>, HashSet<string>>(m => m.Value))
          {
            if (this.context.RoutingPathsForWires.Where<KeyValuePair<string, HashSet<string>>>(v => v.Value.Overlaps(wireset)).ToList<KeyValuePair<string, HashSet<string>>>().Count > 1)
            {
              foreach (string wireDesignator in wireset)
                alternatePathWires.Add(wireDesignator);
            }
          }
          if (alternatePathWires.Any<string>())
            this.errorHandlingService.LogWarning("There are alternate routing paths found for '" + string.Join(",", alternatePathWires.OrderBy<string, string>(w => w)) + "'. Please check the alternatives and change the path if necessary.");
        }
        finally
        {
          if (editStarted)
          {
            try
            {
              // An SEHException from leaving route editing is logged rather than rethrown, so the
              // document is still returned to assembly editing below.
              routeManager.ExitRoute();
            }
            catch (SEHException ex)
            {
              this.errorHandlingService.LogError(string.Format(Properties.LocalizedStrings.ErrorRoutingCouldNotBeCompleted), ex);
            }
          }
          this.GetAssemblyDocForSketchOperations().EditAssembly();
          progressData?.IncProgress();
        }
      }
    }

    /// <summary>
    /// Geometry and identity of one connector pin: position and direction in component and assembly
    /// space, pin and port ids, stub length, and an optional line descriptor whose Line
    /// MakeTangentToConnectionPoints reads.
    /// </summary>
    public class ConnectionPointDescriptor
    {
      public Point3D PositionInComponent { get; set; }

      public Point3D PositionInAssembly { get; set; }

      public Point3D DirectionInComponent { get; set; }

      public Point3D DirectionInAssembly { get; set; }

      public string PinId { get; set; }

      public string PortId { get; set; }

      public string Name { get; set; }

      public double StubLength { get; set; }

      public HarnessDesignService.ConnectionLineDescriptor ConnectionLineDescriptor { get; set; }
    }

    /// <summary>
    /// Start and end of a connection line in sketch and assembly coordinates, with its sketch
    /// points and line; within this code only Line is read.
    /// </summary>
    public class ConnectionLineDescriptor
    {
      public Point3D StartCoordsInSketch { get; set; }

      public Point3D EndCoordsInSketch { get; set; }

      public Point3D StartCoordsInAssembly { get; set; }

      public Point3D EndCoordsInAssembly { get; set; }

      public SketchPoint Start { get; set; }

      public SketchPoint End { get; set; }

      public ISketchLine Line { get; set; }
    }

    /// <summary>
    /// Groups a connector's designator, its assembly component and its connection point
    /// descriptors; DoRouting receives these as the values of the GetConnectorsInfo dictionary.
    /// </summary>
    public class DesignConnector
    {
      public string Designator { get; set; }

      public Component2 Component { get; set; }

      public List<HarnessDesignService.ConnectionPointDescriptor> ConnectionPoints { get; set; }
    }
  }
}
