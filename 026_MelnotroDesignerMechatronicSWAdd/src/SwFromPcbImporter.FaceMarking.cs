/*
 * Keeps a SolidWorks board model in step with PCB design changes. One part switches a set of
 * assembly components between suppressed and resolved, advancing an optional progress indicator.
 * Another part checks whether changed holes or cutouts fall inside, or cross, board regions,
 * looking at both the current and oldData copies of each changed object. A third part tags an
 * extrusion feature and its +Z and −Z faces with named attributes. It deletes any attribute that
 * already has the same name before creating the new one, so re-marking leaves one attribute per
 * name.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        private static void ChangeSuppressionStatus(IEnumerable<Component2> comps, bool suppress, AssemblyDoc assembly, UiProgressData pd = null)
        {
            // Progress advances once per component, so a caller sizing the indicator should count
            // the same sequence.
            foreach (var component in comps)
            {
                component.SetSuppressionExtended(suppress, assembly);
                pd?.IncProgress();
            }
        }

        private static bool IsAnyCutoutAddedToFlexPart(
            SwBoardContext boardContext, BoardDesignData oldData, IEnumerable<DesignChangeItem> changes, IBoardGeometryService boardGeometryService)
        {
            // Only hole and cutout changes can affect region geometry, so a change set without
            // them returns false without any geometry work.
            if (!changes.Any(c => c.ObjectType == DataChangeObjectType.Hole || c.ObjectType == DataChangeObjectType.Cutout))
                return false;

            var flexParts = boardContext.BoardData.BoardRegions.Select(r => r.Value).ToList();

            foreach (var flexPart in flexParts)
            {
                // Rigid regions are skipped; only regions flagged as flex are tested.
                if (flexPart.IsFlex == false)
                    continue;

                // Any change type counts here, not just additions. Objects are taken from both
                // data sets by designator, so a moved cutout is tested at both of its positions
                // and the first hit returns true.
                var cutouts = boardContext.BoardData.Cutouts.Where(c => changes.Any(ch => ch.BoardObject?.Designator == c.Designator)).ToList();
                cutouts.AddRange(oldData.Cutouts.Where(c => changes.Any(ch => ch.BoardObject?.Designator == c.Designator)));

                // проверяем вырезы
                foreach (var cutout in cutouts)
                {
                    // The cutout counts as added to the region if any of its outline points lies
                    // inside the region shape.
                    var shapeInside = TopologyHelper.IsAnyPointInComplexShape(flexPart.Shape, TopologyHelper.GetShapePoints(cutout.Shape, boardGeometryService));
                    if (shapeInside)
                        return true;
                }

                var holes = boardContext.BoardData.Holes.Where(c => changes.Any(ch => ch.BoardObject?.Designator == c.Designator)).ToList();
                holes.AddRange(oldData.Holes.Where(c => changes.Any(ch => ch.BoardObject?.Designator == c.Designator)));

                // проверяем отверстия
                foreach (var hole in holes)
                {
                    var holeInside = TopologyHelper.IsBoardHoleInShape(flexPart.Shape, hole, boardGeometryService);
                    if (holeInside)
                        return true;
                }
            }

            return false;
        }

        private static bool IsAnyCutoutBreakSplitLine(
            SwBoardContext boardContext, BoardDesignData oldData, IEnumerable<DesignChangeItem> changes, IBoardGeometryService boardGeometryService)
        {
            if (!changes.Any(c => c.ObjectType == DataChangeObjectType.Hole || c.ObjectType == DataChangeObjectType.Cutout))
                return false;

            var flexParts = boardContext.BoardData.BoardRegions.Select(r => r.Value).ToList();

            // Deleted or undeleted objects may exist only in oldData, so their designators are
            // collected to pull those objects back in below.
            var removedCutouts =
                changes.Where(
                    c => (c.ObjectType == DataChangeObjectType.Cutout &&
                          (c.ChangeType == DataChangeType.Deleted || c.ChangeType == DataChangeType.Undeleted))).Select(c => c.BoardObject.Designator);

            var removedHoles =
                changes.Where(
                    c => (c.ObjectType == DataChangeObjectType.Hole &&
                          (c.ChangeType == DataChangeType.Deleted || c.ChangeType == DataChangeType.Undeleted))).Select(c => c.BoardObject.Designator);

            // Unlike the check above, this loop does not filter on IsFlex, so every board region
            // is tested.
            foreach (var flexPart in flexParts)
            {
                var cutouts = boardContext.BoardData.Cutouts.ToList();
                cutouts.AddRange(oldData.Cutouts.Where(c => removedCutouts.Contains(c.Designator)));
                // Example: a single change "C1 Deleted" leaves C1 out of the current cutouts, adds
                // oldData's C1 through removedCutouts, and then tests it against each region's
                // outline.
                foreach (var cutout in cutouts.Where(c => changes.Any(ch => ch.BoardObject?.Designator == c.Designator)))
                {
                    var intersects = TopologyHelper.HasIntersections(flexPart.Shape, cutout.Shape);
                    if (intersects)
                        return true;
                }

                var holes = boardContext.BoardData.Holes.ToList();
                holes.AddRange(oldData.Holes.Where(c => removedHoles.Contains(c.Designator)));

                foreach (var hole in holes.Where(c => changes.Any(ch => ch.BoardObject?.Designator == c.Designator)))
                {
                    // Holes have no stored outline here, so the geometry service builds one for
                    // the intersection test.
                    var shape = boardGeometryService.GetHoleShape(hole);
                    var intersects = TopologyHelper.HasIntersections(flexPart.Shape, shape);
                    if (intersects)
                        return true;
                }
            }

            return false;
        }

        private static void MarkTopBottomFaces(ModelDoc2 modelDoc, Feature feature, bool addIndex = false)
        {
            // With addIndex, the feature's display name is used as the suffix, so several
            // extrusions in one model get distinct attribute names; otherwise the names are
            // shared.
            var idx = (addIndex ? feature.GetDisplayFeatureName() : "");
            var attributeName = $"Board Extrusion{idx}";
            DeleteAttribute(modelDoc, attributeName);
            // Option 0 with swAllConfiguration makes the attribute apply in every configuration of
            // the model.
            SwHostingService.RegisteredAttributes.BoardExtrusionFeatureAttributeDef.UnsafeObject.CreateInstance5
            (
                modelDoc,
                feature,
                attributeName,
                0,
                (int)swInConfigurationOpts_e.swAllConfiguration
            );

            // The top face is the first face whose normal is +Z. If no such face is found, no
            // top-face attribute is created and the model is left as is.
            var topSideface = feature.FindFirstFaceWithNormal(0.0, 0.0, 1.0);
            if (topSideface != null)
            {
                var topSideAttributeName = $"Board Top Face{idx}";
                MarkTopSideFace(modelDoc, topSideface, topSideAttributeName);
            }

            var bottomSideface = feature.FindFirstFaceWithNormal(0.0, 0.0, -1.0);
            if (bottomSideface != null)
            {
                var bottomSideAttributeName = $"Board Bottom Face{idx}";
                MarkBottomSideFace(modelDoc, bottomSideface, bottomSideAttributeName);
            }
        }

        private static void MarkBottomSideFace(ModelDoc2 modelDoc, Face2 boardBottomFace, string attributeName)
        {
            MarkSideFace(modelDoc, SwHostingService.RegisteredAttributes.BoardBottomSideFaceAttributeDef, boardBottomFace, attributeName);
        }

        private static void MarkSideFace(ModelDoc2 modelDoc, SolidAttributeDef attributeDefinition, Face2 boardFace, string attributeName)
        {
            DeleteAttribute(modelDoc, attributeName);
            attributeDefinition.UnsafeObject.CreateInstance5
            (
                modelDoc,
                boardFace,
                attributeName,
                0,
                (int)swInConfigurationOpts_e.swAllConfiguration
            );
        }

        private static bool DeleteAttribute(ModelDoc2 modelDoc, string attributeName)
        {
            // The attribute is found by selecting it by name with append false, which replaces the
            // document's current selection as a side effect.
            var attributeFound = modelDoc.Extension.SelectByID2(attributeName, "ATTRIBUTE", 0.0, 0.0, 0.0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault);
            if (attributeFound)
            {
                // The first selected object is turned into its specific attribute object so that
                // it can be deleted.
                var attribute = modelDoc.SelectionManager.GetSelectedObject6(1, -1)?.GetSpecificFeature2();
                if (attribute != null)
                {
                    attribute.Delete(true);
                    return true;
                }
            }
            // False means no attribute of that name was found, or it could not be resolved to an
            // attribute object.
            return false;
        }

        public static void MarkTopSideFace(ModelDoc2 modelDoc, Face2 boardTopFace, string attributeName)
        {
            MarkSideFace(modelDoc, SwHostingService.RegisteredAttributes.BoardTopSideFaceAttributeDef, boardTopFace, attributeName);
        }
    }
}
