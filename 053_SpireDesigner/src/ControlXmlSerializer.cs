/*
 * Turns a design surface into an XML tree. Each object becomes an element named after its type's
 * full name, and each of its properties becomes a child element carrying a ValueXml attribute.
 * List-valued properties recurse into one child element per item. Scalar values go through
 * SerializeValue, which tries a type converter first and falls back to base64-wrapped bytes. The
 * appearanceMirror field is shared state: SerializeSurface or SerializeHostAdapter must set it
 * before SerializeObject meets a GraphicsPathDesigner item, because that item is replaced by the
 * mirror's controls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Spire.Designer
{
	internal class ControlXmlSerializer
	{
		/// <summary>
		/// Read only when a list item's type is Spire.Designer.GraphicsPathDesigner. If it is still
		/// null at that point, the resulting exception is caught in SerializeObject, which then
		/// returns null.
		/// </summary>
		private ParentAppearanceMirror appearanceMirror;

		/// <summary>
		/// Argument checks throw, but any later exception makes the method return null. Scalar and
		/// Size elements are inserted at the front of arrayList and lists are appended at the end,
		/// so scalars come out in reverse discovery order, ahead of all lists.
		/// </summary>
		public XmlElement SerializeObject(XmlDocument doc, object realItem, bool includeNonBrowsable)
		{
			// Used only by SerializeValue's last fallback, for values that have neither a string
			// nor a byte[] converter pair.
			IFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.File | StreamingContextStates.Persistence));
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}
			if (realItem == null)
			{
				throw new ArgumentNullException("realItem");
			}
			try
			{
				Control control = realItem as Control;
				XmlElement element = doc.CreateElement(realItem.GetType().FullName);
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(realItem);
				// Lets the first name check below skip its property only for controls, which
				// already have a SiteInfo element.
				bool siteInfoWritten = false;
				if (control != null)
				{
					XmlElement siteInfo = doc.CreateElement("SiteInfo");
					XmlAttribute nameAttribute = doc.CreateAttribute("Name");
					nameAttribute.InnerText = control.Name;
					siteInfo.Attributes.Append(nameAttribute);
					element.AppendChild(siteInfo);
					siteInfoWritten = true;
				}
				ArrayList arrayList = new ArrayList();
				foreach (PropertyDescriptor property in properties)
				{
					if (property.Name == Module.DecryptString("", 8) && siteInfoWritten)
					{
						continue;
					}
					if (property.Name == Module.DecryptString("", 8))
					{
						continue;
					}
					if (realItem.GetType().FullName == Module.DecryptString("", 8) && property.Name == Module.DecryptString("", 8))
					{
						continue;
					}
					XmlElement propertyElement = null;
					// For a UserControl or Form, this property is written as a Size element
					// holding ClientSize. The check runs before the browsable filter, so the
					// element is emitted even when includeNonBrowsable is false.
					if (property.Name == Module.DecryptString("", 8) && control != null && (control is UserControl || control is Form))
					{
						propertyElement = doc.CreateElement("Size");
						propertyElement.SetAttribute("Value", control.ClientSize.ToString());
						arrayList.Insert(0, propertyElement);
						continue;
					}
					if (!includeNonBrowsable && !property.IsBrowsable)
					{
						continue;
					}
					propertyElement = doc.CreateElement(property.Name);
					object value = null;
					// A getter that throws leaves that property out silently.
					try
					{
						value = property.GetValue(realItem);
					}
					catch (Exception)
					{
						continue;
					}
					// List items are serialized recursively, and a container element with no
					// children is dropped. A null item makes item.GetType() throw, which turns the
					// whole object's result into null.
					if (value is IList && !(control is PropertyGrid))
					{
						foreach (object item in (IList)value)
						{
							// This designer item is not written itself; each control of
							// appearanceMirror is serialized in its place.
							if (item.GetType().FullName.Equals("Spire.Designer.GraphicsPathDesigner"))
							{
								foreach (Control child in appearanceMirror.Controls)
								{
									XmlElement childElement = SerializeObject(doc, child, includeNonBrowsable);
									if (childElement != null)
									{
										propertyElement.AppendChild(childElement);
									}
								}
								continue;
							}
							XmlElement itemElement = SerializeObject(doc, item, includeNonBrowsable);
							if (itemElement != null)
							{
								propertyElement.AppendChild(itemElement);
							}
						}
						if (propertyElement.ChildNodes.Count > 0)
						{
							arrayList.Add(propertyElement);
						}
						continue;
					}
					// Scalars must pass both checks here, so includeNonBrowsable only lets
					// non-browsable list properties through.
					if (!property.ShouldSerializeValue(realItem) || !property.IsBrowsable)
					{
						continue;
					}
					XmlAttribute valueAttribute = doc.CreateAttribute("ValueXml");
					// Properties marked with Content visibility keep their plain ToString text
					// instead of the converter or formatter output.
					if (property.Attributes.Contains(DesignerSerializationVisibilityAttribute.Content))
					{
						valueAttribute.InnerText = value == null ? null : value.ToString();
					}
					else
					{
						valueAttribute.InnerText = SerializeValue(formatter, value);
					}
					propertyElement.Attributes.Append(valueAttribute);
					arrayList.Insert(0, propertyElement);
				}
				foreach (XmlElement childElement in arrayList)
				{
					element.AppendChild(childElement);
				}
				// An object that produced no property elements is represented by its ToString text
				// in a single attribute.
				if (element.ChildNodes.Count == 0)
				{
					XmlAttribute textAttribute = doc.CreateAttribute(Module.DecryptString("", 8));
					textAttribute.InnerText = realItem.ToString();
					element.Attributes.Append(textAttribute);
				}
				return element;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public string EncodeBase64(byte[] data)
		{
			return WrapBase64(data);
		}

		/// <summary>
		/// Tries conversions in this order: string unchanged, byte[] as base64, string converter
		/// pair, byte[] converter pair, then the binary formatter. A non-serializable non-null
		/// value throws before any converter is tried. For example, Point(10, 20) has a string
		/// converter pair and becomes "10, 20".
		/// </summary>
		public string SerializeValue(IFormatter formatter, object value)
		{
			if (value is string)
			{
				return (string)value;
			}
			if (value is byte[])
			{
				return EncodeBase64((byte[])value);
			}
			Type type = value == null ? typeof(object) : value.GetType();
			if (value != null && !type.IsSerializable)
			{
				throw new InvalidOperationException("Object type not serializable " + type.FullName);
			}
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			bool canConvertToString = converter.CanConvertTo(typeof(string));
			bool canConvertFromString = converter.CanConvertFrom(typeof(string));
			try
			{
				// If converting to a string throws, control falls through to the byte[] path.
				if (canConvertToString && canConvertFromString)
				{
					return converter.ConvertToInvariantString(value);
				}
			}
			catch (Exception)
			{
			}
			bool canConvertToBytes = converter.CanConvertTo(typeof(byte[]));
			bool canConvertFromBytes = converter.CanConvertFrom(typeof(byte[]));
			if (canConvertToBytes && canConvertFromBytes)
			{
				byte[] array = (byte[])converter.ConvertTo(value, typeof(byte[]));
				return WrapBase64(array);
			}
			// Null that no converter handled becomes an empty string.
			if (value == null)
			{
				return string.Empty;
			}
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, value);
			return WrapBase64(stream.ToArray());
		}

		/// <summary>
		/// Output of 80 characters or fewer is returned as is. Longer output gets each chunk
		/// prefixed with CRLF and eight spaces, plus a trailing CRLF. With 200 characters the loop
		/// emits chunks at indexes 0 and 80, then the final 40 characters from index 160.
		/// </summary>
		private static string WrapBase64(byte[] data)
		{
			string text = Convert.ToBase64String(data);
			if (text.Length <= 80)
			{
				return text;
			}
			StringBuilder builder = new StringBuilder(text.Length + text.Length / 80 * 3);
			int index;
			for (index = 0; index < text.Length - 80; index += 80)
			{
				builder.Append("\r\n");
				builder.Append("        ");
				builder.Append(text, index, 80);
			}
			builder.Append("\r\n");
			builder.Append("        ");
			builder.Append(text, index, text.Length - index);
			builder.Append("\r\n");
			return builder.ToString();
		}

		/// <summary>
		/// Writes the root component first, then each non-Control component. Controls are reached
		/// only through the root's list properties.
		/// </summary>
		public XmlElement SerializeDesignerHost(XmlDocument doc, IDesignerHost host, bool includeNonBrowsable)
		{
			XmlElement root = doc.CreateElement("DesignData");
			XmlAttribute versionAttribute = doc.CreateAttribute("SiteVersion");
			versionAttribute.InnerText = "1.1";
			root.Attributes.Append(versionAttribute);
			root.AppendChild(SerializeObject(doc, host.RootComponent, includeNonBrowsable));
			foreach (IComponent component in host.Container.Components)
			{
				if (component is Control)
				{
					continue;
				}
				root.AppendChild(SerializeObject(doc, component, includeNonBrowsable));
			}
			return root;
		}

		/// <summary>
		/// Sets the mirror before serializing, and always includes non-browsable properties.
		/// </summary>
		internal XmlElement SerializeSurface(XmlDocument doc, IDesignerHost host, ParentAppearanceMirror mirror)
		{
			appearanceMirror = mirror;
			return SerializeDesignerHost(doc, host, true);
		}

		/// <summary>
		/// Same layout as SerializeDesignerHost, but goes through DesignerHost's accessors. The
		/// mirror becomes null when the root component is not a ParentAppearanceMirror.
		/// </summary>
		internal XmlElement SerializeHostAdapter(XmlDocument doc, DesignerHost host, bool includeNonBrowsable)
		{
			appearanceMirror = host.GetRootComponent() as ParentAppearanceMirror;
			XmlElement root = doc.CreateElement("DesignData");
			XmlAttribute versionAttribute = doc.CreateAttribute("SiteVersion");
			versionAttribute.InnerText = "1.1";
			root.Attributes.Append(versionAttribute);
			root.AppendChild(SerializeObject(doc, host.GetRootComponent(), includeNonBrowsable));
			foreach (IComponent component in host.GetContainer().Components)
			{
				if (component is Control)
				{
					continue;
				}
				root.AppendChild(SerializeObject(doc, component, includeNonBrowsable));
			}
			return root;
		}

		/// <summary>
		/// Returns null for an empty collection. Items that are not controls are skipped, so the
		/// result can be an ArrayOf element with no children.
		/// </summary>
		internal XmlElement SerializeCollection(XmlDocument doc, ICollection items, bool includeNonBrowsable)
		{
			if (items.Count == 0)
			{
				return null;
			}
			XmlElement root = doc.CreateElement("ArrayOf");
			XmlAttribute versionAttribute = doc.CreateAttribute("SiteVersion");
			versionAttribute.InnerText = "1.1";
			root.Attributes.Append(versionAttribute);
			foreach (IComponent component in items)
			{
				if (!(component is Control))
				{
					continue;
				}
				root.AppendChild(SerializeObject(doc, component, includeNonBrowsable));
			}
			return root;
		}
	}
}
