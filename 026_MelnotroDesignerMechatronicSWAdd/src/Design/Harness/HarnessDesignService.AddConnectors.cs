/*
 * Places connector part models into a SolidWorks harness assembly, draws connection-point marker
 * lines in a harness sketch, and reads connection-point features back from placed components.
 * AddConnectors resolves each connector's model file from the library, a PDM vault or freshly
 * created data, inserts it at its PCB location and tags it with its designator and custom
 * properties. GetConnectorsWithConnectionPoints later finds those components again through that
 * designator and maps each ConnectionPoint feature into assembly coordinates with DoTransform.
 * AddConnectionPoints switches into harness editing and always hands control back to assembly
 * editing when it ends.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Plugin.Common.Properties;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SolidSDK;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
        /// <summary>
        /// Each connector passes through the same steps: resolve a model path, check an existing
        /// library part once per type and file, fetch or create the file if it is missing, insert
        /// it, then write properties. Connectors whose model comes back flagged as an unsupported
        /// SolidWorks file are gathered and reported in one warning at the end.
        /// </summary>
        private void AddConnectors(List<Connector> connectors, UiProgressData progressData = null)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                // The library list is fetched before anything is placed; a null list ends the
                // method with no connectors added and no progress started.
                AssemblyDoc harness = GetConnectorTargetAssembly();
                var components = context.ComponentsLibrary.GetKnowLibraryComponents();
                if (components == null)
                    return;

                // Maps a library component name to its file name; later entries with the same name
                // overwrite earlier ones. Entries are also added during the loop, so later
                // connectors of the same type see paths resolved earlier.
                Dictionary<string, string> componentNameByConnectorkind = new Dictionary<string, string>();
                foreach (LibraryComponent component in components)
                {
                    componentNameByConnectorkind[component.Name] = component.FileName;
                }

                // Remembers the last model file inserted per type id, so a part that was already
                // checked is not opened and inspected again for each connector of that type.
                Dictionary<string, string> latestConnectorModelsUsed = new Dictionary<string, string>();
                
                // Running x position for connectors at the origin; each one moves a fixed distance
                // past the previous one, starting from -1.
                var offset = -1.0;

                progressData?.StartNewProgress("Creating connectors", connectors.Count);
                var unSupportedSwFormat = new List<string>();
                foreach (var con in connectors)
                {
                    bool unSupportedSwFile = false;
                    progressData?.IncProgress();

                    log.Debug($"Adding {con.TypeId}, {con.Designator}");
                    // With native MCAD models enabled and a non-empty DMS component parameter,
                    // that parameter value replaces TypeId as the lookup key and as the stored
                    // component type id.
                    var isDMSComponent = serverSettingselneTra.UseNativeMCADModels && !string.IsNullOrEmpty(con.Parameters?[serverSettingselneTra.DMSComponentName]);
                    var compTypeId = isDMSComponent? con.Parameters[serverSettingselneTra.DMSComponentName] : con.TypeId;
                    string modelReference;
                    // An unknown key leaves modelReference null, which skips the path fixes below
                    // and falls through to creating the connector.
                    componentNameByConnectorkind.TryGetValue(compTypeId,
                        out modelReference);

                    if (!string.IsNullOrEmpty(modelReference))
                    {
                        // Relative library entries are resolved against the components root, and
                        // the part extension is appended only if it is not already present,
                        // compared case-insensitively.
                        if (!Path.IsPathRooted(modelReference))
                            modelReference = Path.Combine(context.ComponentsRoot, modelReference);

                        if (!modelReference.EndsWith(DesignConstants.PartFileNameExtension,
                            StringComparison.CurrentCultureIgnoreCase))
                            modelReference = modelReference + DesignConstants.PartFileNameExtension;
                    }

                    bool latestConnectorModelAlreadyUsed = false;
                    string foundModelFile;
                    // True only when this type id was already inserted from exactly this path; a
                    // different path for the same type still triggers a new inspection.
                    latestConnectorModelAlreadyUsed = (latestConnectorModelsUsed.TryGetValue(compTypeId, out foundModelFile) &&
                                                       foundModelFile == modelReference);

                    // The existing file is opened for inspection only when it exists on disk, the
                    // connector carries model data, and this type/file pair has not been handled
                    // yet.
                    if (File.Exists(modelReference) && con.ModelData != null && !latestConnectorModelAlreadyUsed)
                    {
                        SwHostingService.SwHostApp.SetUserPreferenceIntegerValue(201, 2);

                        SwHostingService.SwHostApp.SetUserPreferenceToggle(455, true);

                        // Active-document notifications stay suspended while the library part is
                        // opened and inspected. They are resumed once the inspection below is
                        // done.
                        documentServiceSW.ActiveDocNotificationSuspended = true;
                        var doc = SwHostingService.SwHostApp.OpenDoc(modelReference, 1, 131, "");
                        bool? containsConnectionPoints = null;
                        // Stays null if the document fails to open, so the "no connection points"
                        // re-import below can only trigger for a part that did open.
                        if (doc != null)
                        {
                            //get the first feature before the getting the feature list
                            dynamic feature = doc.UnsafeObject.FirstFeature();
                            // Walks the feature tree from the first feature and stops at the first
                            // ConnectionPoint feature found.
                            while (feature != null)
                            {
                                if ("ConnectionPoint" == feature.GetTypeName2())
                                {
                                    containsConnectionPoints = true;
                                    break;
                                }

                                feature = feature.GetNextFeature();
                            }

                            if (!containsConnectionPoints.HasValue)
                            {
                                containsConnectionPoints = false;
                            }
                        }

                        var modelDoc = doc?.UnsafeObject;
                        bool closeDoc = true;
                        // Native DMS components are never checked or re-created here; for all
                        // others a hash mismatch or a part with no connection points triggers
                        // re-creation.
                        if (modelDoc != null && !isDMSComponent)
                        {
                            if (SwDocumentService.GetDocumentCustomProperty(modelDoc, "Mechatronic Model File Hash") !=
                                con.ModelData.ModelFileHash || containsConnectionPoints == false)
                            {
                                // The part is closed before CreateConnector runs, and closeDoc is
                                // cleared so the same title is not closed a second time below.
                                SwHostingService.SwHostApp.CloseDoc(modelDoc.GetTitle());
                                closeDoc = false;
                                modelReference = context.ComponentsLibrary.CreateConnector(con, out unSupportedSwFile);
                                if (containsConnectionPoints == false)
                                {
                                    MechatronicAddin.ErrorHandlingService.LogWarning($"The connector {con.TypeId} was re-imported due to missing connection points in existing model.");
                                }
                            }

                            // Keyed by TypeId rather than compTypeId, unlike the other writes to
                            // this map.
                            componentNameByConnectorkind[con.TypeId] = con.ModelData.ModelPartName;
                        }

                        // Undoes the preference toggle and the notification suspension set before
                        // OpenDoc, before any closing of the inspected part.
                        SwHostingService.SwHostApp.SetUserPreferenceToggle(455, false);
                        documentServiceSW.ActiveDocNotificationSuspended = false;

                        if (closeDoc && modelDoc != null)
                            SwHostingService.SwHostApp.CloseDoc(modelDoc.GetTitle());
                    }

                    string folderPathInEDM;
                    string fileNameInEDM;
                    // A path that is missing locally but lies under the PDM root is fetched from
                    // the vault first, so the File.Exists check below can then find it.
                    if (!string.IsNullOrEmpty(modelReference) && !File.Exists(modelReference) &&
                        SwPDMUtils.IsFileInPdmRoot(modelReference, out folderPathInEDM, out fileNameInEDM))
                    {
                        SwPDMUtils.GetEdmVaultFile(folderPathInEDM, modelReference);
                    }

                    // Covers an unknown type, a library file absent on disk and in the vault, and
                    // a failed vault fetch; the created path is stored under compTypeId for later
                    // connectors.
                    if (!File.Exists(modelReference))
                    {
                        modelReference = context.ComponentsLibrary.CreateConnector(con, out unSupportedSwFile);
                        componentNameByConnectorkind[compTypeId] = modelReference;
                    }

                    // An empty path after creation means no model exists; the connector is only
                    // logged, but its unsupported-format flag is still recorded below.
                    if (!string.IsNullOrEmpty(modelReference))
                    {
                        latestConnectorModelsUsed[compTypeId] = modelReference;

                        // PCB coordinates are converted to SolidWorks units, and the part is
                        // placed in the Z=0 plane with no rotation and unit scale.
                        var x = SwUnitConverter.PcbToSw(con.Location.X);
                        var y = SwUnitConverter.PcbToSw(con.Location.Y);
                        //Connectors located at the origin would overlap, so move them aside.
                        if (x == 0 && y == 0)
                        {
                            // Example: with the converted step d, the first connector at the
                            // origin lands at x = -1 + d, the second at -1 + 2d, and each keeps
                            // its own y.
                            x = offset + SwUnitConverter.PcbToSw(40000000);
                            offset = x;
                        }

                        double[] transMatrix = new BodyTransformation(x, y, 0, 0, 0, 0, 1, 1, 1).TransformationMatrix;
                        var sclVal = 1.0;
                        var transform = (double[])SwTransform.ConvertDoubleMatrixToMathTransform(transMatrix, sclVal).ArrayData;

                        // Inserts one component from the single file with the computed transform
                        // and an empty configuration name; only the first returned component is
                        // used.
                        object[] components3 = (object[])harness.AddComponents3(new[] { modelReference }, transform, new[] { "" });
                                
                        if (components3 != null && components3.Length > 0)
                        {
                            Component2 comp2 = components3[0] as Component2;
                            // The designator stored as the component reference is what
                            // GetConnectorsWithConnectionPoints later relies on to recognise
                            // connectors.
                            comp2.ComponentReference = con.Designator;
                            var modelDoc = (IModelDoc2)comp2.GetModelDoc2();
                            if (modelDoc == null)
                            {
                                errorHandlingService.Logger.Error($"Connector model doc is null: {con.Designator}");
                                // The connector is skipped without custom properties, but its
                                // unsupported-format flag is still recorded.
                                if (unSupportedSwFile)
                                {
                                    unSupportedSwFormat.Add(con.TypeId);
                                }
                                continue;
                            }

                            // Properties go to the file-level (empty-name) custom property set of
                            // the part, so every instance of the same file shares them.
                            var customPropertyManager = modelDoc.Extension.CustomPropertyManager[""];
                            customPropertyManager.Add2("Mechatronic Part Type", (int)swCustomInfoType_e.swCustomInfoText, "Component");

                            customPropertyManager.Add2("Mechatronic Component Type ID", (int)swCustomInfoType_e.swCustomInfoText, isDMSComponent? con.Parameters[serverSettingselneTra.DMSComponentName] : con.TypeId);
                            if (con.ModelData != null)
                            {
                                customPropertyManager.Add2("Mechatronic Model ID on Server",
                                    (int)swCustomInfoType_e.swCustomInfoText, con.ModelData.ModelIdOnServer);
                                customPropertyManager.Add2("Mechatronic Model Display Name",
                                    (int)swCustomInfoType_e.swCustomInfoText, con.ModelData.ModelDisplayName);
                                // Stores the hash that the comparison above reads back when the
                                // same file is next inspected.
                                customPropertyManager.Add2("Mechatronic Model File Hash",
                                    (int)swCustomInfoType_e.swCustomInfoText, con.ModelData.ModelFileHash);
                            }

                            if (con.Parameters != null)
                            {
                                // Every parameter with a non-empty value becomes a text property
                                // named after the parameter.
                                foreach (var parameter in con.Parameters.Where(p => !string.IsNullOrEmpty(p.Item2)))
                                {
                                    customPropertyManager.Add2(parameter.Item1, (int)swCustomInfoType_e.swCustomInfoText, parameter.Item2);
                                }
                            }
                        }
                    }
                    else
                        log.Debug($"Model is not existing for {con.TypeId}, {con.Designator}");
                    // Reached for every connector that was not skipped above, including those with
                    // no model.
                    if (unSupportedSwFile)
                    {
                        unSupportedSwFormat.Add(con.TypeId);
                    }
                }

                // Type ids are joined with commas as they were collected, so a type can be listed
                // more than once.
                if (unSupportedSwFormat.Any())
                {
                    errorHandlingService.LogWarning(string.Format(LocalizedStrings.WarningHarnessDesignEmbed3DModel, string.Join(",", unSupportedSwFormat)));
                }
            }
        }

        /// <summary>
        /// Each connection point becomes a short horizontal line in the harness sketch, and the
        /// line's name is written back to the point's Tag so it can be found again.
        /// </summary>
        private void AddConnectionPoints(List<ConnectionPoint> connectionpoints)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // Harness editing must be entered before the sketch is opened; the finally block
                // always returns to assembly editing, even if the sketch action throws.
                EditHarness();
                try
                {
                    var sketch = EditSketch();
                    var assemblyModelDoc = GetAssemblyDocForSketchOperations() as ModelDoc2;
                    SwSketchFactory.ExecuteSketchAction(delegate
                    {
                        var sketchManager = assemblyModelDoc.SketchManager;
                        // Clears the selection first, with the argument passed as true, before any
                        // lines are created.
                        assemblyModelDoc.ClearSelection2(true);
                        foreach (var cp in connectionpoints)
                        {
                            var x = SwUnitConverter.PcbToSw(cp.Location.X);
                            var y = SwUnitConverter.PcbToSw(cp.Location.Y);
                            // Half-length of the marker line: the line runs from x minus this
                            // value to x plus this value at the point's y.
                            var length = SwUnitConverter.PcbToSw(200000);
                            var segment = sketchManager.CreateLine(x - length, y, 0, x + length, y, 0);
                            var line = (SketchLine) segment;
                            // A null segment leaves Tag null rather than throwing.
                            cp.Tag = segment?.GetName();
                            log.Debug("Added connection point " + cp.Designator + " as " + cp.Tag);
                        }
                    }, sketch as Sketch, assemblyModelDoc, false, true);
                }
                finally
                {
                    context.Assembly.EditAssembly();
                }
            }
        }

        public void ClearModelsImportData()
        {
            // Deletes the contents of the models import folder.
            IoUtilities.DeleteFolderContent(context.ModlesImportFolder);
        }
        /// <summary>
        /// Maps a component-space point into assembly space: the point becomes a translation-only
        /// transform, is multiplied by the component transform, and the resulting translation is
        /// read back. Example: the origin (0,0,0) maps to the component's own translation.
        /// </summary>
        private static Point3D DoTransform(Point3D point, MathTransform transform)
        {
            var pointTranslation = new BodyTransformation(point.X, point.Y, point.Z, 0, 0, 0, 1, 1, 1);
            var pointTransform = SwTransform.ConvertDoubleMatrixToMathTransform(pointTranslation.TransformationMatrix, 1d);
            var mapped = SwTransform.ConvertMathTransformToTransformation(pointTransform.Multiply(transform) as MathTransform);

            Point3D mappedPoint = new Point3D
            {
                X = mapped.TranslationX,
                Y = mapped.TranslationY,
                Z = mapped.TranslationZ,
            };
            return mappedPoint;

        }
        /// <summary>
        /// Appends to res one DesignConnector for each component that has a non-empty reference
        /// designator and at least one ConnectionPoint feature; other components are skipped.
        /// </summary>
        private void GetConnectorsWithConnectionPoints(object[] components, List<DesignConnector> res)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                foreach (Component2 comp in components)
                {
                    string designator = comp.ComponentReference;
                    // Components without a reference designator are not treated as connectors.
                    if (string.IsNullOrEmpty(designator))
                        continue;
                    DesignConnector dc = new DesignConnector
                    {
                        Designator = designator,
                        Component = comp
                    };
                    dc.ConnectionPoints = new List<ConnectionPointDescriptor>();
                    var feature = comp.FirstFeature() as Feature;
                    while (feature != null)
                    {
                        if ("ConnectionPoint" == feature.GetTypeName2())
                        {
                            // Name, pin id, port id and stub length are copied straight from the
                            // feature definition; location and direction arrive as three-element
                            // arrays in component coordinates.
                            var def = feature.GetDefinition() as IConnectionPointFeatureData;
                            ConnectionPointDescriptor cp = new ConnectionPointDescriptor
                            {
                                Name = def.Name2,
                                PinId = def.ElectricalPinID,
                                PortId = def.PortID,
                                StubLength = def.StubLength,
                                
                            };
                            var directionInC = (double[])def.Direction;
                            var locationInC = (double[])def.Location;
                            
                            cp.PositionInComponent = new Point3D{X = locationInC[0], Y = locationInC[1], Z = locationInC[2]};
                            cp.DirectionInComponent = new Point3D{X = directionInC[0], Y = directionInC[1], Z = directionInC[2]};
                            // The position is mapped with the component's current transform.
                            cp.PositionInAssembly = DoTransform(cp.PositionInComponent, comp.Transform2);
                            // The direction goes through the same full transform as the position,
                            // and the transformed origin is subtracted so no translation remains.
                            var originInAssembly = DoTransform(new Point3D(0, 0, 0), comp.Transform2);
                            var directionEnd = DoTransform(cp.DirectionInComponent, comp.Transform2);
                            cp.DirectionInAssembly = new Point3D
                            {
                                X = directionEnd.X - originInAssembly.X,
                                Y = directionEnd.Y - originInAssembly.Y,
                                Z = directionEnd.Z - originInAssembly.Z
                            };
                            
                            dc.ConnectionPoints.Add(cp);
                        }

                        feature = feature.GetNextFeature() as Feature;
                    }
                    // Only connectors with at least one connection point are returned.
                    if (dc.ConnectionPoints.Any())
                        res.Add(dc);
                }
            }
        }
        /// <summary>
        /// Harness children are scanned first, then the assembly components, and both sets go into
        /// the same list in that order.
        /// </summary>
        private List<DesignConnector> GetConnectorsWithConnectionPoints()
        {
            List<DesignConnector> list = new List<DesignConnector>();
            object[] children;

            // A missing harness yields null here, and the harness scan is skipped.
            children = context.Harness?.GetChildren() as object[];

            if (children != null)
                GetConnectorsWithConnectionPoints(children, list);

            children = context.Assembly.GetComponents(true) as object[];
            if (children != null)
                GetConnectorsWithConnectionPoints(children, list);
            return list;
        }
    }
}
