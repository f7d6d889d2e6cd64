/*
 * Reads connectors from the CAD assembly into a harness design and drives the routing import of a
 * from-to list. CollectConnectors walks context.Connectors, reads each component's custom
 * properties through GetCustomPropertyManager, matches the part against the components library by
 * type ID or file name, and takes the pin list from that library entry. SetRecentImportFromToFile
 * puts the harness, route and sketch into edit mode and runs ImportFromTo, which writes a from-to
 * file through PrepareImportFromToFileByDesign and then polls until the electrical route sketch
 * appears. Edit mode is left again in a finally block. The DoEventsInCycle helpers keep the
 * Windows Forms message loop running during fixed waits, and the remaining helpers download
 * missing 3D models, copy cables and wires into the cables library, and pick connector additions
 * out of a flat change list.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;

using NLog;


using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using Cursors = System.Windows.Forms.Cursors;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
        /// <summary>
        /// Returns false if the library is unavailable, or as soon as one connector has no library
        /// match; in that case the loop stops and connectors already added stay in
        /// design.Connectors. A connector without a property manager, or one whose processing
        /// throws, is skipped with a warning, and the method can still return true.
        /// </summary>
        private bool CollectConnectors(Melnotro.Designer.Mechatronic.Design.Harness.HarnessDesign design)
        {
            using var scope = new ScopesLogger(MechatronicAddin.ErrorHandlingService, shallLogFinish: true);
            scope.Debug("Collecting connectors");
            // The null-conditional call means a missing library and a null component list both end
            // in the false return below.
            var libraryComponents = context.ComponentsLibrary?.GetKnowLibraryComponents();
            if (libraryComponents == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Library components are not available");
                return false;
            }

            scope.Debug("Library is available");
            foreach (var connector in context.Connectors.Values)
            {
                try
                {
                    var customPropertyManager = GetCustomPropertyManager(connector);
                    if (customPropertyManager == null)
                    {
                        continue;
                    }

                    // The reserved properties fill the identity and model fields here; Pins starts
                    // empty and is filled from the library entry further down.
                    var mechatronicConnector = new Connector()
                    {
                        Designator = connector.Designator,
                        ModelData =
                            new Board3dBodyModelData()
                            {
                                ModelIdOnServer = customPropertyManager.Get("Mechatronic Model ID on Server"),
                                ModelDisplayName = customPropertyManager.Get("Mechatronic Model Display Name"),
                                ModelFileHash = customPropertyManager.Get("Mechatronic Model File Hash")
                            },
                        Pins = new List<Pin>(),
                        TypeId = customPropertyManager.Get("Mechatronic Component Type ID")
                    };

                    object customproptypes = null;
                    string[] customprops;
                    object resolved = null;
                    object valOut = null;
                    object[] propvals;
                    object resolvedout = null;
                    object linkedout = null;
                    scope.Debug("Reading properties for " + connector.Designator);
                    // GetAll3 returns the number of properties, so a nonzero result means the
                    // arrays were filled. The first ref receives the property names despite its
                    // variable name, and the third (valOut) receives the values at the same
                    // indexes.
                    if (customPropertyManager.GetAll3(ref customproptypes, ref resolved, ref valOut, ref resolvedout, ref linkedout) != 0)
                    {
                        propvals = (object[])valOut;
                        customprops = (string[])customproptypes;
                        for (int j = 0; j < customPropertyManager.Count; j++)
                        {
                            // Five reserved property names are excluded, and every other property
                            // is copied as a name/value pair. "Mechatronic Part Type" is filtered
                            // out here but not read anywhere above.
                            if (customprops[j] != "Mechatronic Part Type" && customprops[j] != "Mechatronic Component Type ID" &&
                                customprops[j] != "Mechatronic Model ID on Server" && customprops[j] != "Mechatronic Model Display Name" && customprops[j] != "Mechatronic Model File Hash")
                            {
                                mechatronicConnector.Parameters.Add(new Tuple<string, string>(customprops[j], propvals[j].ToString()));
                            }
                        }
                    }

                    // The first match is a library component whose Name equals the type ID,
                    // compared case-sensitively; the part file name is used only when this fails.
                    var libItem = libraryComponents.FirstOrDefault(c => c.Name == mechatronicConnector.TypeId);
                    if (libItem == null)
                    {
                        var modelDoc = connector.Component?.IGetModelDoc();
                        if (modelDoc != null)
                        {
                            // Only the file name part is compared, ignoring case: a model at
                            // C:\parts\J1.SLDPRT matches a library entry whose FileName is
                            // j1.sldprt.
                            var partFileName = Path.GetFileName(modelDoc.GetPathName());
                            if (!string.IsNullOrEmpty(partFileName))
                            {
                                libItem = libraryComponents.FirstOrDefault(c => string.Equals(c.FileName,
                                    partFileName,
                                    StringComparison.OrdinalIgnoreCase));
                            }
                        }
                    }

                    if (libItem == null)
                    {
                        // The connector designator is inserted into the localized format string
                        // before it is logged as an error.
                        var warningMessage = string.Format(LocalizedStrings.ComponentLibraryUncomplete, mechatronicConnector.Designator);
                        errorHandlingService.LogError(warningMessage);

                        return false;
                    }

                    scope.Debug("Connector is found in the library for " + connector.Designator + ", reading pin information");
                    // The library stores pins as a comma-separated string with no trimming.
                    // "1,2,3" gives pins 1, 2 and 3, "1,1,2" gives only 1 and 2 because of the
                    // duplicate check, and "1, 2" gives "1" and " 2".
                    var designPinIds = libItem.Pins.Split(',');
                    for (int i = 0; i < designPinIds.Length; i++)
                    {
                        var pinId = designPinIds[i];
                        if (!mechatronicConnector.Pins.Any(p => p.ID == pinId))
                        {
                            mechatronicConnector.Pins.Add(new Pin() { ID = pinId });
                        }
                    }

                    design.Connectors.Add(mechatronicConnector);

                    scope.Debug($"Connector is collected: {mechatronicConnector.Designator} {mechatronicConnector.Type} {mechatronicConnector.TypeId} {string.Join(", ", mechatronicConnector.Pins.Select(p => p.ID))}");
                }
                catch (Exception ex)
                {
                    // The catch covers one connector only, so an exception here skips that
                    // connector and the loop continues with the next.
                    MechatronicAddin.ErrorHandlingService.Logger.Warn(ex, "Connector " + connector.Designator + " cannot be collected from design");
                }
            }

            return true;
        }

        /// <summary>
        /// Walks component, then model document, then the property manager from the document
        /// extension. Each missing link logs its own warning and gives null, which makes
        /// CollectConnectors skip the connector.
        /// </summary>
        private SolidWorks.Interop.sldworks.CustomPropertyManager GetCustomPropertyManager(DesignConnector connector)
        {
            if (connector.Component == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Connector {connector.Designator} cannot be collected from design, no component attached.");

                return null;
            }

            var doc = connector.Component.IGetModelDoc();
            if (doc == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Connector {connector.Designator} cannot be collected from design, cannot get corresponding model document.");

                return null;
            }

            var customPropertyManager = doc.Extension.CustomPropertyManager[string.Empty];
            if (customPropertyManager == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Connector {connector.Designator} cannot be collected from design, cannot get corresponding Custom Property Manager.");
            }

            return customPropertyManager;
        }

        /// <summary>
        /// Asks the route manager for the electrical route and returns it. When there is none, it
        /// throws InformationMessageException, with the localized read-only message if modelDoc was
        /// opened read-only and a generic message otherwise. modelDoc is dereferenced only on that
        /// failure path.
        /// </summary>
        private SolidWorks.Interop.SWRoutingLib.ElectricalRoute GetEletricalRoute(SolidWorks.Interop.sldworks.ModelDoc2 modelDoc)
        {
            using var scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, shallLogFinish: true);
            var e = GetRouteManager()?.GetElectricalRoute();
            if (e == null)
            {
                // try to alert user about readonly file
                if (modelDoc.IsOpenedReadOnly())
                {
                    throw new InformationMessageException(LocalizedStrings.WarningDocumentIsReadOnly);
                }
                else
                {
                    throw new InformationMessageException("Unable to read the design in MCAD, please contact support.");
                }
            }

            return e;
        }

        /// <summary>
        /// Accepts every design and never adds warnings.
        /// </summary>
        public bool IsDesignValid(IHarnessDesign design, List<string> warnings)
        {
            return true;
        }

        public bool SupportsApplication(HostingApplicationType applicationId)
        {
            return true;
        }

        public void Upload3DModels(ProjectData project, IHarnessDesign designData)
        {
        }

        /// <summary>
        /// Spins for the given number of seconds while pumping the Windows Forms message queue, so
        /// the host UI keeps processing messages; the CPU stays busy for the whole wait. Zero or a
        /// negative value returns at once.
        /// </summary>
        private static void DoEventsInCycle(int seconds)
        {
            var now = DateTime.Now;
            while ((DateTime.Now - now).TotalSeconds < seconds)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Same wait loop as DoEventsInCycle, but with a WinHooks instance wrapping
        /// DialogCloserHook. The using declaration disposes it when the method returns, so it lives
        /// only for the duration of the loop.
        /// </summary>
        private static void DoEventsInCycleAndSuppessDialogs(int seconds)
        {
            using var hook = new Hooks.Utils.WinHooks(new Hooks.Utils.DialogCloserHook());
            var now = DateTime.Now;
            while ((DateTime.Now - now).TotalSeconds < seconds)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Gathers the model data of connectors that were added or replaced, dropping null objects
        /// and null model data. Only models with a server ID are requested for download.
        /// </summary>
        private void Update3dModels(string downloadedModelsFolderPath, IList<DesignChangeItemsViewModel> changes)
        {
            using var scope = new ScopesLogger(MechatronicAddin.ErrorHandlingService, shallLogFinish: true);

            // get all 3d models
            var all3DModels = changes.SelectMany(model => model.Changes)
                .Where(item =>
                    item.NewObject != null &&
                    (item.ChangeType == DataChangeType.Added || item.ChangeType == DataChangeType.Replaced) &&
                    item.ObjectType == DataChangeObjectType.Connector)
                .Select(item => item.NewObject)
                .OfType<Contracts.Harness.Connector>()
                .Select(body => body.ModelData)
                .Where(m => m != null);

            // The same folder is passed for both folder arguments, and the lazy all3DModels query
            // is enumerated once, by the ToList here.
            repositoryService.DownloadMissing3dBodyModels(serverConnectionService.CheckConnectionStatus(true, false),
                all3DModels.Where(m => !string.IsNullOrEmpty(m.ModelIdOnServer)).ToList(),
                downloadedModelsFolderPath,
                downloadedModelsFolderPath);
        }

        /// <summary>
        /// Copies every cable and then every wire of the working design into the cables library,
        /// passing overwriteproperties through, and saves the library once after both loops.
        /// </summary>
        private void FillCablesLibrary(bool overwriteproperties = false)
        {
            using var scope = new ScopesLogger(MechatronicAddin.ErrorHandlingService, shallLogFinish: true);
            var design = context.WorkingDesign;
            foreach (var cable in design.Cables)
            {
                scope.Debug("Adding cable " + cable.Designator + " to library");
                context.CablesLibrary.Add(cable, overwriteproperties);
            }

            foreach (var wire in design.Wires)
            {
                scope.Debug("Adding wire " + wire.Designator + " to library");
                context.CablesLibrary.Add(wire, overwriteproperties);
            }

            context.CablesLibrary.Save();
        }

        /// <summary>
        /// SwHarnessUtils fills warnings with the designators of wires it left out because they are
        /// not connected; all of them are reported together in one warning. The returned file name
        /// is passed on unchecked and may be null or empty.
        /// </summary>
        private string PrepareImportFromToFileByDesign(IHarnessDesign incomingData, string filename = null)
        {
            var warnings = new List<string>();
            var importFromToFileName = SwHarnessUtils.PrepareXlsFromDesign(incomingData, context.CablesLibrary, warnings, serverSettingselneTra, filename);
            if (warnings.Any())
            {
                errorHandlingService.LogWarning("Wire(s) " + string.Join(",", warnings) + " is ignored due to not connected");
            }
            return importFromToFileName;
        }

        /// <summary>
        /// Returns false if Excel is missing for an .xlsx file, if the route manager rejects the
        /// import, or if polling throws. Otherwise it returns true, including when polling ends
        /// without a route sketch.
        /// </summary>
        private bool ImportFromTo(IHarnessDesign incomingData, string filename = null)
        {
            using var scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, shallLogFinish: true);
            var importFromToFileName = PrepareImportFromToFileByDesign(incomingData, filename);

            if (!string.IsNullOrEmpty(importFromToFileName))
            {
                // The suffix test is case-sensitive, so the Excel availability check runs only for
                // names ending exactly in ".xlsx". An empty file name skips the check but is still
                // handed to the import below.
                if (importFromToFileName.EndsWith(".xlsx"))
                {
                    // Do we have Excel on this machine?
                    if (Type.GetTypeFromProgID("Excel.Application") == null)
                    {
                        errorHandlingService.LogError("Failed to start MS Excel. Please check that MS Office is installed correctly.");
                        return false;
                    }
                }
            }

            var rm = GetRouteManager();
            if (!rm.ImportFromToList(importFromToFileName, context.ComponentsLibraryPath, context.CablesLibraryPath, true, true, true))
            {
                return false;
            }

            try
            {
                var now = DateTime.Now;
                // Polls for about ten seconds, pumping messages, until the route manager reports
                // an electrical route that has an active route sketch.
                while ((DateTime.Now - now).Seconds < 10
                    && (rm.GetElectricalRoute() == null || rm.GetElectricalRoute().GetActiveRouteSketch() == null))
                {
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                errorHandlingService.Logger.Error(ex, $"Failed to import schema from files: {importFromToFileName}, {context.ComponentsLibraryPath}, {context.CablesLibraryPath}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entry order matters: harness edit first, then route edit, then sketch edit and a
        /// one-second message pump before the import. The finally block always exits the route,
        /// returns to assembly editing and pumps again, even if the import throws. EditHarness and
        /// EditRoute run before the try, so a failure there skips the cleanup.
        /// </summary>
        private bool SetRecentImportFromToFile(IHarnessDesign design, string importFromToFileName = null)
        {
            EditHarness();

            var rm = GetRouteManager();
            rm.EditRoute();
            try
            {
                EditSketch();
                DoEventsInCycle(1);

                return ImportFromTo(design, importFromToFileName);
            }
            finally
            {
                rm.ExitRoute();
                context.Assembly.EditAssembly();
                DoEventsInCycle(1);
            }
        }

        /// <summary>
        /// Adds only pure additions: added connectors whose designator does not also appear in a
        /// deleted change. With Added J1, J2 and Deleted J2, only J1 is added. Progress is
        /// incremented once whether or not anything was added.
        /// </summary>
        private void ApplyAddChangesForConnectors(IEnumerable<DesignChangeItem> changesFlat, UiProgressData progressData = null)
        {
            var addedConnectors = changesFlat.Where(c => c.ChangeType == DataChangeType.Added && c.ObjectType == DataChangeObjectType.Connector).Select(c => c.NewObject as Contracts.Harness.Connector).ToList();
            var connectorsToRemove = changesFlat.Where(c => c.ChangeType == DataChangeType.Deleted && c.ObjectType == DataChangeObjectType.Connector).Select(c => c.OldObject as Contracts.Harness.Connector).ToList();

            List<Contracts.Harness.Connector> connectorsToAdd =
                addedConnectors.Where(c1 => !connectorsToRemove.Any(c2 => c2.Designator == c1.Designator)).ToList();

            if (connectorsToAdd.Any())
            {
                AddConnectors(connectorsToAdd, progressData);
            }
            if (progressData != null)
            {
                progressData.IncProgress();
            }
        }

        /// <summary>
        /// Complement of ApplyAddChangesForConnectors: it adds only the added connectors whose
        /// designator also appears among deletions, that is, connectors replaced by a delete plus
        /// an add. With Added J1, J2 and Deleted J2, only J2 is added.
        /// </summary>
        private void ApplyAddOfShapeChangesForConnectors(IEnumerable<DesignChangeItem> changesFlat, UiProgressData progressData = null)
        {
            var addedConnectors = changesFlat.Where(c => c.ChangeType == DataChangeType.Added && c.ObjectType == DataChangeObjectType.Connector).Select(c => c.NewObject as Contracts.Harness.Connector).ToList();
            var connectorsToRemove = changesFlat.Where(c => c.ChangeType == DataChangeType.Deleted && c.ObjectType == DataChangeObjectType.Connector).Select(c => c.OldObject as Contracts.Harness.Connector).ToList();

            // SelectMany yields the added connector once for each matching deletion, so a
            // designator deleted twice makes the same connector appear twice in connectorsToAdd.
            List<Contracts.Harness.Connector> connectorsToAdd =
                addedConnectors.SelectMany(connectorToAdd => connectorsToRemove
                                            .Where(connectorToRemove => connectorToAdd.Designator == connectorToRemove.Designator)
                                            .Select(connectorToRemove => connectorToAdd)).ToList();

            if (connectorsToAdd.Any())
            {
                AddConnectors(connectorsToAdd, progressData);
            }
            if (progressData != null)
            {
                progressData.IncProgress();
            }
        }
    }
}
