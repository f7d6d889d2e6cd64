/*
 * Exposes the active SolidWorks document to the rest of the add-in. It reads and writes project
 * identity, variant, acknowledgement time and the enclosure list as text custom properties on the
 * current document, and it keeps a packed JSON harness design on the current assembly. Board-area
 * calls build a context from the current assembly: they use the board outline part when one is
 * found, and otherwise walk the rigid region parts of an RF20 board. Enclosure commands turn the
 * component selection into enclosure bodies, merge them with the stored list and save the
 * document. GetCurrentDocument decides which document every ActiveProject* accessor touches.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design.Harness;
using Melnotro.Designer.Mechatronic.Plugin.Common.Properties;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
	[Export(typeof(IDocumentService))]
	[Export(typeof(ISwDocumentService))]
	internal partial class SwDocumentService : ISwDocumentService, IDocumentService, INotifyPropertyChanged
	{
		[Import] private ISwHostingService hostingService;

		[Import] private IProjectService projectService;

		[Import] private IErrorHandlingService errorHandlingService;

		[Import] private IUiService uiService;

		[Import] private IServerConnectionService serverConnectionService;

		/// <summary>
		/// Imports the ISwDocumentService contract that this class also exports.
		/// AddEnclosureCommandExecute reads ActiveProjectContext through it, and
		/// SaveEnclouseComponents reads EnclosureModels through it.
		/// </summary>
		[Import] private ISwDocumentService documentService;

		/// <summary>
		/// With AllowDefault, composition still succeeds when no harness design service is
		/// exported, and this field is then left null.
		/// </summary>
		[Import(AllowDefault = true)] private IHarnessDesignService harnessDesignService;

		[Import] private IServerSettingselneTra serverSettingselneTra;

		/// <summary>
		/// These suspension flags are only stored and announced here. Nothing in this class reads
		/// them to skip any work.
		/// </summary>
		private bool documentNotificationsSuspended;
		private bool activeDocNotificationSuspended;

		public bool DocumentNotificationsSuspended
		{
			get { return documentNotificationsSuspended; }
			set
			{
				// Returning early on an equal value means PropertyChanged fires only when the flag
				// really changes.
				if (documentNotificationsSuspended == value)
					return;

				documentNotificationsSuspended = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DocumentNotificationsSuspended)));
			}
		}

		public bool ActiveDocNotificationSuspended
		{
			get { return activeDocNotificationSuspended; }
			set
			{
				if (activeDocNotificationSuspended == value)
					return;

				activeDocNotificationSuspended = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveDocNotificationSuspended)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler<BoardObject> RequestBoardObjectSelection;
		public event EventHandler<string> CurrentDocumentChanged;
		public event EventHandler<string> EnclosureModelsUpdated;

		public void RaiseRequestBoardObjectSelection(BoardObject boardObject)
		{
			RequestBoardObjectSelection?.Invoke(this, boardObject);
		}

		/// <summary>
		/// SetCurrentDocument runs before the event is raised, so subscribers run after the
		/// current-document update.
		/// </summary>
		public void RaiseCurrentDocumentChanged(string document)
		{
			SetCurrentDocument(document);
			CurrentDocumentChanged?.Invoke(this, document);
		}

		public void RaiseEnclosureModelsUpdated(string document)
		{
			EnclosureModelsUpdated?.Invoke(this, document);
		}

		/// <summary>
		/// Names of custom properties stored on SolidWorks documents. Changing a value means
		/// documents written under the old name are no longer found by these lookups.
		/// </summary>
		public const string PartPropertyName_PartType = "Mechatronic Part Type";
		public const string PartPropertyName_ComponentTypeId = "Mechatronic Component Type ID";
		public const string PartPropertyName_ItemGuid = "Mechatronic Item Guid";
		public const string PartPropertyName_RevisionGuid = "Mechatronic Revision Guid";
		public const string PartPropertyName_ModelDisplayName = "Mechatronic Model Display Name";
		public const string PartPropertyName_ModelFileHash = "Mechatronic Model File Hash";
		public const string PartPropertyName_ModelIdOnServer = "Mechatronic Model ID on Server";
		public const string PartPropertyName_ModelHeight = "Mechatronic Model Height";
		public const string PartPropertyName_ManagedProjectGuid = "ManagedProjectGuid";
		public const string PartPropertyName_ManagedMbaProjectGuid = "ManagedMbaProjectGuid";
		public const string PartPropertyName_ManagedProjectName = "ManagedProjectName";
		public const string PartPropertyName_ManagedProjectType = "ManagedProjectType";
		public const string PartPropertyName_VariantName = "VariantName";
		public const string PartPropertyName_VariantId = "VariantId";
		public const string PartPropertyName_EnclosureBodies = "EnclosureBodies";
		public const string PartPropertyName_RouteToolPathCutouts = "RouteToolPathCutouts";
		public const string PartPropertyName_LastAcknoledgement = "LastAcknoledgement";
		public const string PartPropertyName_CSTranslationX = "Mechatronic_CSTranslationX";
		public const string PartPropertyName_CSTranslationY = "Mechatronic_CSTranslationY";
		public const string PartPropertyName_CopperLayerStorage = "Mechatronic CopperLayer Storage";
		public const string PartPropertyName_RegionBoardLayers = "Region Board Layers";
		public const string PartPropertyName_IsMbaPartBody = "IsMbaPartBody";
		public const string PartPropertyName_ConnectionPointsStorage = "ConnectionPointsStorage";
		public const string PartPropertyName_BundleSegmentsStorage = "BundleSegmentsStorage";
		public const string PartPropertyName_TwistedPairToSerialize = "TwistedPairStorage";
		public const string PartType_Component = "Component";
		public const string PartType_CopperLayer = "CopperLayer";
		public const string AssemblyPropertyName_RegionComponents = "Region Components Assembly";
		public const string AssemblyPropertyName_HarnessData = "MelnotroHarnessData";
		public const string PartPcbOutline = "PCB Outline";
		/// <summary>
		/// Backing field for ActiveProjectContext. While it is set, GetCurrentDocument returns its
		/// project assembly instead of the host's active document.
		/// </summary>
		private DocumentProjectData activeProjectContext;

		/// <summary>
		/// Returns DateTime.MinValue when there is no current document, when the property is empty,
		/// or when the text does not parse in the round-trip "O" format. A value written by
		/// SetActiveProjectLastAcknowledgement parses back with its DateTimeKind kept by
		/// RoundtripKind.
		/// </summary>
		private DateTime GetActiveProjectLastAcknowledgement()
		{
			var document = GetCurrentDocument();
			string strValue = document != null ? GetDocumentCustomProperty(document, PartPropertyName_LastAcknoledgement) : null;

			if (string.IsNullOrEmpty(strValue))
				return DateTime.MinValue;

			try
			{
				DateTime date;
				bool parsed = DateTime.TryParseExact(strValue, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date);
				return parsed ? date : DateTime.MinValue;
			}
			catch
			{
			}

			return DateTime.MinValue;
		}

		private void SetActiveProjectLastAcknowledgement(DateTime argDateTime)
		{
			var document = GetCurrentDocument();
			if (document != null)
				SetDocumentCustomDateTimeProperty(document, PartPropertyName_LastAcknoledgement, argDateTime);
		}

		/// <summary>
		/// Errors from reading the property are logged, and null is returned instead of throwing.
		/// </summary>
		private string GetActiveProjectManagedGuid()
		{
			try
			{
				var document = GetCurrentDocument();
				return document != null ? GetDocumentCustomProperty(document, PartPropertyName_ManagedProjectGuid) : null;
			}
			catch (Exception e)
			{
				MechatronicAddin.ErrorHandlingService.Logger.Error($"Failed to get managed project guid from current document due to {e.Message}");
			}

			return null;
		}


		/// <summary>
		/// Returns null when there is no current document. This differs from
		/// GetDocumentCustomProperty, which returns an empty string for a null document.
		/// </summary>
		private string GetActiveProjectProperty(string propertyName)
		{
			var document = GetCurrentDocument();
			if (document == null)
				return null;

			return GetDocumentCustomProperty(document, propertyName);
		}

		private void SetActiveProjectProperty(string propertyName, string argValue)
		{
			var document = GetCurrentDocument();
			if (document != null)
				SetDocumentCustomProperty(document, propertyName, argValue);
		}


		private void SetActiveProjectManagedGuid(string argGuid)
		{
			var document = GetCurrentDocument();
			if (document != null)
				SetDocumentCustomProperty(document, PartPropertyName_ManagedProjectGuid, argGuid);
		}

		/// <summary>
		/// A null document yields String.Empty. Otherwise the result is whatever the document's
		/// property manager returns for that name.
		/// </summary>
		public static string GetDocumentCustomProperty(ModelDoc2 part, string property)
		{
			if (part == null)
				return String.Empty;

			var propMgr = part.Extension.CustomPropertyManager[""];
			return propMgr.Get(property);
		}

		/// <summary>
		/// Upsert: Add2 creates the property as text when its name is not yet present, and Set
		/// overwrites it otherwise. Names are matched with ordinal, case-sensitive equality.
		/// </summary>
		public static void SetDocumentCustomProperty(ModelDoc2 part, string property, string value)
		{
			var propMgr = part.Extension.CustomPropertyManager[""];

			string[] propNames = propMgr.GetNames() as string[];
			if (propNames == null || !propNames.Any(p => p == property))
			{
				propMgr.Add2(property,
					(int) swCustomInfoType_e.swCustomInfoText,
					value);
			}
			else
			{
				propMgr.Set(property, value);
			}
		}

		/// <summary>
		/// The "O" round-trip format is the one GetActiveProjectLastAcknowledgement parses back.
		/// </summary>
		public static void SetDocumentCustomDateTimeProperty(ModelDoc2 part, string property, DateTime value)
		{
			var dateTimeValue = value.ToString("O");
			SetDocumentCustomProperty(part, property, dateTimeValue);
		}

		/// <summary>
		/// Turns the (name, value) tuples into a dictionary. Entries with a null or empty value are
		/// dropped, and a later duplicate name overwrites an earlier one. A null Properties list
		/// gives an empty dictionary.
		/// </summary>
		public static Dictionary<string, string> GetCustomPropertiesAsDictionary(BoardComponentType componentType)
		{
			var customProperties = new Dictionary<string, string>();
			if (componentType.Properties == null)
				return customProperties;

			foreach (var property in componentType.Properties)
			{
				if (!string.IsNullOrEmpty(property.Item2))
					customProperties[property.Item1] = property.Item2;
			}

			return customProperties;
		}

		public static void SetComponentTypeCustomProperties(BoardComponentType componentType, ModelDoc2 partModelDoc)
		{
			var customProps = GetCustomPropertiesAsDictionary(componentType);
			foreach (var prop in customProps)
				SetDocumentCustomProperty(partModelDoc, prop.Key, prop.Value);
		}

		/// <summary>
		/// Returns null when no assembly is current. The outline component and part may both stay
		/// null when no outline part is found, and callers then fall back to the RF20 region parts
		/// read from MultiRegionContext.
		/// </summary>
		private SwBoardContext GetCurrentContext()
		{
			var context = new SwBoardContext
			{
				Assembly = hostingService.GetCurrentAssembly()
			};
			if (context.Assembly == null)
				return null;

			Component2 outlineComponent;
			PartDoc outlineDoc;
			SwComponents.TryFindBoardOutlinePart(context.Assembly, out outlineComponent, out outlineDoc);
			context.BoardOutlineComponent = outlineComponent;
			context.BoardOutlinePart = outlineDoc;

			context.MultiRegionContext.Initialize(null);

			return context;
		}

		/// <summary>
		/// With an outline part, that part's areas are returned directly. Otherwise only RF20
		/// boards report areas: each rigid region part is queried, and an area is added only if no
		/// earlier one has the same UniqueID and Designator. For example, two region parts both
		/// reporting UniqueID U with designator A give one entry, the first seen. A board with
		/// neither an outline part nor RF20 regions gives an empty list.
		/// </summary>
		public List<BoardArea> GetBoardAreas(bool includePotentialKeppouts)
		{
			var result = new List<BoardArea>();
			var context = GetCurrentContext();
			if (context == null)
				return result;

			if (context.BoardOutlinePart != null)
			{
				var boardAreasHandler = new SwBoardAreasHandler((ModelDoc2) context.BoardOutlinePart);
				return boardAreasHandler.GetBoardAreas(includePotentialKeppouts, false, false);
			}

			if (!context.MultiRegionContext.IsRF20Board)
				return result;

			foreach (var rigidRegionPart20 in context.MultiRegionContext.RigidRegionParts20)
			{
				var boardAreasHandler = new SwBoardAreasHandler(rigidRegionPart20.IGetModelDoc());
				var areas = boardAreasHandler.GetBoardAreas(includePotentialKeppouts, false, false);
				foreach (var boardArea in areas)
				{
					if (result.FirstOrDefault(k => k.UniqueID == boardArea.UniqueID && k.Designator == boardArea.Designator) == null)
						result.Add(boardArea);
				}
			}

			return result;
		}

		/// <summary>
		/// Each incoming area is matched to an existing area by Designator, and the match is null
		/// when none exists. Unlike GetBoardAreas, the outline branch does not return, so an RF20
		/// board with an outline part also gets its region parts updated.
		/// </summary>
		public void UpdateBoardAreas(List<BoardArea> boardareas)
		{
			var context = GetCurrentContext();
			if (context == null)
				return;

			if (context.BoardOutlinePart != null)
			{
				var boardAreasHandler = new SwBoardAreasHandler((ModelDoc2) context.BoardOutlinePart);
				var existingBoardAreas = boardAreasHandler.GetBoardAreas(false, false, false);
				boardareas.ForEach(x => { boardAreasHandler.UpdateBoardAreaProperties(x.Designator, x, existingBoardAreas.FirstOrDefault(ba => ba.Designator == x.Designator)); });
			}

			if (!context.MultiRegionContext.IsRF20Board)
				return;

			foreach (var rigidRegionPart20 in context.MultiRegionContext.RigidRegionParts20)
			{
				var model = rigidRegionPart20.IGetModelDoc();
				var boardAreasHandler = new SwBoardAreasHandler(model);
				var existingBoardAreas = boardAreasHandler.GetBoardAreas(false, false, false);
				boardareas.ForEach(x => { boardAreasHandler.UpdateBoardAreaProperties(x.Designator, x, existingBoardAreas.FirstOrDefault(ba => ba.Designator == x.Designator)); });
			}
		}

		/// <summary>
		/// Only BoardArea objects are handled, and any other BoardObject is ignored. On RF20 boards
		/// the region parts are tried in order until one handler reports a successful selection.
		/// </summary>
		public void SelectObject(BoardObject objectToSelect)
		{
			if (objectToSelect == null)
				return;

			var context = GetCurrentContext();
			if (context == null)
				return;

			if (objectToSelect is BoardArea boardArea)
			{
				if (context.BoardOutlinePart != null)
				{
					var boardAreasHandler = new SwBoardAreasHandler((ModelDoc2) context.BoardOutlinePart);
					boardAreasHandler.SelectBoardArea(boardArea);
					return;
				}

				if (!context.MultiRegionContext.IsRF20Board)
					return;

				foreach (var rigidRegionPart20 in context.MultiRegionContext.RigidRegionParts20)
				{
					var boardAreasHandler = new SwBoardAreasHandler(rigidRegionPart20.IGetModelDoc());
					if (boardAreasHandler.SelectBoardArea(boardArea))
						return;
				}
			}
		}

		/// <summary>
		/// Removes the given areas from the outline part only when it exists. Otherwise, on RF20
		/// boards, it removes them from every rigid region part.
		/// </summary>
		public void RemoveBoardAreas(List<BoardArea> boardareas)
		{
			var context = GetCurrentContext();
			if (context == null)
				return;

			if (context.BoardOutlinePart != null)
			{
				var boardAreasHandler = new SwBoardAreasHandler((ModelDoc2) context.BoardOutlinePart);
				boardareas.ForEach(x => boardAreasHandler.RemoveBoardAreaProperties(x));
				return;
			}

			if (!context.MultiRegionContext.IsRF20Board)
				return;

			foreach (var rigidRegionPart20 in context.MultiRegionContext.RigidRegionParts20)
			{
				var model = rigidRegionPart20.IGetModelDoc();
				var boardAreasHandler = new SwBoardAreasHandler(model);
				boardareas.ForEach(x => boardAreasHandler.RemoveBoardAreaProperties(x));
			}
		}

		public void UpdateView(ProjectData project)
		{
		}

		/// <summary>
		/// Works only when the host's active document is an assembly; otherwise the list is empty.
		/// The root gives one entry: a PCB project when it has a managed project guid but no
		/// multiboard guid, or a multiboard project keyed by the multiboard guid whenever that guid
		/// is present. One more entry is added for each component, at any depth, whose model is an
		/// assembly with a managed project guid.
		/// </summary>
		public List<DocumentProjectData> GetAvailableProjects(bool forceGetCurrentActiveDocument = false)
		{
			var list = new List<DocumentProjectData>();
			var document = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject as AssemblyDoc;

			if (document == null)
				return list;

			var activDocument = document as ModelDoc2;

			var managedProjectGuid = GetDocumentCustomProperty(activDocument, PartPropertyName_ManagedProjectGuid);
			var managedMbaProjectGuid = GetDocumentCustomProperty(activDocument, PartPropertyName_ManagedMbaProjectGuid);
			var documentPath = activDocument.GetPathName();

			if (!String.IsNullOrEmpty(managedProjectGuid) && String.IsNullOrEmpty(managedMbaProjectGuid))
			{
				var activeProject = new DocumentProjectData
				{
					ID = managedProjectGuid,
					Name = GetDocumentCustomProperty(activDocument, PartPropertyName_ManagedProjectName),
					ActiveProjectVariantName = GetDocumentCustomProperty(activDocument, PartPropertyName_VariantName),
					Type = GetDocumentCustomProperty(activDocument, PartPropertyName_ManagedProjectType),
					ProjectAssemblyId = documentPath,
					RootAssemblyId = documentPath,
					ProjectAssembly = activDocument,
					RootAssembly = activDocument
				};
				list.Add(activeProject);
			}
			else if (!string.IsNullOrEmpty(managedMbaProjectGuid))
			{
				var activeProject = new DocumentProjectData
				{
					ID = managedMbaProjectGuid,
					Name = GetDocumentCustomProperty(activDocument, PartPropertyName_ManagedProjectName),
					Type = GetDocumentCustomProperty(activDocument, PartPropertyName_ManagedProjectType),
					ProjectAssemblyId = documentPath,
					RootAssemblyId = documentPath,
					ProjectAssembly = activDocument,
					RootAssembly = activDocument,
					MultiboardAssemblyProjectyId = managedMbaProjectGuid
				};
				list.Add(activeProject);
			}

			var components = document.GetComponents(false);
			if (components != null)
				foreach (Component2 component2 in (IEnumerable) components)
				{
					// The model is cast twice. The ModelDoc2 cast is used to read properties, and
					// the AssemblyDoc cast filters out parts and unloaded models, which give null.
					var m = component2.GetModelDoc2() as ModelDoc2;
					var componentDocument = component2.GetModelDoc2() as AssemblyDoc;

					if (componentDocument != null)
					{
						var guid = GetDocumentCustomProperty(m, PartPropertyName_ManagedProjectGuid);
						if (!String.IsNullOrEmpty(guid))
						{
							var activeProject = new DocumentProjectData
							{
								ID = guid,
								Name = GetDocumentCustomProperty(m, PartPropertyName_ManagedProjectName),
								ActiveProjectVariantName = GetDocumentCustomProperty(m, PartPropertyName_VariantName),
								Type = GetDocumentCustomProperty(m, PartPropertyName_ManagedProjectType),
								ProjectAssemblyId = m.GetPathName(),
								RootAssemblyId = documentPath,
								ProjectAssembly = m,
								RootAssembly = activDocument,
								AssemblyInstancePath = new List<string> { component2.GetSelectByIDString() }
							};
							list.Add(activeProject);
						}
					}
				}

			return list;
		}

		/// <summary>
		/// The equality check is by reference. Setting a new context forwards its RootAssemblyId to
		/// the project service, or null when cleared, and it changes the document that every
		/// ActiveProject* accessor reads and writes.
		/// </summary>
		public DocumentProjectData ActiveProjectContext
		{
			get { return activeProjectContext; }
			set
			{
				if (activeProjectContext == value)
					return;

				activeProjectContext = value;
				projectService.SetCurrentDocument(value?.RootAssemblyId);
			}
		}

		/// <summary>
		/// These accessors go through GetCurrentDocument. Getters return null and setters do
		/// nothing when no document is current.
		/// </summary>
		public string ActiveProjectManagedGuid
		{
			get { return GetActiveProjectManagedGuid(); }
			set { SetActiveProjectManagedGuid(value); }
		}

		public string ActiveProjectName
		{
			get { return GetActiveProjectProperty(PartPropertyName_ManagedProjectName); }
			set { SetActiveProjectProperty(PartPropertyName_ManagedProjectName, value); }
		}

		public DateTime ActiveProjectLastAcknowledgement
		{
			get { return GetActiveProjectLastAcknowledgement(); }
			set { SetActiveProjectLastAcknowledgement(value); }
		}

		public object SwKeepouts { get; private set; }

		public string ActiveProjectVariantId
		{
			get { return GetActiveProjectProperty(PartPropertyName_VariantId); }
			set { SetActiveProjectProperty(PartPropertyName_VariantId, value); }
		}

		public string ActiveProjectVariantName
		{
			get { return GetActiveProjectProperty(PartPropertyName_VariantName); }
			set { SetActiveProjectProperty(PartPropertyName_VariantName, value); }
		}

		public string ActiveProjectType
		{
			get { return GetActiveProjectProperty(PartPropertyName_ManagedProjectType); }
		}

		/// <summary>
		/// True for either rigid-flex board kind, and false when no assembly is current.
		/// </summary>
		public bool IsMultiRegionBoardOpened
		{
			get
			{
				var context = GetCurrentContext();
				if (context == null)
					return false;

				return context.MultiRegionContext.IsRF10Board || context.MultiRegionContext.IsRF20Board;
			}
		}

		public bool SupportsCommandBar
		{
			get { return true; }
		}

		/// <summary>
		/// Each read deserializes a new list from the property, so callers get a fresh copy. Each
		/// body's Component is then resolved by selecting its first path entry in the host's active
		/// document. The selection is cleared around every lookup, so any user selection is lost.
		/// The list comes from GetCurrentDocument, but components are resolved in the active
		/// document, and these may differ.
		/// </summary>
		public List<EnclosureBody> EnclosureModels
		{
			get
			{
				var enclosures = EnclosureUtils.DeserializeFromString(GetActiveProjectProperty(PartPropertyName_EnclosureBodies), MechatronicAddin.ErrorHandlingService);
				ModelDoc2 model = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
				if (model != null)
				{
					var selMgr = model.ISelectionManager;
					foreach (var body in enclosures)
					{
						model.ClearSelection2(true);

						model.Extension.SelectByID2(body.PathToComponent.FirstOrDefault(), "COMPONENT", 0, 0, 0, true, 0, null,
							(int) swSelectOption_e.swSelectOptionDefault);
						// Takes the first selected object under any mark. If SelectByID2 found
						// nothing, Component becomes null.
						body.Component = selMgr.GetSelectedObject6(1, -1) as Component2;

						model.ClearSelection2(true);
					}
				}

				return enclosures;
			}
			set
			{
				// Duplicate names are resolved before serializing. The write then saves the
				// document, and a save failure is only logged, so the stored property may be
				// unsaved.
				EnclosureUtils.ResolveNamesDuplication(value);
				SetActiveProjectProperty(PartPropertyName_EnclosureBodies, EnclosureUtils.SerializeToString(value));

				try
				{
					var document = GetCurrentDocument();
					if (document != null)
						document.Save2(true);
				}
				catch (Exception e)
				{
					errorHandlingService.Logger.Error(e, $"Failed to save document while enclusure setup due to {e.Message}");
				}
			}
		}

		/// <summary>
		/// Device is set to the document title when a body is added, so a case-insensitive match
		/// with the active document's title means the body was picked in this document.
		/// </summary>
		public bool IsCurrentDeviceEnclosure(EnclosureBody enclosure)
		{
			ModelDoc2 model = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
			if (model == null)
				return false;

			string device = enclosure?.Device;
			if (string.IsNullOrEmpty(device))
				return false;

			return device.Equals(model.GetTitle(), StringComparison.OrdinalIgnoreCase);
		}

		public bool HasAssemblyDocumentOpened
		{
			get { return GetCurrentDocument() != null; }
		}

		public string ActiveMultiboardProjectId
		{
			get { return GetActiveProjectProperty(PartPropertyName_ManagedMbaProjectGuid); }
			set { SetActiveProjectProperty(PartPropertyName_ManagedMbaProjectGuid, value); }
		}

		/// <summary>
		/// True whenever any document is active. The document type is not checked.
		/// </summary>
		public bool IsActiveDocumentSupported
		{
			get
			{
				if (SwHostingService.SwHostApp == null)
					return false;

				if (SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject != null)
					return true;

				return false;
			}
		}

		public string ActiveDocumentProjectId
		{
			get { return GetActiveProjectProperty(PartPropertyName_ManagedProjectGuid); }
			set { SetActiveProjectProperty(PartPropertyName_ManagedProjectGuid, value); }
		}

		/// <summary>
		/// Walks up the parent chain until a component's model carries a managed project guid, and
		/// returns that guid. For example, a part inside a sub-assembly whose model has guid G
		/// returns true with G. A null model reads as an empty guid, so the walk continues. It ends
		/// with false when GetParent gives null at the top.
		/// </summary>
		public static bool IsManagedComponent(Component2 component, out string projectGuid)
		{
			projectGuid = null;
			if (component == null)
				return false;

			var guid = GetDocumentCustomProperty(component.GetModelDoc2() as ModelDoc2, PartPropertyName_ManagedProjectGuid);
			if (!string.IsNullOrEmpty(guid))
			{
				projectGuid = guid;
				return true;
			}

			return IsManagedComponent(component.GetParent(), out projectGuid);
		}

		/// <summary>
		/// Selects all given features in append mode and suppresses or unsuppresses them as one
		/// edit. The selection is cleared before and after. An empty set returns without touching
		/// the selection.
		/// </summary>
		internal static void BendUnbend(ModelDoc2 modelDoc, IEnumerable<Feature> bendFeatures, bool suppress)
		{
			if (!bendFeatures.Any())
				return;

			modelDoc.ClearSelection2(true);
			foreach (Feature feature in bendFeatures)
			{
				string name, type;
				name = feature.GetNameForSelection(out type);
				modelDoc.Extension.SelectByID2(name, type, 0, 0, 0, true, 0, null,
					(int) swSelectOption_e.swSelectOptionDefault);
			}

			if (suppress)
				modelDoc.EditSuppress2();
			else
				modelDoc.EditUnsuppress2();

			modelDoc.ClearSelection2(true);
		}

		/// <summary>
		/// Toggles the bend state. The first bend feature found decides the direction: if it is
		/// unsuppressed, every bend feature is suppressed, and otherwise every one is unsuppressed.
		/// On RF20 boards the first flex region with bends fixes that direction for all flex
		/// regions, so a mixed board ends uniform. The assembly is rebuilt once, only when some
		/// bend feature was found.
		/// </summary>
		public void BendUnbendCommandExecute()
		{
			using (new ScopesLogger(errorHandlingService))
			{
				var context = GetCurrentContext();
				ModelDoc2 model = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
				if (model == null || context == null || !context.MultiRegionContext.IsRF10Board && !context.MultiRegionContext.IsRF20Board)
					return;

				bool rebuildNeeded = false;
				bool firstTime = false;

				if (context.MultiRegionContext.IsRF10Board)
				{
					var partDoc = context.BoardOutlinePart as ModelDoc2;
					var features = RigidFlexDocFeatures.GetBendFeatures(partDoc).ToList();
					if (features.Any())
					{
						var firstFeature = features.First();
						rebuildNeeded = true;
						firstTime = !firstFeature.IsSuppressed();
						BendUnbend(partDoc, features, firstTime);
					}
				}
				else if (context.MultiRegionContext.IsRF20Board)
				{
					var regionInfos =
						SwToPcbExporter.GetRegionsInfoRF20(context, null).ToList();
					var flexRegions = regionInfos.Where(r => r.BoardRegion.IsFlex);
					foreach (var regionObject in flexRegions)
					{
						var regionModel = regionObject.RegionPart;
						var features = RigidFlexDocFeatures.GetBendFeatures(regionModel).ToList();
						if (features.Any())
						{
							if (!rebuildNeeded)
							{
								var firstFeature = features.First();
								rebuildNeeded = true;
								firstTime = !firstFeature.IsSuppressed();
							}

							BendUnbend(regionModel, features, firstTime);
						}
					}
				}

				if (rebuildNeeded)
					context.Assembly.ForceRebuild2(true);
			}
		}

		/// <summary>
		/// Order of checks: an active document, then the license feature, then a refusal for a
		/// plain PCB project assembly (a managed guid without a multiboard guid, outside a
		/// multiboard context). After that, selected components become enclosure bodies and are
		/// merged into the stored list.
		/// </summary>
		public void AddEnclosureCommandExecute(bool silent = false)
		{
			using (new ScopesLogger(errorHandlingService))
			{
				ModelDoc2 document = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
				if (document == null)
					return;

				if (!serverConnectionService.IsFeatureAllowed("Melnotro_AFS_MCAD_EnclosureExchange"))
				{
					var errorMsg = LocalizedStrings.OptionIsNotAllowedByLicense;
					errorHandlingService.Logger.Warn(errorMsg);
					uiService.ShowUpgradeLicenseUi(new LicenseVm(), true);
					return;
				}

				var isMultiboard = documentService.ActiveProjectContext?.IsMultiboard ?? false;
				var activeProjectGuid = GetDocumentCustomProperty(document, PartPropertyName_ManagedProjectGuid);
				var activeMbaProjectGuid = GetDocumentCustomProperty(document, PartPropertyName_ManagedMbaProjectGuid);
				if (!isMultiboard && !string.IsNullOrEmpty(activeProjectGuid) && string.IsNullOrEmpty(activeMbaProjectGuid))
				{
					var msg = LocalizedStrings.MessageCurrentDocumentIsPCBAssemblyCannotAddToEnclosure;
					uiService.ShowWarning(msg);
					errorHandlingService.Logger.Warn(msg);
					return;
				}

				var selMgr = document.ISelectionManager;
				string documentName = document.GetTitle();

				var enclosureBodies = new List<EnclosureBody>();
				List<string> badNames = new List<string>();

				// Selection indices are 1-based, and -1 counts selections under any mark.
				for (int i = 1; i <= selMgr.GetSelectedObjectCount2(-1); i++)
				{
					if ((swSelectType_e) selMgr.GetSelectedObjectType3(i, -1) == swSelectType_e.swSelCOMPONENTS)
					{
						var comp = selMgr.GetSelectedObject6(i, -1) as Component2;
						if (comp != null)
						{
							var name = comp.Name2;
							// Keeps only the last path segment of the component name. For example,
							// "SubAsm-1/Bracket-2" becomes "Bracket-2".
							var last = name.LastIndexOf("/");
							if (last != -1)
							{
								name = name.Substring(last + 1);
							}

							string aProjectGuid;
							// Components belonging to the active project cannot be part of its own
							// enclosure. They are collected only to choose the warning text.
							if (IsManagedComponent(comp, out aProjectGuid) && ActiveProjectManagedGuid == aProjectGuid)
							{
								badNames.Add(name);
							}
							else
							{
								enclosureBodies.Add(new EnclosureBody
								{
									Name = name,
									Device = documentName,
									PathToComponent = new List<string> {comp.GetSelectByIDString()},
									Component = comp
								});
							}
						}
					}
				}

				if (!enclosureBodies.Any())
				{
					var msg = badNames.Any()
						? LocalizedStrings.MessageActiveProjectPartsForEnclosureCannotBeSelected
						: LocalizedStrings.MessagePartsForEnclosureWereNotSelected;
					uiService.ShowWarning(msg);
					errorHandlingService.Logger.Warn(msg);
					return;
				}

				// EnclosureModels is read twice, and each read reparses and reselects. The count
				// comes from the first read, and the second list receives the merge.
				var originalEnclosureCount = EnclosureModels.Count;
				var enclosures = EnclosureModels;
				foreach (var enc in enclosureBodies)
				{
					// A body is added only when no stored body has the same first path entry, so
					// reselecting an existing enclosure changes nothing.
					if (!enclosures.Any(c => c.PathToComponent.FirstOrDefault() == enc.PathToComponent.FirstOrDefault()))
					{
						enclosures.Add(enc);
					}
				}

				EnclosureModels = enclosures;
				RaiseEnclosureModelsUpdated(document.GetPathName());
				// Reading the count again reloads the list just written. The message appears only
				// when the stored list grew and silent is false.
				if (EnclosureModels.Count > originalEnclosureCount && !silent)
				{
					MessageBox.Show(isMultiboard ? LocalizedStrings.MessageEnclosureWasUpdatedForMultiboard : LocalizedStrings.MessageEnclosureWasUpdatedForPcb,
						PlatformStrings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Returns false when the active document carries a managed project guid. Otherwise it
		/// returns true as soon as one selected component has no managed ancestor.
		/// GetDocumentCustomProperty tolerates the null document, so the guid lookup can run before
		/// the null check.
		/// </summary>
		public static bool CanAddToEnclosure()
		{
			ModelDoc2 document = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
			var activeProjectGuid = GetDocumentCustomProperty(document, PartPropertyName_ManagedProjectGuid);
			if (document == null || !String.IsNullOrEmpty(activeProjectGuid))
				return false;

			var selMgr = document.ISelectionManager;

			for (int i = 1; i <= selMgr.GetSelectedObjectCount2(-1); i++)
			{
				if ((swSelectType_e) selMgr.GetSelectedObjectType3(i, -1) == swSelectType_e.swSelCOMPONENTS)
				{
					var comp2 = selMgr.GetSelectedObject6(i, -1) as Component2;
					string aProjectGuid;
					if (comp2 != null && !IsManagedComponent(comp2, out aProjectGuid))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Replaces the current selection with the first path entry of each given body, appending
		/// one after another.
		/// </summary>
		public void SelectEnclosure(List<EnclosureBody> enclosurebodies)
		{
			var document = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
			if (document == null)
			{
				var msg = LocalizedStrings.MessageCannotFindActiveDocument;
				uiService.ShowWarning(msg);
				errorHandlingService.LogWarning(msg);
				return;
			}

			var selMgr = document.ISelectionManager;
			var enclosures = EnclosureModels;

			document.ClearSelection2(true);
			foreach (var body in enclosurebodies)
			{
				document.Extension.SelectByID2(body.PathToComponent.FirstOrDefault(), "COMPONENT", 0, 0, 0, true, 0, null,
					(int) swSelectOption_e.swSelectOptionDefault);
			}
		}

		public bool CloseActiveDocument()
		{
			var document = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
			if (document != null)
			{
				SwHostingService.SwHostApp.CloseDoc(document.GetTitle());
				// Make sure active document is released
				var now = DateTime.Now;
				// TimeSpan.Seconds reaches 10 once ten seconds have elapsed, so this pumps Windows
				// messages for about ten seconds and blocks the caller meanwhile.
				while ((DateTime.Now - now).Seconds < 10)
				{
					Application.DoEvents();
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Precedence: with no host, null. With no project context, the host's active document.
		/// Otherwise the context's project assembly, which may be a sub-assembly rather than the
		/// active document.
		/// </summary>
		public ModelDoc2 GetCurrentDocument()
		{
			if (SwHostingService.SwHostApp == null)
				return null;

			if (ActiveProjectContext == null)
				return SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;

			return ActiveProjectContext.GetProjectAssembly() as ModelDoc2;
		}

		/// <summary>
		/// Saves each enclosure component's model to its own path. Bodies whose Component was not
		/// resolved by the EnclosureModels getter are skipped. On SolidWorks 2020 and later, the
		/// referenced configuration is shown and passed as the configuration to save, and SaveAs3
		/// is used. Older versions use plain SaveAs.
		/// </summary>
		public void SaveEnclouseComponents()
		{
			foreach (var body in documentService.EnclosureModels)
			{
				var comp = body.Component as Component2;
				if (comp == null)
					continue;

				var part = SwComponents.EnsureComponentResolved(comp, true);
				var pathName = comp.GetPathName();
				int errorMessage = 0, warningMessage = 0;

				if (SolidAddIn.SolidWorksVersion >= 2020)
				{
					IAdvancedSaveAsOptions advancedSaveAsOptions = null;


					SwHostingService.SwHostApp.SetUserPreferenceIntegerValue(75, 214);
					SwHostingService.SwHostApp.SetUserPreferenceToggle(787, true);

					advancedSaveAsOptions = part.Extension.GetAdvancedSaveAsOptions(7);
					advancedSaveAsOptions.ConfigurationsToSave = part.IGetConfigurationByName(comp.ReferencedConfiguration);
					part.ShowConfiguration(comp.ReferencedConfiguration);
					part.Extension.SaveAs3(pathName, (int) swSaveAsVersion_e.swSaveAsCurrentVersion,
						(int) swSaveAsOptions_e.swSaveAsOptions_Silent, null, advancedSaveAsOptions, ref errorMessage, ref warningMessage);
				}
				else
				{
					part.Extension.SaveAs(pathName, (int) swSaveAsVersion_e.swSaveAsCurrentVersion,
						(int) swSaveAsOptions_e.swSaveAsOptions_Silent, null, ref errorMessage, ref warningMessage);
				}
			}
		}

		/// <summary>
		/// The design is kept as packed JSON in an assembly property through
		/// LongStringPropertyStorage. A fresh design is fetched from the harness design service and
		/// stored when forceUpdate is set, or when nothing is stored and createIfNotExist is set.
		/// Otherwise the stored JSON is deserialized. A failed fetch is logged and returns null.
		/// </summary>
		public IHarnessDesign GetSavedHarnessDesign(ProjectData project, bool createIfNotExist, bool forceUpdate)
		{
			var assembly = hostingService.GetCurrentAssembly();
			if (assembly == null)
				return null;

			var storage = new LongStringPropertyStorage(assembly as ModelDoc2, AssemblyPropertyName_HarnessData, errorHandlingService);
			var json = storage.Load();
			if (forceUpdate || (String.IsNullOrEmpty(json) && createIfNotExist))
			{
				try
				{
					var serverSettings = new ServerSettingsLazyCache(serverSettingselneTra, serverConnectionService, errorHandlingService, false);
					var design = harnessDesignService.GetDesignData(project, serverSettings);
					var designData = StringUtilities.SerializeJsonPacked(design as HarnessDesign);
					storage.Save(designData);
					return design;
				}
				catch (Exception e)
				{
					errorHandlingService.Logger.Error(e, "Cannot obtain the design to show wires length table");
					return null;
				}
			}
			else
			{
				return StringUtilities.DeserializeJsonPacked<HarnessDesign>(json);
			}
		}

		/// <summary>
		/// Overwrites the stored design on the current assembly. With no assembly open, nothing is
		/// written.
		/// </summary>
		public void UpdateSavedHarnessDesign(IHarnessDesign design)
		{
			var assembly = hostingService.GetCurrentAssembly() as ModelDoc2;
			if (assembly == null)
				return;

			var designData = StringUtilities.SerializeJsonPacked(design as HarnessDesign);
			var storage = new LongStringPropertyStorage(assembly, AssemblyPropertyName_HarnessData, errorHandlingService);
			storage.Save(designData);
		}

		/// <summary>
		/// Converts board coordinates with SwUnitConverter.PcbToSw, then multiplies by the user
		/// length unit's conversion factor. For example, a converted 0.001 with factor 1000 gives
		/// 1. It returns double.MinValue when no document is active.
		/// </summary>
		public double AdToMcad(long coordsValue)
		{
			double conversionFactor;
			var unitsString = GetUserUnits(out conversionFactor);

			if (String.IsNullOrEmpty(unitsString))
				return double.MinValue;

			var result = (SwUnitConverter.PcbToSw(coordsValue) * conversionFactor);
			return result;
		}

		/// <summary>
		/// Inverse of AdToMcad: it divides by the conversion factor before converting. For example,
		/// 1 with factor 1000 passes 0.001 to SwToPcbLong. It returns long.MinValue when no
		/// document is active.
		/// </summary>
		public long McadToAd(double value)
		{
			double conversionFactor;
			var unitsString = GetUserUnits(out conversionFactor);

			if (String.IsNullOrEmpty(unitsString))
				return long.MinValue;

			var mcadInCurrentUnits = value / conversionFactor;
			var result = SwUnitConverter.SwToPcbLong(mcadInCurrentUnits);
			return result;
		}

		/// <summary>
		/// Reads the active document's length unit. With no active document the factor is 0 and
		/// null is returned, and the callers test that null before dividing or multiplying.
		/// </summary>
		public static string GetUserUnits(out double conversionFactor)
		{
			conversionFactor = 0;
			var document = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;
			if (document == null)
				return null;

			var userUnit = (UserUnit) document.GetUserUnit((int) swUserUnitsType_e.swLengthUnit);
			conversionFactor = userUnit.GetConversionFactor();
			var unitsString = userUnit.GetUnitsString(true);

			return unitsString;
		}
	}
}
