using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace Spire.Designer
{
	/// <summary>
	/// The site that the host gives each designed component: its name, its designer, and the host's services.
	/// </summary>
	internal class ComponentSite : ISite
	{
		private DesignerHost host;
		private IComponent component;
		private string name;

		public ComponentSite(DesignerHost host, IComponent component)
		{
			this.host = host;
			this.component = component;
		}

		public IDesigner Designer { get; set; }

		public IComponent Component {
			get { return component; }
		}

		public IContainer Container {
			get { return host; }
		}

		public bool DesignMode {
			get { return true; }
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public object GetService(Type serviceType)
		{
			return host.GetService(serviceType);
		}
	}

	/// <summary>
	/// Keeps the selected components; the first one is the primary selection.
	/// </summary>
	internal class SelectionService : ISelectionService
	{
		private DesignerHost host;
		private ArrayList selection = new ArrayList();

		public event EventHandler SelectionChanging;
		public event EventHandler SelectionChanged;

		public SelectionService(DesignerHost host)
		{
			this.host = host;
		}

		public object PrimarySelection {
			get { return selection.Count > 0 ? selection[0] : null; }
		}

		public int SelectionCount {
			get { return selection.Count; }
		}

		public bool GetComponentSelected(object component)
		{
			return selection.Contains(component);
		}

		public ICollection GetSelectedComponents()
		{
			return selection.ToArray();
		}

		public void SetSelectedComponents(ICollection components)
		{
			SetSelectedComponents(components, SelectionTypes.Replace);
		}

		public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
		{
			if (SelectionChanging != null) {
				SelectionChanging(this, EventArgs.Empty);
			}
			if (components == null) {
				components = new object[0];
			}
			if ((selectionType & (SelectionTypes.Add | SelectionTypes.Remove | SelectionTypes.Toggle)) == 0) {
				selection.Clear();
			}
			foreach (object component in components) {
				if (component == null) {
					continue;
				}
				bool selected = selection.Contains(component);
				if ((selectionType & SelectionTypes.Remove) != 0 || ((selectionType & SelectionTypes.Toggle) != 0 && selected)) {
					selection.Remove(component);
				}
				else if (!selected) {
					selection.Add(component);
				}
			}
			if (SelectionChanged != null) {
				SelectionChanged(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Lets each component's designer filter the attributes, events and properties that the
	/// type descriptor reports for it.
	/// </summary>
	internal class TypeFilterService : ITypeDescriptorFilterService
	{
		private DesignerHost host;

		public TypeFilterService(DesignerHost host)
		{
			this.host = host;
		}

		public bool FilterAttributes(IComponent component, IDictionary attributes)
		{
			IDesignerFilter filter = host.GetDesigner(component) as IDesignerFilter;
			if (filter != null) {
				filter.PreFilterAttributes(attributes);
				filter.PostFilterAttributes(attributes);
			}
			return true;
		}

		public bool FilterEvents(IComponent component, IDictionary events)
		{
			IDesignerFilter filter = host.GetDesigner(component) as IDesignerFilter;
			if (filter != null) {
				filter.PreFilterEvents(events);
				filter.PostFilterEvents(events);
			}
			return true;
		}

		public bool FilterProperties(IComponent component, IDictionary properties)
		{
			IDesignerFilter filter = host.GetDesigner(component) as IDesignerFilter;
			if (filter != null) {
				filter.PreFilterProperties(properties);
				filter.PostFilterProperties(properties);
			}
			return true;
		}
	}

	/// <summary>
	/// Turns controls into the XML text that Copy writes, and that text back into controls.
	/// </summary>
	internal class DesignerSerializationService : IDesignerSerializationService
	{
		private DesignerHost host;

		public DesignerSerializationService(DesignerHost host)
		{
			this.host = host;
		}

		public object Serialize(ICollection objects)
		{
			XmlElement element = new ControlXmlSerializer().SerializeCollection(new XmlDocument(), objects, true);
			return element == null ? null : element.OuterXml;
		}

		public ICollection Deserialize(object serializationData)
		{
			ClipboardPaster paster = new ClipboardPaster(host);
			return paster.AppendChildTree(host.DesignedForm, (string)serializationData);
		}
	}

	/// <summary>
	/// A transaction of the host: closing it commits or reverts the undo unit it opened.
	/// </summary>
	internal class DesignerTransactionImpl : DesignerTransaction
	{
		private DesignerHost host;

		public DesignerTransactionImpl(DesignerHost host)
		{
			this.host = host;
		}

		public DesignerTransactionImpl(DesignerHost host, string description) : base(description)
		{
			this.host = host;
		}

		protected override void OnCommit()
		{
			host.CommitTransaction(this);
		}

		protected override void OnCancel()
		{
			host.CancelTransaction(this);
		}
	}

	internal class ToolboxItemEventArgs : EventArgs
	{
		public ToolboxItemEventArgs(System.Drawing.Design.ToolboxItem item, string category, IDesignerHost host)
		{
			Item = item;
			Category = category;
			Host = host;
		}

		public System.Drawing.Design.ToolboxItem Item { get; private set; }

		public string Category { get; private set; }

		public IDesignerHost Host { get; private set; }
	}
}
