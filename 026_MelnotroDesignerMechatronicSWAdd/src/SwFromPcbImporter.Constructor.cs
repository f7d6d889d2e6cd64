/*
 * Imports board changes from the PCB side into the SolidWorks model. The constructor fills
 * composition imports, then records the board context, a multi-region flag, the server settings
 * cache and the RF20 flag. UpdateBendProperties takes bend property changes and writes the new
 * radius, angle and direction into the bend features of the matching region parts. The fields hold
 * change items grouped by kind and name-keyed decal caches. GetCachedDecals hands out the live
 * decal list.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorksTools;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Sets up the importer for one board context.
        /// </summary>
        public SwFromPcbImporter(SwBoardContext boardContext, IComponentCompositionService compositionService, ServerSettingsLazyCache serverSettingsCache)
        {
            compositionService.SatisfyImportsOnce(this);
            this.boardContext = boardContext;
            // Computed once here, so it reflects the board as it was at construction. The cast
            // throws InvalidCastException if the outline part is not a ModelDoc2.
            isMultiRegion = RigidFlexHelper.IsMultiRegionBoard(boardContext.BoardData, (ModelDoc2)boardContext.BoardOutlinePart);
            this.serverSettingsCache = serverSettingsCache;
            isRF20ModelFromEcad = boardContext.IsRF20Model;
        }
        /// <summary>
        /// Updates feature of bendind if that feature was changed in PCB.
        /// </summary>
        /// <param name="changes">The list of design changes that were get from PCB.</param>
        private void UpdateBendProperties(IEnumerable<DesignChangeItem> changes)
        {
            // Keeps only property changes whose old object is a BendingLine. The query is
            // deferred, so it runs once for Any and again for the loop.
            IEnumerable<DesignChangeItem> bendsChanges = changes.Where(x => x.ChangeType == DataChangeType.Property && x.OldObject is BendingLine);

            // Returning early skips the region lookup when no bend changed.
            if (!bendsChanges.Any())
            {
                return;
            }

            // Region info is read once and shared by every change and affected region below.
            IEnumerable<Design.RigidFlex.RegionObjectInfo> regionsInfo = SwToPcbExporter.GetRegionsInfoRF20(boardContext);

            foreach (DesignChangeItem item in bendsChanges)
            {
                BendingLine newBendLine = item.NewObject as BendingLine;
                BendingLine oldBendLine = item.OldObject as BendingLine;

                foreach (string region in newBendLine.AffectedRegions)
                {
                    // Each affected region name picks the first region with that board region
                    // name. Names with no match are skipped.
                    Design.RigidFlex.RegionObjectInfo regionInfo = regionsInfo.FirstOrDefault(r => r.BoardRegion.Name == region);

                    if (regionInfo != null)
                    {
                        var bendFeatures = RigidFlexDocFeatures.GetBendFeatures(regionInfo.RegionPart).GetActiveFeatures();

                        if (bendFeatures.Any())
                        {
                            foreach (Feature feature in bendFeatures)
                            {
                                if (feature != null)
                                {
                                    SketchLine bendingLine = BendingExporter.FindBendingLine(feature, out Sketch parentSketch);

                                    // A bend with no sketch line, or whose definition is not a
                                    // SketchedBendFeatureData, is logged and skipped.
                                    if (bendingLine == null || !(feature.GetDefinition() is SketchedBendFeatureData bendSfase))
                                    {
                                        MechatronicAddin.ErrorHandlingService.LogWarning($"RF20. Cannot calculate bend '{feature.Name}'");
                                        continue;
                                    }

                                    var data = bendingLine.GetStartPoint2();
                                    var data2 = bendingLine.GetEndPoint2();

                                    // The inverse of the model-to-sketch transform maps sketch
                                    // coordinates into model space. Its ArrayData holds the matrix
                                    // values that Transform2D applies to each endpoint.
                                    var mtrx = (MathTransform)parentSketch.ModelToSketchTransform.Inverse();
                                    double[] points = (double[])mtrx.ArrayData;

                                    double[] vector = SwHoleWzdSketch.Transform2D(points, data.X, data.Y);
                                    double[] vectorEnd = SwHoleWzdSketch.Transform2D(points, data2.X, data2.Y);

                                    // Endpoints are converted to PCB units so they can be compared
                                    // with the old bending line.
                                    BoardLine newBoardPosition = new BoardLine(new BoardPoint(SwUnitConverter.SwToPcb(vector[0]), SwUnitConverter.SwToPcb(vector[1])), new BoardPoint(SwUnitConverter.SwToPcb(vectorEnd[0]), SwUnitConverter.SwToPcb(vectorEnd[1])));

                                    // A feature is updated only when its line sits where the old
                                    // line was, start to start and end to end. A line drawn the
                                    // other way round does not match.
                                    if (oldBendLine.StartPoint.IsCloseTo(newBoardPosition.StartPoint) && oldBendLine.EndPoint.IsCloseTo(newBoardPosition.EndPoint))
                                    {
                                        double updateValue = SwUnitConverter.PcbToSw(newBendLine.Radius);
                                        bendSfase.BendRadius = updateValue;

                                        // Degrees become radians, and the sign becomes the
                                        // direction. For example, 90 gives π/2 with
                                        // ReverseDirection true, and -90 gives π/2 with
                                        // ReverseDirection false. An angle of 0 gives false.
                                        double angleRad = System.Math.PI * newBendLine.Angle / 180.0;
                                        bool reverseDirection = angleRad > 0;

                                        bendSfase.BendAngle = Math.Abs(angleRad);
                                        bendSfase.ReverseDirection = reverseDirection;

                                        feature.ModifyDefinition(bendSfase, regionInfo.RegionPart, null);
                                        // The definition is read back after the modification to
                                        // check that the radius took effect. The check uses exact
                                        // equality.
                                        double radiusValueDiff = ((SketchedBendFeatureData)feature.GetDefinition()).BendRadius;

                                        if (radiusValueDiff != updateValue)
                                        {
                                            // regionInfo is not null at this point. The Undefined
                                            // text is used only when the board region or its name
                                            // is null.
                                            MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageCantSetBendRadiusRF20, feature.Name, regionInfo?.BoardRegion?.Name ?? LocalizedStrings.Undefined));
                                            MechatronicAddin.ErrorHandlingService.Logger.Warn($"Can't set radius to bend: '{feature.Name}'.");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private List<DesignChangeItem> shapeChanges = new List<DesignChangeItem>();

        private List<DesignChangeItem> relocatedObjects = new List<DesignChangeItem>();

        private List<DesignChangeItem> removedObjects = new List<DesignChangeItem>();

        /// <summary>
        /// Change items grouped under a string key, one list per key.
        /// </summary>
        private Dictionary<string, List<DesignChangeItem>> mechanicalRegionChangedObjects = new Dictionary<string, List<DesignChangeItem>>();

        private List<DesignChangeItem> propertiesChanged = new List<DesignChangeItem>();

        private List<DesignChangeItem> addedObjects = new List<DesignChangeItem>();

        private List<DesignChangeItem> holeShapeChangedObjects = new List<DesignChangeItem>();

        /// <summary>
        /// Added component changes grouped under a string key.
        /// </summary>
        private Dictionary<string, List<DesignChangeItem>> addedComponents = new Dictionary<string, List<DesignChangeItem>>();

        private List<DesignChangeItem> modifiedVariants = new List<DesignChangeItem>();

        private List<DesignChangeItem> lockedStateChanges = new List<DesignChangeItem>();

        private List<string> cachedDecals = new List<string>();

        private Dictionary<string, string> rf20DecalsCache = new Dictionary<string, string>();

        /// <summary>
        /// Maps a decal name to an integer value.
        /// </summary>
        private Dictionary<string, int> copperCollaborationDecalsCache = new Dictionary<string, int>();

        /// <summary>
        /// Get decals wich was chashed yet.
        /// </summary>
        /// <returns>all cached decals</returns>
        public List<string> GetCachedDecals()
        {
            // Returns the field itself, not a copy, so callers share and can change the importer's
            // list.
            return cachedDecals;
        }
    }
}
