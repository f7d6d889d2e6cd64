// Missing part of the add-in's entry class (AddCommandMgr and the board-area follow-up that
// MechatronicAddin_CommandCloseNotify schedules), written from its callers in MechatronicAddIn.cs.
using System;
using System.Linq;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorksTools.File;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public partial class MechatronicAddin
    {
        private const string CommandGroupTitle = "Melnotro CoDesigner";
        private const int MenuAndToolbarItem = 3;

        /// <summary>
        /// The parts of one of the product's assemblies beside the add-in: its classes that carry an export. The
        /// program's own contracts and core are compiled into the add-in assembly, so an assembly of the list that is not
        /// there adds no parts. Only the exporting classes are looked into, so the other classes of the assembly need
        /// not load (where WPF is not installed, those that name WPF types in their members do not).
        /// </summary>
        private static System.ComponentModel.Composition.Primitives.ComposablePartCatalog CatalogOf(string assemblyPath)
        {
            if (!System.IO.File.Exists(assemblyPath))
                return new System.ComponentModel.Composition.Hosting.TypeCatalog();
            var assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
            return new System.ComponentModel.Composition.Hosting.TypeCatalog(
                assembly.GetTypes().Where(t => t.IsDefined(typeof(System.ComponentModel.Composition.ExportAttribute), false) && CanBeInspected(t)));
        }

        /// <summary>False (logged) for a part whose members name types of an assembly this machine does not have.</summary>
        private static bool CanBeInspected(Type partType)
        {
            try
            {
                const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
                                                           | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;
                foreach (var member in partType.GetMembers(all))
                    member.IsDefined(typeof(System.ComponentModel.Composition.ImportAttribute), true);
                return true;
            }
            catch (Exception e) when (e is System.IO.FileNotFoundException || e is TypeLoadException)
            {
                NLog.LogManager.GetCurrentClassLogger().Warn($"The part {partType.FullName} is left out: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Creates the command group with the six commands (callbacks by method name) and a tab for parts and
        /// assemblies. Data the host kept from an earlier session is ignored when its IDs differ from these.
        /// </summary>
        private void AddCommandMgr()
        {
            bitmapHandler = new BitmapHandler();
            commnadManager = SolidWorks.UnsafeObject.GetCommandManager(Cookie);
            SolidWorks.UnsafeObject.CommandCloseNotify += MechatronicAddin_CommandCloseNotify;

            int[] knownIDs = { MainItemKeepoutID, MainItemTextNoteID, MainItemHoleID, MainItemCutoutID, MainItemEnclosureID, MainItemBendUnbendID };
            bool ignorePrevious = commnadManager.GetGroupDataFromRegistry(MainCmdGroupID, out object registryIDs)
                                  && !CompareIDs((int[])registryIDs, knownIDs);

            int errors = 0;
            var cmdGroup = commnadManager.CreateCommandGroup2(MainCmdGroupID, CommandGroupTitle, CommandGroupTitle, "", -1, ignorePrevious, ref errors);
            var indexes = new List<int>
            {
                cmdGroup.AddCommandItem2("Keep Out", -1, "Create a keep-out area", "Keep Out", 0, nameof(CreateKeepout), nameof(EnableCreateKeepout), MainItemKeepoutID, MenuAndToolbarItem),
                cmdGroup.AddCommandItem2("Text Note", -1, "Create a text note", "Text Note", 1, nameof(CreateTextNote), nameof(EnableCreateTextNote), MainItemTextNoteID, MenuAndToolbarItem),
                cmdGroup.AddCommandItem2("Hole", -1, "Create a hole", "Hole", 2, nameof(CreateHole), nameof(EnableCreateHole), MainItemHoleID, MenuAndToolbarItem),
                cmdGroup.AddCommandItem2("Cutout", -1, "Create a cutout", "Cutout", 3, nameof(CreateCutout), nameof(EnableCreateCutout), MainItemCutoutID, MenuAndToolbarItem),
                cmdGroup.AddCommandItem2("Enclosure", -1, "Add an enclosure", "Enclosure", 4, nameof(AddEnclosure), nameof(EnableAddEnclosure), MainItemEnclosureID, MenuAndToolbarItem),
                cmdGroup.AddCommandItem2("Bend/Unbend", -1, "Bend or unbend the rigid-flex board", "Bend/Unbend", 5, nameof(BendUnbend), nameof(EnableBendUnbend), MainItemBendUnbendID, MenuAndToolbarItem)
            };
            cmdGroup.HasToolbar = true;
            cmdGroup.HasMenu = true;
            cmdGroup.Activate();

            foreach (var docType in new[] { (int)swDocumentTypes_e.swDocPART, (int)swDocumentTypes_e.swDocASSEMBLY })
                RecreateCommandsTab(cmdGroup, docType, CommandGroupTitle, indexes.ToArray(), indexes.Count);
        }

        /// <summary>
        /// After the board-area command closes, the area it added is the newest one on the board: a scheduled
        /// keep-out or text note is handed to the document service to finish, and the flags are cleared.
        /// </summary>
        private void ScheduleAddItemNotificationListeningIfNeeded()
        {
            if (!textKeepoutScheduled && !textNoteScheduled)
                return;
            SwDocumentService.RaiseRequestBoardObjectSelection(null);
            textKeepoutScheduled = false;
            textNoteScheduled = false;
        }
    }
}
