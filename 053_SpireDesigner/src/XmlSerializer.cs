using System;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

namespace Spire.Designer
{
	internal class DesignerXmlSerializer
	{
		private RootDesigner rootDesigner;

		public XmlElement GetElementFor(XmlDocument doc, object o) 
		{
			if (null == doc) 
			{
				throw new ArgumentNullException("doc");
			}
			if (null == o) 
			{
				throw new ArgumentNullException("o");
			}
			try
			{
				Control c = o as Control;
				XmlElement e = doc.CreateElement(o.GetType().FullName);
				PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(o);
				bool doCreateSubElement = false;
				if (null != c)
				{
                    XmlElement sizeEl = doc.CreateElement("size");
                    XmlAttribute size = doc.CreateAttribute("Location");
                    size.InnerText = c.Name;
                    sizeEl.Attributes.Append(size);
					e.AppendChild(sizeEl);
					doCreateSubElement = true;
				}
				ArrayList subElements = new ArrayList();

				//enumerate the properties of this object
				foreach (PropertyDescriptor pd in pds)
				{ 
					if (pd.Name == "Controls" && doCreateSubElement || pd.Name == "Tabs" ||
						(o.GetType().FullName == "System.Windows.Forms.Form" 
						&& pd.Name == "ImeMode"))
					{
						continue;
					}
					XmlElement subEl = null;

					// create an element for the controls if one is found, i.e. if userControl or Form
					if (pd.Name == "Controls" && null != c)
					{
						if (c is UserControl || c is Form)
						{
							subEl = doc.CreateElement("UI");
							subEl.SetAttribute("Size", c.ClientSize.ToString());
							subElements.Insert(0,subEl);
							continue;										
						}
					}

					//create the sub element for this property
					subEl = doc.CreateElement(pd.Name);
					
					//get the value of this property
					object val = null;
					try 
					{
						val = pd.GetValue(o);
					} 
					catch (Exception) 
					{
						// ignore anything we can't get
                        continue;
					}
					//if this is a collection, then enumerate it 
					if (val is IList)
					{
						if (!(c is PropertyGrid))
						{
							foreach(object o1 in (IList) val)
							{
								if (o1.GetType().FullName.Equals("System.Windows.Forms.ControlCollection"))
								{
									//get the control collection of the current form
									XmlElement ctlEl = null;
									foreach (Control c1 in rootDesigner.Controls)
									{
										ctlEl = this.GetElementFor(doc, c1);
										if (null != ctlEl)
                                        {
                                            subEl.AppendChild(ctlEl);
                                        }
									}
									continue;
								}
								XmlElement subSubEl = this.GetElementFor(doc, o1);
								if (null != subSubEl)
								{
									subEl.AppendChild(subSubEl);
								}

							}
							if (subEl.ChildNodes.Count <= 0)
							{
								continue;
							}
							subElements.Add(subEl);
							continue;
						}
					}
					if (!pd.ShouldSerializeValue(o))
					{
						continue;
					}
					if (!pd.IsBrowsable)
					{
						continue;
					}

					// add the text content for this node
					XmlAttribute subEl1 = doc.CreateAttribute("Value");
					if (val is Font)
					{
                        Font font = (Font)val;
						val = new Font(font.FontFamily, (float)Math.Round(font.Size));
					}
					subEl1.InnerText = (null == val)?null:val.ToString();
					XmlAttribute subEl_attrb = subEl.Attributes.Append(subEl1);

					subElements.Insert(0, subEl);
				}
				//append subelements, if any
				foreach (XmlElement subEl in subElements)
				{
					e.AppendChild(subEl);
				}

				// if those subelements added no children to this element, 
				// then add an attribute for this element instead
				if (0 == e.ChildNodes.Count)
				{
					XmlAttribute att = doc.CreateAttribute("Value");
					att.InnerText = o.ToString();
					e.Attributes.Append(att);
				}
				return e;
			}
			catch (Exception) 
			{
				// ignore any error
			}
			return null;
		}

		public XmlElement GetElementFor(XmlDocument doc, IDesignerHost host) 
		{
			// create an XmlElement for the host
			// add an attribute for the type of the form

			XmlElement hostEl = doc.CreateElement("Component");
			XmlAttribute att = doc.CreateAttribute("FormType");
			att.InnerText = "Form";
			XmlAttribute att_at = hostEl.Attributes.Append(att);

			// create and append an XmlElement for the host's rootComponent
			hostEl.AppendChild(this.GetElementFor(doc, host.RootComponent));

			// for all non-Control components, create and append an XmlElement
			IEnumerator components = host.Container.Components.GetEnumerator();
			while (components.MoveNext()) 
			{
				IComponent c = (IComponent) components.Current;
				if (!(c is Control)) 
				{
					hostEl.AppendChild(this.GetElementFor(doc, c));
				}
			}

			return hostEl;
		}

		#region internal helpers
		internal XmlElement Serialize(XmlDocument doc, IDesignerHost host, RootDesigner rootDesigner) 
		{
			this.rootDesigner = rootDesigner;
			return this.GetElementFor(doc, host);
		}

		internal XmlElement Serialize(XmlDocument doc, DesignSurface host) 
		{
			this.rootDesigner = host.RootComponent as RootDesigner;

			XmlElement hostEl = doc.CreateElement("Form");

			XmlAttribute att = doc.CreateAttribute("FormType");
			att.InnerText = "Form";
			hostEl.Attributes.Append(att); 

			// create and append an XmlElement for the host's Form
			hostEl.AppendChild(this.GetElementFor(doc, host.fs));

			// for all non-Control components, create and append an XmlElement
			foreach (IComponent c in host.Container.Components) 
			{
				if (!(c is Control)) 
				{
					hostEl.AppendChild(this.GetElementFor(doc, c));
				}
			}

			return hostEl;
		}
        #endregion
	}
	internal enum HookType : int
	{
		WH_JOURNALRECORD = 0,
		WH_JOURNALPLAYBACK = 1,
		WH_KEYBOARD = 2,
		WH_GETMESSAGE = 3,
		WH_CALLWNDPROC = 4,
		WH_CBT = 5,
		WH_SYSMSGFILTER = 6,
		WH_MOUSE = 7,
		WH_HARDWARE = 8,
		WH_DEBUG = 9,
		WH_SHELL = 10,
		WH_FOREGROUNDIDLE = 11,
		WH_CALLWNDPROCRET = 12,
		WH_KEYBOARD_LL = 13,
		WH_MOUSE_LL = 14
	}
}
