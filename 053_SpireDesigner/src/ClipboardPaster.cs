using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml;

namespace Spire.Designer
{
	/// <summary>
	/// Builds controls from the XML that ControlXmlSerializer writes: one element per object named by
	/// its type, a SiteInfo element with its name, one element per property with a ValueXml
	/// attribute, and the child controls inside the Controls element.
	/// </summary>
	internal class ClipboardPaster
	{
		private IDesignerHost host;

		/// <summary>The control that a loaded form is built on.</summary>
		public Control TargetControl;

		/// <summary>The control that pasted controls are added to.</summary>
		public Control desComponent;

		public ClipboardPaster(IDesignerHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// Loads a designed form: the controls of its root object are built on the target control,
		/// reusing a child of the same name.
		/// </summary>
		public void Paste(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
				XmlElement root = node as XmlElement;
				if (root != null && typeof(Control).IsAssignableFrom(ResolveType(root.Name))) {
					ReadControl(root, TargetControl, false);
					return;
				}
			}
		}

		/// <summary>
		/// Adds copied controls to the parent as new designed components and selects them.
		/// </summary>
		public ICollection AppendChildTree(Control parent, string xml)
		{
			if (desComponent == null) {
				desComponent = parent;
			}
			DesignerHost designerHost = host as DesignerHost;
			if (designerHost != null && designerHost.GetRootComponent() != null && parent == designerHost.DesignedForm) {
				parent = (Control)designerHost.GetRootComponent();
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			ArrayList added = new ArrayList();
			foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
				XmlElement element = node as XmlElement;
				if (element == null) {
					continue;
				}
				Type type = ResolveType(element.Name);
				if (type == null || !typeof(Control).IsAssignableFrom(type)) {
					continue;
				}
				Control control = (Control)host.CreateComponent(type);
				if (control == null) {
					continue;
				}
				string name = control.Name;
				ReadControl(element, control, true);
				control.Name = name;
				control.Parent = parent;
				added.Add(control);
			}
			((ISelectionService)host.GetService(typeof(ISelectionService))).SetSelectedComponents(added);
			return added;
		}

		private Type ResolveType(string typeName)
		{
			Type type = host.GetType(typeName);
			if (type == null) {
				type = typeof(Control).Assembly.GetType(typeName) ?? typeof(ClipboardPaster).Assembly.GetType(typeName);
			}
			return type;
		}

		private void ReadControl(XmlElement element, Control control, bool sited)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(control);
			foreach (XmlNode node in element.ChildNodes) {
				XmlElement child = node as XmlElement;
				if (child == null) {
					continue;
				}
				if (child.Name == "SiteInfo") {
					control.Name = child.GetAttribute("Name");
					continue;
				}
				if (child.HasAttribute("ValueXml")) {
					PropertyDescriptor property = properties.Find(child.Name, false);
					if (property == null || property.IsReadOnly) {
						continue;
					}
					try {
						property.SetValue(control, ReadValue(property.PropertyType, child.GetAttribute("ValueXml")));
					}
					catch {
					}
					continue;
				}
				if (child.Name == "Controls") {
					foreach (XmlNode item in child.ChildNodes) {
						XmlElement itemElement = item as XmlElement;
						Type type = itemElement == null ? null : ResolveType(itemElement.Name);
						if (type == null || !typeof(Control).IsAssignableFrom(type)) {
							continue;
						}
						Control childControl = sited ? (Control)host.CreateComponent(type) : Find(control, itemElement) ?? (Control)Activator.CreateInstance(type);
						ReadControl(itemElement, childControl, sited);
						control.Controls.Add(childControl);
					}
				}
			}
		}

		private static Control Find(Control parent, XmlElement element)
		{
			foreach (XmlNode node in element.ChildNodes) {
				XmlElement siteInfo = node as XmlElement;
				if (siteInfo != null && siteInfo.Name == "SiteInfo") {
					foreach (Control child in parent.Controls) {
						if (child.Name == siteInfo.GetAttribute("Name")) {
							return child;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Reads a value in the forms that ControlXmlSerializer.SerializeValue writes.
		/// </summary>
		private static object ReadValue(Type type, string text)
		{
			if (type == typeof(string) || type == typeof(object)) {
				return text;
			}
			if (type == typeof(byte[])) {
				return Convert.FromBase64String(text);
			}
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			if (converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string))) {
				return converter.ConvertFromInvariantString(text);
			}
			byte[] data = Convert.FromBase64String(text);
			if (converter.CanConvertFrom(typeof(byte[]))) {
				return converter.ConvertFrom(data);
			}
			return new BinaryFormatter().Deserialize(new MemoryStream(data));
		}
	}
}
