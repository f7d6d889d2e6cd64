/*
 * Converts measurement strings from Word XML attributes into points and moves an XmlReader through
 * nodes. The attribute readers return float.MaxValue when an attribute is absent or empty, so
 * callers can tell a missing value from zero, while ParseTwips throws on empty input. The
 * navigation helpers skip whitespace and keep a stack of nested elements that share one local
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;
using WelriTec;

	internal partial class WordXmlReader : IDisposable
	{
		private float ParseTwips(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException(BookmarkStart.b("", 6));
			}
			// A value ending in the suffix is already in points and is only stripped; otherwise it
			// is twips, so "240" becomes 240 / 20 = 12.
			if (value.EndsWith(BookmarkStart.b("", 6)))
			{
				return float.Parse(value.Replace(BookmarkStart.b("", 6), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}

		private float ReadTwipsAttribute(XmlReader reader, string name, string namespaceUri)
		{
			if (name == null || name.Length == 0)
			{
				throw new ArgumentException(BookmarkStart.b("", 17));
			}
			string text = (namespaceUri != null) ? reader.GetAttribute(name, namespaceUri) : reader.GetAttribute(name);
			// If the namespaced lookup finds nothing but the element has attributes, the
			// unqualified name is tried as a fallback.
			if (string.IsNullOrEmpty(text) && reader.AttributeCount > 0)
			{
				text = reader.GetAttribute(name);
			}
			if (string.IsNullOrEmpty(text))
			{
				return float.MaxValue;
			}
			if (text.EndsWith(BookmarkStart.b("", 17)))
			{
				return float.Parse(text.Replace(BookmarkStart.b("", 17), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}

		internal float ReadHundredthsAttribute(XmlReader reader, string name, string namespaceUri)
		{
			if (name == null || name.Length == 0)
			{
				throw new ArgumentException(BookmarkStart.b("", 16));
			}
			string text = (namespaceUri != null) ? reader.GetAttribute(name, namespaceUri) : reader.GetAttribute(name);
			if (string.IsNullOrEmpty(text))
			{
				return float.MaxValue;
			}
			// Hundredths of a point, so "1250" becomes 12.5.
			return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 100f;
		}

		private float ReadHalfPointAttribute(XmlReader reader, string name, string namespaceUri)
		{
			if (name == null || name.Length == 0)
			{
				throw new ArgumentException(BookmarkStart.b("", 11));
			}
			string text = (namespaceUri != null) ? reader.GetAttribute(name, namespaceUri) : reader.GetAttribute(name);
			if (string.IsNullOrEmpty(text))
			{
				return float.MaxValue;
			}
			// Half-points, so "24" becomes 12.
			return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
		}

		internal MemoryStream CopyNodeToStream(XmlReader reader)
		{
			MemoryStream memoryStream = new MemoryStream();
			XmlWriter xmlWriter = XmlReaderFactory.CreateWriter(memoryStream, Encoding.UTF8);
			// WriteNode copies the current node with its subtree and advances the reader past it;
			// the returned stream's position is left at the end of the written data.
			xmlWriter.WriteNode(reader, false);
			xmlWriter.Flush();
			return memoryStream;
		}

		private void SkipToElement(XmlReader reader)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				return;
			}
			while (reader.NodeType == XmlNodeType.Whitespace)
			{
				reader.Read();
			}
		}

		private void AdvanceToNextNode(XmlReader reader)
		{
			reader.Read();
			SkipToElement(reader);
		}

		private void TrackElementPath(XmlReader reader, string name, Stack<string> path)
		{
			if (reader == null || string.IsNullOrEmpty(name) || path == null)
			{
				return;
			}
			// Each start tag of the named element pushes onto the path and each matching end tag
			// pops it, so the method returns once the outermost element closes.
			while (reader.LocalName == name)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					path.Push(reader.LocalName);
					AdvanceToNextNode(reader);
				}
				else if (reader.NodeType == XmlNodeType.EndElement && path.Count > 0)
				{
					path.Pop();
					if (path.Count == 0)
					{
						return;
					}
					AdvanceToNextNode(reader);
				}
			}
		}
	}
