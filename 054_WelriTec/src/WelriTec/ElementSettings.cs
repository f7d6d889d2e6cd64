/*
 * Carries four integers, three strings and a byte array, and moves them to and from XML. ReadXml
 * expects the reader to be positioned on an element and copies its attributes into the fields,
 * parsing the integers and Base64-decoding the byte array. WriteXml does the reverse, writing one
 * element whose attributes hold each field as text. Every attribute name is computed by
 * BookmarkStart.b from a literal and the method's local key.
 */
using WelriTec;
using System;
using System.Xml;
namespace WelriTec
{
	[CLSCompliant(false)]
	internal class ElementSettings
	{
		private int firstValue;
		private int secondValue;
		private int thirdValue;
		private int fourthValue;
		private string name;
		private string title;
		private string description;
		private byte[] data;
		internal int FirstValue
		{
			get
			{
				return this.firstValue;
			}
			set
			{
				this.firstValue = value;
			}
		}
		internal int SecondValue
		{
			get
			{
				return this.secondValue;
			}
			set
			{
				this.secondValue = value;
			}
		}
		internal int ThirdValue
		{
			get
			{
				return this.thirdValue;
			}
			set
			{
				this.thirdValue = value;
			}
		}
		internal int FourthValue
		{
			get
			{
				return this.fourthValue;
			}
			set
			{
				this.fourthValue = value;
			}
		}
		internal string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
		internal string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}
		internal string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}
		internal byte[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		internal ElementSettings()
		{
		}
		/// <summary>
		/// GetAttribute reads from the reader's current element without moving it, so the caller
		/// must position the reader there first.
		/// </summary>
		internal void ReadXml(XmlReader A_0)
		{
			int key = 9;
			// int.Parse throws when an attribute is missing or is not an integer under the current
			// culture, so a failure part way leaves the fields set before it already updated.
			this.firstValue = int.Parse(A_0.GetAttribute(BookmarkStart.b("#\u0015\u00116\u001e*\u0002&\"'/\\\u0014%\u001d-\u0014.", key)));
			this.secondValue = int.Parse(A_0.GetAttribute(BookmarkStart.b("'\u0007? %#\u00159", key)));
			this.thirdValue = int.Parse(A_0.GetAttribute(BookmarkStart.b("$!#1> 1\u0015>", key)));
			this.fourthValue = int.Parse(A_0.GetAttribute(BookmarkStart.b("'\u0007? %#\u00159", key)));
			// Text fields are stored unparsed, and GetAttribute yields null for an absent
			// attribute, so these may be null after reading.
			this.name = A_0.GetAttribute(BookmarkStart.b("$+,\u0012,1'\u0011\"", key));
			this.title = A_0.GetAttribute(BookmarkStart.b("'\u0007? %#\u00159\"'(+#\u0016\u0011>#&", key));
			this.description = A_0.GetAttribute(BookmarkStart.b("-4 \",>>\u0002 -4'\u0016<7", key));
			this.data = Convert.FromBase64String(A_0.GetAttribute(BookmarkStart.b("$\u001c? 4,", key)));
		}
		/// <summary>
		/// Integers are written with ToString under the current culture, and the byte array must be
		/// non-null because Convert.ToBase64String rejects null.
		/// </summary>
		internal void WriteXml(XmlWriter A_0)
		{
			int key = 1;
			A_0.WriteStartElement(BookmarkStart.b("#\u0015\u00116\u001e*\u0002&\"'/\\\u0014%\u001d-\u0014.", key));
			A_0.WriteAttributeString(BookmarkStart.b("#\u0015\u00116\u001e*\u0002&\"'/\\\u0014%\u001d-\u0014.", key), this.firstValue.ToString());
			A_0.WriteAttributeString(BookmarkStart.b("'\u0007? %#\u00159", key), this.secondValue.ToString());
			A_0.WriteAttributeString(BookmarkStart.b("$!#1> 1\u0015>", key), this.thirdValue.ToString());
			A_0.WriteAttributeString(BookmarkStart.b("'\u0007? %#\u00159", key), this.fourthValue.ToString());
			A_0.WriteAttributeString(BookmarkStart.b("$+,\u0012,1'\u0011\"", key), this.name);
			A_0.WriteAttributeString(BookmarkStart.b("'\u0007? %#\u00159\"'(+#\u0016\u0011>#&", key), this.title);
			A_0.WriteAttributeString(BookmarkStart.b("-4 \",>>\u0002 -4'\u0016<7", key), this.description);
			A_0.WriteAttributeString(BookmarkStart.b("$\u001c? 4,", key), Convert.ToBase64String(this.data));
			A_0.WriteEndElement();
		}
	}
}
