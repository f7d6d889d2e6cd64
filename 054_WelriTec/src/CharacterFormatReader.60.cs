/*
 * Parses WordML and HTML attribute text into colors and measurements, and moves a caller's
 * XmlReader through whitespace and nested elements. Color parsers turn any failure into
 * Color.Empty. ParseTwips goes from points to twips. The other numeric readers go from twips, half
 * units or hundredths to plain values. A missing value gives a sentinel (int.MinValue or
 * float.MaxValue), except in ParseSingle, which throws. Malformed numbers still throw from the
 * framework parse call. The reader helpers advance the XmlReader in place, so where they leave it
 * decides what the next read sees.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Drawing;
using System.IO;
using System.Collections;
using WelriTec.Documents;

internal partial class CharacterFormatReader : IDisposable {
		/// <summary>
		/// Converts the HTML string to color.
		/// </summary>
		private Color ParseHexColor(string colorCode)
		{
			// Only the '#' marks are removed; anything the IsNumericString check then rejects
			// gives Color.Empty.
			colorCode = colorCode.Replace("#", string.Empty);
			if (!IsNumericString(colorCode))
				return Color.Empty;
			// The shorthand form doubles each digit: "abc" becomes "aabc", then "aabbc", then
			// "aabbcc", each insert index stepping past the pair just made.
			if (colorCode.Length == 3)
			{
				colorCode = colorCode.Insert(0, colorCode[0].ToString());
				colorCode = colorCode.Insert(2, colorCode[2].ToString());
				colorCode = colorCode.Insert(4, colorCode[4].ToString());
			}
			// Short codes are left-padded with zeros, so "1f" becomes "00001f" (red 0, green 0,
			// blue 31); longer codes keep only their first six digits.
			for (int j = 6 - colorCode.Length; j > 0; j--)
				colorCode = colorCode.Insert(0, "0");
			if (colorCode.Length > 6)
				colorCode = colorCode.Substring(0, 6);

			try
			{
				string redValue = colorCode.Substring(0, 2);
				string greenValue = colorCode.Substring(2, 2);
				string blueValue = colorCode.Substring(4, 2);

				int red = int.Parse(redValue, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				int green = int.Parse(greenValue, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				int blue = int.Parse(blueValue, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);

				// FromArgb with three components gives a fully opaque color (alpha 255).
				Color color = Color.FromArgb(red, green, blue);
				return color;
			}
			catch (System.Exception)
			{
				return Color.Empty;
			}
		}

		#region WordML Utility Methods
		/// <summary>
		/// Converts the string color to system drawing color.
		/// </summary>
		/// <param name="colorCode">color code string.</param>
		/// <returns>Exact color</returns>
		private Color ParseHtmlColor(string colorCode)
		{
			// Text from the first '+' onward is dropped and the rest trimmed, so "red + 10" is
			// looked up as "red".
			int toReg = colorCode.IndexOf("+");
			if (-1 != toReg)
				colorCode = colorCode.Remove(toReg, colorCode.Length - toReg).Trim();

			// ColorTranslator.FromHtml accepts color names and '#' hex forms; any exception it
			// throws becomes Color.Empty.
			try
			{
				return System.Drawing.ColorTranslator.FromHtml(colorCode);
			}
			catch
			{
				return Color.Empty;
			}
		}

		/// <summary>
		/// Converts the string to value in twips.
		/// </summary>
		/// <param name="value">System.String containing numeric value.</param>
		/// <returns>a value in twips.</returns>
		private int ParseTwips(string value)
		{
            // A null or empty value returns int.MinValue instead of throwing.
            if (string.IsNullOrEmpty(value))
                return int.MinValue;
            // A "pt" value is scaled by 20 and rounded, so "10.5pt" gives 210 twips; other text is
            // taken as twips already and must be an integer, or int.Parse throws FormatException.
            return (value.EndsWith("pt") ? (int)Math.Round(
                float.Parse(value.Replace("pt", String.Empty), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) * 20) : int.Parse(value, CultureInfo.InvariantCulture));
        }
		/// <summary>
		/// Converts the string to points.
		/// </summary>
		/// <param name="value">Input string containing numeric value</param>
		/// <returns>Float type</returns>
		private float ParseSingle(string value)
		{
            // Unlike ParseTwips, an empty value throws rather than returning a sentinel.
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("");

            // The result is in points: "12pt" gives 12, while a bare "240" is read as twips and
            // divided by 20, also giving 12.
            return value.EndsWith("pt") ? float.Parse(value.Replace("pt", String.Empty),
               System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) : float.Parse(value,
               System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) / 20;

        }
		private float ReadTwipsAttribute(XmlReader reader, string attributeName,string attributeNamespaceURI)
		{
			string attrValue = string.Empty;
			if (attributeName == null || attributeName.Length == 0)
				throw new ArgumentException (null);
			// A null namespace means the attribute is looked up by name only.
			if (attributeNamespaceURI == null)
			{
				attrValue = reader.GetAttribute(attributeName);
			}
			else
			{
				attrValue = reader.GetAttribute(attributeName, attributeNamespaceURI);
			}
			// If the lookup finds nothing and the element has attributes, the name is retried
			// without a namespace, so an unqualified attribute is still found.
			if (string.IsNullOrEmpty(attrValue) && reader.AttributeCount > 0)
				attrValue = reader.GetAttribute(attributeName);
			// float.MaxValue is returned for a missing attribute, so a result must be compared
			// with it before use.
			if (string.IsNullOrEmpty(attrValue))
				return float.MaxValue;
            // Same point conversion as ParseSingle: "240" becomes 12 points, "12pt" stays 12.
            return attrValue.EndsWith("pt") ? float.Parse(attrValue.Replace("pt", String.Empty),
                System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) : (float)float.Parse(attrValue,
                System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) / 20;
		}

		/// <summary>
		/// Reads a value stored in half units and halves it, so "24" gives 12; unlike
		/// ReadTwipsAttribute it has no "pt" handling and no retry without the namespace.
		/// </summary>
		private float ReadHalfValueAttribute(XmlReader reader, string attributeName, string attributeNamespaceURI)
		{
			string attrValue;
			if (attributeName == null || attributeName.Length == 0)
			{ throw new ArgumentException(WelriTec.BookmarkStart.b("",4));}
			if (attributeNamespaceURI == null)
			{
				attrValue = reader.GetAttribute(attributeName);
			}
			else
			{
				attrValue =  reader.GetAttribute(attributeName, attributeNamespaceURI);
			}
			if (string.IsNullOrEmpty(attrValue))
				return float.MaxValue;
            return (float)float.Parse(attrValue,
					 System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) / 2;
		}

		/// <summary>
		/// Divides the attribute by 100, so "150" gives 1.5; a missing attribute gives
		/// float.MaxValue.
		/// </summary>
		internal float ReadPercentAttribute(XmlReader reader, string attributeName, string attributeNamespaceURI)
		{
			string attrValue = string.Empty;
			if (attributeName == null || attributeName.Length == 0)
			{ throw new ArgumentException(WelriTec.BookmarkStart.b("", 10)); }

			if (attributeNamespaceURI == null)
			{
				attrValue = reader.GetAttribute(attributeName);
			}
			else
			{
				attrValue = reader.GetAttribute(attributeName, attributeNamespaceURI);
			}
			if (string.IsNullOrEmpty(attrValue))
				return float.MaxValue;
            return float.Parse(attrValue,
                System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture) / 100;
        }
        #endregion

        /// <summary>
        /// Returns sub tree of node as stream
        /// </summary>
        /// <param name="reader">Reader positioned on the node to copy.</param>
        internal MemoryStream ReadNodeToStream(XmlReader reader)
		{
			MemoryStream stream = new MemoryStream();
			XmlWriter xmlWriter = XmlReaderFactory.cnm(stream, Encoding.UTF8);
			// WriteNode copies the current node with its whole subtree and leaves the reader after
			// that node; false means default attributes from a DTD or schema are not added.
			xmlWriter.WriteNode(reader, false);
			// Flush pushes buffered output into the stream; the writer is not closed and the
			// stream's position is not reset here, so a caller reading it must rewind first.
			xmlWriter.Flush();

			return stream;
		}

		/// <summary>
		/// Skips white space nodes until a start tag is reached
		/// </summary>
		private void SkipWhitespace(XmlReader reader)
		{
			// Stops on the first element, or on any node that is neither an element nor plain
			// whitespace (text, end tag, comment, end of input), leaving the reader there;
			// significant whitespace is not skipped.
			while (reader.NodeType != XmlNodeType.Element)
			{
				if (reader.NodeType != XmlNodeType.Whitespace)
					return;
				else
					reader.Read();
			}
		}

		/// <summary>
		/// Reader moves by one node then skips white space nodes
		/// </summary>
		private void ReadAndSkipWhitespace(XmlReader reader)
		{
			reader.Read();
			SkipWhitespace(reader);
		}

		/// <summary>
		/// Reads all nodes within the specified element
		/// </summary>
		private void ReadUntilElementEnd(XmlReader reader, string StartTag, Stack<string> tags)
		{
			// Null or empty arguments make this a no-op that leaves the reader where it was.
			if (reader == null || string.IsNullOrEmpty(StartTag) || tags == null)
				return;

			// The stack counts the nesting depth of elements with this local name: each start tag
			// pushes and each end tag pops, so for <a><a></a></a> the method returns on the outer
			// closing tag. The loop also ends, with the stack not empty, once the reader lands on
			// a node with another local name.
			while (reader.LocalName == StartTag)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					tags.Push(reader.LocalName);
					ReadAndSkipWhitespace(reader);
				}
				else if (reader.NodeType == XmlNodeType.EndElement && tags.Count > 0)
				{
					tags.Pop();
					// Returning here leaves the reader on the matching end tag, not after it.
					if (tags.Count == 0)
						return;
					ReadAndSkipWhitespace(reader);
				}
			}
		}

    }
