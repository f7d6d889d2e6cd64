/*
 * Supports harness routing in a SolidWorks assembly. It finds the harness sub-assembly and its 3D
 * routing sketch, exports a harness design's loose wires and cable cores to a from-to spreadsheet
 * or a fromToList XML file, and finds routed wires and cables by name. Both export methods resolve
 * each wire and cable through the CablesLibrary; entries the library lacks are logged and skipped.
 * Each export writes a file and returns its path, and the caller owns that file.
 * GetHarnessComponent works through the model's selection: it selects each candidate, asks the
 * route manager for the electrical route, then clears the selection again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Core;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.SWRoutingLib;
using System.Linq;
using MellaRio;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    /// <summary>
    /// Holds only constants and extension methods, so there is no shared state between calls.
    /// </summary>
    public static class SwHarnessUtils
    {
        public const string XlsxExtenstionSuffix = ".xlsx";

        /// <summary>
        /// Compared with IFeature.GetTypeName2 to recognise the routing sketch feature among a
        /// component's features.
        /// </summary>
        public const string HarnessSketchFetureType = "3DProfileFeature";

        public const string HarnessConnectionPointType = "ConnectionPoint";

        /// <summary>
        /// Walks the component's feature tree in order, from FirstFeature through GetNextFeature,
        /// and returns the first feature whose type name is HarnessSketchFetureType, cast to
        /// ISketch. The feature's name comes back through the out parameter. For a null component,
        /// or when no feature matches, the result is null and name is "". If the matching feature's
        /// specific object is not an ISketch, the result is null but name still holds that
        /// feature's name.
        /// </summary>
        public static ISketch GetRoutingSketch(this Component2 harnessAssembly, out string name)
        {
            ISketch routingSketch = null;
            // The out parameter is assigned before the null check, so callers always get a
            // non-null string.
            name = "";
            if (harnessAssembly == null)
            {
                return routingSketch;
            }

            var feature = harnessAssembly.FirstFeature();
            while (feature != null)
            {
                if (HarnessSketchFetureType == feature.GetTypeName2())
                {
                    name = feature.Name;
                    routingSketch = feature.GetSpecificFeature() as ISketch;
                    // Stops at the first match, so any later 3D sketch features are never
                    // considered.
                    break;
                }
                feature = feature.GetNextFeature();
            }

            return routingSketch;
        }

        /// <summary>
        /// Looks only at top-level components (GetComponents(true)). It returns the first one that
        /// is an assembly and, while selected, yields an electrical route with an active route
        /// sketch. If none does, it falls back to the first component whose name starts with
        /// "Harness", ignoring case. It returns null if there are no components or nothing matches.
        /// </summary>
        public static Component2 GetHarnessComponent(this AssemblyDoc root)
        {
            var routeManager = root?.GetRouteManager();
            var modelDoc = root as ModelDoc2;
            var components = root.GetComponents(true) as object[];
            if (components == null)
            {
                return null;
            }
            // Starts from an empty selection, so the appending Select3 call below leaves only the
            // current candidate selected when the route is requested.
            modelDoc.ClearSelection2(true);
            foreach (var routeRootComponent in components.OfType<Component2>())
            {
                if (routeRootComponent?.IGetModelDoc() is AssemblyDoc)
                {
                    ElectricalRoute electricalRoute = null;
                    // The route is requested only if selecting the component succeeded; otherwise
                    // electricalRoute stays null and the candidate is rejected.
                    if (routeRootComponent.Select3(true, null))
                    {
                        electricalRoute = routeManager?.GetElectricalRoute();
                    }
                    // Cleared after every candidate, whether it matched or not, so the next
                    // iteration starts from an empty selection and a successful return leaves
                    // nothing selected.
                    modelDoc.ClearSelection2(true);
                    var routeSketch = electricalRoute?.GetActiveRouteSketch();
                    if (routeSketch != null)
                    {
                        return routeRootComponent;
                    }
                }
            }

            MechatronicAddin.ErrorHandlingService.Logger.Warn($"Route sketch cannot be found in assembly, searching part with 'Harness' name");
            // Fallback by name. For example, "HARNESS1-1" matches, but "MainHarness-1" does not,
            // because the prefix must be at the start.
            return components.FirstOrDefault(c => ((Component2)c).Name.StartsWith("Harness", StringComparison.InvariantCultureIgnoreCase)) as Component2;
        }

        /// <summary>
        /// Builds a one-sheet workbook with a header row, then one row per loose wire and one row
        /// per cable core. It saves the workbook as .xlsx and returns the path. Wires whose end
        /// connector cannot be resolved to an ID are added to notconnectedWires and get no row.
        /// That list must be supplied by the caller. Wires and cables missing from the library are
        /// only logged and are not added to that list.
        /// </summary>
        public static string PrepareXlsFromDesign(this IHarnessDesign design, CablesLibrary library,
            List<string> notconnectedWires, IServerSettingselneTra serverSettingselneTra, string filename = null)
        {
            // The scope logger lives for the whole export and is disposed when the method returns
            // or throws.
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                // The .xlsx path is built by adding a suffix to a fresh temp file name. The empty
                // temp file that GetTempFileName creates is deleted at once.
                if (filename == null)
                {
                    filename = Path.GetTempFileName();
                    File.Delete(filename);
                    filename += XlsxExtenstionSuffix;
                }
                Workbook workbook = new Workbook();
                Worksheet sheet = workbook.ActiveSheet;
                // Inserts eleven columns from column 1, one for each header cell Wire through
                // Color.
                sheet.InsertColumn(1, 11);
                int lastRow = 1;

                // Inserts row 1 and then advances lastRow to 2, so the header is written to row 2.
                sheet.InsertRow(lastRow++);
                int column;

                column = 1;
                sheet[lastRow, column++].Text = "Wire";
                sheet[lastRow, column++].Text = "Cable";
                sheet[lastRow, column++].Text = "Core";
                sheet[lastRow, column++].Text = "Spec";
                sheet[lastRow, column++].Text = "From Ref";
                sheet[lastRow, column++].Text = "Pin";
                sheet[lastRow, column++].Text = "Partno";
                sheet[lastRow, column++].Text = "To Ref";
                sheet[lastRow, column++].Text = "Pin";
                sheet[lastRow, column++].Text = "Partno";
                // The last cell uses column without incrementing it, which places Color in column
                // 11.
                sheet[lastRow, column].Text = "Color";
                // The pre-increment moves lastRow to 3 and inserts that row, so the first data row
                // is row 3.
                sheet.InsertRow(++lastRow);
                // Loose wires are written before any cable cores.
                foreach (var wire in design.Wires)
                {
                    var wireProp = library.FindWire(wire);
                    if (wireProp == null)
                    {
                        MechatronicAddin.ErrorHandlingService
                            .LogError($"Cannot find wire '{wire.Designator}' in library for import from-to");
                    }
                    else
                    {
                        // The connector is the first one whose designator equals the wire's end
                        // designator. If none is found, GetConnectorId returns null and the wire
                        // counts as not connected.
                        var from = GetConnectorId(serverSettingselneTra,
                            design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorFrom));
                        var to = GetConnectorId(serverSettingselneTra,
                            design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorTo));
                        // If either end is unresolved, the wire is skipped without advancing
                        // lastRow, so no empty row is left in the sheet.
                        if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
                        {
                            notconnectedWires.Add(wire.Designator);
                            continue;
                        }
                        column = 1;
                        sheet[lastRow, column++].Text = wire.Designator;
                        // Loose wires leave the Cable and Core columns empty; the Spec column
                        // holds the wire's library part number.
                        sheet[lastRow, column++].Text = "";
                        sheet[lastRow, column++].Text = "";
                        sheet[lastRow, column++].Text = wireProp.PartNumber;
                        sheet[lastRow, column++].Text = wire.DesignatorFrom;
                        sheet[lastRow, column++].Text = wire.PinFrom;
                        sheet[lastRow, column++].Text = from;
                        sheet[lastRow, column++].Text = wire.DesignatorTo;
                        sheet[lastRow, column++].Text = wire.PinTo;
                        sheet[lastRow, column++].Text = to;
                        sheet[lastRow, column].Text = wireProp.Color;
                        // After each written row, lastRow advances and a fresh row is inserted for
                        // the next entry.
                        sheet.InsertRow(++lastRow);
                    }
                }

                foreach (var cable in design.Cables)
                {
                    var cableProp = library.FindCable(cable);
                    if (cableProp == null)
                    {
                        MechatronicAddin.ErrorHandlingService
                            .LogError($"Cannot find cable '{cable.Designator}' in library for import from-to");
                    }
                    else
                    {
                        foreach (var wire in cable.Wires)
                        {
                            // A core is matched by the library wire Name equal to the design
                            // wire's designator. A missing core is logged and skipped, and the
                            // cable's other cores are still exported.
                            var wireProp = cableProp.Wires.FirstOrDefault(w => w.Name == wire.Designator);
                            if (wireProp == null)
                            {
                                MechatronicAddin.ErrorHandlingService
                                    .LogError(
                                        $"Cannot find wire '{wire.Designator}' for cable '{cable.Designator}' in library for import from-to");
                            }
                            else
                            {
                                var from = GetConnectorId(serverSettingselneTra,
                                    design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorFrom));
                                var to = GetConnectorId(serverSettingselneTra,
                                    design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorTo));
                                if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
                                {
                                    notconnectedWires.Add(wire.Designator);
                                    continue;
                                }

                                column = 1;
                                sheet[lastRow, column++].Text = wire.Designator;
                                sheet[lastRow, column++].Text = cable.Designator;
                                // The Core column repeats the wire designator, Spec holds the
                                // cable's part number, and Color comes from the library core
                                // rather than the cable.
                                sheet[lastRow, column++].Text = wire.Designator;
                                sheet[lastRow, column++].Text = cableProp.PartNumber;
                                sheet[lastRow, column++].Text = wire.DesignatorFrom;
                                sheet[lastRow, column++].Text = wire.PinFrom;
                                sheet[lastRow, column++].Text = from;
                                sheet[lastRow, column++].Text = wire.DesignatorTo;
                                sheet[lastRow, column++].Text = wire.PinTo;
                                sheet[lastRow, column++].Text = to;
                                sheet[lastRow, column].Text = wireProp.Color;
                                sheet.InsertRow(++lastRow);
                            }
                        }
                    }
                }

                // A caller-supplied filename is used unchanged, so the saved format is always the
                // 2016 workbook format whatever its extension.
                workbook.SaveToFile(filename, ExcelVersion.Version2016);
                return filename;
            }
        }

        /// <summary>
        /// Resolves the ID written for a connector in the spreadsheet. A null connector gives null.
        /// When native MCAD models are off, or the connector's parameter named by DMSComponentName
        /// is null or empty, the result is TypeId. Otherwise the result is that parameter's value.
        /// For example, with native models on and that parameter set to "X", the result is "X". A
        /// null or empty TypeId also makes the caller treat the wire as not connected.
        /// </summary>
        private static string GetConnectorId(IServerSettingselneTra serverSettingselneTra, Connector conn)
        {
            if (conn == null)
            {
                return null;
            }

            // Because of short-circuit evaluation, the parameter is read only when native models
            // are enabled; a null Parameters makes the value null and falls back to TypeId.
            if (!serverSettingselneTra.UseNativeMCADModels ||
                string.IsNullOrEmpty(conn.Parameters?[serverSettingselneTra.DMSComponentName]))
            {
                    return conn.TypeId;
            }
            return conn.Parameters[serverSettingselneTra.DMSComponentName];
        }

        /// <summary>
        /// Adds a child element named nodeName, with its value in the "value" attribute. The
        /// element takes the namespace of the document element, so the document must already have
        /// its root element before this is called.
        /// </summary>
        private static void AddNodeToFromData(XmlDocument doc, XmlElement fromToDataEllement, string nodeName,
            string value)
        {
            XmlElement elem = doc.CreateElement(nodeName, doc.DocumentElement.NamespaceURI);
            elem.SetAttribute("value", value);
            fromToDataEllement.AppendChild(elem);
        }
        #region Routing

        /// <summary>
        /// Writes a fromToList XML document. It has a declaration, a root element in the fromToList
        /// namespace, a version element and a text node, then one fromToData element per resolved
        /// cable core, then one per resolved loose wire. The file is saved at the temp file name
        /// with ".xml" added, and that path is returned. Unlike the spreadsheet export, no wire is
        /// rejected for an unresolved connector.
        /// </summary>
        public static string PrepareXmlFromDesign(this IHarnessDesign design, CablesLibrary library)
        {
            var filename = Path.GetTempFileName() + ".xml";
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl;
            xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The document is still empty here, so root is null, and InsertBefore with a null
            // reference node appends the declaration as the first child.
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmldecl, root);

            XmlElement fromToList =
                doc.CreateElement(string.Empty, "fromToList", "http://www.solidworks.com/fromToList");
            doc.AppendChild(fromToList);

            // fromToList is appended before this line, so DocumentElement.NamespaceURI already
            // returns the fromToList namespace, and every later element created with it shares
            // that namespace.
            XmlElement version = doc.CreateElement(string.Empty, "version", doc.DocumentElement.NamespaceURI);
            version.SetAttribute("value", "3");
            fromToList.AppendChild(version);

            XmlText text = doc.CreateTextNode("fromToRouteType = 'route'");
            fromToList.AppendChild(text);

            // The counters advance once per resolved cable, not once per core. For example, with
            // two resolved cables of three cores each, all cores of the first get wireID 0 and
            // cableID 1, and all cores of the second get wireID 1 and cableID 2. Loose wires then
            // continue from wireID 2, each with its own ID.
            int wireId = 0;
            int cableId = 1;
            foreach (var cable in design.Cables)
            {
                var cableProp = library.FindCable(cable);
                if (cableProp == null)
                {
                    MechatronicAddin.ErrorHandlingService
                        .LogError($"Cannot find cable '{cable.Designator}' in library for import from-to");
                }
                else
                {
                    // Core references restart at W1 for each cable. The counter advances only for
                    // cores found in the library, so a skipped core leaves no gap in the
                    // numbering.
                    int coreRef = 1;
                    foreach (var wire in cable.Wires)
                    {
                        var wireProp = cableProp.Wires.FirstOrDefault(w => w.Name == wire.Designator);
                        if (wireProp == null)
                        {
                            MechatronicAddin.ErrorHandlingService
                                .LogError(
                                    $"Cannot find wire '{wire.Designator}' for cable '{cable.Designator}' in library for import from-to");
                            continue;
                        }
                        XmlElement fromToData = doc.CreateElement("fromToData", doc.DocumentElement.NamespaceURI);
                        fromToList.AppendChild(fromToData);

                        AddNodeToFromData(doc, fromToData, "wireID", wireId.ToString());
                        AddNodeToFromData(doc, fromToData, "wireName", wire.Designator);
                        AddNodeToFromData(doc, fromToData, "signalName", "");
                        AddNodeToFromData(doc, fromToData, "cableID", cableId.ToString());
                        // Both cableName and partNumber take the cable's library part number,
                        // while colour, OD and bend radius come from the library core or the cable
                        // as written.
                        AddNodeToFromData(doc, fromToData, "cableName", cableProp.PartNumber);
                        AddNodeToFromData(doc, fromToData, "cableCoreRef", $"W{coreRef++}");
                        AddNodeToFromData(doc, fromToData, "colour", wireProp.Color);
                        AddNodeToFromData(doc, fromToData, "swColour", wireProp.SWColor);
                        AddNodeToFromData(doc, fromToData, "partNumber", cableProp.PartNumber);
                        AddNodeToFromData(doc, fromToData, "OD", wireProp.OuterDia);
                        // Length, diameter and twist fields are written as fixed zero strings, and
                        // component and pin IDs as "0"; only references, pins and connector types
                        // come from the design.
                        AddNodeToFromData(doc, fromToData, "conductorDiameter", "0.000000");
                        AddNodeToFromData(doc, fromToData, "size", "");
                        AddNodeToFromData(doc, fromToData, "routedLength", "0.000000");
                        AddNodeToFromData(doc, fromToData, "cuttingLength", "0.000000");
                        AddNodeToFromData(doc, fromToData, "comments", "");
                        AddNodeToFromData(doc, fromToData, "fromCompID", "0");
                        AddNodeToFromData(doc, fromToData, "fromCompRef", wire.DesignatorFrom);
                        AddNodeToFromData(doc, fromToData, "fromPinID", "0");
                        AddNodeToFromData(doc, fromToData, "fromPinRef", wire.PinFrom);
                        AddNodeToFromData(doc, fromToData, "fromInsert", "");
                        // The connector type is taken directly from TypeId without GetConnectorId,
                        // so the DMS parameter is never consulted here. A missing connector passes
                        // a null value.
                        AddNodeToFromData(doc, fromToData, "fromCompPart", design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorFrom)?.TypeId);
                        AddNodeToFromData(doc, fromToData, "twistID", "0");
                        AddNodeToFromData(doc, fromToData, "twistNumberPerLength", "0.000000");
                        AddNodeToFromData(doc, fromToData, "twistPerMetreLength", "0.000000");
                        AddNodeToFromData(doc, fromToData, "unitForTwistPerUnitLength", "0");
                        AddNodeToFromData(doc, fromToData, "twistedLength", "0.000000");
                        AddNodeToFromData(doc, fromToData, "twistedPairName", "");
                        AddNodeToFromData(doc, fromToData, "fromPinIsTBlock", "0");
                        AddNodeToFromData(doc, fromToData, "toCompID", "0");
                        AddNodeToFromData(doc, fromToData, "toCompRef", wire.DesignatorTo);
                        AddNodeToFromData(doc, fromToData, "toPinID", "0");
                        AddNodeToFromData(doc, fromToData, "toPinRef", wire.PinTo);
                        AddNodeToFromData(doc, fromToData, "toCompPart", design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorTo)?.TypeId);
                        AddNodeToFromData(doc, fromToData, "toInsert", "");
                        AddNodeToFromData(doc, fromToData, "owner", "2");
                        AddNodeToFromData(doc, fromToData, "minBendRadius", cableProp.MinBendRadius);
                        AddNodeToFromData(doc, fromToData, "toPinIsTBlock", "0");
                    }
                    // These increments sit outside the core loop, so they run once per resolved
                    // cable; cables missing from the library advance neither counter.
                    wireId++;
                    cableId++;
                }
            }
            // Loose wires come after all cables, with cableID "0" and empty cable name and core
            // reference.
            foreach (var wire in design.Wires)
            {
                var wireProp = library.FindWire(wire);
                if (wireProp == null)
                {
                    MechatronicAddin.ErrorHandlingService
                        .LogError($"Cannot find wire '{wire.Designator}'  in library for import from-to");
                }
                else
                {
                    XmlElement fromToData = doc.CreateElement("fromToData", doc.DocumentElement.NamespaceURI);
                    fromToList.AppendChild(fromToData);
                    // The post-increment gives each loose wire its own wireID, continuing from
                    // where the cable loop stopped.
                    AddNodeToFromData(doc, fromToData, "wireID", wireId++.ToString());
                    AddNodeToFromData(doc, fromToData, "wireName", wire.Designator);
                    AddNodeToFromData(doc, fromToData, "signalName", "");
                    AddNodeToFromData(doc, fromToData, "cableID", "0");
                    AddNodeToFromData(doc, fromToData, "cableName", "");
                    AddNodeToFromData(doc, fromToData, "cableCoreRef", "");
                    AddNodeToFromData(doc, fromToData, "colour", wireProp.Color);
                    AddNodeToFromData(doc, fromToData, "swColour", wireProp.SWColor);
                    // Part number and minimum bend radius come from the wire's own library entry,
                    // not from a cable.
                    AddNodeToFromData(doc, fromToData, "partNumber", wireProp.PartNumber);
                    AddNodeToFromData(doc, fromToData, "OD", wireProp.OuterDia);
                    AddNodeToFromData(doc, fromToData, "conductorDiameter", "0.000000");
                    AddNodeToFromData(doc, fromToData, "size", "");
                    AddNodeToFromData(doc, fromToData, "routedLength", "0.000000");
                    AddNodeToFromData(doc, fromToData, "cuttingLength", "0.000000");
                    AddNodeToFromData(doc, fromToData, "comments", "");
                    AddNodeToFromData(doc, fromToData, "fromCompID", "0");
                    AddNodeToFromData(doc, fromToData, "fromCompRef", wire.DesignatorFrom);
                    AddNodeToFromData(doc, fromToData, "fromPinID", "0");
                    AddNodeToFromData(doc, fromToData, "fromPinRef", wire.PinFrom);
                    AddNodeToFromData(doc, fromToData, "fromInsert", "");
                    AddNodeToFromData(doc, fromToData, "fromCompPart", design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorFrom)?.TypeId);
                    AddNodeToFromData(doc, fromToData, "twistID", "0");
                    AddNodeToFromData(doc, fromToData, "twistNumberPerLength", "0.000000");
                    AddNodeToFromData(doc, fromToData, "twistPerMetreLength", "0.000000");
                    AddNodeToFromData(doc, fromToData, "unitForTwistPerUnitLength", "0");
                    AddNodeToFromData(doc, fromToData, "twistedLength", "0.000000");
                    AddNodeToFromData(doc, fromToData, "twistedPairName", "");
                    AddNodeToFromData(doc, fromToData, "fromPinIsTBlock", "0");
                    AddNodeToFromData(doc, fromToData, "toCompID", "0");
                    AddNodeToFromData(doc, fromToData, "toCompRef", wire.DesignatorTo);
                    AddNodeToFromData(doc, fromToData, "toPinID", "0");
                    AddNodeToFromData(doc, fromToData, "toPinRef", wire.PinTo);
                    AddNodeToFromData(doc, fromToData, "toCompPart", design.Connectors.FirstOrDefault(c => c.Designator == wire.DesignatorTo)?.TypeId);
                    AddNodeToFromData(doc, fromToData, "toInsert", "");
                    AddNodeToFromData(doc, fromToData, "owner", "2");
                    AddNodeToFromData(doc, fromToData, "minBendRadius", wireProp.MinBendRadius);
                    AddNodeToFromData(doc, fromToData, "toPinIsTBlock", "0");
                }
            }
            doc.Save(filename);
            return filename;
        }

        /// <summary>
        /// Linear search over the route's wires that returns the first wire whose property Name
        /// equals the designator. It returns null when the route has no wire list or nothing
        /// matches.
        /// </summary>
        public static IWire GetWireById(this ElectricalRoute electricalRoute, string designator)
        {
            if (electricalRoute.GetWires() != null)
            {
                foreach (IWire wire in electricalRoute.GetWires())
                {
                    if (wire.GetWireProperty().Name == designator)
                    {
                        return wire;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetWireById, over the route's cables and their cable property Name.
        /// </summary>
        public static ICable GetCableById(this ElectricalRoute electricalRoute, string designator)
        {
            if (electricalRoute.GetCables() != null)
            {
                foreach (ICable cable in electricalRoute.GetCables())
                {
                    if (cable.GetCableProperty().Name == designator)
                    {
                        return cable;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
