/*
 * Connects the add-in to SolidWorks and drives its board-editing commands. ApplicationStartup
 * builds a MEF container from the add-in's own assemblies and stores its composition service in a
 * static property. It then resolves the hosting, error, settings, project, analytics and UI
 * services and creates the task pane and command manager. ApplicationShutdown, or a disconnect
 * from SolidWorks, tears that UI down again. The keepout, text note, hole, cutout, enclosure and
 * bend/unbend handlers check for an active project and the right part in edit mode before running
 * a SolidWorks command and tracking an analytics event. A static AssemblyResolve hook loads
 * dependencies from the add-in folder, and COM registration writes the add-in's registry key.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorksTools;
using SolidWorksTools.File;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using File = System.IO.File;
using Path = System.IO.Path;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Component2 = SolidWorks.Interop.sldworks.Component2;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Add-in entry point.
    /// </summary>
    [Guid("DB5C0A5B-0CA7-4576-A0D8-170DA9121A45")]
    [ProgId("Melnotro.Mechatronic.Solidworks.SWAddIn.Generic")]
    public partial class MechatronicAddin : SolidAddIn
    {
        /// <summary>
        /// Command group ID that RemoveCommandGroup removes at teardown; CreateHole also passes it
        /// to RunCommand.
        /// </summary>
        public const int MainCmdGroupID = 12;

        /// <summary>
        /// Public numbers 0 to 5, one for each of the six main command items.
        /// </summary>
        public const int MainItemKeepoutID = 0;
        public const int MainItemTextNoteID = 1;
        public const int MainItemHoleID = 2;
        public const int MainItemCutoutID = 3;
        public const int MainItemEnclosureID = 4;
        public const int MainItemBendUnbendID = 5;

        /// <summary>
        /// CommandCloseNotify compares closing commands with BoardAreaCommandID and
        /// OldVersionBoardAreaCommandID, and treats CommandAcceptedReason as acceptance.
        /// EditSingleBoardPart compares the user preference TransparencyPreferenceID with
        /// TransparencyEnabledValue. Every Enable* callback returns CommandEnabledState.
        /// </summary>
        private const int CutoutCommandID = 10;
        private const int BoardAreaCommandID = 106;
        private const int OldVersionBoardAreaCommandID = 45;
        private const int CommandAcceptedReason = -2;
        private const int TransparencyPreferenceID = 143;
        private const int TransparencyEnabledValue = 1;
        private const int CommandEnabledState = 1;

        /// <summary>
        /// The "b" format of a Guid puts braces around it, so the key ends in
        /// {DB5C0A5B-0CA7-4576-A0D8-170DA9121A45} for this class.
        /// </summary>
        private const string RegKeyPathFormat = "SOFTWARE\\SolidWorks\\AddIns\\{0:b}";

        /// <summary>
        /// Disposed by RemoveCommandMgr together with the command group.
        /// </summary>
        private BitmapHandler bitmapHandler;
        /// <summary>
        /// RemoveCommandMgr releases this COM reference and sets it to null, so the tab helpers can
        /// only run while the UI is set up.
        /// </summary>
        private ICommandManager commnadManager;
        /// <summary>
        /// Set to true right after CreateTextNote or CreateKeepout launches the board area command.
        /// </summary>
        private bool textNoteScheduled;
        private bool textKeepoutScheduled;

        private SwDocumentService swdocumentService;
        /// <summary>
        /// Resolved on first use and then cached. The cast to the concrete SwDocumentService throws
        /// InvalidCastException if the container exports another IDocumentService implementation.
        /// </summary>
        private SwDocumentService SwDocumentService
        {
            get
            {
                //because SwDocumentService has a lot of non injected dependencies use the manual resolve
                return swdocumentService ?? (swdocumentService =
                    (SwDocumentService) ComponentCompositionService.Resolve<IDocumentService>());
            }
        }

        /// <summary>
        /// An active UI service instance
        /// </summary>
        [Import]
        private IUiService uiService;

        /// <summary>
        /// These stay null until ApplicationStartup and InitAnalytics resolve them from the
        /// container, so no command handler may run before startup.
        /// </summary>
        private IProjectService projectService;
        private ISwHostingService hostingService;
        private ISwSettingselneTra settingselneTra;
        private IAnalyticselneTra analitycselneTra;
        /// <summary>
        /// Static and set once in ApplicationStartup, so other classes can log and read warnings
        /// without an add-in instance.
        /// </summary>
        public static IErrorHandlingService ErrorHandlingService { get; private set; }

        /// <summary>
        /// A CCS instance
        /// </summary>
        public static IComponentCompositionService ComponentCompositionService { get; private set; }

        /// <summary>
        /// Built in ApplicationStartup from local application data plus the SolidWorks major
        /// version, for example ...\Config\SolidworksAddin.2021.config.
        /// </summary>
        public static string OverrideConfigPath { get; private set; }


        /// <summary>
        /// Created in SetupUI and released and set to null in TeardownUI.
        /// </summary>
        private SolidTaskpaneView taskPaneView;
        private MechatronicTaskPane taskPane;
        /// <summary>
        /// Stays null unless StartRemoteActionsServerIfAvailable finds a remote URL in the
        /// registry.
        /// </summary>
        private RemoteActions remoteActions;

        /// <summary>
        /// The static constructor runs before any member of the class is used, so the resolve hook
        /// is in place before types from sibling assemblies are first needed.
        /// </summary>
        static MechatronicAddin()
        {
            //loads referenced assemblies from plugin folder, because this referenced assemblies is not load automatically
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssemblyFromAddInDirectory;
        }

        /// <summary>
        /// Compares the two arrays as multisets, ignoring order: {3,1,2} against {1,2,3} is true,
        /// while arrays of different length or with different counts of a value are false.
        /// </summary>
        private static bool CompareIDs(int[] storedIDs, int[] addinIDs)
        {
            if (storedIDs.Count() != addinIDs.Count())
                return false;
            // Sorting copies leaves the callers' arrays in their original order.
            var storedList = new List<int>(storedIDs);
            var addinList = new List<int>(addinIDs);

            addinList.Sort();
            storedList.Sort();
            for (var i = 0; i < addinList.Count; i++)
            {
                if (addinList[i] != storedList[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Removing a tab that has the same type and title first means repeated setup does not
        /// leave two copies of the tab.
        /// </summary>
        private void RecreateCommandsTab(ICommandGroup cmdGroup, int type, string title, int[] cmdIndexes, int commandsCount)
        {
            var commandTab = commnadManager.GetCommandTab(type, title);
            if (commandTab != null)
            {
                commnadManager.RemoveCommandTab(commandTab);
            }
            AddCommandsTab(cmdGroup, type, title, cmdIndexes, commandsCount);
        }

        /// <summary>
        /// Maps positions within the command group to the runtime command IDs SolidWorks assigned.
        /// For example, cmdIndexes {2,0} with commandsCount 2 adds the commands of items 2 and 0,
        /// both with horizontal text. commandsCount must not exceed the length of cmdIndexes.
        /// </summary>
        private void AddCommandsTab(ICommandGroup cmdGroup, int type, string title, int[] cmdIndexes, int commandsCount)
        {
            var commandTab = commnadManager.AddCommandTab(type, title);
            var cmdBox = commandTab.AddCommandTabBox();

            var cmdIDs = new int[commandsCount];
            var textTypes = new int[commandsCount];

            for (int i = 0; i < commandsCount; i++)
            {
                cmdIDs[i] = cmdGroup.CommandID[cmdIndexes[i]];
                textTypes[i] = (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextHorizontal;
            }

            cmdBox.AddCommands(cmdIDs, textTypes);
        }

        /// <summary>
        /// Order: dispose the bitmaps, remove the command group, release the COM wrapper, then drop
        /// the reference.
        /// </summary>
        public void RemoveCommandMgr()
        {
            bitmapHandler.Dispose();
            commnadManager.RemoveCommandGroup(MainCmdGroupID);
            // ReleaseComObject throws for an object that is not a runtime callable wrapper, so it
            // runs only behind this check.
            if (Marshal.IsComObject(commnadManager))
                Marshal.ReleaseComObject(commnadManager);
            commnadManager = null;
        }


        /// <summary>
        /// Returns null when no assembly is active. Otherwise it returns a context whose outline
        /// component and part come from TryFindBoardOutlinePart; these are only set for a
        /// single-board assembly.
        /// </summary>
        private SwBoardContext GetCurrentContext()
        {
            var ctx = new SwBoardContext()
            {
                Assembly = hostingService.GetCurrentAssembly()
            };
            if (ctx.Assembly == null)
                return null;
            //board outline part if it's a single board
            SwComponents.TryFindBoardOutlinePart(ctx.Assembly, out var bd, out var bdp);
            ctx.BoardOutlineComponent = bd;
            ctx.BoardOutlinePart = bdp;
            // Callers later read IsRF10Board, IsRF20Board, RegionParts20 and RigidAssemblies20
            // from this multi-region context.
            ctx.MultiRegionContext.Initialize(null);
            return ctx;
        }

        /// <summary>
        /// Always returns 0. For example, closing command 45 with reason -2 schedules listening on
        /// SolidWorks 2018, but does nothing on 2021; command 106 with reason -2 schedules it on
        /// any version.
        /// </summary>
        private int MechatronicAddin_CommandCloseNotify(int command, int reason)
        {
            if (command == BoardAreaCommandID && reason == CommandAcceptedReason)
            {
                ScheduleAddItemNotificationListeningIfNeeded();
            }


            if (MechatronicAddin.SolidWorksVersion <= 2019 && command == OldVersionBoardAreaCommandID && reason == CommandAcceptedReason)
            {
                ScheduleAddItemNotificationListeningIfNeeded();
            }
            return 0;
        }

        /// <summary>
        /// A single board yields its outline part. An RF20 board yields the region part whose path
        /// matches the component being edited. Any other case yields null.
        /// </summary>
        private PartDoc GetActiveBoardPart()
        {
            var ctx = GetCurrentContext();
            if (ctx == null)
                return null;

            if (ctx.BoardOutlinePart != null)
                return ctx.BoardOutlinePart;

            if (!ctx.MultiRegionContext.IsRF20Board)
                return null;

            // Each ?. step turns a missing document, assembly or edit target into null instead of
            // throwing.
            var editPath = SolidWorks.SolidActiveDoc?.AttachedAssembly?.UnsafeObject?.GetEditTargetComponent()?.GetPathName();
            if (editPath == null)
                return null;

            // When no region matches, FirstOrDefault returns a default pair whose Value is null,
            // so regionPart becomes null.
            var region = ctx.MultiRegionContext.RegionParts20.FirstOrDefault(p => p.Value.GetPathName() == editPath);
            //region part
            PartDoc regionPart = (PartDoc) region.Value?.IGetModelDoc();
            return regionPart;
        }

        /// <summary>
        /// Deletes the first feature whose name matches exactly. It does nothing when the document
        /// is null or no feature has that name.
        /// </summary>
        private void DeleteFeature(ModelDoc2 partModelDoc, string featureName)
        {
            if (partModelDoc == null)
                return;
            var defaultPlane = SwDocFeatures.GetDocumentFeatures(partModelDoc).FirstOrDefault(x => x.Name == featureName);
            if (defaultPlane == null)
                return;
            // Clearing the selection first makes the delete act only on the feature selected next.
            partModelDoc.ClearSelection2(true);
            defaultPlane.Select2(true, -1);
            partModelDoc.DeleteSelection(false);
        }

        /// <summary>
        /// Callers reach this only when BoardOutlinePart is set. It selects the outline component
        /// by its select-ID string and enters edit-part mode. It succeeds only if the edit target
        /// is a board outline with the same path as the context's component.
        /// </summary>
        private bool EditSingleBoardPart()
        {
            var ctx = GetCurrentContext();
            if (ctx == null)
                return false;
            // With copper collaboration on, a transparency preference other than the enabled value
            // only shows a warning; editing still goes ahead.
            if (settingselneTra.EnableCopperCollaboration)
            {
                var res = SolidWorks.GetUserPreferenceIntegerValue(TransparencyPreferenceID);
                if (res != TransparencyEnabledValue)
                {
                    uiService.ShowWarning(LocalizedStrings.Warning_change_value_of_transparency_or_suppress_solder, string.Empty);
                }
            }
            //edit board part
            var activeDoc = SolidWorks.SolidActiveDoc;
            var modelDoc = (ModelDoc2) activeDoc.AttachedAssembly.UnsafeObject;
            var selId = ctx.BoardOutlineComponent.GetSelectByIDString();
            modelDoc.Extension.SelectByID2(selId, "COMPONENT", 0, 0, 0, false, 0, null, 0);
            activeDoc.AttachedAssembly.UnsafeObject.EditPart();
            var editComponent = activeDoc.AttachedAssembly.UnsafeObject.GetEditTargetComponent();

            // Checks that edit mode actually landed on the board part and not on some other
            // component.
            if (editComponent.GetIsBoardOutline() && (editComponent.GetPathName() == ctx.BoardOutlineComponent.GetPathName()))
            {
                return true;
            }
            ErrorHandlingService.Logger.Warn("Cannot edit board part: " + selId);
            return false;
        }

        /// <summary>
        /// Every Enable* callback returns the enabled state unconditionally. The real preconditions
        /// are checked when a command runs, so the buttons never gray out.
        /// </summary>
        public int EnableCreateHole()
        {
            return CommandEnabledState;
        }

        /// <summary>
        /// Runs only after the board outline component or a region part has been put into edit
        /// mode.
        /// </summary>
        public void CreateHole()
        {
            //place it to the board outline component or region part
            if (!CheckEditPartToInsertHole())
                return;

            SolidWorks.UnsafeObject.RunCommand(MainCmdGroupID, "");
            analitycselneTra.TrackEvent("CoDesigner.MCAD.Command.Hole");
        }

        public int EnableCreateCutout()
        {
            return CommandEnabledState;
        }

        public int EnableBendUnbend()
        {
            return CommandEnabledState;
        }

        /// <summary>
        /// Warns and stops when no project is active; otherwise it hands the work to the document
        /// service.
        /// </summary>
        public void BendUnbend()
        {
            if (SwDocumentService.ActiveProjectContext == null)
            {
                ShowWarningThereIsNoActivePCB();
                return;
            }

            SwDocumentService.BendUnbendCommandExecute();
        }

        public int EnableAddEnclosure()
        {
            return CommandEnabledState;
        }

        /// <summary>
        /// Rejects the command when there is no active project or when either kind of rigid-flex
        /// board is loaded. The log is cleared before the command runs, so the report shows only
        /// this run's problems. Any warning or error is shown and the log cleared again; otherwise
        /// a board object selection request with null is raised.
        /// </summary>
        public void AddEnclosure()
        {
            if (SwDocumentService.ActiveProjectContext == null)
            {
                ShowWarningThereIsNoActivePCB();
                return;
            }

            SwBoardContext context = GetCurrentContext();
            if (context == null)
                return;

            if (context.MultiRegionContext.IsRF10Board || context.MultiRegionContext.IsRF20Board)
            {
                var warning = Plugin.Common.Properties.LocalizedStrings.This_functionality_is_not_supported_for_rigid_flex;
                uiService.ShowWarning(warning, string.Empty);
                return;
            }

            ErrorHandlingService.ClearLog();

            SwDocumentService.AddEnclosureCommandExecute(false);
            analitycselneTra.TrackEvent("CoDesigner.MCAD.Command.Enclosure");

            if (ErrorHandlingService.WarningsAndErrors.Any())
            {
                uiService.ShowDefaultErrorUi(ErrorHandlingService.CreateShortReport(),
                    ErrorHandlingService.CreateDetailReport(), false);
                ErrorHandlingService.ClearLog();
            }
            else
            {
                SwDocumentService.RaiseRequestBoardObjectSelection(null);
            }
        }

        public void CreateCutout()
        {
            if (!CheckEditPartToInsertCutout())
                return;

            SolidWorks.UnsafeObject.RunCommand(CutoutCommandID, "");
            analitycselneTra.TrackEvent("CoDesigner.MCAD.Command.Cutout");
        }

        public int EnableCreateKeepout()
        {
            return CommandEnabledState;
        }

        /// <summary>
        /// The keepout feature must be licensed; then the board part or a rigid region part is put
        /// into edit mode before the board area command starts. CommandCloseNotify reacts when that
        /// command is accepted.
        /// </summary>
        public void CreateKeepout()
        {
            var serverConnectionService = ComponentCompositionService.Resolve<IServerConnectionService>();
            // Comparing with "!= true" treats a missing connection service the same as a denied
            // feature.
            if (serverConnectionService?.IsFeatureAllowed("Melnotro_AFS_MCAD_Keepout_Room") != true)
            {
                uiService.ShowUpgradeLicenseUi(new LicenseVm(null, null, false), true);
                return;
            }

            if (!CheckEditPartToInsertKeepout())
                return;

            SolidWorks.UnsafeObject.RunCommand(BoardAreaCommandID, "Create Keep Out");
            textKeepoutScheduled = true;
            analitycselneTra.TrackEvent("CoDesigner.MCAD.Command.Keepout");
        }

        public int EnableCreateTextNote()
        {
            return CommandEnabledState;
        }

        private void ShowWarningThereIsNoActivePCB()
        {
            uiService.ShowWarning(Plugin.Common.Properties.LocalizedStrings.MessageThereIsNoActivePCB, string.Empty);
        }

        /// <summary>
        /// Uses the same license feature key as CreateKeepout, then the same edit-mode check with
        /// text-note messages.
        /// </summary>
        public void CreateTextNote()
        {
            var serverConnectionService = ComponentCompositionService.Resolve<IServerConnectionService>();

            if (serverConnectionService?.IsFeatureAllowed("Melnotro_AFS_MCAD_Keepout_Room") != true)
            {
                uiService.ShowUpgradeLicenseUi(new LicenseVm(null, null, false), true);
                return;
            }

            if (!CheckEditPartToInsertTextNote())
                return;

            SolidWorks.UnsafeObject.RunCommand(BoardAreaCommandID, "Create Text Note");
            textNoteScheduled = true;
            analitycselneTra.TrackEvent("CoDesigner.MCAD.Command.Room");
        }

        /// <summary>
        /// These four wrappers only choose which warning text the shared checks show.
        /// </summary>
        private bool CheckEditPartToInsertKeepout()
        {
            return CheckEditPartToInsertBoardArea(true);
        }

        private bool CheckEditPartToInsertTextNote()
        {
            return CheckEditPartToInsertBoardArea(false);
        }

        private bool CheckEditPartToInsertCutout()
        {
            return CheckEditPartToInsertCutoutHole(true);
        }

        private bool CheckEditPartToInsertHole()
        {
            return CheckEditPartToInsertCutoutHole(false);
        }

        /// <summary>
        /// Checks run in this order: active project, current context, RF10 rejection, then edit
        /// mode. A single board must enter edit mode on its outline part. A multi-region board must
        /// already be editing a rigid region part; editing a flexible region fails with the
        /// rigid-region warning.
        /// </summary>
        private bool CheckEditPartToInsertBoardArea(bool isKeepout)
        {            
            if (SwDocumentService.ActiveProjectContext == null)
            {
                ShowWarningThereIsNoActivePCB();
                return false;
            }

            var ctx = GetCurrentContext();
            if (ctx == null)
                return false;

            if (ctx.MultiRegionContext.IsRF10Board)
            {
                uiService.ShowWarning(Properties.LocalizedStrings.WarningFunctionalityIsNotSupportedForRigidFlex10, string.Empty);
                return false;
            }

            //single board
            if (ctx.BoardOutlinePart != null)
            {
                if (!EditSingleBoardPart())
                {
                    var message = isKeepout ? LocalizedStrings.MessageThereIsNoActiveBoardPartToCreateKeepOut : LocalizedStrings.MessageThereIsNoActiveBoardPartToCreateTextNote;
                    uiService.ShowWarning(message + "\r\n" + LocalizedStrings.MessageTitleActivateBoardPartToAddPcbFeature, string.Empty);
                    return false;
                }
            }
            //region board part
            else if (!CheckBoardRegionPartIsSelected(true))
            {
                uiService.ShowWarning(LocalizedStrings.MessagePleaseEditRigidRegionPartFirst, string.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same sequence as the board area check, except that any region part being edited passes,
        /// rigid or not.
        /// </summary>
        private bool CheckEditPartToInsertCutoutHole(bool isCutout)
        {           
            if (SwDocumentService.ActiveProjectContext == null)
            {
                ShowWarningThereIsNoActivePCB();
                return false;
            }

            var ctx = GetCurrentContext();
            if (ctx == null)
                return false;

            if (ctx.MultiRegionContext.IsRF10Board)
            {
                uiService.ShowWarning(Plugin.Common.Properties.LocalizedStrings.Creating_holes_cutouts_for_RF_requires_manual_acions, string.Empty);
                return false;
            }

            //single board
            if (ctx.BoardOutlinePart != null)
            {
                if (!EditSingleBoardPart())
                {
                    var message = isCutout ? LocalizedStrings.MessageThereIsNoActiveBoardPartToCreateCutout : LocalizedStrings.MessageThereIsNoActiveBoardPartToCreateHole;
                    uiService.ShowWarning(message + "\r\n" + LocalizedStrings.MessageTitleActivateBoardPartToAddPcbFeature, string.Empty);
                    return false;
                }
            }
            //region board part
            else if (!CheckBoardRegionPartIsSelected())
            {
                uiService.ShowWarning(LocalizedStrings.MessagePleaseEditRegionPartFirst, string.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up the region whose path equals the edit target's path. With onlyRigids the
        /// region's key must also appear in RigidAssemblies20.
        /// </summary>
        private bool CheckBoardRegionPartIsSelected(bool onlyRigids = false)
        {
            var ctx = GetCurrentContext();

            if (ctx == null)
                return false;

            string editPath = SolidWorks.SolidActiveDoc?.AttachedAssembly.UnsafeObject.GetEditTargetComponent()?.GetPathName();
            if (editPath == null)
                return false;
            var p = ctx.MultiRegionContext.RegionParts20
                       .FirstOrDefault(x => x.Value.GetPathName() == editPath);

            // A default pair returned by FirstOrDefault carries a null key, which means no region
            // is being edited.
            if (p.Key == null)
                return false;
            // With onlyRigids false this is always true once a region has matched.
            bool isRigidBoard = !onlyRigids || ctx.MultiRegionContext.RigidAssemblies20.ContainsKey(p.Key);
            return isRigidBoard;
        }


        private static Assembly ResolveAssemblyFromAddInDirectory(object sender, ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name).Name;

            var assemblyFullName = Path.Combine(AssemblyDirectory, assemblyName + ".dll");

            if (!File.Exists(assemblyFullName))
            {
                return null;
            }

            return Assembly.LoadFrom(assemblyFullName);
        }

        /// <summary>
        /// Runs during COM registration. It writes to the 64-bit view of HKLM, setting the key's
        /// default value to 0 and adding a Title and a Description.
        /// </summary>
        [ComRegisterFunction]
        private static void ComRegister(Type t)
        {
            var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var keyPath = string.Format(RegKeyPathFormat, t.GUID);
            using (var addinkey = hklm.CreateSubKey(keyPath))
            {
                addinkey.SetValue(null, 0);
                addinkey.SetValue("Title", "Melnotro CoDesigner");
                addinkey.SetValue("Description", "Melnotro MCAD CoDesigner for Solidworks");
            }
        }

        /// <summary>
        /// Because throwOnMissingSubKey is false, unregistering without a prior registration does
        /// not throw.
        /// </summary>
        [ComUnregisterFunction]
        private static void ComUnregister(Type t)
        {
            var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var keyPath = string.Format(RegKeyPathFormat, t.GUID);
            hklm.DeleteSubKeyTree(keyPath, throwOnMissingSubKey: false);
        }

        /// <summary>
        /// Keeps only the digits of the text before the first underscore: "2021_SP3" gives "2021",
        /// and a segment without digits gives an empty string.
        /// </summary>
        private string ExtractProductMajorVersionFromBaseVersion(string baseversion)
        {
            //sample BaseVersion: "SOLIDWORKS_PrERELEASE_Version 2017 SP00"
            return new string(baseversion.Split('_')[0].Where(c => Char.IsDigit(c)).ToArray()); //take first part and extract only digits to get version
        }

        /// <summary>
        /// Called when the add-in is connected to Solidworks.
        /// </summary>
        public override void ApplicationStartup()
        {
            // Startup order matters. The composition service must exist before anything is
            // resolved, logging is configured before product information is set, and services are
            // initialized before SetupUI builds the pane and commands.
            Environment.SetEnvironmentVariable("MELNOTRO_RUNTIME_ENVIRONMENT", "EVS");
            // Create a composition container
            ComponentCompositionService = Compose();

            hostingService = ComponentCompositionService.Resolve<ISwHostingService>();
            ErrorHandlingService = ComponentCompositionService.Resolve<IErrorHandlingService>();
            settingselneTra = ComponentCompositionService.Resolve<ISwSettingselneTra>();
            projectService = ComponentCompositionService.Resolve<IProjectService>();

            ErrorHandlingService.ConfigureLogging("SolidWorksAddin.log");

            // Every element of the version array is joined into the product information. Element
            // 1, when present, supplies the edition number; with fewer than two elements the file
            // name becomes "SolidworksAddin..config".
            var versionAndRevision = SolidWorks.GetVersionAndRevision();
            ErrorHandlingService.SetProductInformation(
                $"{LocalizedStrings.CoDesigner} {typeof(IComponentCompositionService).Assembly.GetName().Version}, {LocalizedStrings.Solidworks} {string.Join(",", versionAndRevision)} ({SolidWorks.UnsafeObject.GetExecutablePath()})",
                $"{LocalizedStrings.CoDesigner} {typeof(IComponentCompositionService).Assembly.GetName().Version}, {LocalizedStrings.Solidworks} {string.Join(",", versionAndRevision)}");

            // The hosting service receives the SolidWorks application object before anything else
            // uses it.
            hostingService.Initialize(SolidWorks);
            InitAnalytics();

            ComponentCompositionService.Resolve<IUpdateService>().SetMcadAlias("SolidWorks");

            var overrideConfigDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Melnotro\Melnotro CoDesigner\Config");
            var editionNumber = versionAndRevision.Length > 1 ? ExtractProductMajorVersionFromBaseVersion(versionAndRevision[1]) : "";
            OverrideConfigPath = Path.Combine(overrideConfigDir, $"SolidworksAddin.{editionNumber}.config");
            ErrorHandlingService.Logger.Debug("Override config " + OverrideConfigPath);

            // Get the UI service and tell it we are running in the Solidworks plugin.
            uiService = ComponentCompositionService.Resolve<IUiService>();
            // Tells the UI service it is hosted in the SolidWorks plugin before SetupUI creates
            // any pane.
            uiService.Initialize(HostingApplicationType.SWPlugin);

            SetupUI();
            SetDesignChangesPolicies();
            StartRemoteActionsServerIfAvailable();

            var uiViewsFactory = ComponentCompositionService.Resolve<IUiViewsFactory>();
            // When SolidWorks has no frame, MainWindow is left unset; otherwise the 64-bit window
            // handle is wrapped in an IntPtr.
            IFrame hwndFrame = SolidWorks.UnsafeObject.Frame();
            if (hwndFrame != null)
                uiViewsFactory.MainWindow = new IntPtr(hwndFrame.GetHWndx64());
        }

        /// <summary>
        /// Records the CAD type, the add-in assembly version and the SolidWorks version on the
        /// analytics service before any command can track events.
        /// </summary>
        private void InitAnalytics()
        {
            analitycselneTra = ComponentCompositionService.Resolve<IAnalyticselneTra>();
            analitycselneTra.MCADType = LocalizedStrings.Solidworks;
            analitycselneTra.ProductVersion = typeof(IComponentCompositionService).Assembly.GetName().Version.ToString();
            analitycselneTra.MCADVersion = SolidWorksVersion.ToString();
        }

        /// <summary>
        /// The remote server starts only when the registry value named by IsMCADTestsMachineKey is
        /// present and not empty. Any exception is swallowed so that startup continues.
        /// </summary>
        private void StartRemoteActionsServerIfAvailable()
        {
            try
            {
                var remoteUrl = Registry.GetValue(RemoteActions.IsMCADTestsMachineKey, null, null)?.ToString();
                if (!String.IsNullOrEmpty(remoteUrl))
                {
                    remoteActions = new RemoteActions();
                    remoteActions.StartRemoteServer(remoteUrl);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Enables most change detection but not free 3D model changes. Adding, modifying or
        /// deleting board 3D bodies is disabled, each with a description. The settings service
        /// applies its own values last, so they override these defaults; when it resolves to null
        /// the defaults stay.
        /// </summary>
        private void SetDesignChangesPolicies()
        {
            var dcp = ComponentCompositionService.Resolve<IDesignChangesPolicy>();
            dcp.DetectComponentTypeFootprintChange = true;
            dcp.DetectComponentTypeFree3DModelChange = false;
            dcp.DetectComponentTypePropertiesChanges = true;
            dcp.DetectBoardColorChange = true;
            dcp.DetectBoardThicknessChange = true;
            dcp.DetectComponentAppearanceChanges = true;
            dcp.DetectBoardOriginChange = true;

            dcp.HandleUnrecognizedModelAsFree3dBody = true;
            dcp.IsChangeEnableSet(DataChangeType.AddSolidAndVoid, DataChangeObjectType.BoardModel3DBody, false);
            dcp.ChangeEnableDescriptionSet(DataChangeType.AddSolidAndVoid, DataChangeObjectType.BoardModel3DBody, Plugin.Common.Properties.LocalizedStrings.TransferEcadFreeBodyIsNotSupported);
            dcp.IsChangeEnableSet(DataChangeType.Modified, DataChangeObjectType.BoardModel3DBody, false);
            dcp.ChangeEnableDescriptionSet(DataChangeType.Modified, DataChangeObjectType.BoardModel3DBody, Plugin.Common.Properties.LocalizedStrings.TransferEcadFreeBodyIsNotSupported);

            dcp.IsChangeEnableSet(DataChangeType.Delete, DataChangeObjectType.BoardModel3DBody, false);
            dcp.ChangeEnableDescriptionSet(DataChangeType.Delete, DataChangeObjectType.BoardModel3DBody, Plugin.Common.Properties.LocalizedStrings.TransferEcadFreeBodyIsNotSupported);

            ComponentCompositionService.Resolve<ISwSettingselneTra>()?.ApplyOnDCP(dcp);
        }

        /// <summary>
        /// Teardown may also run from the DisconnectedFromSolidWorks handler that SetupUI
        /// registers.
        /// </summary>
        public override void ApplicationShutdown()
        {
            TeardownUI();
        }

        /// <summary>
        /// Export all the required contracts and core services
        /// </summary>
        private IComponentCompositionService Compose()
        {
            // Aggregates catalogs of seven assemblies from the add-in folder into a thread-safe
            // container. It exports the container both as ExportProvider and as itself so parts
            // can import it, then returns the exported composition service; GetExportedValue
            // throws if no such export exists.
            var catalog = new AggregateCatalog();

            catalog.Catalogs.Add(CatalogOf(Path.Combine(AssemblyDirectory, "Melnotro.Designer.Mechatronic.Contracts.dll")));
            catalog.Catalogs.Add(CatalogOf(Path.Combine(AssemblyDirectory, "Melnotro.Designer.Mechatronic.Core.dll")));
            catalog.Catalogs.Add(CatalogOf(Path.Combine(AssemblyDirectory, "Melnotro.Designer.Mechatronic.Core.Server.Net.dll")));
            catalog.Catalogs.Add(CatalogOf(Path.Combine(AssemblyDirectory, "Melnotro.Designer.Mechatronic.Core.Windows.dll")));
            catalog.Catalogs.Add(CatalogOf(Path.Combine(AssemblyDirectory, "Melnotro.Designer.Mechatronic.Plugin.Common.dll")));
            catalog.Catalogs.Add(CatalogOf(Path.Combine(AssemblyDirectory, "Melnotro.Designer.Mechatronic.Plugin.Server.Net.dll")));
            catalog.Catalogs.Add(CatalogOf(Path.Combine(AssemblyDirectory, "Melnotro.Designer.Mechatronic.SWAddIn.dll")));
            var container = new CompositionContainer(catalog, true);
            AttributedModelServices.ComposeExportedValue(container, (ExportProvider) container);
            AttributedModelServices.ComposeExportedValue(container, container);
            return container.GetExportedValue<IComponentCompositionService>();
        }

        /// <summary>
        /// Converts the CodeBase URI to a local directory, and unescaping turns encoded characters
        /// such as %20 back into spaces.
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// Extracts six icon sizes from embedded resources to files and skips any that come back
        /// empty. It then creates the task pane and its control, satisfies the pane's imports and
        /// initializes it with this add-in before the command manager is added.
        /// </summary>
        private void SetupUI()
        {
            Contracts.PlatformStrings.PlatformName = "Solidworks";
            Contracts.PlatformStrings.ProductName = "Melnotro CoDesigner";
            Contracts.PlatformStrings.FeatureName = "SWAddIn";

            Application.EnableVisualStyles();
            var iconSizes = new[] { "20x20.png", "32x32.png", "40x40.png", "64x64.png", "96x96.png", "128x128.png" };
            // This local handler shadows the field and is disposed at the end of the method, once
            // the icon files have been handed to SolidWorks.
            var bitmapHandler = new BitmapHandler();
            var executingAssembly = Assembly.GetAssembly(GetType());
            var pict = new List<string>();
            foreach (var iconSize in iconSizes)
            {
                var str = bitmapHandler.CreateFileFromResourceBitmap("Melnotro.Designer.Mechatronic.SWAddIn.Icons." + "solidworks_side_panel-co-designer_" + iconSize, executingAssembly);
                if (!string.IsNullOrEmpty(str))
                {
                    pict.Add(str);
                }
            }

            taskPaneView = SolidWorks.CreateTaskpaneView(pict.ToArray(), "Melnotro CoDesigner");
            taskPane = (MechatronicTaskPane)taskPaneView.AddControl("Melnotro.Mechatronic.Solidworks.SWAddIn.Pane.Generic", "");
            ComponentCompositionService.SatisfyImportsOnce(taskPane);
            // Registered here so that the UI is also torn down when SolidWorks disconnects the
            // add-in.
            DisconnectedFromSolidWorks += TeardownUI;

            taskPane.Initialize(this);
            AddCommandMgr();
            bitmapHandler.Dispose();
        }

        /// <summary>
        /// Drops the pane, disposes its view, then removes the command manager, which disposes the
        /// bitmap handler field and releases the COM reference.
        /// </summary>
        private void TeardownUI()
        {
            taskPane = null;
            SolidSDKDisposer.DisposeObj(taskPaneView, true);
            taskPaneView = null;

            RemoveCommandMgr();
        }
    }
}
