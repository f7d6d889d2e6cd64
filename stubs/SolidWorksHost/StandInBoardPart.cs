// Stand-in for the feature tree of a board outline part in SolidWorks (used by the stand-in host): plain data objects
// the add-in reads when it exports a board, no CAD kernel. The part holds one board extrusion ("Extrusion1", marked
// with the add-in's board extrusion attribute, depth = board thickness) whose sketch is a rectangle with round holes:
// sketch region, outer and inner loops, contours, sketch segments, edges with their line/circle curves and vertices.
// A hole wizard feature may follow: its definition (diameter, sketch points) and placement sketch. Attributes the
// add-in creates on a feature (CreateInstance5) become sub-features of it, as in the host.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorksHost
{
    public static class StandInBoardPart
    {
        public const string BoardExtrusionAttribute = "MelnotroMechatronic_BoardExtrusionFeature";

        /// <summary>
        /// Gives the part a board extrusion: a width x height rectangle from the origin (metres), extruded by thickness,
        /// with a round hole per (x, y, diameter).
        /// </summary>
        public static void AddBoardOutline(StandInSolidWorks host, StandInDocument part, double width, double height, double thickness, params double[][] holes)
        {
            var corners = new[] { new[] { 0.0, 0.0 }, new[] { width, 0.0 }, new[] { width, height }, new[] { 0.0, height } };
            var vertices = corners.Select(c => StandIn.Create("Vertex", typeof(Vertex)).On("GetPoint", a => new[] { c[0], c[1], 0.0 })).ToArray();
            var sides = new List<StandIn>();
            var lineSegments = new List<object>();
            for (int i = 0; i < 4; i++)
            {
                var start = corners[i];
                var end = corners[(i + 1) % 4];
                var curve = StandIn.Create("Line", typeof(Curve)).On("IsLine", a => true).On("IsCircle", a => false);
                var edge = Edge(curve, swCurveTypes_e.LINE_TYPE, start, end, vertices[i], vertices[(i + 1) % 4]);
                sides.Add(edge);
                lineSegments.Add(Segment(curve, swSketchSegments_e.swSketchLINE, i));
            }
            for (int i = 0; i < 4; i++)
            {
                var edges = new[] { sides[(i + 3) % 4].Proxy, sides[i].Proxy };
                vertices[i].On("GetEdges", a => edges);
            }

            var contours = new List<object> { Contour(sides.Select(s => s.Proxy).ToArray(), lineSegments.ToArray()) };
            var innerLoops = new List<StandIn>();
            var segments = new List<object>(lineSegments);
            foreach (var hole in holes)
            {
                double x = hole[0], y = hole[1], r = hole[2] / 2;
                var circle = StandIn.Create("Circle", typeof(Curve)).On("IsLine", a => false).On("IsCircle", a => true)
                    .Set("CircleParams", new[] { x, y, 0, 0, 0, 1, r });
                var edge = Edge(circle, swCurveTypes_e.CIRCLE_TYPE, new[] { x + r, y }, new[] { x + r, y }, null, null)
                    .On("GetCurveParams2", a => new[] { x + r, y, 0, x + r, y, 0, 0, 2 * Math.PI })
                    .On("Evaluate2", a => new[] { x + r * Math.Cos((double)a[0]), y + r * Math.Sin((double)a[0]), 0 });
                var segment = Segment(circle, swSketchSegments_e.swSketchARC, segments.Count);
                segments.Add(segment);
                contours.Add(Contour(new[] { edge.Proxy }, new[] { segment }));
                innerLoops.Add(Loop(false, new[] { edge.Proxy }, null));
            }
            object next = null;
            for (int i = innerLoops.Count - 1; i >= 0; i--)
            {
                var following = next;
                innerLoops[i].On("GetNext", a => following);
                next = innerLoops[i].Proxy;
            }
            var outer = Loop(true, sides.Select(s => s.Proxy).ToArray(), next);

            var sketch = StandIn.Create("Sketch1", typeof(Sketch)).Set("Name", "Sketch1");
            var region = StandIn.Create("SketchRegion", typeof(SketchRegion)).On("GetFirstLoop", a => outer.Proxy).Set("Sketch", sketch.Proxy);
            sketch.On("GetSketchRegions", a => new[] { region.Proxy })
                .On("GetSketchContours", a => contours.ToArray())
                .On("GetSketchSegments", a => segments.ToArray());

            var extrusion = Feature(host, "Extrusion1", "Extrusion", StandIn.Create("ExtrudeFeatureData2", typeof(ExtrudeFeatureData2))
                .Set("FromOffsetReverse", false).Set("FromOffsetDistance", 0.0).On("GetDepth", a => thickness).Proxy);
            AddSubFeature(extrusion, Feature(host, "Sketch1", "ProfileFeature", null).On("GetSpecificFeature", a => sketch.Proxy));
            var attribute = host.CreateAttribute(BoardExtrusionAttribute, "Board Extrusion");
            AddSubFeature(extrusion, Feature(host, "Board Extrusion", "Attribute", null).On("GetSpecificFeature", a => attribute.Proxy));
            AddFeature(part, extrusion);
        }

        /// <summary>
        /// Gives the part a hole wizard feature ("HoleWzd"): round holes of one diameter (metres) at the points (x, y) of
        /// its sketch, a placement sketch in the part's plane.
        /// </summary>
        public static void AddHoleWizard(StandInSolidWorks host, StandInDocument part, double diameter, params double[][] points)
        {
            var sketchPoints = points.Select((p, i) => StandIn.Create("Point" + (i + 1), typeof(SketchPoint), typeof(ISketchPoint))
                .Set("X", p[0]).Set("Y", p[1]).Set("Z", 0.0).On("IGetID", a => 100 + i)
                .Set("Type", (int)swSketchPointType_e.swSketchEndPoint).Set("Status", (int)swConstrainedStatus_e.swFullyConstrained).Proxy).ToArray();
            var definition = StandIn.Create("WizardHoleFeatureData2", typeof(WizardHoleFeatureData2))
                .Set("HoleDiameter", diameter).On("GetSketchPoints", a => sketchPoints);
            var sketch = StandIn.Create("Sketch2", typeof(Sketch)).Set("Name", "Sketch2")
                .Set("ModelToSketchTransform", StandIn.Create("MathTransform", typeof(MathTransform)).Set("ArrayData", new[] { 1.0, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 }).Proxy);
            var wizard = Feature(host, "Hole Wizard1", "HoleWzd", definition.Proxy);
            AddSubFeature(wizard, Feature(host, "Sketch2", "ProfileFeature", null).On("GetSpecificFeature", a => sketch.Proxy).On("GetSpecificFeature2", a => sketch.Proxy));
            AddFeature(part, wizard);
        }

        /// <summary>
        /// Makes the part a rigid-flex board of the first kind (RF10): a board sketch marked with the add-in's
        /// multi-region outline attribute, then a sheet metal bend ("SM3dBend") per name, which the host suppresses.
        /// </summary>
        public static void AddRigidFlexBends(StandInSolidWorks host, StandInDocument part, params string[] bendNames)
        {
            var boardSketch = Feature(host, "Board Sketch", "ProfileFeature", null);
            var attribute = host.CreateAttribute("MelnotroMechatronic_MultiRegionBoardOutlineSketchFeature", "MultiRegionBoardOutline");
            AddSubFeature(boardSketch, Feature(host, "MultiRegionBoardOutline", "Attribute", null).On("GetSpecificFeature", a => attribute.Proxy));
            AddFeature(part, boardSketch);
            foreach (var name in bendNames)
            {
                var bend = Feature(host, name, "SM3dBend", null);
                AddFeature(part, bend.On("Select", a => part.SelectFeature(bend, (bool)a[0])));
            }
        }

        /// <summary>
        /// Makes the part a rigid-flex board of regions side by side, as the add-in builds it: a board sketch (marked with
        /// the multi-region outline attribute) of the outer outline and a split line at each inner border, a sketch region
        /// per region, and an extrusion "RFRegion_name" per region whose selected contour is its sketch region and whose
        /// sketch is derived from the board sketch. Region i spans xs[i]..xs[i + 1] (metres) over the height.
        /// </summary>
        public static void AddRigidFlexRegions(StandInSolidWorks host, StandInDocument part, double height, double thickness, string[] names, double[] xs)
        {
            var face = StandIn.Create("Face", typeof(Face2)).Proxy;
            var regions = names.Select((n, i) =>
            {
                var loop = Loop(true, Polygon(new[] { xs[i], 0 }, new[] { xs[i + 1], 0 }, new[] { xs[i + 1], height }, new[] { xs[i], height }), null).On("GetFace", a => face);
                return StandIn.Create("SketchRegion " + n, typeof(SketchRegion)).On("GetFirstLoop", a => loop.Proxy).Proxy;
            }).ToArray();
            var outline = xs.Select(x => new[] { x, 0 }).Concat(Enumerable.Reverse(xs).Select(x => new[] { x, height })).ToArray();
            var contours = new List<object> { Contour(Polygon(outline), new object[0]) };
            contours.AddRange(xs.Skip(1).Take(names.Length - 1).Select(x => Contour(new[] { LineEdge(new[] { x, 0 }, new[] { x, height }, null, null).Proxy }, new object[0])));
            var sketch = StandIn.Create("Board Sketch", typeof(Sketch)).Set("Name", "Board Sketch")
                .On("GetSketchContours", a => contours.ToArray()).On("GetSketchRegions", a => regions);
            var boardSketch = Feature(host, "Board Sketch", "ProfileFeature", null).On("GetSpecificFeature2", a => sketch.Proxy).On("GetSpecificFeature", a => sketch.Proxy);
            var attribute = host.CreateAttribute("MelnotroMechatronic_MultiRegionBoardOutlineSketchFeature", "MultiRegionBoardOutline");
            AddSubFeature(boardSketch, Feature(host, "MultiRegionBoardOutline", "Attribute", null).On("GetSpecificFeature", a => attribute.Proxy));
            AddFeature(part, boardSketch);
            for (int i = 0; i < names.Length; i++)
            {
                var contour = new[] { regions[i] };
                var extrusion = Feature(host, "RFRegion_" + names[i], "Extrusion", StandIn.Create("ExtrudeFeatureData2", typeof(ExtrudeFeatureData2))
                    .Set("FromOffsetReverse", false).Set("FromOffsetDistance", 0.0).On("GetDepth", a => thickness).Set("Contours", contour).Proxy)
                    .On("GetMaterialPropertyValues2", a => new[] { 0.0, 0.5, 0.0, 1, 1, 0.5, 0.4, 0, 0 });
                AddSubFeature(extrusion, Feature(host, "Sketch" + (i + 1), "ProfileFeature", null)
                    .On("GetParents", a => new[] { boardSketch.Proxy }).On("GetSpecificFeature", a => sketch.Proxy).On("GetSpecificFeature2", a => sketch.Proxy));
                AddFeature(part, extrusion);
            }
        }

        /// <summary>The line edges of a closed polygon, joined at their vertices.</summary>
        private static object[] Polygon(params double[][] corners)
        {
            var vertices = corners.Select(c => StandIn.Create("Vertex", typeof(Vertex)).On("GetPoint", a => new[] { c[0], c[1], 0.0 })).ToArray();
            var edges = corners.Select((c, i) => LineEdge(c, corners[(i + 1) % corners.Length], vertices[i], vertices[(i + 1) % corners.Length]).Proxy).ToArray();
            for (int i = 0; i < corners.Length; i++)
            {
                var atVertex = new[] { edges[(i + corners.Length - 1) % corners.Length], edges[i] };
                vertices[i].On("GetEdges", a => atVertex);
            }
            return edges;
        }

        private static StandIn LineEdge(double[] start, double[] end, StandIn startVertex, StandIn endVertex)
        {
            var curve = StandIn.Create("Line", typeof(Curve)).On("IsLine", a => true).On("IsCircle", a => false);
            return Edge(curve, swCurveTypes_e.LINE_TYPE, start, end, startVertex, endVertex).On("EdgeInFaceSense", a => true);
        }

        /// <summary>Adds a feature at the end of the part's feature tree (kept in the document's Tag).</summary>
        private static void AddFeature(StandInDocument part, StandIn feature)
        {
            if (!(part.Doc.Tag is List<StandIn> features))
            {
                part.Doc.Tag = features = new List<StandIn>();
                part.Doc.On("FirstFeature", a => features.FirstOrDefault()?.Proxy);
            }
            features.Add(feature);
            feature.On("GetNextFeature", a => features.SkipWhile(f => f != feature).Skip(1).FirstOrDefault()?.Proxy);
        }

        /// <summary>A feature of the tree; its sub-features are kept in its Tag.</summary>
        public static StandIn Feature(StandInSolidWorks host, string name, string typeName, object definition)
        {
            var subFeatures = new List<StandIn>();
            var feature = StandIn.Create(name, typeof(Feature)).Set("Name", name);
            feature.Tag = subFeatures;
            return feature.On("GetTypeName", a => typeName).On("GetTypeName2", a => typeName)
                .On("GetDefinition", a => definition)
                .On("GetFirstSubFeature", a => subFeatures.FirstOrDefault()?.Proxy)
                .On("IGetFirstSubFeature", a => subFeatures.FirstOrDefault()?.Proxy)
                .On("GetNextFeature", a => null)
                .On("GetNextSubFeature", a => null)
                .On("GetSpecificFeature", a => null)
                .On("GetNameForSelection", a => { a[0] = "BODYFEATURE"; return name; })
                .On("IsSuppressed", a => feature.Values.TryGetValue("Suppressed", out var suppressed) && (bool)suppressed);
        }

        /// <summary>Adds a sub-feature under the feature, after the ones it has.</summary>
        public static void AddSubFeature(StandIn feature, StandIn subFeature)
        {
            var subFeatures = (List<StandIn>)feature.Tag;
            subFeatures.Add(subFeature);
            subFeature.On("GetNextSubFeature", a => subFeatures.SkipWhile(f => f != subFeature).Skip(1).FirstOrDefault()?.Proxy);
        }

        private static StandIn Edge(StandIn curve, swCurveTypes_e type, double[] start, double[] end, StandIn startVertex, StandIn endVertex)
        {
            var parameters = StandIn.Create("CurveParamData", typeof(CurveParamData)).Set("CurveType", (int)type).Set("Sense", true)
                .Set("StartPoint", new[] { start[0], start[1], 0 }).Set("EndPoint", new[] { end[0], end[1], 0 });
            return StandIn.Create("Edge", typeof(Edge))
                .On("IGetCurve", a => curve.Proxy).On("GetCurve", a => curve.Proxy)
                .On("GetCurveParams3", a => parameters.Proxy)
                .On("GetStartVertex", a => startVertex?.Proxy).On("IGetStartVertex", a => startVertex?.Proxy)
                .On("GetEndVertex", a => endVertex?.Proxy).On("IGetEndVertex", a => endVertex?.Proxy);
        }

        private static object Segment(StandIn curve, swSketchSegments_e type, int id)
        {
            return StandIn.Create("SketchSegment" + id, typeof(SketchSegment), typeof(ISketchSegment))
                .On("GetType", a => (int)type).On("IGetID", a => id)
                .On("IGetCurve", a => curve.Proxy).On("GetCurve", a => curve.Proxy)
                .Set("ConstructionGeometry", false).Proxy;
        }

        private static object Contour(object[] edges, object[] segments)
        {
            return StandIn.Create("SketchContour", typeof(SketchContour), typeof(ISketchContour))
                .On("GetEdges", a => edges).On("GetSketchSegments", a => segments)
                .On("GetSketchSegmentsCount", a => segments.Length).On("IsClosed", a => true).Proxy;
        }

        private static StandIn Loop(bool outer, object[] edges, object next)
        {
            return StandIn.Create(outer ? "OuterLoop" : "InnerLoop", typeof(Loop2))
                .On("IsOuter", a => outer).On("GetEdges", a => edges).On("GetNext", a => next);
        }
    }
}
