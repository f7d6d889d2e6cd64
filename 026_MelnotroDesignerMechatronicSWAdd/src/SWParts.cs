/*
 * Turns board component 3D models into SolidWorks part files, builds extrusions in part documents
 * and finds reference planes in them. OpenComponentModelPart builds a part file name inside the
 * context's parts folder. It reuses that file if it exists, and otherwise calls
 * ImportComponentModelIntoPart. That method delegates the conversion to Import3dModelIntoPart,
 * then writes identifying custom properties and saves the part writable. Import3dModelIntoPart
 * compares a stored model file hash to skip re-import, converts the source model with SaveAs, and
 * falls back to extruding a 2D shape when conversion fails. The extrusion helpers select a sketch
 * by name before calling FeatureExtrusion2, and the plane helpers walk the feature tree comparing
 * plane normals.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;

using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using System.IO;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal static class SwParts
    {
        #region Constants

        /// <summary>
        /// Appended to the generated model name to form the part file name in the parts folder.
        /// </summary>
        public const string PartFileExtension = ".sldprt";
        /// <summary>
        /// Selection type passed to SelectByID2 so that the given name is resolved as a sketch.
        /// </summary>
        public const string SwSelectTypeSketch = "SKETCH";

        /// <summary>
        /// Tolerance passed to MathUtilities.AreClose when a component of a plane normal is
        /// compared against 0 or 1.
        /// </summary>
        private const double EpsilonNormal = 0.001;

        #endregion Constants

        #region Methods

        /// <summary>
        /// Returns an existing part file for the component type unless forceImport is set;
        /// otherwise imports the model afresh, which can yield null, for example when the component
        /// type has no body shape.
        /// </summary>
        public static PartDoc OpenComponentModelPart(BoardComponentType componentType, SwBoardContext context, ServerSettingsLazyCache serverSettingsCache, bool forceImport=false)
        {
            // Illegal path characters are stripped from the generated name before the extension is
            // added, so the result can serve as a file name.
            var modelFileName = SwDesignUtils.RemoveIllegalPathChars(BoardComponentTypeUtils.GenerateMcadModelName(componentType, serverSettingsCache, MechatronicAddin.ErrorHandlingService)) + PartFileExtension;
            var partPath = Path.Combine(context.PartsFolderPath, modelFileName);

            PartDoc part;

            // With forceImport the cached file is ignored, and the import below overwrites it at
            // the same path.
            if (!forceImport && File.Exists(partPath))
            {
                // Opened silently, read-only and lightweight; a null from OpenDoc leaves part
                // null.
                part = (PartDoc)SwHostingService.SwHostApp.OpenDoc(partPath, (int)swDocumentTypes_e.swDocPART, (int)(swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_ReadOnly | swOpenDocOptions_e.swOpenDocOptions_LoadLightweight), "")?.UnsafeObject;
                if (part != null)
                    return part;

                // A part that cannot be opened is not returned as null; control falls through to
                // re-import into the same path.
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Part {partPath} cannot be opened");
            }

            part = ImportComponentModelIntoPart(componentType, partPath, serverSettingsCache);
            return part;
        }

        /// <summary>
        /// Produces a part at targetPartPath from modelData in up to three ways: reusing an
        /// existing part whose stored hash matches, loading the source file and saving it as a
        /// part, or extruding fallbackShape. rgb is applied only to the fallback body, and the
        /// result is null when every route fails.
        /// </summary>
        public static PartDoc Import3dModelIntoPart(Board3dBodyModelData modelData, string targetPartPath, swSaveAsmAsPartOptions_e exportOptions, GeometricShape fallbackShape, int fallbackShapeHeight = 0, bool forceExShape = false, double[] rgb = null)
        {
            // Filled in only by the SaveAs calls, so the load-failure warning below always reports
            // 0.
            int exportErrors = 0;
            int exportWarnings = 0;

            var filePath = modelData.ModelFilePath;

            bool fail= false;
            ModelDoc2 partModelDoc = null;

            // The using block disposes the scope logger on every return path, including the early
            // returns.
            using (var temp = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // When the existing part's hash differs, that document stays open in partModelDoc
                // and is closed before re-import or fallback.
                if (File.Exists(targetPartPath)) // if part exists
                {
                    partModelDoc = (ModelDoc2)SwHostingService.SwHostApp.OpenDoc(targetPartPath, (int)swDocumentTypes_e.swDocPART, (int)(swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_ReadOnly | swOpenDocOptions_e.swOpenDocOptions_LoadLightweight), "")?.UnsafeObject;
                    
                    // Exact, case-sensitive comparison of the stored "Mechatronic Model File Hash"
                    // property with the hash of the current model file.
                    if (string.Equals(SwDocumentService.GetDocumentCustomProperty(partModelDoc, "Mechatronic Model File Hash"), modelData.ModelFileHash))
                    {
                        temp.Debug($"Model {modelData.ModelPartName} was already imported and up to date");
                        return (PartDoc)partModelDoc;
                    }
                }

                // forceExShape skips the source file entirely, and so does a missing source file;
                // both lead to the fallback.
                if (!forceExShape &&File.Exists(filePath))
                {
                    // The outdated part is closed first so that the SaveAs below can write to the
                    // same path.
                    if (partModelDoc != null)
                        SwHostingService.SwHostApp.CloseDoc(partModelDoc.GetTitle());

                    partModelDoc = (ModelDoc2)SwHostingService.SwHostApp.LoadDoc(filePath)?.UnsafeObject;

                    if (partModelDoc == null)
                    {
                        MechatronicAddin.ErrorHandlingService.Logger.Warn($"Failed to import: {filePath}, error: {exportErrors}");
                        fail = true;
                    }
                    else
                    {
                        // The save-assembly-as-part option is set as an application-wide user
                        // preference before SaveAs, and it stays set after this method returns.
                        SwHostingService.SwHostApp.SetUserPreferenceIntegerValue(
                            (int)swUserPreferenceIntegerValue_e.swSaveAssemblyAsPartOptions, (int)exportOptions);

                        // Saving under the .sldprt target path converts the loaded source document
                        // into a part file.
                        if (partModelDoc.Extension.SaveAs(targetPartPath, 0, 1, null, ref exportErrors, ref exportWarnings))
                        {
                            // in some cases model is in the memory and SaveAs looks like being successfull, but file was not created, workaround
                            SwHostingService.SwHostApp.CloseDoc(partModelDoc.GetTitle());
                            // Reopening from disk confirms the file was actually written; if that
                            // fails, a document already open under the target name is accepted
                            // instead.
                            partModelDoc = (ModelDoc2)SwHostingService.SwHostApp.OpenDoc(targetPartPath, (int)swDocumentTypes_e.swDocPART, (int)(swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_ReadOnly | swOpenDocOptions_e.swOpenDocOptions_LoadLightweight), "")?.UnsafeObject;
                            if (partModelDoc == null)
                            {
                                var openedPartModel = (ModelDoc2)SwHostingService.SwHostApp.DocumentByName(targetPartPath)?.UnsafeObject;
                                if (openedPartModel != null)
                                {
                                    MechatronicAddin.ErrorHandlingService.Logger.Warn($"It was not possible to reopen docuemnt after save, but the document is already open so considering opened document as up to date saved: {filePath}");
                                    partModelDoc = openedPartModel;
                                }
                            }
                        }
                        else
                        {
                            // When SaveAs fails and the target is already open in the session, the
                            // method returns null at once and no fallback is built.
                            SwHostingService.SwHostApp.CloseDoc(partModelDoc.GetTitle());
                            var targetPartModel = (ModelDoc2)SwHostingService.SwHostApp.DocumentByName(targetPartPath)?.UnsafeObject;
                            if(targetPartModel != null)
                            {
                                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Document is already open, cannot do saveas for: {filePath} due to {exportErrors}. Fallback model will not be generated");
                                return null;// do nothing, document is already open and cannot be saved
                            }
                            MechatronicAddin.ErrorHandlingService.Logger.Warn($"Save as failed for: {filePath} due to {exportErrors}");
                            partModelDoc = null;
                        }
                            

                        // Either SaveAs branch can leave partModelDoc null; this marks the failure
                        // so that the fallback may run.
                        if (partModelDoc == null)
                        {
                            MechatronicAddin.ErrorHandlingService.Logger.Warn($"Failed to save as part the imported model: {filePath}");
                            fail = true;
                        }
                    }
                }
                else
                {
                    // Reached when the source file is missing or forceExShape is set.
                    fail = true;
                }

                // A fallback needs a shape and a nonzero height, and height defaults to 0. Without
                // it, the method returns whatever partModelDoc holds: null after a failed load or
                // save, or the existing part opened for the hash check when the source file was
                // skipped.
                if (fail && fallbackShape != null && fallbackShapeHeight != 0)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Debug($"Creating fallback extrusion for {modelData.ModelDisplayName}");

                    // The new part is created before the previous document is closed, then
                    // replaces it in partModelDoc.
                    var newPart = CreateAndOpenNewPart();

                    if (partModelDoc != null)
                        SwHostingService.SwHostApp.CloseDoc(partModelDoc.GetTitle());

                    partModelDoc = (ModelDoc2)newPart;

                    if (partModelDoc != null)
                    {
                        // The construction runs with graphics updates suppressed for partModelDoc,
                        // and the document is made visible only while it is being built.
                        SwHostingService.ExecuteWithoutSwGraphicsUpdate(() =>
                        {
                            partModelDoc.Visible = true;

                            // A z of 0 starts the extrusion on the sketch plane; the height is in
                            // PCB units and is converted inside AddExtrusionToPart.
                            AddExtrusionToPart(partModelDoc, fallbackShape, 0, fallbackShapeHeight, out Sketch sketch);

                            if (rgb != null)
                            {
                                // Each body is selected and given the ABS PC material from the
                                // default material database; the colour is overwritten only when
                                // SetMaterialProperty returns 1.
                                foreach (var body in (object[])newPart.GetBodies2((int)swBodyType_e.swAllBodies, false))
                                {
                                    if (body is Body2 body2)
                                    {
                                        body2.Select2(false, null);

                                        var ret = body2.SetMaterialProperty("Default", "solidworks materials.sldmat", "ABS PC");

                                        if (ret == 1)
                                        {
                                            // The first three entries of the material property
                                            // values are replaced with rgb, which must therefore
                                            // have at least three elements.
                                            var mv = (double[])body2.MaterialPropertyValues2;
                                            mv[0] = rgb[0];
                                            mv[1] = rgb[1];
                                            mv[2] = rgb[2];
                                            body2.MaterialPropertyValues2 = mv;
                                        }
                                    }
                                }


                            };

                            partModelDoc.Visible = false;
                        }, partModelDoc);
                        
                        // A failed save is only logged; the reopen below then decides what is
                        // returned.
                        if(!partModelDoc.Extension.SaveAs(targetPartPath, 0, 1, null, ref exportErrors, ref exportWarnings))
                        {
                            MechatronicAddin.ErrorHandlingService.Logger.Warn($"Saving fallback model to {targetPartPath} is failed due to {exportErrors}");
                        }
                        SwHostingService.SwHostApp.CloseDoc(partModelDoc.GetTitle());
                        // The fallback is returned as reopened from disk, read-only and
                        // lightweight, in the same way as a successfully imported part.
                        partModelDoc = (ModelDoc2)SwHostingService.SwHostApp.OpenDoc(targetPartPath, (int)swDocumentTypes_e.swDocPART, (int)(swOpenDocOptions_e.swOpenDocOptions_Silent | swOpenDocOptions_e.swOpenDocOptions_ReadOnly | swOpenDocOptions_e.swOpenDocOptions_LoadLightweight), "")?.UnsafeObject;

                        temp.Debug($"Finished fallback model creation for {modelData.ModelDisplayName}");
                    }
                }

                return (PartDoc)partModelDoc;
            }
        }

        /// <summary>
        /// Builds as a dictionary the same keys that ImportComponentModelIntoPart writes to the
        /// part. Unlike that method, CompanyLibraryOnly mode adds the company component id without
        /// checking whether the model comes from the library. The component's own custom properties
        /// are merged last, so they overwrite any earlier key with the same name.
        /// </summary>
        public static Dictionary<string, string> GetModelProperties(BoardComponentType componentType, ServerSettingsLazyCache serverSettingsCache)
        {
            var props = new Dictionary<string, string>();

            props["Mechatronic Part Type"] = "Component";
            props["Mechatronic Component Type ID"] = componentType.Id;
            props["Mechatronic Item Guid"] = componentType.ItemGuid;
            props["Mechatronic Revision Guid"] = componentType.RevisionGuid;
            props["Mechatronic Model ID on Server"] = componentType.BodyShape.ModelData.ModelIdOnServer;
            props["Mechatronic Model Display Name"] = componentType.BodyShape.ModelData.ModelDisplayName;
            props["Mechatronic Model File Hash"] = componentType.BodyShape.ModelData.ModelFileHash;
            props["Mechatronic Model Height"] = componentType.BodyShape.Height.ToString();

            // The company component id is stored under a key named by the server setting. This
            // needs recognition enabled, a component that has a CCID, and a non-empty key name.
            if (serverSettingsCache.EnableComponentsRecognition &&
                componentType.HasCCID && !String.IsNullOrEmpty(serverSettingsCache.CompanyComponentId))
            {
                if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.SystemWide)
                    props[serverSettingsCache.CompanyComponentId] = componentType.CompanyComponentId;
                else if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.CompanyLibraryOnly)
                    props[serverSettingsCache.CompanyComponentId] = componentType.CompanyComponentId;
            }

            // Later entries win: a component property named "Mechatronic Part Type" would replace
            // "Component".
            foreach (var prop in SwDocumentService.GetCustomPropertiesAsDictionary(componentType))
                props[prop.Key] = prop.Value;

            return props;
        }

        /// <summary>
        /// Imports the component's body model into targetPartPath, stamps identifying custom
        /// properties, and saves the part. Returns null when there is no body shape or the import
        /// fails.
        /// </summary>
        public static PartDoc ImportComponentModelIntoPart(BoardComponentType componentType, string targetPartPath, ServerSettingsLazyCache serverSettingsCache)
        {
            if (componentType.BodyShape == null)
                return null;

            // The body shape and height are passed as the fallback, so a component with height 0
            // gets no fallback extrusion.
            var partFromModel = Import3dModelIntoPart(componentType.BodyShape.ModelData, targetPartPath, swSaveAsmAsPartOptions_e.swSaveAsmAsPart_ExteriorComponents, componentType.BodyShape.Shape, componentType.BodyShape.Height);
            if (partFromModel == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Model {componentType.BodyShape.ModelData.ModelDisplayName} cannot be imported into {targetPartPath}.");
                return null;
            }

            var modelDoc = (ModelDoc2)partFromModel;

            // These properties include the model file hash that Import3dModelIntoPart compares on
            // the next call to skip re-import.
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Part Type", "Component");
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Component Type ID", componentType.Id);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Item Guid", componentType.ItemGuid);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Revision Guid", componentType.RevisionGuid);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Model ID on Server", componentType.BodyShape.ModelData.ModelIdOnServer);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Model Display Name", componentType.BodyShape.ModelData.ModelDisplayName);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Model File Hash", componentType.BodyShape.ModelData.ModelFileHash);
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "Mechatronic Model Height", componentType.BodyShape.Height.ToString());

            if (serverSettingsCache.EnableComponentsRecognition &&
                componentType.HasCCID && !String.IsNullOrEmpty(serverSettingsCache.CompanyComponentId))
            {
                if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.SystemWide)
                    SwDocumentService.SetDocumentCustomProperty(modelDoc, serverSettingsCache.CompanyComponentId, componentType.CompanyComponentId);
                else if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.CompanyLibraryOnly)
                {
                    // In CompanyLibraryOnly mode the id is written only when the part uses a 3D
                    // model from the library, as reported by GetIsUses3dModelFromAdLibrary.
                    if (modelDoc.GetIsUses3dModelFromAdLibrary())
                        SwDocumentService.SetDocumentCustomProperty(modelDoc, serverSettingsCache.CompanyComponentId, componentType.CompanyComponentId);
                }
            }

            if (modelDoc.GetIsUses3dModelFromAdLibrary())
            {
                SwDocumentService.SetComponentTypeCustomProperties(componentType, modelDoc);
            }

            // The imported part was opened read-only, so that state is cleared before SaveAs
            // writes the new properties to the file.
            modelDoc.SetReadOnlyState(false);
            modelDoc.SaveAs(targetPartPath);
            return (PartDoc)modelDoc;
        }

        public static PartDoc ImportComponentModelIntoPart(Board3dBodyModelData modelData, string targetPartPath)
        {
            // With a null fallback shape the fallback condition is never met, so the height of
            // 1000 has no effect.
            return Import3dModelIntoPart(modelData, targetPartPath, swSaveAsmAsPartOptions_e.swSaveAsmAsPart_ExteriorComponents, null, 1000);
        }

        /// <summary>
        /// Selects the named sketch and makes a one-direction blind extrusion whose start is offset
        /// from the sketch plane by offset. A negative thickness flips the direction and uses its
        /// absolute value as the depth; for example, -0.002 gives a 0.002-deep extrusion in the
        /// reversed direction.
        /// </summary>
        public static Feature AddExtrusionToPartBySketchId(ModelDoc2 modelDoc, string sketchId, double offset, double thicknessInMeters)
        {
            // Append is false, so this replaces any previous selection and FeatureExtrusion2 acts
            // on the sketch alone.
            modelDoc.Extension.SelectByID2(sketchId, SwSelectTypeSketch,
                0d, 0d, 0d, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault);

            var featureExtrusion = (Feature)modelDoc.FeatureManager.FeatureExtrusion2(
                true, thicknessInMeters < 0, false,
                (int)swEndConditions_e.swEndCondBlind, (int)swEndConditions_e.swEndCondBlind,
                Math.Abs(thicknessInMeters), 0d, false, false, false, false, 0d, 0d,
                false, false, false, false, true, true, true,
                (int)swStartConditions_e.swStartOffset, offset, false);

            return featureExtrusion;
        }
        
        /// <summary>
        /// Sketches the shape and extrudes it. z and thickness are converted from PCB units with
        /// PcbToSw and passed on as the offset and the thickness, so a negative thickness reverses
        /// the direction. The created sketch is returned through the out parameter.
        /// </summary>
        public static Feature AddExtrusionToPart(ModelDoc2 modelDoc, GeometricShape shape, int z, int thickness, out Sketch sketch)
        {
            var thicknessInMm = SwUnitConverter.PcbToSw(thickness);
            var zInMm = SwUnitConverter.PcbToSw(z);
            var microsegmentsError = false;

            // The factory sets microsegmentsError when it had to fix tiny segments; this is
            // reported as a warning that includes the sketch id.
            var sketchId = SwSketchFactory.CreateComplexSketch(modelDoc, shape, ref microsegmentsError, out sketch);
            if(microsegmentsError)
                MechatronicAddin.ErrorHandlingService.LogWarning(String.Format(Properties.LocalizedStrings.MessageMicroSegmentsFixed, sketchId));

            return AddExtrusionToPartBySketchId(modelDoc, sketchId, zInMm, thicknessInMm);
        }

        /// <summary>
        /// Takes PCB units and converts them itself. Unlike AddExtrusionToPartBySketchId, it never
        /// reverses the direction and passes the converted thickness to FeatureExtrusion2
        /// unchanged.
        /// </summary>
        private static Feature AddExtrusion(ModelDoc2 modelDoc, string sketchId, int offset, int thickness)
        {
            modelDoc.Extension.SelectByID2(sketchId, SwSelectTypeSketch,
                0d, 0d, 0d, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault);

            var featureExtrusion = (Feature)modelDoc.FeatureManager.FeatureExtrusion2(true, false, false,
                (int)swEndConditions_e.swEndCondBlind, (int)swEndConditions_e.swEndCondBlind,
                SwUnitConverter.PcbToSw(thickness), 0d,
                false, false, false, false, 0d, 0d, false,
                false, false, false, true, true, true,
                (int)swStartConditions_e.swStartOffset, SwUnitConverter.PcbToSw(offset), false);

            return featureExtrusion;
        }

        /// <summary>
        /// Builds a sketch from the drawing regions at height z and extrudes it with z as the start
        /// offset. Progress advances twice on success, and once when the sketch comes back empty
        /// and null is returned.
        /// </summary>
        public static Feature AddExtrusionToPart3(PartDoc part, List<GeometryDrawing> regions, int z, int thickness, UiProgressData progressData = null)
        {
            var modelDoc = (ModelDoc2)part;

            var sketchId = SwSketchFactory.CreateComplexSketch3(modelDoc, regions, z);
            progressData?.IncProgress();
            // An empty or null sketch id means nothing was sketched, so no extrusion is attempted.
            if (String.IsNullOrEmpty(sketchId))
                return null;

            var featureExtrusion = (Feature)AddExtrusion(modelDoc, sketchId, z, thickness);
            progressData?.IncProgress();

            return featureExtrusion;
        }

        public static PartDoc CreateAndOpenNewPart()
        {
            // Null when AddNewPart yields no document.
            return (PartDoc)SwHostingService.SwHostApp.AddNewPart()?.UnsafeObject;
        }

        /// <summary>
        /// Returns true only when the document has exactly three reference planes and, in feature
        /// order, their normals are about (0,0,1), (0,1,0) and (1,0,0). Entries 6 to 8 of
        /// GetRefPlaneParams are read as the normal.
        /// </summary>
        public static bool ValidatePlanesOrientation(ModelDoc2 doc)
        {
            var subPlanes = SwDocFeatures.GetDocumentFeatures(doc)
                .Select(f => f.GetSpecificFeature2() as IRefPlane)
                .Where(p => p != null)
                .ToArray();

            // One plane more or less fails the check before any normal is read.
            if (subPlanes.Length != 3)
                return false;

            // Combined with &=, so all nine comparisons run and any single mismatch gives false.
            var dirOk = true;

            var front = subPlanes[0].GetRefPlaneParams();
            dirOk &= MathUtilities.AreClose((double)front[6], 0, EpsilonNormal);
            dirOk &= MathUtilities.AreClose((double)front[7], 0, EpsilonNormal);
            dirOk &= MathUtilities.AreClose((double)front[8], 1, EpsilonNormal);

            var top = subPlanes[1].GetRefPlaneParams();
            dirOk &= MathUtilities.AreClose((double)top[6], 0, EpsilonNormal);
            dirOk &= MathUtilities.AreClose((double)top[7], 1, EpsilonNormal);
            dirOk &= MathUtilities.AreClose((double)top[8], 0, EpsilonNormal);

            var right = subPlanes[2].GetRefPlaneParams();
            dirOk &= MathUtilities.AreClose((double)right[6], 1, EpsilonNormal);
            dirOk &= MathUtilities.AreClose((double)right[7], 0, EpsilonNormal);
            dirOk &= MathUtilities.AreClose((double)right[8], 0, EpsilonNormal);

            return dirOk;
        }

        /// <summary>
        /// Returns the first reference plane, in feature order, whose normal (entries 6 to 8 of its
        /// parameters) matches the axis for the requested plane type within EpsilonNormal. The sign
        /// counts, so a normal of (0,0,-1) does not match FrontRefPlane. Returns null when no plane
        /// matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoOptimization)]
        public static Feature FindRefPlaneByType(this ModelDoc2 doc, RefPlaneType refPlaneType)
        {
            var feat = doc.FirstFeature();

            while (feat != null)
            {
                if (feat.GetSpecificFeature2() is IRefPlane refPlane)
                {
                    var data = refPlane.GetRefPlaneParams();

                    var x = (double)data[6];
                    var y = (double)data[7];
                    var z = (double)data[8];
                    var dir = BoardPoint.NoPoint;

                    switch (refPlaneType)
                    {
                        case RefPlaneType.FrontRefPlane:
                            dir = new BoardPoint(0, 0, 1);
                            break;

                        case RefPlaneType.TopRefPlane:
                            dir = new BoardPoint(0, 1, 0);
                            break;

                        case RefPlaneType.RightRefPlane:
                            dir = new BoardPoint(1, 0, 0);
                            break;
                    }

                    if (MathUtilities.AreClose(x, dir.X, EpsilonNormal) &&
                        MathUtilities.AreClose(y, dir.Y, EpsilonNormal) &&
                        MathUtilities.AreClose(z, dir.Z, EpsilonNormal))
                    {
                        return feat;
                    }
                }

                feat = feat.GetNextFeature();
            }

            return null;
        }

        /// <summary>
        /// Returns the first feature whose type name equals "RefPlane", compared case-insensitively
        /// in the current culture, that also satisfies predicate. A null predicate accepts the
        /// first reference plane, and null is returned when none qualifies.
        /// </summary>
        public static Feature FindFirstRefPlane(this ModelDoc2 doc, Func<Feature, bool> predicate = null)
        {
            var feat = doc.FirstFeature();

            while (feat != null)
            {
                if (feat.GetTypeName2().Equals("RefPlane", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (predicate == null)
                        return feat;

                    if (predicate(feat))
                        return feat;
                }

                feat = feat.GetNextFeature();
            }

            return null;
        }
        #endregion Methods
    }
}
