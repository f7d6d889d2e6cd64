/*
 * Builds and tears down the SolidWorks geometry of a multi-region board part.
 * CreateMultiregionBoard creates or updates the board outline sketch with its split lines and tags
 * it with an attribute. It then maps each board region to its sketch region and passes the
 * resulting RegionObjectInfo list to RegionsImporter. The clear methods delete extrusions, sheet
 * metal, bends and sketches, and each one ends with a forced rebuild. UnDerivedSketchItems
 * underives sketches in the region part documents, and ProcessBeforeBends wraps a bend action in a
 * rollback for models that are not RF2.0.
 */
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using ClipperLib;
using SolidWorks.Interop.sldworks;
using swconst = SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
	using Properties;
	using Topology;
    using System;

    public static class RigidFlexHelper
	{
		/// <summary>
		/// The board counts as multi-region when the design data has at least one split line, or
		/// when the outline part already carries the board sketch feature; either argument may be
		/// null.
		/// </summary>
		public static bool IsMultiRegionBoard(IDesignData designData, ModelDoc2 outlinePart)
		{
			return (designData?.BoardSplitLines != null && designData.BoardSplitLines.Count > 0) 
				|| (outlinePart != null && RigidFlexDocFeatures.GetBoardSketchFeature(outlinePart) != null);
		}

		public static List<RegionObjectInfo> CreateMultiregionBoard(PartDoc part, SwBoardContext boardContext)
		{
			ModelDoc2 partModelDoc = (ModelDoc2)part;

			using (ScopesLogger logger = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
			{
				// board sketch shall be placed on the front reference plane
				partModelDoc.SelectPlane(RefPlaneType.FrontRefPlane);
				Sketch oldBoardSketch = RigidFlexDocFeatures.GetBoardSketch(partModelDoc);
				bool hasChanges = false;
				Dictionary<SplitLine, Tuple<double[], double[]>> snappedSplitLines;
				bool hasModifiedSplitLines;
				// hasChanges starts false and is passed by ref, so it is true only if the factory
				// sets it. snappedSplitLines is stored on the multi-region context below.
				Sketch boardSketch = SwSketchFactory.CreateOrUpdateBoardSketch(partModelDoc, oldBoardSketch, boardContext.BoardData.BoardOutline, boardContext.BoardData.BoardSplitLines, 0, out snappedSplitLines, ref hasChanges, out hasModifiedSplitLines);
				// Either flag triggers one warning; the split-line message is chosen when split
				// lines were modified.
				if (hasChanges | hasModifiedSplitLines)
				{
					string boardSketchName = ((Feature)boardSketch)?.Name;
					MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(hasModifiedSplitLines ? LocalizedStrings.MessageMicroSegmentsOrSplitLinesFixed : LocalizedStrings.MessageMicroSegmentsFixed, boardSketchName));
				}
				// The attribute is applied in all configurations, so the sketch is tagged as the
				// multi-region outline in every configuration.
				SwHostingService.RegisteredAttributes.MultiRegionBoardOutlineSketchFeatureAttributeDef.UnsafeObject.CreateInstance5(partModelDoc, boardSketch, "MultiRegionBoardOutline", 0, (int)swconst.swInConfigurationOpts_e.swAllConfiguration);
				boardContext.MultiRegionContext.SnappedSplitLines = snappedSplitLines;

				// FindRegionsMap logs board regions that have no matching sketch region and leaves
				// them out of the map, so those regions get no RegionObjectInfo.
				Dictionary<BoardRegion, SketchRegion> sketchRegions = RegionHelper.FindRegionsMap(boardContext.BoardData.BoardRegions.Values.ToList(), boardContext.BoardData.BoardSplitLines, boardSketch);

				List<RegionObjectInfo> regionObjects = new List<RegionObjectInfo>();
				foreach (BoardRegion boardRegion in sketchRegions.Keys)
				{
					logger.Trace($"Getting sketch contour for region '{boardRegion.Name}'");
					regionObjects.Add(new RegionObjectInfo
					{
						RegionPart = partModelDoc,
						BoardRegion = boardRegion,
						SketchRegion = sketchRegions[boardRegion],
						RegionContour = RigidFlexDocFeatures.GetSketchRegionContour(sketchRegions[boardRegion])
					});
				}

				// create all of the regions and return results
				RegionsImporter.CreateRegions(partModelDoc, boardContext, regionObjects);

				return regionObjects;
			}
		}

		public static void ClearOneRegionBoardPartItems(PartDoc part, SwBoardContext boardContext)
		{
			ModelDoc2 partModelDoc = (ModelDoc2)part;

			using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
			{
				// collect all items
				List<Feature> featuresToDelete = RigidFlexDocFeatures.GetRegionExtrusionFeatures(partModelDoc).ToList();
				Feature boardExtrusionFeature = SwDocFeatures.GetBoardExtrusionFeature(partModelDoc);
				// The board extrusion is added only when the part has one.
				if (boardExtrusionFeature != null)
					featuresToDelete.Add(boardExtrusionFeature);

				// Each sketch is collected before its feature is deleted, because the sketch is
				// reached through its owning feature.
				if (featuresToDelete.Count() > 0)
				{
					List<Sketch> sketches = new List<Sketch>(featuresToDelete.Count());
					foreach (Feature feature in featuresToDelete)
					{
						Feature sketchFeature = SwDocFeatures.GetSketchSubFeature(feature);
						Sketch sketch = (Sketch)sketchFeature.GetSpecificFeature();
						sketches.Add(sketch);
					}
					// delete all
					SwDocFeatures.DeleteFeatures(partModelDoc, featuresToDelete);
					partModelDoc.ClearSelection2(true);
					// delete sketches
					bool clearFlag = true;
					// The first Select2 call replaces the selection and the later calls append to
					// it, so the single EditDelete removes all collected sketches at once.
					foreach (Sketch sketch in sketches)
					{
						//delete previous and current sketch manually
						((Feature)sketch).Select2(!clearFlag, 0);
						clearFlag = false;
					}
					partModelDoc.EditDelete();
					partModelDoc.ClearSelection2(true);
				}
				
				part.SetMaterialPropertyName2(partModelDoc.ConfigurationManager.ActiveConfiguration.Name, "", "");
				partModelDoc.ForceRebuild3(true);
			}
		}


		/// <summary>
		/// APO-54 (“RF2.0 Configuration Management of SOLIDWORKS Models”)
		/// * applies to CopyBoard, Clone Board Outline, Update By MelnotroDesigner
		/// * Additionaly when exporting a board, all board outline and board extrusion sketch features are checked and if derived, underived - to avoid GetMaterialPropertyName exception
		/// * (applies when undoing Netlist Import which removes board sketch and sketch refs from other parts)
		/// </summary>
		/// <param name="boardContext"></param>
		public static void UnDerivedSketchItems(SwBoardContext boardContext)
		{
			// In each region part document, every derived sketch is selected on its own and
			// underived. The selection is cleared after each one, so UnderiveSketch acts on one
			// sketch at a time.
			foreach (var regionDocPair in boardContext.MultiRegionContext.RegionParts20)
			{
				ModelDoc2 assemblyDoc = regionDocPair.Value.IGetModelDoc();

				List<Feature> featuresToDelete = SwDocFeatures.GetDocumentFeatures(assemblyDoc);

				if (featuresToDelete.Any())
				{
					assemblyDoc.ClearSelection2(true);

					foreach (Feature feature in featuresToDelete)
					{
						Feature sketchFeature = SwDocFeatures.GetSketchSubFeature(feature);
						if (sketchFeature != null)
						{
							Sketch sketch = sketchFeature.GetSpecificFeature() as Sketch;

							if (sketch != null && sketch.IsDerived())
							{

								sketchFeature.Select2(true, 0);

								assemblyDoc.UnderiveSketch();

								assemblyDoc.ClearSelection2(true);
							}
						}
					}
				}

				// The rebuild runs for every region document, even one that has no features.
				assemblyDoc.ForceRebuild3(true);
			}
		}

		public static void ClearMultiRegionBoardPartItems(PartDoc part, bool destroySketch)
		{
			ModelDoc2 partModelDoc = (ModelDoc2)part;

			using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
			{
				// delete bends first
				RigidFlexDocFeatures.DeleteBends(partModelDoc);

				// delete sheet metal features
				SwDocFeatures.DeleteFeatures(partModelDoc, RigidFlexDocFeatures.GetSheetMetalFeatures(partModelDoc));

				// delete region extrusion features
				IEnumerable<Feature> regionExtrusionFeatures = RigidFlexDocFeatures.GetRegionExtrusionFeatures(partModelDoc);
				// The top/bottom face attributes are removed from each extrusion before the
				// extrusions themselves are deleted.
				foreach (Feature feature in regionExtrusionFeatures)
				{
					SwDocFeatures.DeleteTopBottomFaceAttributesFromFeature(feature);
				}
				SwDocFeatures.DeleteFeatures(partModelDoc, regionExtrusionFeatures);

				// When destroySketch is false, only the features built on the outline sketch are
				// removed.
				if (destroySketch)
				{
					// delete board outline sketch
					Sketch boardSketch = RigidFlexDocFeatures.GetBoardSketch(partModelDoc);
					if (boardSketch != null)
					{
						partModelDoc.ClearSelection2(true);
						((Feature)boardSketch).Select2(false, 0);
						partModelDoc.EditDelete();
						partModelDoc.ClearSelection2(true);
					}
				}

				partModelDoc.ForceRebuild3(true);
			}
		}

		/// <param name="action">e.g. bending or unbending</param>
		public static void ProcessBeforeBends(Action action, ModelDoc2 outlinePartModelDoc, bool rf20Model)
		{
            // doRollback records whether the rollback bar actually moved, so step 3 rolls forward
            // only after a successful rollback.
            bool doRollback = false;
			// 1. In case where the model is not converted (log-granulated) to RF2.0, perform rollback to state before bends
			if (!rf20Model)
			{
				// When the model has a bend, the bar rolls back to just before the first bend and
				// the part is rebuilt before the action runs.
				Feature firstBend = RigidFlexDocFeatures.GetBendFeatures(outlinePartModelDoc).FirstOrDefault();
                if (firstBend != null)
                {
                    doRollback = outlinePartModelDoc.FeatureManager.EditRollback((int)swconst.swMoveRollbackBarTo_e.swMoveRollbackBarTo_BeforeFeature, firstBend.Name);
                    outlinePartModelDoc.Extension.Rebuild((int)swconst.swRebuildOptions_e.swRebuildAll);
                }
			}

			// 2. do manipulation with bends
			action.Invoke();

			// 3. Rollback back to the end if necessary
			if (!rf20Model)
			{
                if (doRollback)
                {
                    // Moving the bar to the end needs no feature name, so an empty string is
                    // passed.
                    outlinePartModelDoc.FeatureManager.EditRollback((int)swconst.swMoveRollbackBarTo_e.swMoveRollbackBarTo_End, string.Empty);
                    outlinePartModelDoc.Extension.Rebuild((int)swconst.swRebuildOptions_e.swRebuildAll);
                }
			}
		}
	}
}
