/*
 * Hosts a Windows Forms design surface: one object acts as container, designer host, component
 * change service, extender registry and UI service for the components placed on a host control.
 * Components enter through Add, which gives each a site and a designer, and leave through Remove;
 * both run inside a transaction, and the outermost transaction opens a ComponentTracker undo unit
 * that CloseTransaction keeps or rolls back. While active, a ParentAppearanceMirror root component
 * stands in for the host control, and the host's top-level controls are moved under it by
 * InitializeRootView or ReloadDesignSurface and moved back by DisposeRootView or
 * ClearDesignSurface. Layouts are read and written as indented text lines, as XML elements, or
 * through ClipboardPaster, with the loading flag silencing change and transaction notifications
 * meanwhile.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace Spire.Designer
{
	/// <summary>
	/// Every event of the implemented services is backed by a private delegate field below and
	/// raised directly by the method that changes state; the constructor publishes this same object
	/// under several service types, so designers and services reach it through GetService rather
	/// than by reference.
	/// </summary>
	internal class DesignerHost : IDesignerHost, IContainer, IComponentChangeService, IDesignerEventService, IExtenderProviderService, IExtenderListService, IUIService
	{
		/// <summary>
		/// Registered extender providers; AddExtenderProvider rejects duplicates, so each provider
		/// appears at most once.
		/// </summary>
		ArrayList extenderProviders;
		/// <summary>
		/// Member name recorded by OnComponentChanging; OnComponentChanged compares against it to
		/// decide whether changingValue is the true old value. Only one pending change is
		/// remembered at a time.
		/// </summary>
		string changingMemberName;
		/// <summary>
		/// Value of the member read just before the change, captured through its property
		/// descriptor in OnComponentChanging.
		/// </summary>
		object changingValue;
		/// <summary>
		/// Maps each sited component to its ComponentSite; GetDesigner, Components and Dispose all
		/// read from it. Hashtable enumeration order is not insertion order.
		/// </summary>
		Hashtable sites;
		/// <summary>
		/// Mirror of the host control that serves as the root component while designing; null when
		/// the surface is inactive or after DisposeRootView or ClearDesignSurface.
		/// </summary>
		ParentAppearanceMirror rootComponent;
		ServiceContainer serviceContainer;
		FormDesigner formDesigner;
		/// <summary>
		/// Returned as IUIService.Styles; ReloadDesignSurface clears and refills it.
		/// </summary>
		Hashtable styles;
		ContainerControl hostControl;
		/// <summary>
		/// Set by Activate and cleared by Deactivate. It decides whether new controls are created
		/// through CreateComponent (sited, with a designer) and whether the host control is swapped
		/// for rootComponent when walking children.
		/// </summary>
		bool active;
		/// <summary>
		/// While true, OnComponentChanging and OnComponentChanged return at once, and
		/// CreateTransaction and CloseTransaction raise no events and touch no undo units.
		/// </summary>
		bool loading;
		/// <summary>
		/// Stack of open transactions with the innermost last; a count of zero means no transaction
		/// is open, and a count of one marks the outermost.
		/// </summary>
		ArrayList transactions;
		/// <summary>
		/// Undo units, one per outermost transaction. Units at indices up to undoIndex can be
		/// undone; those after it can be redone.
		/// </summary>
		ArrayList undoUnits;
		/// <summary>
		/// Index of the newest applied undo unit; ReloadDesignSurface sets it to -1, meaning
		/// nothing can be undone.
		/// </summary>
		int undoIndex;
		/// <summary>
		/// True while an undo unit is replayed, so transactions opened by the replayed changes
		/// neither create nor roll back undo units.
		/// </summary>
		bool undoing;
		/// <summary>
		/// View control of the root designer, docked inside the host control while a root view
		/// exists.
		/// </summary>
		Control rootView;

		/// <summary>
		/// Delegate fields behind the explicitly implemented events; each is null without
		/// subscribers, which is why every raise checks for null first.
		/// </summary>
		EventHandler activated;
		EventHandler deactivated;
		EventHandler loadComplete;
		DesignerTransactionCloseEventHandler transactionClosed;
		DesignerTransactionCloseEventHandler transactionClosing;
		EventHandler transactionOpened;
		EventHandler transactionOpening;
		ComponentEventHandler componentAdded;
		ComponentEventHandler componentAdding;
		ComponentEventHandler componentRemoving;
		ComponentEventHandler componentRemoved;
		ComponentChangingEventHandler componentChanging;
		ComponentChangedEventHandler componentChanged;
		ComponentRenameEventHandler componentRename;
		DesignerEventHandler designerDisposed;
		DesignerEventHandler designerCreated;
		ActiveDesignerEventHandler activeDesignerChanged;
		EventHandler selectionChanged;

		internal ContainerControl GetHostControl() {
			return hostControl;
		}

		// While designing, the designed form is the root component that mirrors the host control.
		internal ContainerControl DesignedForm => rootComponent != null ? rootComponent : hostControl;

		/// <summary>
		/// Same value as GetUndoCount, exposed as a property.
		/// </summary>
		internal int UndoCount => GetUndoCount();

		internal IComponent GetRootComponent() => rootComponent;

		internal IContainer GetContainer() => this;

		/// <summary>
		/// Moves the Closed subscription from the form holding the previous host control to the
		/// form holding the new one, so OnHostFormClosed reacts only to the current host's form.
		/// FindForm returns null for a control not placed on a form, and then nothing is
		/// subscribed. Passing null only unsubscribes and clears the host.
		/// </summary>
		internal void SetHostControl(ContainerControl control)
		{
			if (this.hostControl != null) {
				Form oldForm;
				if (this.hostControl is Form) {
					oldForm = (Form)hostControl;
				}
				else {
					oldForm = hostControl.FindForm();
				}
				if (oldForm != null) {
					oldForm.Closed -= new EventHandler(this.OnHostFormClosed);
				}
			}
			if (control != null) {
				Form f;
				if (control is Form) {
					f = (Form)control;
				}
				else {
					f = control.FindForm();
				}
				if (f != null) {
					f.Closed += new EventHandler(OnHostFormClosed);
				}
			}
			// Stored after the event wiring, so the old host is still known when its form is
			// unsubscribed above.
			this.hostControl = control;
		}

		internal FormDesigner GetFormDesigner() {
			return formDesigner;
		}

		internal void SetFormDesigner(FormDesigner designer) {
			this.formDesigner = designer;
		}

		#region IDesignerHost

		IContainer IDesignerHost.Container {
			get {
				return this;
			}
		}

		IComponent IDesignerHost.RootComponent {
			get {
				return rootComponent;
			}
		}

		string IDesignerHost.RootComponentClassName {
			get {
				return rootComponent.GetType().ToString();
			}
		}

		/// <summary>
		/// Counts nested transactions too, so it stays true until the outermost one closes.
		/// </summary>
		bool IDesignerHost.InTransaction {
			get {
				return transactions.Count > 0;
			}
		}

		string IDesignerHost.TransactionDescription {
			get {
				if (((IDesignerHost)this).InTransaction)
				{
					// Description of the innermost, most recently created transaction.
					return ((DesignerTransaction)transactions[transactions.Count - 1]).Description;
				}
				return null;
			}
		}

		/// <summary>
		/// The cast holds because CreateTransaction is the only code that adds to transactions, and
		/// it always adds DesignerTransactionImpl instances.
		/// </summary>
		public virtual DesignerTransactionImpl GetActiveTransaction()
		{
			if (((IDesignerHost)this).InTransaction)
			{
				return (DesignerTransactionImpl)transactions[transactions.Count - 1];
			}
			return null;
		}

		bool IDesignerHost.Loading {
			get {
				return loading;
			}
		}

		/// <summary>
		/// Units at indices 0 through undoIndex are undoable; for example undoIndex 2 gives 3, and
		/// undoIndex -1 gives 0.
		/// </summary>
		internal int GetUndoCount() {
			return undoIndex + 1;
		}

		/// <summary>
		/// Units after undoIndex are redoable; with 5 units and undoIndex 2 this gives 5 - 2 - 1 =
		/// 2.
		/// </summary>
		internal int GetRedoCount() {
			return undoUnits.Count - undoIndex - 1;
		}

		ComponentCollection IContainer.Components {
			get {
				// Builds a fresh snapshot array on every call, so later adds and removes do not
				// change a collection already returned.
				IComponent[] components = new IComponent[sites.Count];
				int i = 0;

				foreach (ComponentSite site in sites.Values) {
					components[i++] = site.Component;
				}
				return new ComponentCollection(components);
			}
		}
		
		DesignerCollection IDesignerEventService.Designers {
			get {
				// This host reports itself as the only designer and, below, as the active one.
				IDesignerHost[] designers = new IDesignerHost[1];
				designers[0] = this;
				return new DesignerCollection(designers);
			}
		}

		IDesignerHost IDesignerEventService.ActiveDesigner {
			get {
				return this;
			}
		}

		IDictionary IUIService.Styles {
			get {
				return styles;
			}
		}

		/// <summary>
		/// Every event accessor in this file is marked Synchronized, which locks on this instance,
		/// so subscribing and unsubscribing from different threads do not corrupt the delegate
		/// fields.
		/// </summary>
		event EventHandler IDesignerHost.Activated {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				activated += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				activated -= value;
			}
		}

		event EventHandler IDesignerHost.Deactivated {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				deactivated += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				deactivated -= value;
			}
		}

		event EventHandler IDesignerHost.LoadComplete {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				loadComplete += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				loadComplete -= value;
			}
		}

		event DesignerTransactionCloseEventHandler IDesignerHost.TransactionClosed {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				transactionClosed += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				transactionClosed -= value;
			}
		}

		event DesignerTransactionCloseEventHandler IDesignerHost.TransactionClosing {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				transactionClosing += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				transactionClosing -= value;
			}
		}

		event EventHandler IDesignerHost.TransactionOpened {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				transactionOpened += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				transactionOpened -= value;
			}
		}

		event EventHandler IDesignerHost.TransactionOpening {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				transactionOpening += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				transactionOpening -= value;
			}
		}

		#endregion

		#region IComponentChangeService

		/// <summary>
		/// Raised by Add, Remove, OnComponentChanging and OnComponentChanged; the change events are
		/// skipped while loading.
		/// </summary>
		event ComponentEventHandler IComponentChangeService.ComponentAdded {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				componentAdded += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				componentAdded -= value;
			}
		}

		event ComponentEventHandler IComponentChangeService.ComponentAdding {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				componentAdding += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				componentAdding -= value;
			}
		}

		event ComponentEventHandler IComponentChangeService.ComponentRemoving {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				componentRemoving += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				componentRemoving -= value;
			}
		}

		event ComponentEventHandler IComponentChangeService.ComponentRemoved {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				componentRemoved += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				componentRemoved -= value;
			}
		}

		event ComponentChangingEventHandler IComponentChangeService.ComponentChanging {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				componentChanging += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				componentChanging -= value;
			}
		}

		event ComponentChangedEventHandler IComponentChangeService.ComponentChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				componentChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				componentChanged -= value;
			}
		}

		event ComponentRenameEventHandler IComponentChangeService.ComponentRename {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				componentRename += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				componentRename -= value;
			}
		}
		
		#endregion

		#region IDesignerEventService

		event DesignerEventHandler IDesignerEventService.DesignerDisposed {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				designerDisposed += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				designerDisposed -= value;
			}
		}

		event DesignerEventHandler IDesignerEventService.DesignerCreated {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				designerCreated += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				designerCreated -= value;
			}
		}

		event ActiveDesignerEventHandler IDesignerEventService.ActiveDesignerChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				activeDesignerChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				activeDesignerChanged -= value;
			}
		}

		/// <summary>
		/// Raised by OnSelectionChanged whenever the SelectionService created in the constructor
		/// reports a change.
		/// </summary>
		event EventHandler IDesignerEventService.SelectionChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				selectionChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				selectionChanged -= value;
			}
		}
		
		#endregion

		public DesignerHost()
		{
			/**
			 * Initialize our service Hashtable (for when people ask us for
			 * services) and our private variables.
			 */
			active = false;
			// Created without a parent, so GetService answers only the types registered here and
			// through the AddService overloads.
			serviceContainer = new ServiceContainer();
			sites = new Hashtable();
			styles = new Hashtable();
			transactions = new ArrayList();
			undoUnits = new ArrayList();
			extenderProviders = new ArrayList();
			undoing = false;

			/** Publish our built-in services. */
			SelectionService ss = new SelectionService(this);
			((ISelectionService)ss).SelectionChanged += new EventHandler(OnSelectionChanged);

			// This object itself is registered under each of its own interfaces, so a lookup for
			// any of them returns the host.
			serviceContainer.AddService(typeof(IDesignerHost), this);
			serviceContainer.AddService(typeof(IContainer), this);
			serviceContainer.AddService(typeof(IComponentChangeService), this);
			serviceContainer.AddService(typeof(ISelectionService), ss);
			serviceContainer.AddService(typeof(IDesignerEventService), this);
			serviceContainer.AddService(typeof(IExtenderProviderService), this);
			serviceContainer.AddService(typeof(IExtenderListService), this);
			serviceContainer.AddService(typeof(ITypeDescriptorFilterService), new TypeFilterService(this));
			serviceContainer.AddService(typeof(INameCreationService), new NameCreationService());
			serviceContainer.AddService(typeof(IMenuCommandService), new DesignerMenuCommandService(this));
			serviceContainer.AddService(typeof(ITypeResolutionService), new CachingTypeResolutionService());
			serviceContainer.AddService(typeof(IUIService), this);
			serviceContainer.AddService(typeof(IDesignerSerializationManager), new DesignerSerializationManager(this));
			serviceContainer.AddService(typeof(IDesignerSerializationService), new DesignerSerializationService(this));
			serviceContainer.AddService(typeof(IEventBindingService), new FormEventBindingService(this));

			/**
			 * Add built-in extenders 
			 */
			// The runtime before 2.0 has no native support for extenders, so manually
			// register the native extenders.
			if (Environment.Version.Major < 2) {
				// Runs only on runtimes whose major version is below 2; it relies on
				// IExtenderProviderService being registered above, so it must stay after the
				// service registrations.
				AddNativeExtenders(this);
			}
		}

		/// <summary>
		/// This method adds native extender providers to our own host.
		/// Newer runtimes have native support for this, older ones need
		/// these providers registered manually.
		/// </summary>
		private void AddNativeExtenders(IDesignerHost host)
		{
			// Resolves through the host's service container, which returns this object.
			IExtenderProviderService epService = (IExtenderProviderService)(host.GetService(typeof(IExtenderProviderService)));
			epService.AddExtenderProvider(new NameExtender());
		}

		#region Form Loader Events

		/// <summary>
		/// Reads the whole file into lines, applies the property lines after the first line to the
		/// host control, then builds child controls from where those property lines stop. The first
		/// line is skipped because SaveToFile writes a header there. Nothing happens without a host
		/// control; selection is cleared first and loading stays set until the controls are built,
		/// after which LoadComplete is raised.
		/// </summary>
		internal void LoadFromFile(string resFile)
		{
			StringCollection sc;
			StreamReader fsr;
			Control selCont;
			int pos;
			Stack s;

			selCont = hostControl;
			if (selCont == null) {
				return;
			}

			ISelectionService selForm = (ISelectionService)GetService(typeof(ISelectionService));
			selForm.SetSelectedComponents(null);
			loading = true;
			sc = new StringCollection();
			fsr = new StreamReader(resFile);

			try {
				// Reads line by line until Peek reports no more characters.
				while (fsr.Peek() > 0) {
					sc.Add(fsr.ReadLine());
				}
			}
			finally {
				if (fsr != null) {
					fsr.Close();
					fsr = null;
				}
			}
			// Returns the index of the first line that ends the host's property block, which is
			// where BuildControls starts.
			pos = ReadPropertyLines(selCont, ref sc, 1);
			s = new Stack();
			// When active, the host's children live under rootComponent after AttachControls, so
			// loaded children are matched and added there.
			if (selCont == hostControl && active) {
				s.Push(rootComponent);
			}
			else {
				s.Push(selCont);
			}
			// With isForm false, an existing child of the same name is reused and only its
			// properties are updated.
			BuildControls(ref s, ref sc, pos, false, false);
			loading = false;

			if (loadComplete != null) {
				loadComplete(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Writes a header line holding the host type's assembly-qualified name and the host's
		/// name, then the collected property and control lines, then a closing line. LoadFromFile
		/// expects this layout and skips the header.
		/// </summary>
		internal void SaveToFile(string resFile)
		{
			StringCollection sc;
			StreamWriter fsw;
			Control cont;

			cont = hostControl;
			if (cont == null) {
				return;
			}

			sc = new StringCollection();
			// Prefix 1 gives the host's own properties one level of indent.
			CollectControlLines(cont, 1, ref sc);
			fsw = new StreamWriter(resFile);

			try {
				fsw.WriteLine(Module.DecryptString("", 13) +
					cont.GetType().AssemblyQualifiedName +
					Module.DecryptString("", 13) + cont.Name);
				foreach (string sz in sc) {
					fsw.WriteLine(sz);
				}
				fsw.WriteLine(Module.DecryptString("", 13));
			}
			finally {
				if (fsw != null) {
					fsw.Close();
					fsw = null;
				}
			}
		}

		/// <summary>
		/// Reads the child elements of the current element as property-name and text pairs,
		/// assigning each to a matching property of baseControl. It stops at the end element of the
		/// element it started on, or at an element carrying the control-type attribute, leaving the
		/// reader on that nested control element so DeserializeControls can take it. Empty elements
		/// and names with no matching property are skipped.
		/// </summary>
		internal void ReadProperties(Control baseControl, ref XmlReader reader)
		{
			string elementName = reader.Name;
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(baseControl);

			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName) {
					return;
				}
				if (reader.NodeType != XmlNodeType.Element) {
					continue;
				}
				if (reader.HasAttributes && reader.GetAttribute(Module.DecryptString("", 13)) != null) {
					// a nested control starts here
					reader.MoveToElement();
					return;
				}
				if (reader.IsEmptyElement) {
					continue;
				}

				string sname = reader.Name;
				PropertyDescriptor pdesc = props.Find(sname, false);
				if (pdesc == null) {
					continue;
				}
				// The value must follow directly as a text node; any other node ends the property
				// block.
				if (!reader.Read()) {
					return;
				}
				if (reader.NodeType != XmlNodeType.Text) {
					return;
				}

				// Converts the text with the property type's TypeConverter; when no converter
				// accepts strings and the property is typed object, the raw text is assigned
				// instead and any failure is ignored.
				object value = ConvertFromString(pdesc.PropertyType, reader.Value);
				if (value != null) {
					pdesc.SetValue(baseControl, value);
				}
				else if (pdesc.PropertyType == typeof(object)) {
					try {
						pdesc.SetValue(baseControl, reader.Value);
					}
					catch {
					}
				}
				// Steps from the text node onto the property's end element before the loop reads
				// on.
				reader.Read();
			}
		}

		/// <summary>
		/// Skips the rest of the element the reader is inside by counting nesting depth, then reads
		/// one node past its end element and reports whether the reader still has data. For
		/// example, inside a with a child b: reading b raises depth to 2, its end element lowers it
		/// to 1, and the end element of a then ends the skip.
		/// </summary>
		private bool SkipElement(ref XmlReader reader)
		{
			int depth = 1;

			while (reader.Read()) {
				// Stops once the reader has left the interactive state, at end of file or after an
				// error.
				if (reader.ReadState != ReadState.Interactive) {
					return false;
				}
				if (reader.NodeType == XmlNodeType.EndElement) {
					if (depth == 1) {
						return reader.Read();
					}
					depth--;
				}
				else if (reader.NodeType == XmlNodeType.Element) {
					depth++;
				}
			}
			return false;
		}

		/// <summary>
		/// Walks the XML, treating each element as a control whose name is the element name and
		/// whose type comes from an attribute. An existing child of that name under the control on
		/// top of the stack is reused, otherwise one is created and added; it is then pushed, its
		/// properties read, and optionally added to the selection. End elements pop the stack.
		/// Elements whose type cannot be created are skipped whole.
		/// </summary>
		internal void DeserializeControls(ref Stack controlStack, ref XmlReader reader, bool selectControls)
		{
			ISelectionService formDesignerService;
			ICollection selectedComponents;
			Control[] controlsToSelect;

			while (reader.ReadState == ReadState.Interactive) {
				if (reader.NodeType == XmlNodeType.Element) {
					string controlName = reader.Name;
					string controlType = reader.GetAttribute(Module.DecryptString("", 17));
					// The top of the stack is the current parent, so the caller must push the
					// starting parent before calling.
					Control currentParent = (Control)controlStack.Peek();
					Control currentControl = FindControl(currentParent.Controls, controlName);
					Control pushControl;

					if (currentControl == null) {
						currentControl = CreateControl(controlType, controlName);
						if (currentControl == null) {
							if (SkipElement(ref reader)) {
								continue;
							}
							return;
						}
						currentParent.Controls.Add(currentControl);
					}

					// When active, the host control is replaced by rootComponent so that nested
					// controls are added to the mirror.
					if (currentControl == hostControl && active) {
						pushControl = rootComponent;
					}
					else {
						pushControl = currentControl;
					}
					controlStack.Push(pushControl);
					ReadProperties(currentControl, ref reader);

					// Appends the control to the current selection and replaces the selection with
					// the result, so controls read in one pass end up selected together.
					if (selectControls) {
						formDesignerService = (ISelectionService)GetService(typeof(ISelectionService));
						selectedComponents = formDesignerService.GetSelectedComponents();
						controlsToSelect = new Control[selectedComponents.Count + 1];
						selectedComponents.CopyTo(controlsToSelect, 0);
						controlsToSelect[selectedComponents.Count] = currentControl;
						formDesignerService.SetSelectedComponents(controlsToSelect, SelectionTypes.Replace);
					}
					reader.Read();
				}
				else if (reader.NodeType == XmlNodeType.EndElement) {
					// Guarded so an unbalanced end element cannot pop an empty stack.
					if (controlStack.Count != 0) {
						controlStack.Pop();
					}
					if (!reader.Read()) {
						return;
					}
				}
				else {
					reader.Read();
				}
			}
		}

		/// <summary>
		/// Tears down the root view, clears the selection, pastes the code into the host control
		/// and rebuilds the root view. The rebuild sits in finally so the surface is restored even
		/// when pasting throws; InitializeRootView re-attaches the pasted controls to a new mirror
		/// only when active. LoadComplete follows once loading is cleared.
		/// </summary>
		public void LoadFromText(string code)
		{
			if (hostControl == null) {
				return;
			}

			loading = true;
			try {
				DisposeRootView();
				((ISelectionService)GetService(typeof(ISelectionService))).SetSelectedComponents(null);
				ClipboardPaster paster = new ClipboardPaster(this);
				paster.TargetControl = hostControl;
				paster.Paste(code);
			}
			finally {
				InitializeRootView();
			}
			loading = false;

			if (loadComplete != null) {
				loadComplete(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Pastes the current element, taken whole with ReadOuterXml, which also advances the
		/// reader past it. Unlike LoadFromText, the paster gets no TargetControl and the root view
		/// is left as it is.
		/// </summary>
		public void LoadFromXmlReader(ref XmlReader reader)
		{
			if (hostControl == null) {
				return;
			}

			loading = true;
			((ISelectionService)GetService(typeof(ISelectionService))).SetSelectedComponents(null);
			ClipboardPaster paster = new ClipboardPaster(this);
			paster.Paste(reader.ReadOuterXml());
			loading = false;

			if (loadComplete != null) {
				loadComplete(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Writes one element per control named after the control, with an attribute holding its
		/// assembly-qualified type name, then one child element per writable property whose string
		/// form is non-empty, then its child controls recursively. A control without a name is
		/// given one from INameCreationService and keeps it afterwards.
		/// </summary>
		internal void WriteControl(Control baseControl, ref XmlWriter writer)
		{
			string controlName = baseControl.Name;
			if (controlName.Length == 0) {
				INameCreationService nameService = (INameCreationService)GetService(typeof(INameCreationService));
				controlName = nameService.CreateName(this, baseControl.GetType());
				baseControl.Name = controlName;
			}

			// The name passes through a string replacement before it becomes the element name.
			controlName = controlName.Replace(Module.DecryptString("", 0), Module.DecryptString("", 0));
			writer.WriteStartElement(controlName);
			writer.WriteAttributeString(Module.DecryptString("", 0), baseControl.GetType().AssemblyQualifiedName);

			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(baseControl);
			foreach (PropertyDescriptor pdesc in props) {
				// A property whose getter or converter throws is skipped alone, without stopping
				// the rest.
				try {
					object value = pdesc.GetValue(baseControl);
					if (value == null || pdesc.IsReadOnly) {
						continue;
					}
					string text = ConvertToString(value);
					if (text != null && text != "") {
						writer.WriteElementString(pdesc.Name, text);
					}
				}
				catch (Exception) {
				}
			}

			// While active, the host's top-level controls sit under rootComponent, so children are
			// read from there.
			if (active && baseControl == hostControl) {
				baseControl = rootComponent;
			}

			// Container controls other than forms and the mirror are written without children, as
			// leaves; AttachControls likewise does not descend into them.
			if (baseControl is ContainerControl && !(baseControl is Form) && !(baseControl is ParentAppearanceMirror)) {
				writer.WriteEndElement();
				return;
			}

			foreach (Control child in baseControl.Controls) {
				WriteControl(child, ref writer);
			}
			writer.WriteEndElement();
		}

		public void WriteXmlDocument(ref XmlWriter writer, bool isForm)
		{
			if (hostControl == null) {
				return;
			}

			// Serializes the host through ControlXmlSerializer, then reloads the document from
			// markup built around the root element's name and deep-imports each child of the
			// serialized root into it before saving to the writer.
			XmlDocument doc = new XmlDocument();
			ControlXmlSerializer ser = new ControlXmlSerializer();
			XmlElement rootElement = ser.SerializeHostAdapter(doc, this, isForm);
			doc.LoadXml(Module.DecryptString("", 11) + rootElement.Name + Module.DecryptString("", 11));

			foreach (XmlNode currentNode in rootElement.ChildNodes) {
				// ImportNode with deep true copies each node and its subtree into the reloaded
				// document, so it can be appended there.
				doc.DocumentElement.AppendChild(doc.ImportNode(currentNode, true));
			}
			doc.Save(writer);
		}

		/// <summary>
		/// Wraps WriteControl for the host in start and end document calls and flushes; the writer
		/// is left open for the caller.
		/// </summary>
		public void WriteDocument(ref XmlWriter writer)
		{
			Control cont = hostControl;
			if (cont == null) {
				return;
			}
			writer.WriteStartDocument();
			WriteControl(cont, ref writer);
			writer.WriteEndDocument();
			writer.Flush();
		}

		#endregion

		/// <summary>
		/// Re-raises the selection service's event with this host as sender.
		/// </summary>
		private void OnSelectionChanged(object sender, System.EventArgs e) {
			if (selectionChanged != null) {
				selectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called by the Forms Designer to transition the document
		/// to the Activated state.  This raises the Activated event.
		/// </summary>
		public virtual void Activate() {
			// Set before the Activated event, so handlers already see the surface as active.
			active = true;

			ContainerControl designSurface = GetHostControl();
			if (designSurface != null) {
				// Focus is only requested once the host has a window handle.
				if (designSurface.IsHandleCreated) {
					designSurface.Focus();
				}
			}

			if (activated != null) {
				activated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the active flag and raises Deactivated; ClearDesignSurface calls it after the
		/// mirror is destroyed.
		/// </summary>
		private void Deactivate()
		{
			/* Make sure we are no longer "active" */
			active = false;

			if (deactivated != null) {
				deactivated(this, EventArgs.Empty);
			}
		}

		#region IDesignerHost

		/// <summary>
		/// Creates a new transaction.  Callers will use this method for doing things like creating
		/// undoable units.   Stucture creators will use this to group together several operations
		/// into one logical unit.
		/// </summary>
		public virtual DesignerTransaction CreateTransaction(string description)
		{
			// Raises TransactionOpening and TransactionOpened only for the outermost transaction
			// and never while loading. The outermost transaction also begins a new undo unit
			// unless an undo or redo is replaying, discarding any redo units first. For example,
			// with 4 units and undoIndex 1, the two redo units are removed, the new unit goes to
			// index 2 and undoIndex becomes 2.
			DesignerTransaction t = null;
			if (!loading && transactions.Count == 0) {
				if (transactionOpening != null) {
					transactionOpening(this, EventArgs.Empty);
				}
			}

			if (description == null) {
				t = new DesignerTransactionImpl(this);
			} else {
				t = new DesignerTransactionImpl(this, description);
			}
			transactions.Add(t);

			// Nested transactions and those opened while loading get no events and no undo unit;
			// the outermost one owns the unit.
			if (loading || transactions.Count != 1) {
				return t;
			}

			if (transactionOpened != null) {
				transactionOpened(this, EventArgs.Empty);
			}

			if (undoing) {
				return t;
			}

			/* Build our undo unit */
			// Clear out the list after the save pointer because we are going
			// to add a new undo unit.
			while (GetRedoCount() > 0) {
				undoUnits.RemoveAt(undoUnits.Count - 1);
			}
			ComponentTracker u = new ComponentTracker(this);
			undoUnits.Add(u);
			undoIndex = undoUnits.Count - 1;
			// Attach starts recording changes into the unit; CloseTransaction detaches it when the
			// outermost transaction closes.
			u.Attach();

			return t;
		}

		/// <summary>
		/// Instantiates the class through its parameterless constructor and returns null on any
		/// failure instead of throwing. A null name is generated by INameCreationService, or is the
		/// class name when that service is gone, and Add then sites the component. If Add finds no
		/// designer, the component is returned without being recorded in sites.
		/// </summary>
		public virtual IComponent CreateComponent(Type componentClass, string name)
		{
			IComponent component;
			try {
				component = (IComponent)Activator.CreateInstance(componentClass);
			}
			catch {
				return null;
			}

			if (name == null) {
				INameCreationService nameService = (INameCreationService)GetService(typeof(INameCreationService));
				if (nameService == null) {
					name = componentClass.Name;
				}
				else {
					name = nameService.CreateName(this, componentClass);
				}
			}

			Add(component, name);
			return component;
		}

		/// <summary>
		/// Components not sited in this container are ignored; Remove disposes the designer and
		/// clears the site before the component itself is disposed.
		/// </summary>
		public virtual void DestroyComponent(IComponent component)
		{
			if (component.Site == null) {
				return;
			}
			if (component.Site.Container != this) {
				return;
			}
			Remove(component);
			component.Dispose();
		}

		/// <summary>
		/// Returns null for unsited components, components of another container, and components
		/// with no recorded site.
		/// </summary>
		public virtual IDesigner GetDesigner(IComponent component)
		{
			if (component.Site == null) {
				return null;
			}
			if (component.Site.Container != this) {
				return null;
			}
			ComponentSite site = (ComponentSite)sites[component];
			if (site == null) {
				return null;
			}
			return site.Designer;
		}

		/// <summary>
		/// Prefers the registered ITypeResolutionService and falls back to Type.GetType only if
		/// that service has been removed.
		/// </summary>
		public virtual Type GetType(string typeName)
		{
			ITypeResolutionService typeService = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
			if (typeService == null) {
				return Type.GetType(typeName);
			}
			return typeService.GetType(typeName);
		}

		public virtual IComponent CreateComponent(Type componentClass)
		{
			return CreateComponent(componentClass, null);
		}

		public virtual DesignerTransaction CreateTransaction()
		{
			return CreateTransaction(null);
		}

		#endregion

		#region IServiceContainer

		/// <summary>
		/// The service methods forward to the internal container; since it has no parent, a
		/// promoted service is registered here as well.
		/// </summary>
		public virtual void AddService(Type serviceType, object serviceInstance)
		{
			serviceContainer.AddService(serviceType, serviceInstance);
		}

		public virtual void AddService(Type serviceType, object serviceInstance, bool promote)
		{
			serviceContainer.AddService(serviceType, serviceInstance, promote);
		}

		public virtual void AddService(Type serviceType, ServiceCreatorCallback callback)
		{
			serviceContainer.AddService(serviceType, callback);
		}

		public virtual void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
		{
			serviceContainer.AddService(serviceType, callback, promote);
		}

		public virtual void RemoveService(Type serviceType)
		{
			serviceContainer.RemoveService(serviceType);
		}

		public virtual void RemoveService(Type serviceType, bool promote)
		{
			serviceContainer.RemoveService(serviceType, promote);
		}

		public virtual object GetService(Type serviceType)
		{
			return serviceContainer.GetService(serviceType);
		}

		#endregion

		#region IComponentChangeService

		/// <summary>
		/// Ignored while loading. The reported old value is the one captured by OnComponentChanging
		/// when the member names match, otherwise the oldValue given. For example, after
		/// OnComponentChanging(button, Text) captured "A", OnComponentChanged(button, Text, null,
		/// "B") reports "A" to "B".
		/// </summary>
		public virtual void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
		{
			if (loading) {
				return;
			}

			object previousValue = (changingMemberName == null || member == null || changingMemberName != member.Name) ? oldValue : changingValue;
			ComponentChangedEventArgs ce = new ComponentChangedEventArgs(component, member, previousValue, newValue);
			if (componentChanged != null) {
				componentChanged(this, ce);
			}

			// For the member whose name matches this fixed string, a rename event is raised and,
			// for controls, the new value is written to Control.Name; both happen only when a
			// ComponentRename handler is attached.
			if (member != null && member.Name == Module.DecryptString("", 8)) {
				if (componentRename != null) {
					componentRename(this, new ComponentRenameEventArgs(component, (string)oldValue, (string)newValue));
					if (component is Control) {
						(component as Control).Name = (string)newValue;
					}
				}
			}
		}

		/// <summary>
		/// Records the member's name and current value before raising ComponentChanging, so the
		/// later OnComponentChanged can report the true old value. A null member clears the
		/// recorded name.
		/// </summary>
		public virtual void OnComponentChanging(object component, MemberDescriptor member)
		{
			if (loading) {
				return;
			}

			if (member == null) {
				changingMemberName = null;
			}
			else {
				changingMemberName = member.Name;
				PropertyDescriptor pdesc = TypeDescriptor.GetProperties(component).Find(member.Name, false);
				if (pdesc != null) {
					changingValue = pdesc.GetValue(component);
				}
			}

			ComponentChangingEventArgs ce = new ComponentChangingEventArgs(component, member);
			if (componentChanging != null) {
				componentChanging(this, ce);
			}
		}

		#endregion

		#region Undo

		/// <summary>
		/// Replays the unit at undoIndex backwards and steps back one. For example, with 3 units
		/// and undoIndex 2, unit 2 is undone, undoIndex becomes 1 and one redo becomes available.
		/// The undoing flag keeps the replayed changes from opening new undo units.
		/// </summary>
		internal bool Undo()
		{
			if (undoIndex >= 0 && undoIndex < undoUnits.Count) {
				undoing = true;
				((ComponentTracker)undoUnits[undoIndex]).UndoAll();
				undoing = false;
				undoIndex--;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Steps forward one unit and reapplies it; returns false when no unit lies after
		/// undoIndex.
		/// </summary>
		internal bool Redo()
		{
			if (undoIndex >= undoUnits.Count - 1) {
				return false;
			}
			undoIndex++;
			undoing = true;
			((ComponentTracker)undoUnits[undoIndex]).RedoAll();
			undoing = false;
			return true;
		}

		/// <summary>
		/// Only the outermost transaction closing outside loading raises TransactionClosing and
		/// TransactionClosed and finishes its undo unit: the unit stops recording, and on cancel
		/// its changes are undone and the unit dropped. The check needs the transaction still in
		/// the list, so the removal comes last; nested transactions are only removed.
		/// </summary>
		internal void CloseTransaction(DesignerTransaction transaction, bool commit)
		{
			if (!loading && transactions.Count == 1) {
				if (transactionClosing != null) {
					transactionClosing(this, new DesignerTransactionCloseEventArgs(commit));
				}
				if (transactionClosed != null) {
					transactionClosed(this, new DesignerTransactionCloseEventArgs(commit));
				}

				if (!undoing) {
					// The last unit is the one CreateTransaction appended when this outermost
					// transaction opened.
					ComponentTracker u = (ComponentTracker)undoUnits[undoUnits.Count - 1];
					u.Detach();

					if (!commit) {
						undoing = true;
						u.UndoAll();
						undoing = false;
						undoUnits.RemoveAt(undoUnits.Count - 1);
						// After a rollback, undoIndex points at the newest remaining unit.
						undoIndex = undoUnits.Count - 1;
					}
				}
			}
			transactions.Remove(transaction);
		}

		/// <summary>
		/// Closing with commit true keeps the undo unit; the cancel variant below rolls it back.
		/// </summary>
		internal void CommitTransaction(DesignerTransaction transaction)
		{
			CloseTransaction(transaction, true);
		}

		internal void CancelTransaction(DesignerTransaction transaction)
		{
			CloseTransaction(transaction, false);
		}

		#endregion

		#region Serialization Specific Items
		#region Root view

		/// <summary>
		/// Sites each control and its designer through Add, applies the designer's defaults between
		/// saving and restoring the control's properties so existing values win over defaults, then
		/// reparents it. Recursion into children happens only when the designer is a
		/// ParentControlDesigner and the control is not a ContainerControl, matching the
		/// serializers, which treat container controls as leaves.
		/// </summary>
		private void AttachControls(Array controls, Control parent)
		{
			foreach (Control currentControl in controls) {
				Add(currentControl, currentControl.Name);
				Hashtable properties = ComponentTracker.CaptureProperties(currentControl);
				((ComponentDesigner)GetDesigner(currentControl)).OnSetComponentDefaults();
				ComponentTracker.RestoreProperties(currentControl, properties);
				currentControl.Parent = parent;

				if (currentControl.Controls.Count > 0
					&& GetDesigner(currentControl) is ParentControlDesigner
					&& !(currentControl is ContainerControl)) {
					// Children are copied to an array first because siting and reparenting them
					// changes the collection being walked.
					Control[] children = new Control[currentControl.Controls.Count];
					currentControl.Controls.CopyTo(children, 0);
					AttachControls(children, currentControl);
				}
			}
		}

		/// <summary>
		/// Builds the mirror of the host control only when active. Add gives just the first
		/// component of an empty container a GridDocumentDesigner, which the cast below takes as
		/// the root designer, so the mirror must be added before any other component. The view
		/// fills the host, grid options are copied from formDesigner, the host's top-level controls
		/// move under the mirror, and the view is added to the host last.
		/// </summary>
		internal void InitializeRootView()
		{
			loading = true;
			if (active) {
				rootComponent = new ParentAppearanceMirror();
				rootComponent.SetSourceControl(hostControl);
				rootComponent.Name = Module.DecryptString("", 19);
				Add(rootComponent, rootComponent.Name);
				IRootDesigner rootDesigner = (IRootDesigner)GetDesigner(rootComponent);
				rootView = (Control)rootDesigner.GetView(ViewTechnology.Default);
				rootView.Dock = DockStyle.Fill;
				rootComponent.Location = new Point(0, 0);
				rootComponent.Size = hostControl.ClientSize;

				// IDesignerOptionService is not registered by the constructor, so it must be added
				// through AddService beforehand; formDesigner must also be set through
				// SetFormDesigner.
				IDesignerOptionService designerOptionService = (IDesignerOptionService)GetService(typeof(IDesignerOptionService));
				designerOptionService.SetOptionValue(Module.DecryptString("", 19), Module.DecryptString("", 19), formDesigner.GridSize);
				designerOptionService.SetOptionValue(Module.DecryptString("", 19), Module.DecryptString("", 19), formDesigner.SnapToGrid);
				designerOptionService.SetOptionValue(Module.DecryptString("", 19), Module.DecryptString("", 19), formDesigner.ShowGrid);

				// Copied to an array because AttachControls reparents controls out of the host's
				// collection.
				Control[] topControls = new Control[hostControl.Controls.Count];
				hostControl.Controls.CopyTo(topControls, 0);
				AttachControls(topControls, rootComponent);
				hostControl.Controls.Add(rootView);
			}
			loading = false;
		}

		/// <summary>
		/// Reverses InitializeRootView: moves the mirror's top-level controls back to the host,
		/// unsiting them, removes the view and destroys the mirror. With loading set, these
		/// removals raise no change or transaction events.
		/// </summary>
		internal void DisposeRootView()
		{
			loading = true;
			if (rootComponent != null) {
				Control[] topControls = new Control[rootComponent.Controls.Count];
				rootComponent.Controls.CopyTo(topControls, 0);
				DetachControls(topControls, hostControl);
				hostControl.Controls.Remove(rootView);
				rootView = null;
				DestroyComponent(rootComponent);
				rootComponent = null;
			}
			loading = false;
		}

		/// <summary>
		/// Moves the mirror's top-level controls onto another form and unsites them; the mirror and
		/// view stay in place. Requires a root component to exist.
		/// </summary>
		internal void ReparentControls(Form newForm)
		{
			Control[] topControls = new Control[rootComponent.Controls.Count];
			rootComponent.Controls.CopyTo(topControls, 0);
			DetachControls(topControls, newForm);
		}

		/// <summary>
		/// Builds the design surface from scratch without checking active: sets the UI styles,
		/// creates and sites the mirror and its docked view, applies grid options, moves the host's
		/// controls under the mirror and activates. Loading stays set until activation is done,
		/// then LoadComplete is raised and the undo history emptied.
		/// </summary>
		internal void ReloadDesignSurface()
		{
			if (hostControl == null) {
				return;
			}

			loading = true;
			styles.Clear();
			// IUIService consumers read these keys from Styles.
			styles.Add("HighlightText", SystemColors.HighlightText);
			styles.Add("DialogFont", Control.DefaultFont);

			rootComponent = new ParentAppearanceMirror();
			rootComponent.SetSourceControl(hostControl);
			rootComponent.Name = Module.DecryptString("", 8);
			Add(rootComponent, rootComponent.Name);
			IRootDesigner rootDesigner = (IRootDesigner)GetDesigner(rootComponent);
			rootView = (Control)rootDesigner.GetView(ViewTechnology.Default);
			rootView.Dock = DockStyle.Fill;
			rootComponent.Location = new Point(0, 0);
			rootComponent.Size = hostControl.ClientSize;

			IDesignerOptionService designerOptionService = (IDesignerOptionService)GetService(typeof(IDesignerOptionService));
			designerOptionService.SetOptionValue(Module.DecryptString("", 8), Module.DecryptString("", 8), formDesigner.GridSize);
			designerOptionService.SetOptionValue(Module.DecryptString("", 8), Module.DecryptString("", 8), formDesigner.SnapToGrid);
			designerOptionService.SetOptionValue(Module.DecryptString("", 8), Module.DecryptString("", 8), formDesigner.ShowGrid);

			Control[] topControls = new Control[hostControl.Controls.Count];
			hostControl.Controls.CopyTo(topControls, 0);
			AttachControls(topControls, rootComponent);
			hostControl.Controls.Add(rootView);

			Activate();
			loading = false;

			if (loadComplete != null) {
				loadComplete(this, EventArgs.Empty);
			}
			// Discards undo history from before the reload, so undo cannot reach back into a
			// previous layout.
			undoUnits.Clear();
			undoIndex = -1;
		}

		/// <summary>
		/// Depth first: each control's children are unsited and reassigned to that same control
		/// before the control itself is unsited and moved to parent, so nesting is kept. Unlike
		/// AttachControls, it also descends into container controls whose designer is a
		/// ParentControlDesigner.
		/// </summary>
		private void DetachControls(Array controls, Control parent)
		{
			foreach (Control currentControl in controls) {
				if (currentControl.Controls.Count > 0 && GetDesigner(currentControl) is ParentControlDesigner) {
					Control[] children = new Control[currentControl.Controls.Count];
					currentControl.Controls.CopyTo(children, 0);
					DetachControls(children, currentControl);
				}
				Remove(currentControl);
				currentControl.Parent = parent;
			}
		}

		/// <summary>
		/// Drops undo history and open transactions even when no root exists. Otherwise it moves
		/// the mirror's controls back to the host, destroys the mirror and deactivates. Without a
		/// host control the top-level controls are not moved and stay under the mirror that is
		/// destroyed next.
		/// </summary>
		internal void ClearDesignSurface()
		{
			if (undoUnits != null) {
				undoUnits.Clear();
			}
			if (transactions != null) {
				transactions.Clear();
			}
			if (rootComponent == null) {
				return;
			}

			loading = true;
			Control[] topControls = new Control[rootComponent.Controls.Count];
			rootComponent.Controls.CopyTo(topControls, 0);
			if (hostControl != null) {
				DetachControls(topControls, hostControl);
				hostControl.Controls.Remove(rootView);
			}
			rootView = null;
			DestroyComponent(rootComponent);
			rootComponent = null;
			Deactivate();
			loading = false;
		}

		#endregion

		#region Text format

		/// <summary>
		/// Returns null when the type's converter cannot read strings; conversion errors from the
		/// converter propagate to the caller.
		/// </summary>
		private static object ConvertFromString(Type propertyType, string text)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(propertyType);
			if (!converter.CanConvertFrom(typeof(string))) {
				return null;
			}
			return converter.ConvertFromString(text);
		}

		/// <summary>
		/// Reads property lines from index onward, stopping at a line that equals or begins with
		/// the block marker, and returns the index of that line, or the line count at the end. Each
		/// line is split by the separator characters into a property name and its text; unknown
		/// property names are skipped, and values are converted as in ReadProperties.
		/// </summary>
		private int ReadPropertyLines(Control baseControl, ref StringCollection strings, int index)
		{
			char[] separators = Module.DecryptString("", 5).ToCharArray();
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(baseControl);

			while (index < strings.Count) {
				string line = strings[index].Trim();
				if (line.CompareTo(Module.DecryptString("", 5)) == 0) {
					break;
				}
				if (line.IndexOf(Module.DecryptString("", 5)) == 0) {
					break;
				}

				string[] parts = line.Split(separators);
				PropertyDescriptor pdesc = props.Find(parts[0], false);
				if (pdesc != null) {
					object value = ConvertFromString(pdesc.PropertyType, parts[1]);
					if (value != null) {
						pdesc.SetValue(baseControl, value);
					}
					else if (pdesc.PropertyType == typeof(object)) {
						try {
							pdesc.SetValue(baseControl, parts[1]);
						}
						catch {
						}
					}
				}
				index++;
			}
			return index;
		}

		/// <summary>
		/// Linear search for the first child whose name matches exactly; null when none does.
		/// </summary>
		private Control FindControl(Control.ControlCollection controls, string name)
		{
			foreach (Control currentControl in controls) {
				if (currentControl.Name == name) {
					return currentControl;
				}
			}
			return null;
		}

		/// <summary>
		/// Takes the type as the text between the first and second marker and the name as the
		/// trimmed rest after the second marker, so a header shaped marker, TYPE, marker, NAME
		/// yields TYPE and NAME.
		/// </summary>
		private void ParseHeader(string line, out string controlName, out string controlType)
		{
			int first = line.IndexOf(Module.DecryptString("", 19));
			int second = line.IndexOf(Module.DecryptString("", 19), first + 1);
			controlType = line.Substring(first + 1, second - first - 1);
			controlName = line.Substring(second + 1).Trim();
		}

		/// <summary>
		/// Splits the type text at its first separator into a class name and an assembly name,
		/// loads that assembly and looks the class up in it. Types not derived from Control give
		/// null. When active the control is created through CreateComponent, so it is sited and
		/// gets designer defaults; otherwise it is created plainly and named, with any failure
		/// giving null.
		/// </summary>
		private Control CreateControl(string controlType, string controlName)
		{
			object o;
			int index = controlType.IndexOf(Module.DecryptString("", 17));
			string className = controlType.Substring(0, index);
			Assembly assembly = Assembly.Load(controlType.Substring(index + 1).Trim());
			if (assembly == null) {
				return null;
			}

			Type type = assembly.GetType(className);
			if (type == null || !typeof(Control).IsAssignableFrom(type)) {
				return null;
			}
			if (active) {
				o = CreateComponent(type, controlName);
				if (o != null) {
					((ComponentDesigner)GetDesigner((IComponent)o)).OnSetComponentDefaults();
				}
			}
			else {
				try {
					o = Activator.CreateInstance(type);
					((Control)o).Name = controlName;
				}
				catch {
					o = null;
				}
			}
			return (Control)o;
		}

		/// <summary>
		/// Walks header lines: each is parsed, matched to an existing child of the stack top by
		/// name or created, pushed, its property lines applied and optionally added to the
		/// selection. A non-header line equal to the end marker pops the stack; other such lines
		/// are skipped. With isForm true, a new control is always created and its name is left to
		/// CreateComponent's generator.
		/// </summary>
		internal void BuildControls(ref Stack controlStack, ref StringCollection strings, int index, bool selectControls, bool isForm)
		{
			string controlName = string.Empty;
			string controlType = string.Empty;
			ISelectionService formDesignerService;
			ICollection selectedComponents;
			Control[] controlsToSelect;

			while (index < strings.Count) {
				string line = strings[index].Trim();

				// A line that does not begin with the header marker is either an end line or
				// ignorable.
				if (line.IndexOf(Module.DecryptString("", 15)) != 0) {
					if (line.CompareTo(Module.DecryptString("", 15)) == 0) {
						if (controlStack.Count != 0) {
							controlStack.Pop();
						}
					}
					index++;
					continue;
				}

				ParseHeader(line, out controlName, out controlType);
				Control currentParent = (Control)controlStack.Peek();
				Control currentControl = FindControl(currentParent.Controls, controlName);

				if (currentControl == null || isForm) {
					if (isForm) {
						controlName = null;
					}
					currentControl = CreateControl(controlType, controlName);
					if (currentControl == null) {
						index++;
						// Pushing the parent again keeps the stack balanced, since the failed
						// control's end line will still pop once.
						controlStack.Push(currentParent);
						continue;
					}
					currentParent.Controls.Add(currentControl);
				}

				Control pushControl;
				// When active, the host control is replaced by rootComponent so nested controls go
				// to the mirror.
				if (currentControl == hostControl && active) {
					pushControl = rootComponent;
				}
				else {
					pushControl = currentControl;
				}
				controlStack.Push(pushControl);
				// Continues at the line where the property block stopped, normally the next header
				// or end line.
				index = ReadPropertyLines(currentControl, ref strings, index + 1);

				if (selectControls) {
					formDesignerService = (ISelectionService)GetService(typeof(ISelectionService));
					selectedComponents = formDesignerService.GetSelectedComponents();
					controlsToSelect = new Control[selectedComponents.Count + 1];
					selectedComponents.CopyTo(controlsToSelect, 0);
					controlsToSelect[selectedComponents.Count] = currentControl;
					formDesignerService.SetSelectedComponents(controlsToSelect, SelectionTypes.Replace);
				}
			}
		}

		/// <summary>
		/// Returns null when the value's converter cannot produce strings.
		/// </summary>
		private static string ConvertToString(object value)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
			if (!converter.CanConvertTo(typeof(string))) {
				return null;
			}
			return converter.ConvertToString(value);
		}

		/// <summary>
		/// Emits one indented name-and-value line per non-null, writable, browsable property with
		/// non-empty text. The indent repeats the indent unit prefix times, so prefix 2 gives two
		/// units. The property with the matching name is treated as a Point and shifted: location
		/// (3,4) with offsets 10 and 5 is written as (13,9). A property that throws is skipped.
		/// </summary>
		internal void CollectPropertyLines(Control baseControl, int prefix, ref StringCollection strings, int offsetX, int offsetY)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(baseControl);
			string indent = "";
			int count = prefix;

			while (count-- > 0) {
				indent = indent.Insert(0, Module.DecryptString("", 4));
			}

			foreach (PropertyDescriptor pdesc in props) {
				try {
					object value = pdesc.GetValue(baseControl);
					if (value == null || pdesc.IsReadOnly || !pdesc.IsBrowsable) {
						continue;
					}

					string text = ConvertToString(value);
					if (pdesc.Name.Equals(Module.DecryptString("", 4))) {
						Point location = (Point)value;
						text = ConvertToString(new Point(location.X + offsetX, location.Y + offsetY));
					}
					if (text != null && text != "") {
						strings.Add(string.Concat(indent, pdesc.Name, Module.DecryptString("", 4), text));
					}
				}
				catch {
				}
			}
		}

		/// <summary>
		/// Emits baseControl's property lines, then for each child a header line with its
		/// assembly-qualified type and name, the child's own lines one indent deeper, and an end
		/// line. BuildControls reads this back, popping at each end line. Children are read from
		/// the mirror for the active host, and container controls other than forms and the mirror
		/// get no child entries.
		/// </summary>
		private void CollectControlLines(Control baseControl, int prefix, ref StringCollection strings)
		{
			CollectPropertyLines(baseControl, prefix, ref strings, 0, 0);
			string indent = "";
			int count = prefix;

			while (count-- > 0) {
				indent = indent.Insert(0, Module.DecryptString("", 16));
			}

			if (active && baseControl == hostControl) {
				baseControl = rootComponent;
			}

			if (baseControl is ContainerControl && !(baseControl is Form) && !(baseControl is ParentAppearanceMirror)) {
				return;
			}

			foreach (Control currentControl in baseControl.Controls) {
				string name = currentControl.Name;
				// A child without a name is named by INameCreationService and keeps that name, so
				// the header and a later load agree.
				if (name.Length == 0) {
					INameCreationService nameService = (INameCreationService)GetService(typeof(INameCreationService));
					name = nameService.CreateName(this, currentControl.GetType());
					currentControl.Name = name;
				}

				strings.Add(string.Concat(new string[] {
					indent,
					Module.DecryptString("", 16),
					currentControl.GetType().AssemblyQualifiedName,
					Module.DecryptString("", 16),
					name }));
				CollectControlLines(currentControl, prefix + 1, ref strings);
				strings.Add(indent + Module.DecryptString("", 16));
			}
		}

		#endregion
		#endregion

		#region IContainer

		/// <summary>
		/// Ignores components that are unsited or belong to another container. Inside a transaction
		/// it raises ComponentRemoving and ComponentRemoved, unregisters extender providers, drops
		/// the site, disposes the designer and clears the component's site before committing.
		/// </summary>
		public virtual void Remove(IComponent component)
		{
			if (component.Site == null) {
				return;
			}
			if (component.Site.Container != this) {
				return;
			}

			DesignerTransaction transaction = CreateTransaction(Module.DecryptString("", 19));

			if (componentRemoving != null) {
				componentRemoving(this, new ComponentEventArgs(component));
			}
			if (componentRemoved != null) {
				componentRemoved(this, new ComponentEventArgs(component));
			}
			if (component is IExtenderProvider) {
				((IExtenderProviderService)GetService(typeof(IExtenderProviderService))).RemoveExtenderProvider((IExtenderProvider)component);
			}

			sites.Remove(component);
			// The designer is taken from the site before Site is cleared below.
			IDesigner designer = ((ComponentSite)component.Site).Designer;
			if (designer != null) {
				designer.Dispose();
			}
			component.Site = null;
			transaction.Commit();
		}

		/// <summary>
		/// Ignores null. Inside a transaction it raises ComponentAdding, sites the component under
		/// the given or generated name, copies that name onto controls, finds a designer, records
		/// the site, initializes the designer, registers extender providers and raises
		/// ComponentAdded. A null name requires INameCreationService to be registered.
		/// </summary>
		public void Add(IComponent component, string name)
		{
			if (component == null) {
				return;
			}

			DesignerTransaction transaction = CreateTransaction(Module.DecryptString("", 2));

			if (componentAdding != null) {
				componentAdding(this, new ComponentEventArgs(component));
			}

			ComponentSite site = new ComponentSite(this, component);
			if (name == null) {
				name = ((INameCreationService)GetService(typeof(INameCreationService))).CreateName(this, component.GetType());
			}

			Control control = component as Control;
			if (control != null && control.Name != name) {
				control.Name = name;
			}
			site.Name = name;
			component.Site = site;

			IDesigner designer;
			// Only the first component of an empty container gets GridDocumentDesigner, which is
			// why the root mirror must be added first.
			if (sites.Count == 0) {
				designer = new GridDocumentDesigner();
			}
			else {
				designer = TypeDescriptor.CreateDesigner(component, typeof(IDesigner));
				if (designer == null) {
					// Fallback when TypeDescriptor creates no designer: the DesignerAttribute's
					// type name is split into type and assembly parts, and the type is created
					// from the assembly loaded by partial name.
					DesignerAttribute attribute = (DesignerAttribute)TypeDescriptor.GetAttributes(component)[typeof(DesignerAttribute)];
					string separators = Module.DecryptString("", 2);
					string[] parts = attribute.DesignerTypeName.Split(separators.ToCharArray());
					if (parts.Length > 1) {
						designer = (IDesigner)Assembly.LoadWithPartialName(parts[1].Trim()).CreateInstance(parts[0].Trim());
					}
				}
			}

			// Without a designer the component keeps its site but is not entered in sites, so
			// GetDesigner and Components will not see it.
			if (designer == null) {
				return;
			}

			site.Designer = designer;
			// Recorded before Initialize, so code run by the designer's initialization can already
			// find it through GetDesigner; exceptions from Initialize are swallowed.
			sites.Add(component, site);
			try {
				designer.Initialize(component);
			}
			catch {
			}

			if (component is IExtenderProvider) {
				((IExtenderProviderService)GetService(typeof(IExtenderProviderService))).AddExtenderProvider((IExtenderProvider)component);
			}

			if (componentAdded != null) {
				componentAdded(this, new ComponentEventArgs(component));
			}
			transaction.Commit();
		}

		/// <summary>
		/// Passes null, so Add generates the name.
		/// </summary>
		public void Add(IComponent component)
		{
			Add(component, null);
		}

		/// <summary>
		/// Unsites and disposes every component directly, without Remove, so no component events or
		/// transactions are raised; then clears sites and unregisters the services added in the
		/// constructor.
		/// </summary>
		public virtual void Dispose()
		{
			foreach (ComponentSite site in sites.Values) {
				site.Component.Site = null;
				site.Component.Dispose();
			}
			sites.Clear();

			serviceContainer.RemoveService(typeof(IDesignerHost));
			serviceContainer.RemoveService(typeof(IContainer));
			serviceContainer.RemoveService(typeof(IComponentChangeService));
			serviceContainer.RemoveService(typeof(ISelectionService));
			serviceContainer.RemoveService(typeof(IDesignerEventService));
			serviceContainer.RemoveService(typeof(IExtenderProviderService));
			serviceContainer.RemoveService(typeof(IExtenderListService));
			serviceContainer.RemoveService(typeof(ITypeDescriptorFilterService));
			serviceContainer.RemoveService(typeof(INameCreationService));
			serviceContainer.RemoveService(typeof(IMenuCommandService));
			serviceContainer.RemoveService(typeof(IUIService));
			serviceContainer.RemoveService(typeof(ITypeResolutionService));
			serviceContainer.RemoveService(typeof(IDesignerSerializationService));
			serviceContainer.RemoveService(typeof(IDesignerSerializationManager));
			serviceContainer.RemoveService(typeof(IEventBindingService));
		}

		#endregion

		#region IExtenderListService

		/// <summary>
		/// Removes an extender provider from our list.
		/// </summary>
		public virtual void RemoveExtenderProvider(IExtenderProvider provider) {
			// Removing a provider that is not registered does nothing.
			if (extenderProviders.Contains(provider)) {
				extenderProviders.Remove(provider);
			}
		}

		/// <summary>
		/// Duplicates are ignored, so GetExtenderProviders never returns the same provider twice.
		/// </summary>
		public virtual void AddExtenderProvider(IExtenderProvider provider) {
			if (!extenderProviders.Contains(provider)) {
				extenderProviders.Add(provider);
			}
		}

		public virtual IExtenderProvider[] GetExtenderProviders() {
			// Returns a copy, so callers cannot change the registered list.
			IExtenderProvider[] result = new IExtenderProvider[extenderProviders.Count];
			extenderProviders.CopyTo(result);
			return result;
		}

		#endregion

		#region IUIService

		public virtual DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
		{
			// The owner is the host control, or none when no host is set.
			return MessageBox.Show(GetDialogOwnerWindow(), message, caption, buttons);
		}

		void IUIService.ShowMessage(string message, string caption)
		{
			MessageBox.Show(GetDialogOwnerWindow(), message, caption);
		}

		void IUIService.ShowMessage(string message)
		{
			MessageBox.Show(GetDialogOwnerWindow(), message);
		}

		/// <summary>
		/// This base class returns false for inability to display UI components.  Deriving classes can show UI using this
		/// method.
		/// </summary>
		public virtual bool ShowComponentEditor(object component, IWin32Window parent)
		{
			return false;
		}

		/// <summary>
		/// Returns whether or not we can show a component editor for the specified component.  This base
		/// class returns false.
		/// </summary>
		public virtual bool CanShowComponentEditor(object component)
		{
			return false;
		}

		/// <summary>
		/// This shows a dialog with the proper owner window.  All dialog/window creation in the designer
		/// should use this method, because it will properly maintain the parent child window relationship
		/// expected of modal dialogs.
		/// </summary>
		public virtual DialogResult ShowDialog(Form f)
		{
			try {
				// An exception while showing the dialog is reported as Cancel; otherwise the
				// form's own DialogResult is returned.
				f.ShowDialog(GetDialogOwnerWindow());
			}
			catch(Exception) {
				return DialogResult.Cancel;
			}

			return f.DialogResult;
		}

		public virtual bool ShowToolWindow(Guid toolWindow)
		{
			return false;
		}

		/// <summary>
		/// Returns a window that can be the designer's UI window.  This is the dialog owner we
		/// use when we create a dialog.  It is the host control, or null if there is none.
		/// </summary>
		public virtual IWin32Window GetDialogOwnerWindow()
		{
			// Control implements IWin32Window, so this test only fails when no host control is
			// set.
			if (GetHostControl() is IWin32Window) {
				return GetHostControl() as IWin32Window;
			}
			return null;
		}

		public virtual void ShowError(Exception ex, string message)
		{
			// Sends the message to formDesigner's handler when one is set and shows a message box
			// unless QuiteMode is on; formDesigner must have been set through SetFormDesigner.
			if (GetFormDesigner().messageHandle != null) {
				GetFormDesigner().messageHandle(this, message);
			}
			// Show the message box only when the quite mode is disabled.
			if (GetFormDesigner().QuiteMode == false) {
				System.Windows.Forms.MessageBox.Show(GetDialogOwnerWindow(),
					ex.Message, message);
			}
		}

		void IUIService.ShowError(Exception ex)
		{
			// Same flow as above, using the exception's message as the text.
			if (GetFormDesigner().messageHandle != null) {
				GetFormDesigner().messageHandle(this, ex.Message);
			}
			// Show the message box only when the quite mode is disabled.
			if (GetFormDesigner().QuiteMode == false) {
				System.Windows.Forms.MessageBox.Show(GetDialogOwnerWindow(), ex.Message);
			}
		}

		void IUIService.ShowError(string message)
		{
			// Same flow as above for a plain message.
			if (GetFormDesigner().messageHandle != null) {
				GetFormDesigner().messageHandle(this, message);
			}
			// Show the message box only when the quite mode is disabled.
			if (GetFormDesigner().QuiteMode == false) {
				System.Windows.Forms.MessageBox.Show(GetDialogOwnerWindow(), message);
			}
		}

		public virtual void SetUIDirty()
		{
			// Requires formDesigner to have been set through SetFormDesigner.
			formDesigner.MarkDirty();
		}

		#endregion

		/// <summary>
		/// The form containing the design surface closes; release the design surface.
		/// </summary>
		private void OnHostFormClosed(object sender, EventArgs e)
		{
			// ClearDesignSurface must run while the host control is still set, since it moves the
			// controls back to it; SetHostControl(null) then unsubscribes from the closing form
			// and drops the host.
			if (active) {
				ClearDesignSurface();
			}
			// no longer the root designer
			SetHostControl(null);
		}
	}
}
