/*
 * Keeps a local XML library of harness components and builds the SolidWorks part behind each
 * connector. GetKnowLibraryComponents reads every component element of the library file into
 * LibraryComponent objects. CreateConnector either opens an already imported model or starts a
 * blank part. It then stamps custom properties, sketches points with a connection point on each,
 * saves and closes the part under ComponentsRoot, and adds or updates the matching library entry.
 * Both public methods first call CreateEmptyAsNeededBase so the library file exists before it is
 * loaded, and all file locations come from the shared HarnessContext.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    /// <summary>
    /// This class provides loading Library Components from XML Library File
    /// </summary>
    public class ComponentsLibrary
    {
        /// <summary>
        /// Pin pitch, in mils, between consecutive connection points of a multi-pin connector;
        /// CreateConnector converts it to SolidWorks sketch units.
        /// </summary>
        private const double DefaultPinsStepinImperial = 100d;
        /// <summary>
        /// Pin pitch in mils used instead of the default one for Splice and SpliceSeal connectors.
        /// </summary>
        private const double DefaultSplicePinsStepinImperial = 39.37007874015748;
        /// <summary>
        /// Written when the library file is missing: an XML declaration followed by an empty
        /// ComponentLibrary root, so LastChild of the loaded document is that root.
        /// </summary>
        private const string DefaultComponentsXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ComponentLibrary xmlns = \"http://www.solidworks.com/componentlibrary\"></ComponentLibrary>";
        private readonly HarnessContext context;
        private readonly IMeasurementUnitselneTra measurementUnitselneTra;
        private readonly ISwDocumentService swDocumentService;
        private readonly ServerSettingsLazyCache serverSettingsCache;
        private readonly IErrorHandlingService errorHandlingService;

        public ComponentsLibrary(HarnessContext context, IMeasurementUnitselneTra measurementUnitselneTra, ISwDocumentService documentServiceSW, ServerSettingsLazyCache serverSettingsCache, IErrorHandlingService errorHandlingService)
        {
            this.context = context;
            this.measurementUnitselneTra = measurementUnitselneTra;
            swDocumentService = documentServiceSW;
            this.serverSettingsCache = serverSettingsCache;
            this.errorHandlingService = errorHandlingService;
        }

        /// <summary>
        /// Load Components
        /// </summary>
        /// <returns></returns>
        public List<LibraryComponent> GetKnowLibraryComponents()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                CreateEmptyAsNeededBase();
                var xDoc = new XmlDocument();
                try
                {
                    // Only XmlException is caught here and turned into a null result; I/O errors
                    // propagate to the caller, including a missing file, because
                    // CreateEmptyAsNeededBase only logs its own failures.
                    xDoc.Load(context.ComponentsLibraryPath);
                }
                catch (XmlException e)
                {
                    MechatronicAddin.ErrorHandlingService.LogError("Xml file cannot be loaded: " + context.ComponentsLibraryPath, e);
                    return null;
                }

                // The declaration is the first child and the root element the last, so LastChild
                // selects the ComponentLibrary element.
                var xNode = xDoc.LastChild;
                var componentsFound = new List<LibraryComponent>();
                if (xNode.HasChildNodes)
                {
                    // Each child is cast to XmlElement. Each field takes the first attribute of
                    // the first descendant with that tag, which AddValueNode writes as a single
                    // 'value' attribute, and the ID attribute is not read here.
                    foreach (XmlElement childNodes in xNode.ChildNodes)
                    {
                        componentsFound.Add(new LibraryComponent
                        {
                            Name = childNodes.GetElementsByTagName("CompName")[0].Attributes[0].Value,
                            FileName = childNodes.GetElementsByTagName("SWDocName")[0].Attributes[0].Value,
                            Pins = childNodes.GetElementsByTagName("Pins")[0].Attributes[0].Value,
                            Description = childNodes.GetElementsByTagName("Description")[0].Attributes[0].Value
                        });
                    }
                }
                // Holds an empty list when the root has no component elements; the method returns
                // null only after a parse failure.
                return componentsFound;
            }
        }

        /// <summary>
        /// Appends a new child element whose only attribute, 'value', holds the data, which is the
        /// shape both readers of the library expect.
        /// </summary>
        private static void AddValueNode(XmlDocument doc, XmlElement parent, string nodename, string nodevalue)
        {
            var el = doc.CreateElement(nodename);
            el.SetAttribute("value", nodevalue);
            parent.AppendChild(el);
        }

        /// <summary>
        /// Sets 'value' on the first child element named nodename, or creates and appends one when
        /// none exists, so older entries that lack a node still gain the updated field.
        /// </summary>
        private static void UpdateValueNode(XmlElement parent, string nodename, string nodevalue)
        {
            var node = parent[nodename];
            if (node != null)
            {
                node.SetAttribute("value", nodevalue);
                return;
            }

            //Create and origin append
            node = parent.OwnerDocument.CreateElement(nodename);
            node.SetAttribute("value", nodevalue);
            parent.AppendChild(node);
        }

        /// <summary>
        /// Writes DefaultComponentsXML only when the file doesn't exist and never touches an
        /// existing file. Failures are logged and swallowed, leaving the caller's later Load to
        /// fail.
        /// </summary>
        private void CreateEmptyAsNeededBase()
        {
            try
            {
                if (!File.Exists(context.ComponentsLibraryPath))
                {
                    File.WriteAllText(context.ComponentsLibraryPath, DefaultComponentsXML);
                }
            }
            catch (Exception ex)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(ex, "Failed to create components library");
            }
        }

        /// <summary>
        /// Create Connector in Local Library
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="missingModel"></param>
        /// <returns></returns>
        public string CreateConnector(Connector connector, out bool missingModel)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                //Check is model already imported
                var connectorTypeIdOrFilePath = connector.ModelData != null ?
                    Path.Combine(context.ModlesImportFolder, Path.GetFileName(connector.ModelData.ModelFilePath)) :
                    connector.TypeId;

                //Create Component SWDoc in local Library
                var typeName = connector.GenerateMcadModelName(serverSettingsCache, errorHandlingService, false, true);
                // Path of the saved part and the method's result: ComponentsRoot joined with the
                // generated model name plus the part extension. Its file name also goes into the
                // library entry's SWDocName.
                var filename = Path.Combine(context.ComponentsRoot, typeName) + DesignConstants.PartFileNameExtension;

                //Set User Preferences + no dialog
                SwHostingService.SwHostApp.SetUserPreferenceIntegerValue((int)swUserPreferenceIntegerValue_e.swFileLocationsDocuments, (int)swFileLocations_e.swFileLocationsNoSave);
                // Both preferences are set before any document is opened. The finally block sets
                // the suppress toggle back to false and resumes document notifications, also on
                // the null return and on exceptions.
                SwHostingService.SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSuppressUnknownRefMsg, true);

                // Disable notifications for DesignerAddin, so DesignerAddin will not treat solidworks document creation as user switching document
                swDocumentService.ActiveDocNotificationSuspended = true;

                try
                {
                    // Holds for every connector type whose enum value is not zero; such connectors
                    // get one sketch point per pin, and the rest get a single point at the origin.
                    var createMultipleConnectionPoints = connector.Type != 0;

                    ModelDoc2 swModel = null;
                    // Cleared before any branch so the out value is assigned on every path that
                    // returns.
                    missingModel = false;
                    // connectorTypeIdOrFilePath is a file in ModlesImportFolder named after the
                    // model's file when ModelData is set, otherwise the bare TypeId; it is opened
                    // only for MCAD connectors and only when that path exists.
                    if (connector.Type == ConnectorType.MCAD && File.Exists(connectorTypeIdOrFilePath))
                    {
                        swModel = SwHostingService.SwHostApp.LoadDoc(connectorTypeIdOrFilePath, null)?.UnsafeObject;
                    }
                    else
                    {
                        // Non-MCAD connectors, and MCAD connectors whose imported file is absent,
                        // start from a blank part; the MCAD case is reported through missingModel
                        // and a warning.
                        swModel = SwHostingService.SwHostApp.AddNewPart()?.UnsafeObject as ModelDoc2;
                        if (connector.Type == ConnectorType.MCAD)
                        {
                            missingModel = true;
                            MechatronicAddin.ErrorHandlingService.Logger.Warn(string.Format(LocalizedStrings.MessageConnectorWasNotLoaded, connector.TypeId, Environment.NewLine, Environment.NewLine));
                        }
                    }

                    // Reached when LoadDoc or AddNewPart gave no document. A second blank part is
                    // tried, and if that also fails the method returns null.
                    if (swModel == null)
                    {
                        swModel = SwHostingService.SwHostApp.AddNewPart()?.UnsafeObject as ModelDoc2;
                        if (swModel == null)
                        {
                            MechatronicAddin.ErrorHandlingService.LogWarning("Can not load connector: " + connector.TypeId);
                            return null;
                        }
                        missingModel = connector.Type == ConnectorType.MCAD;
                    }

                    var swModelExtension = (ModelDocExtension)swModel.Extension;
                    // The empty configuration name addresses the document-level custom properties,
                    // where the part's identifying values are stored.
                    var swCustomPropMgr = swModelExtension.CustomPropertyManager[""];

                    swCustomPropMgr.Add2("Mechatronic Part Type", (int)swCustomInfoType_e.swCustomInfoText, "Component");
                    swCustomPropMgr.Add2("Mechatronic Component Type ID", (int)swCustomInfoType_e.swCustomInfoText, connector.TypeId);

                    if (connector.ModelData != null)
                    {
                        swCustomPropMgr.Add2("Mechatronic Model ID on Server", (int)swCustomInfoType_e.swCustomInfoText, connector.ModelData.ModelIdOnServer);
                        swCustomPropMgr.Add2("Mechatronic Model Display Name", (int)swCustomInfoType_e.swCustomInfoText, connector.ModelData.ModelDisplayName);
                        swCustomPropMgr.Add2("Mechatronic Model File Hash", (int)swCustomInfoType_e.swCustomInfoText, connector.ModelData.ModelFileHash);
                    }

                    //apply additional Connector Parameters
                    if (connector.Parameters != null)
                    {
                        // Parameters with null or empty values are skipped; each remaining pair
                        // becomes a text property named by its first item.
                        foreach (var pr in connector.Parameters.Where(p => !string.IsNullOrEmpty(p.Item2)))
                        {
                            swCustomPropMgr.Add2(pr.Item1, (int)swCustomInfoType_e.swCustomInfoText, pr.Item2);
                        }
                    }

                    swModel.SelectPlane(RefPlaneType.FrontRefPlane);

                    var swSketchManager = swModel.SketchManager;
                    // Opens a sketch on the front plane selected just above; the points created
                    // below belong to this sketch.
                    swSketchManager.InsertSketch(true);

                    var swSketch = swSketchManager.ActiveSketch;

                    var step =
                        connector.Type == ConnectorType.Splice ||
                        connector.Type == ConnectorType.SpliceSeal
                        ? DefaultSplicePinsStepinImperial
                        : DefaultPinsStepinImperial;

                    // The pitch goes from mils to internal board coordinates and then to
                    // SolidWorks units, giving the spacing d between points.
                    var internalStep = measurementUnitselneTra.UnitToCoord(BoardUnitType.Mil, step);
                    var sketchPointDistance = SwUnitConverter.PcbToSw(internalStep);

                    List<SketchPoint> points = new List<SketchPoint>();
                    SwSketchFactory.ExecuteSketchAction(() =>
                    {
                        if (createMultipleConnectionPoints)
                        {
                            for (var i = 0; i < connector.Pins.Count; i++)
                            {
                                // Points run along Y at a fixed X of d, so three pins land at (d,
                                // 0), (d, d) and (d, 2d).
                                points.Add(swSketchManager.CreatePoint(sketchPointDistance, sketchPointDistance * i, 0));
                            }
                        }
                        else
                        {
                            //Single point could be placed in 0 because it doesn't have visual representation and geometry later
                            points.Add(swSketchManager.CreatePoint(0, 0, 0));
                        }
                    }, swSketch, swModel, false, true);

                    // Each point must be selected by name before its connection point is inserted,
                    // so the selection is cleared and rebuilt on every pass.
                    for (var i = 0; i < points.Count; i++)
                    {
                        swModel.ClearSelection2(true);
                        swModel.SelectPlane(RefPlaneType.FrontRefPlane);
                        // The sketch point's name is built from the second element of its GetID
                        // array and the sketch feature's name.
                        swModelExtension.SelectByID2($"Point{((int[])points[i].GetID())[1]}@{((Feature)swSketch).Name}", "EXTSKETCHPOINT", 0, 0, 0, true, 1, null, 0);
                        // The connection point is named after the pin at the same index. It is
                        // left unnamed when there is only one point, including a single-pin
                        // connector, and a null pin ID also gives an empty name.
                        swModel.FeatureManager.InsertConnectionPoint((int)swConnectionPointType_e.DefaultConnectionPoint,
                            1, true, 0.0005, 0.003, 0, 0, 0.003, points.Count <= 1 ? "" : connector.Pins[i].ID ?? "", 0, 0, false, "", "");
                    }

                    int errs = 0;
                    int warnings = 0;

                    //save memmodel in solidworks document
                    if (swModel != null)
                    {
                        // Saves silently to filename, then closes the document by its title.
                        swModelExtension.SaveAs(filename, (int)swSaveAsVersion_e.swSaveAsCurrentVersion, (int)swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref errs, ref warnings);

                        SwHostingService.SwHostApp.CloseDoc(swModel.GetTitle());

                        swModel = null;
                    }

                    //Save in library
                    CreateEmptyAsNeededBase();
                    var xDoc = new XmlDocument();
                    // The library is parsed again here, after the part is saved. Unlike
                    // GetKnowLibraryComponents, an XmlException is not caught, so it leaves
                    // through the finally block.
                    xDoc.Load(context.ComponentsLibraryPath);
                    var xRoot = xDoc.LastChild;

                    var comps = new List<LibraryComponent>();
                    var ids = new List<int>();
                    if (xRoot.HasChildNodes)
                    {
                        foreach (XmlElement childNodes in xRoot.ChildNodes)
                        {
                            // Every existing component must carry a numeric ID attribute,
                            // otherwise int.Parse throws.
                            var id = int.Parse(childNodes.Attributes["ID"].Value);
                            ids.Add(id);
                            comps.Add(new LibraryComponent
                            {
                                Name = childNodes.GetElementsByTagName("CompName")[0].Attributes[0].Value,
                                FileName = childNodes.GetElementsByTagName("SWDocName")[0].Attributes[0].Value,
                                Pins = childNodes.GetElementsByTagName("Pins")[0].Attributes[0].Value,
                                Description = childNodes.GetElementsByTagName("Description")[0].Attributes[0].Value
                            });
                        }
                    }

                    // Entries are matched on a CompName equal to the connector's TypeId: a new
                    // TypeId appends an entry, while a known one is updated in place.
                    if (comps.FirstOrDefault(c => c.Name == connector.TypeId) == null)
                    {
                        // The new ID is one more than the largest existing ID, or 1 for an empty
                        // library; IDs 1, 2 and 5 give 6.
                        var nextId = ids.Any() ? ids.Max() : 0;
                        nextId++;
                        var el = xDoc.CreateElement("component");
                        el.SetAttribute("ID", nextId.ToString());

                        AddValueNode(xDoc, el, "CompName", connector.TypeId);
                        AddValueNode(xDoc, el, "SWDocName", Path.GetFileName(filename));
                        AddValueNode(xDoc, el, "Default", "");
                        // The Comment parameter becomes the description, and a null Parameters
                        // collection gives an empty string.
                        AddValueNode(xDoc, el, "Description", connector.Parameters?["Comment"] ?? "");
                        // Pin IDs are stored comma-joined, so pins A, B and C give "A,B,C".
                        AddValueNode(xDoc, el, "Pins", string.Join(",", connector.Pins.Select(p => p.ID)));
                        AddValueNode(xDoc, el, "Terminals", "");
                        AddValueNode(xDoc, el, "Gauge", "");
                        AddValueNode(xDoc, el, "Plug", "0");
                        AddValueNode(xDoc, el, "Pins_Seals", "");
                        AddValueNode(xDoc, el, "Pins_Plugs", "");
                        AddValueNode(xDoc, el, "Pins_Miscellaneous", "");
                        xRoot.AppendChild(el);
                    }
                    else
                    {
                        // The entry is found again as an element so its nodes can be edited. Only
                        // SWDocName, Description and Pins are refreshed, and the other nodes keep
                        // their values.
                        var comp = xRoot.ChildNodes.OfType<XmlElement>().FirstOrDefault(x => x["CompName"]?.GetAttribute("value") == connector.TypeId);
                        if (comp != null)
                        {
                            UpdateValueNode(comp, "SWDocName", Path.GetFileName(filename));
                            UpdateValueNode(comp, "Description", connector.Parameters?["Comment"] ?? "");
                            UpdateValueNode(comp, "Pins", string.Join(",", connector.Pins.Select(p => p.ID)));
                        }
                    }

                    // The whole document is written back over the library file.
                    xDoc.Save(context.ComponentsLibraryPath);
                }
                finally
                {
                    // Revert initial setting back
                    SwHostingService.SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSuppressUnknownRefMsg, false);

                    // Enable swDocumentService notifications.
                    swDocumentService.ActiveDocNotificationSuspended = false;
                }

                // Returned only after the finally block has restored the preference and the
                // notifications.
                return filename;
            }
        }
    }
}
