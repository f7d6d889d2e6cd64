/*
 * Works on a SolidWorks assembly and its routed harness subassembly, both held in the shared
 * context. It moves connector components into the harness subassembly and opens the harness
 * routing sketch for editing by building a selection path to it. It stores connection points as
 * JSON in a document custom property. It also rolls back the changes the user rejected in the
 * incoming design, and rewrites change lists so that a modify-and-reroute becomes a remove
 * followed by an add. Most methods need context.Assembly and context.Harness to be set first.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness;

using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.SWRoutingLib;

using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
{
    /// <summary>
    /// Returns true only when SolidWorks accepts the reorganize. Candidates are the top-level
    /// components of the assembly, leaving out the harness itself, the harness's direct children,
    /// components with an empty ComponentReference, and any that fail HasHarnessConnectionPoint.
    /// </summary>
    private bool MoveRootHarnessConnectorsToHarnessSubassembly()
    {
        using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
        {
            if (context?.Assembly == null || context.Harness == null || this.GetHarnessAssembly() == null)
                return false;

            object[] coll = context.Assembly.GetComponents(true) as object[];
            if (coll == null)
                return false;

            // The IDs of the harness's children go into a set so that each candidate check is a
            // fast lookup. If GetChildren gives no array, the set stays empty and no component is
            // left out on that ground.
            var harnessChildren = new HashSet<int>();
            var harnessChildCollection = context.Harness.GetChildren() as object[];
            if (harnessChildCollection != null)
            {
                foreach (var child in harnessChildCollection.OfType<Component2>())
                    harnessChildren.Add(child.GetID());
            }

            Component2[] candidateConnectors = coll.OfType<Component2>()
                .Where(c => c.GetID() != context.Harness.GetID())
                .Where(c => !harnessChildren.Contains(c.GetID()))
                .Where(c => !string.IsNullOrEmpty(c.ComponentReference))
                .Where(this.HasHarnessConnectionPoint)
                .ToArray();

            // If no component qualifies, the method returns false without touching or saving the
            // assembly.
            if (!candidateConnectors.Any())
                return false;

            // The assembly is saved and the moved count is logged only after a successful
            // reorganize. On failure a warning is logged and nothing is saved.
            if (context.Assembly.ReorganizeComponents(candidateConnectors, context.Harness))
            {
                (context.Assembly as ModelDoc2)?.Save2(true);
                this.errorHandlingService.Logger.Info($"Moved {candidateConnectors.Length} harness connector(s) to the dedicated harness subassembly.");
                return true;
            }

            this.errorHandlingService.Logger.Warn("Harness connector migration to the dedicated harness subassembly failed.");
            return false;
        }
    }

    /// <summary>
    /// Uses the root assembly of the active project context when it is an AssemblyDoc. Otherwise,
    /// or when there is no project context, it falls back to context.Assembly.
    /// </summary>
    public AssemblyDoc GetAssemblyDocForSketchOperations()
    {
        return this.documentServiceSW.ActiveProjectContext?.RootAssembly as AssemblyDoc ?? this.context.Assembly;
    }

    public IRouteManager GetRouteManager()
    {
        var assembly = this.GetAssemblyDocForSketchOperations();
        return assembly.GetRouteManager();
    }

    /// <summary>
    /// Selects the harness routing sketch by its name path and enters sketch edit mode. Returns
    /// null when there is no model document or harness, when a project assembly is needed but
    /// absent, or when the selection fails.
    /// </summary>
    public ISketch EditSketch()
    {
        using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
        {
            if (this.GetAssemblyDocForSketchOperations() is not ModelDoc2 modelDoc)
                return null;

            if (this.context.Harness == null)
                return null;

            // Only the first assembly instance path is used. A null path means the harness sits
            // directly under the sketch assembly.
            string subassemblyPath = this.documentServiceSW.ActiveProjectContext?.AssemblyInstancePath?.FirstOrDefault();

            ISketch routingSketch = SwHarnessUtils.GetRoutingSketch(this.context.Harness, out string sketchName);
            string routingSketchPath;

            // Nested case: with sketchName "Sketch1", subassemblyPath "Sub-1", harness Name2
            // "Harness-1" and project title "Project.sldasm", the path is
            // "Sketch1@Sub-1/Harness-1@Project".
            if (subassemblyPath != null)
            {
                if (this.documentServiceSW.ActiveProjectContext.ProjectAssembly is not ModelDoc2 modelDocProject)
                    return null;

                string projectAssemblyFileName = Path.GetFileNameWithoutExtension(modelDocProject.GetTitle());
                routingSketchPath = sketchName + "@" + subassemblyPath + "/" + this.context.Harness.Name2 + "@" +
                                    projectAssemblyFileName;
            }
            else
            {
                // Direct case: the harness component is qualified by the sketch assembly's own
                // title without its extension, for example "Sketch1@Harness-1@Top".
                string fileName = Path.GetFileNameWithoutExtension(modelDoc.GetTitle());
                string componentName = this.context.Harness.Name2 + "@" + fileName;
                routingSketchPath = sketchName + "@" + componentName;
            }

            if (!modelDoc.Extension.SelectByID2(routingSketchPath, "SKETCH", 0, 0, 0, false, 0, null, 0))
                return null;

            // EditSketch acts on the current selection, so the selection has to succeed first. The
            // selection is cleared afterwards, and the sketch object fetched earlier is returned.
            modelDoc.EditSketch();

            modelDoc.ClearSelection2(true);

            return routingSketch;
        }
    }

    /// <summary>
    /// Returns null when the property is empty or missing. Otherwise it changes incomingData: each
    /// incoming connection point with no Tag takes the Tag of the first stored point with the same
    /// Designator, or stays null if none matches. The progress is advanced in both cases.
    /// </summary>
    private static List<ConnectionPoint> ReadConnectionPointsFromDocumentProperty(
        ModelDoc2 modelDoc, IHarnessDesign incomingData, UiProgressData progressData = null)
    {
        List<ConnectionPoint> storedConnectionPoints = null;
        string connectionPointsJson = SwDocumentService.GetDocumentCustomProperty(modelDoc, "ConnectionPointsStorage");
        if (!string.IsNullOrEmpty(connectionPointsJson))
        {
            storedConnectionPoints = JsonConvertWrapper.DeserializeObject<List<ConnectionPoint>>(connectionPointsJson);
            foreach (ConnectionPoint cp in incomingData.ConnectionPoints)
            {
                if (string.IsNullOrEmpty(cp.Tag))
                    cp.Tag = storedConnectionPoints.FirstOrDefault(c => c.Designator == cp.Designator)?.Tag;
            }
        }

        progressData?.IncProgress();
        return storedConnectionPoints;
    }

    /// <summary>
    /// Overwrites the whole stored list. Any point not passed in is no longer present in the
    /// property.
    /// </summary>
    private static void SaveConnectionPointsToDocumentProperty(ModelDoc2 modelDoc, List<ConnectionPoint> connectionPoints)
    {
        SwDocumentService.SetDocumentCustomProperty(modelDoc, "ConnectionPointsStorage", JsonConvertWrapper.SerializeObject(connectionPoints));
    }

    private void ShowHarnessAssemblyStructureChangedWarning()
    {
        this.uiService.ShowWarning(LocalizedStrings.WarningHarnessAssemblyStructureChanged, string.Empty);
    }

    /// <summary>
    /// Fills the cables library, imports the working design into the assembly, and then looks up
    /// the resulting harness component. Returns null and logs an error when the import fails.
    /// </summary>
    private Component2 CreateHarness()
    {
        using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
        {
            FillCablesLibrary(true);

            if (!ImportFromTo(this.context.WorkingDesign, null))
            {
                this.errorHandlingService.Logger.Error("Failed to import schematic");
                return null;
            }

            return SwHarnessUtils.GetHarnessComponent(this.context.Assembly);
        }
    }
    
    private bool HasCustomLocations(IWire wire)
    {
        return false;
    }
    
    private bool HasCustomLocations(ICable cables)
    {
        return false;
    }

    /// <summary>
    /// Swaps the item that has the change's ObjectId for the change's OldObject at the same index,
    /// so the list order is kept.
    /// </summary>
    private void ReplaceByOldItem<T>(List<T> list, DesignChangeItem change) where T : DesignatedObject
    {
        var item = list.FirstOrDefault(i => i.ObjectId == change.ObjectId);
        var indx = list.IndexOf(item);
        list[indx] = change.OldObject as T;
    }
    
    /// <summary>
    /// Reverts the rejected changes in the working design in three passes. Modified items get their
    /// old object back in place, removed items are appended again at the end of their list, and
    /// added items are taken out of their list.
    /// </summary>
    private void CorrectIncomingDesignByNotAcceptedChanges(IList<DesignChangeItemsViewModel> notacceptedchanges)
    {
        var allChanges = notacceptedchanges.SelectMany(c => c.Changes).ToList();

        var proejct = this.context.WorkingDesign;
        // ModifyAndReroute counts as a plain modify here, so the old object replaces the new one
        // instead of being split into a remove and an add.
        foreach (var change in allChanges.Where(c =>
                     c.ChangeType == DataChangeType.Modify || c.ChangeType == DataChangeType.ModifyAndReroute))
        {
            if (change.ObjectType == DataChangeObjectType.Connector)
                ReplaceByOldItem(proejct.Connectors, change);

            if (change.ObjectType == DataChangeObjectType.Wire)
                ReplaceByOldItem(proejct.Wires, change);

            if (change.ObjectType == DataChangeObjectType.Cable)
                ReplaceByOldItem(proejct.Cables, change);

            if (change.ObjectType == DataChangeObjectType.ConnectionPoint)
                ReplaceByOldItem(proejct.ConnectionPoints, change);
        }

        foreach (var change in allChanges.Where(c => c.ChangeType == DataChangeType.Remove))
        {
            if (change.ObjectType == DataChangeObjectType.Connector)
                proejct.Connectors.Add(change.OldObject as Connector);

            if (change.ObjectType == DataChangeObjectType.Wire)
                proejct.Wires.Add(change.OldObject as Wire);

            if (change.ObjectType == DataChangeObjectType.Cable)
                proejct.Cables.Add(change.OldObject as Cable);

            if (change.ObjectType == DataChangeObjectType.ConnectionPoint)
                proejct.ConnectionPoints.Add(change.OldObject as ConnectionPoint);
        }

        // Remove relies on the list finding the NewObject instance. An object that is not found
        // leaves the list unchanged.
        foreach (var change in allChanges.Where(c => c.ChangeType == DataChangeType.Add))
        {
            if (change.ObjectType == DataChangeObjectType.Connector)
                proejct.Connectors.Remove(change.NewObject as Connector);

            if (change.ObjectType == DataChangeObjectType.Wire)
                proejct.Wires.Remove(change.NewObject as Wire);

            if (change.ObjectType == DataChangeObjectType.Cable)
                proejct.Cables.Remove(change.NewObject as Cable);

            if (change.ObjectType == DataChangeObjectType.ConnectionPoint)
                proejct.ConnectionPoints.Remove(change.NewObject as ConnectionPoint);
        }
    }

    /// <summary>
    /// Keeps the input order and copies every change through unchanged except ModifyAndReroute. For
    /// example, one ModifyAndReroute for connector "J1" yields a Remove carrying OldObject,
    /// followed by an Add carrying NewObject, both keeping designator "J1" and the associated
    /// component designator.
    /// </summary>
    private List<DesignChangeItem> DecomposeShapeChangedIntoAddRemove(List<DesignChangeItem> changes)
    {
        var result = new List<DesignChangeItem>();
        foreach (var change in changes)
        {
            if (change.ChangeType == DataChangeType.ModifyAndReroute)
            {
                var oldchangeItem = new DesignChangeItem()
                {
                    ObjectType = change.ObjectType,
                    ChangeType = DataChangeType.Remove,
                    OldObject = change.OldObject,
                    ObjectDesignator = change.ObjectDesignator,
                    AssociatedComponentDesignator = change.AssociatedComponentDesignator
                };
                result.Add(oldchangeItem);

                var newchangeItem = new DesignChangeItem()
                {
                    ObjectType = change.ObjectType,
                    ChangeType = DataChangeType.Add,
                    NewObject = change.NewObject,
                    ObjectDesignator = change.ObjectDesignator,
                    AssociatedComponentDesignator = change.AssociatedComponentDesignator
                };
                result.Add(newchangeItem);
            }
            else
            {
                result.Add(change);
            }
        }

        return result;
    }

    /// <summary>
    /// For each connection point it appends a Remove and then an Add, with the same instance as
    /// both the old and the new object and accept not forbidden. The point is then handled as
    /// re-created when the changes are applied.
    /// </summary>
    private void DetectConnectionPointsChangesForConnectorShapesChanges(
        IHarnessDesign currentdesign, IHarnessDesign newdesign,
        List<DesignChangeItem> allchanges, IEnumerable<ConnectionPoint> connectionPointsShapeChanged)
    {
        foreach (var cp in connectionPointsShapeChanged)
        {
            allchanges.Add(new DesignChangeItem()
            {
                ObjectDesignator = cp.Designator, ObjectType = DataChangeObjectType.ConnectionPoint,
                OldObject = cp, ChangeType = DataChangeType.Remove, AcceptForbidden = false
            });
            allchanges.Add(new DesignChangeItem()
            {
                ObjectDesignator = cp.Designator, ObjectType = DataChangeObjectType.ConnectionPoint,
                NewObject = cp, ChangeType = DataChangeType.Add, AcceptForbidden = false
            });
        }
    }
}
