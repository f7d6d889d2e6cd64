/*
 * Applies accepted harness design changes to the SolidWorks harness assembly, then routes, stores
 * and saves the result. ApplyChanges flattens the change groups, sets aside the original
 * ConnectorShape changes and writes design data into document custom properties. It then either
 * creates a new harness part or, for an existing harness, runs all removals before all additions
 * and re-imports the from-to data when wires, cables or connectors changed. The shared context
 * field carries the assembly, harness component, working design and cables library between the
 * helper calls. Connection points are read from a document property before the edits and written
 * back after routing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;

using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SolidSDK;
using IWithProperties = Melnotro.Designer.Mechatronic.Contracts.Design.IWithProperties;
using NLog;
using SolidWorks.Interop.sldworks;

using Melnotro.Designer.Mechatronic.Design;




namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
        /// <summary>
        /// changes holds the accepted change groups, and notacceptedchanges is checked for
        /// emptiness and passed to the build-assembly correction. Passing null for progressData
        /// turns off all progress reporting through the null-conditional calls.
        /// </summary>
        public void ApplyChanges(ProjectData project, IHarnessDesign currentData, IHarnessDesign incomingData, IList<DesignChangeItemsViewModel> changes, ServerSettingsLazyCache serverSettingCache, IList<DesignChangeItemsViewModel> notacceptedchanges, out bool secondStageScheduled, UiProgressData progressData = null)
        {
            using (new ScopesLogger(errorHandlingService, true)) {

                // An out parameter has to be assigned before the method returns, and nothing later
                // in this method changes it.
                secondStageScheduled = false;
                progressData?.StartNewProgress("Preparing for applying changes to harness", 3);
                LoadAddIn();

                // Merges the items of every change group into one list that the add, remove and
                // property helpers filter by object type and change type.
                var allChanges = changes.SelectMany(c=>c.Changes).ToList();
                // Taken before decomposition, so it still holds the original ConnectorShape
                // entries. The connection point add and remove steps and the final connection
                // point update read this list, not the decomposed one.
                var shapeChanges = allChanges.Where(c => c.ObjectType == DataChangeObjectType.ConnectorShape).ToList();

                // divide ConnectorShape change into two changes of add/remove type and Connector type for routing purpose     
                allChanges = DecomposeShapeChangedIntoAddRemove(allChanges);

                // The result goes into the shared context field that every helper below reads, so
                // this call must come before any of them.
                context = CreateHarnessContext(project.ProjectFullPath, false, currentData.IsEmpty, serverSettingCache);

                var assembly = context.Assembly;
                var hDoc = assembly as ModelDoc2;
                // Later steps that rebuild from the design, such as
                // PrepareImportFromToFileByDesign, read this incoming design, not the current one.
                context.WorkingDesign = incomingData;

                progressData?.IncProgress();

                // save currently opened document property to avoid issue of losing document data during changes
                SetTwistedPairsToDocumentsProperty(hDoc, incomingData);

                CheckRoutingFunctionality();

                SwDocumentService.SetDocumentCustomDateTimeProperty(hDoc, "LastAcknoledgement",
                    project.LastChangeNotificationAcknowledgement);
                SwDocumentService.SetDocumentCustomProperty(hDoc, "ManagedProjectGuid", project.ID);
                SwDocumentService.SetDocumentCustomProperty(hDoc, "ManagedProjectName", project.Name);
                SwDocumentService.SetDocumentCustomProperty(hDoc, "ManagedProjectType", "HarnessDesign");

                // Bundle segments are kept in the document as a JSON string.
                SwDocumentService.SetDocumentCustomProperty(hDoc, "BundleSegmentsStorage",
                    JsonConvertWrapper.SerializeObject(incomingData.BundleSegments));

                context.Harness = SwHarnessUtils.GetHarnessComponent(assembly);
                List<ConnectionPoint> connectionPoints = null;

                // This flag picks the create or update branch below and also decides whether the
                // extra from-to re-import runs near the end.
                bool isNewHarness = context.Harness == null;
                if (!isNewHarness)
                {
                    // For an existing harness, connectors left at the assembly root are moved into
                    // the harness subassembly, and the user is warned only when a move happened.
                    if (MoveRootHarnessConnectorsToHarnessSubassembly())
                        ShowHarnessAssemblyStructureChangedWarning();
                }

                progressData?.StartNewProgress("Updating models...", 1000);
                // Gets the raw change groups, not the flattened list, and runs before any
                // connector is added.
                Update3dModels(context.ModlesImportFolder, changes);
                progressData?.StartNewProgress("Applying Changes...", 10);

                // Connector additions run in both branches, before a new harness part is created.
                ApplyAddChangesForConnectors(allChanges, progressData);

                foreach (var param in incomingData.Parameters)
                    SwDocumentService.SetDocumentCustomProperty(hDoc, param.Item1, param.Item2);

                foreach (var prop in incomingData.Properties)
                    SwDocumentService.SetDocumentCustomProperty(hDoc, DesignConstants.ProjectPropertiesPrefix + prop.Item1, prop.Item2);

                if (isNewHarness)
                {
                    // A new harness needs a harness part created after the connectors are placed,
                    // and a null result stops the whole operation with a message.
                    context.Harness = CreateHarness();
                    if (context.Harness == null)
                        throw new InformationMessageException("Failed to create harness part");

                    MoveRootHarnessConnectorsToHarnessSubassembly();

                    // With no existing connection point list, null is passed, and the incoming
                    // design's list then becomes the one saved at the end.
                    ApplyAddChangesForConnectionPoints(shapeChanges, null, incomingData, progressData);
                    connectionPoints = incomingData.ConnectionPoints;
                }
                else
                {
                    var connectorsToAdd =
                        allChanges.Where(c => c.ChangeType == DataChangeType.Added && c.ObjectType == DataChangeObjectType.Connector)
                                  .Select(c => c.NewObject as Connector).ToList();

                    var connectorsToRemove =
                        allChanges.Where(c => c.ChangeType == DataChangeType.Removed && c.ObjectType == DataChangeObjectType.Connector)
                                  .Select(c => c.OldObject as Connector).ToList();

                    // Pairs an added and a removed connector that share a designator, for example
                    // adding and removing X1 yields the added X1. A designator removed twice would
                    // appear twice here.
                    var connectorShapesChanged =
                        connectorsToAdd.SelectMany(connectorToAdd => connectorsToRemove.Where(connectorToRemove => connectorToAdd.Designator == connectorToRemove.Designator).Select(connectorToRemove => connectorToAdd)).ToList();

                    // Keeps the incoming connection points whose Components contain the designator
                    // of a connector whose shape changed.
                    var connPointsWithShapesChanged =
                        incomingData.ConnectionPoints.Where(c => connectorShapesChanged.Any(cnn => c.Components.Contains(cnn.Designator)))
                                    .ToList();


                    DetectConnectionPointsChangesForConnectorShapesChanges(currentData, incomingData, allChanges, connPointsWithShapesChanged);
                    DetectCableWireShapeChangeBasedOnConnectionPointAndBundleSegmentsChanges(currentData, incomingData, allChanges, 
                                    connPointsWithShapesChanged.SelectMany(c=>c.Components));

                    progressData?.IncProgress();

                    // True when there are not-accepted changes and at least one add or remove of
                    // anything other than a ConnectorShape.
                    bool connectorEditingInBuildAssembly = notacceptedchanges.Any() && allChanges.Any(c => (c.ChangeType == DataChangeType.Added || c.ChangeType == DataChangeType.Removed) && c.ObjectType != DataChangeObjectType.ConnectorShape);
                    bool partsRemovedFromDesign = allChanges.Any(c => (c.ObjectType == DataChangeObjectType.Wire || c.ObjectType == DataChangeObjectType.Cable) && c.ChangeType == DataChangeType.Removed);
                    bool partChangedFromTo = allChanges.Any(c => (c.ObjectType == DataChangeObjectType.Wire || c.ObjectType == DataChangeObjectType.Cable) && c.ChangeType == DataChangeType.Modified);
                    bool partsAddedToDesign = allChanges.Any(c => (c.ObjectType == DataChangeObjectType.Wire || c.ObjectType == DataChangeObjectType.Cable) && c.ChangeType == DataChangeType.Added);


                    // Any one of the four conditions forces the from-to data to be exported,
                    // rebuilt and re-imported around the edits below.
                    bool cablesAndWiresChangedInSolidworksCausePartReimport = connectorEditingInBuildAssembly || partsRemovedFromDesign || partChangedFromTo || partsAddedToDesign;

                    string recentImportFrom = null;
                    if (cablesAndWiresChangedInSolidworksCausePartReimport)
                    {
                        // GetTempFileName creates an empty file. Deleting it leaves a free unique
                        // name, and the .xlsx suffix gives the path that the from-to export and
                        // import use.
                        var tempFileName = Path.GetTempFileName();
                        File.Delete(tempFileName);
                        recentImportFrom = tempFileName + ".xlsx";
                        SetRecentImportFromToFile(currentData, recentImportFrom);
                    }

                    if (connectorEditingInBuildAssembly)
                    {
                        // Adjusts the incoming design with the not-accepted changes before the
                        // cables library is refilled.
                        CorrectIncomingDesignByNotAcceptedChanges(notacceptedchanges);
                        FillCablesLibrary(false);
                        progressData?.IncProgress();
                    }

                    // This list is edited by the connection point remove and add steps, updated
                    // for shape changes, and written back to the document after routing.
                    connectionPoints = ReadConnectionPointsFromDocumentProperty(hDoc, incomingData, progressData);

                    // Removals of cables, wires, connection points and connectors all run before
                    // any addition. A replaced connector or connection point is therefore gone
                    // before its successor is added.
                    ApplyPropertyChangesForConnectors(allChanges, progressData);

                    ApplyRemoveChangesForCablesAndWires(allChanges, progressData);
                    ApplyRemoveChangesForConnectionPoints(shapeChanges, connectionPoints, progressData);
                    ApplyRemoveChangesForConnectors(allChanges, progressData);
                    ApplyAddOfShapeChangesForConnectors(allChanges, progressData);
                    ApplyAddChangesForConnectionPoints(shapeChanges, connectionPoints, incomingData, progressData);
                    ApplyAddChangesForCablesAndWires(allChanges, progressData);
                    ApplyPropertiesChangesForCablesAndWires(allChanges, progressData);

                    if (cablesAndWiresChangedInSolidworksCausePartReimport)
                    {
                        // Saves the cables library so that the rebuilt from-to file and the
                        // re-import work against the updated library.
                        context.CablesLibrary.Save();

                        PrepareImportFromToFileByDesign(context.WorkingDesign, recentImportFrom);                        
                        ReimportFromTo(allChanges);
                        // The temporary from-to file is removed only after the re-import has used
                        // it.
                        File.Delete(recentImportFrom);
                    }

                    progressData?.IncProgress();

                    // Runs after all add and remove steps, so the saved list holds the new
                    // connection point data for reshaped connectors.
                    UpdateConnectorConnectionPointsForShapeChange(incomingData, connectionPoints, shapeChanges);
                }

                // Rebuilds the assembly so that routing works on the edited geometry.
                context.Assembly.ForceRebuild();
                DoRouting(allChanges, progressData);

                
                SaveConnectionPointsToDocumentProperty(hDoc, connectionPoints);

                if (isNewHarness && SolidAddIn.SolidWorksVersion >= 2024)
                    // save/update part view for added feature
                    ReimportFromTo(allChanges);

                hDoc.Save2(true);
            }
        }

        private void SetTwistedPairsToDocumentsProperty(ModelDoc2 modelDoc, IHarnessDesign design)
        {
            SwDocumentService.SetDocumentCustomProperty(modelDoc, "TwistedPairStorage", design.SerializedData);
        }

        private void UpdateConnectorConnectionPointsForShapeChange(IHarnessDesign incomingData, List<ConnectionPoint> connectionPoints, List<DesignChangeItem> connectionPointChanges)
        {
            // Each ConnectorShape change replaces the entry with the same Number or appends a new
            // one. For example, a new point 3 takes the place of the old point 3, while a new
            // point 7 with no match is added to the end.
            foreach (var change in connectionPointChanges.Where(c=>c.ObjectType == DataChangeObjectType.ConnectorShape).ToList())
            {
                var newConnPoint = change.NewObject as ConnectionPoint;
                var oldConnPoint = connectionPoints.FirstOrDefault(c => c.Number == newConnPoint.Number);
                if (oldConnPoint != null)
                    connectionPoints.Remove(oldConnPoint);
                connectionPoints.Add(newConnPoint);
            }
        }

        /// <summary>
        /// Enters harness editing, then sketch editing, and ends by calling EditAssembly on the
        /// assembly document used for sketch operations.
        /// </summary>
        void UpdateDesign()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                EditHarness();
                EditSketch();

                // The route manager can be null, and the null-conditional call then gives a null
                // route without throwing.
                var routeManager = GetRouteManager();
                var elRoute = routeManager?.GetElectricalRoute();

                var asm = GetAssemblyDocForSketchOperations();
                asm.EditAssembly();
            }
        }
    }
}
