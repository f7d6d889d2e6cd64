/*
 * Helpers for the Word XML reader that turn attribute strings into colors and measurements, and
 * that move an XmlReader forward. Numbers are always parsed with the invariant culture, so decimal
 * points read the same under any locale. A missing attribute yields a sentinel value instead of an
 * exception: float.MaxValue for the attribute getters and int.MinValue for ParseTwips. The
 * navigation helpers share the skip-whitespace step, and ReadToElement uses a caller-supplied
 * stack to match start and end tags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal partial class WordXmlReader : IDisposable
{
	/// <summary>
	/// Returns Color.Empty instead of throwing when the text fails the number check or cannot be
	/// parsed as hex.
	/// </summary>
	private Color ParseHexColor(string hex)
	{
		hex = hex.Replace("#", string.Empty);
		if (!IsValidNumber(hex))
		{
			return Color.Empty;
		}
		// Input longer than six digits keeps only the first six, so any extra digits are ignored.
		if (hex.Length > 6)
		{
			hex = hex.Substring(0, 6);
		}
		else if (hex.Length < 6)
		{
			// Three-digit shorthand doubles each digit: "abc" becomes "aabc", then "aabbc", then
			// "aabbcc", because each insert shifts the next original digit two places right.
			if (hex.Length == 3)
			{
				hex = hex.Insert(0, hex[0].ToString());
				hex = hex.Insert(2, hex[2].ToString());
				hex = hex.Insert(4, hex[4].ToString());
			}
			else
			{
				int missing = 6 - hex.Length;
				for (int i = 0; i < missing; i++)
				{
					hex = hex.Insert(0, "#");
				}
			}
		}
		try
		{
			// Each pair of digits is one channel in red, green, blue order; for example "ff8000"
			// gives 255, 128, 0.
			string text = hex.Substring(0, 2);
			string text2 = hex.Substring(2, 2);
			string text3 = hex.Substring(4, 2);
			int red = int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int green = int.Parse(text2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int blue = int.Parse(text3, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return Color.FromArgb(red, green, blue);
		}
		catch (Exception)
		{
			return Color.Empty;
		}
	}

	private Color FromHtmlColor(string value)
	{
		// Anything from the marker character onward is cut off and trimmed before ColorTranslator
		// parses the rest.
		int index = value.IndexOf("\u0012");
		if (index != -1)
		{
			value = value.Remove(index, value.Length - index);
			value = value.Trim();
		}
		try
		{
			return ColorTranslator.FromHtml(value);
		}
		catch
		{
			return Color.Empty;
		}
	}

	private int ParseTwips(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return int.MinValue;
		}
		// A value ending with the marker is read as a float, multiplied by 20 and rounded, so
		// "1.5" plus the marker gives 30. Without the marker it must be a plain integer.
		if (value.EndsWith("\u0013"))
		{
			return (int)Math.Round(float.Parse(value.Replace("\u0013", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) * 20f, 0);
		}
		return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	private float ParsePoints(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			throw new ArgumentException("\u0013");
		}
		if (value.EndsWith("\u0013"))
		{
			return float.Parse(value.Replace("\u0013", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		// Unmarked values are divided by 20, so "240" gives 12.
		return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
	}

	private float GetTwipsAttribute(XmlReader reader, string name, string namespaceUri)
	{
		if (name == null || name.Length == 0)
		{
			throw new ArgumentException("\b");
		}
		// If the namespaced lookup finds nothing and the element has attributes, the lookup is
		// retried by name alone.
		string value = namespaceUri != null ? reader.GetAttribute(name, namespaceUri) : reader.GetAttribute(name);
		if (string.IsNullOrEmpty(value) && reader.AttributeCount > 0)
		{
			value = reader.GetAttribute(name);
		}
		if (string.IsNullOrEmpty(value))
		{
			return float.MaxValue;
		}
		if (value.EndsWith("\b"))
		{
			return float.Parse(value.Replace("\b", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
	}

	internal float GetPercentAttribute(XmlReader reader, string name, string namespaceUri)
	{
		if (name == null || name.Length == 0)
		{
			throw new ArgumentException("\u0006");
		}
		string text = namespaceUri != null ? reader.GetAttribute(name, namespaceUri) : reader.GetAttribute(name);
		if (string.IsNullOrEmpty(text))
		{
			return float.MaxValue;
		}
		// The raw number is divided by 100, so "5000" gives 50.
		return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 100f;
	}

	private float GetHalfPointsAttribute(XmlReader reader, string name, string namespaceUri)
	{
		if (name == null || name.Length == 0)
		{
			throw new ArgumentException("\u0001");
		}
		string text = namespaceUri != null ? reader.GetAttribute(name, namespaceUri) : reader.GetAttribute(name);
		if (string.IsNullOrEmpty(text))
		{
			return float.MaxValue;
		}
		// The raw number is halved, so "24" gives 12.
		return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 2f;
	}

	internal MemoryStream CaptureNode(XmlReader reader)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter writer = XmlReaderFactory.ᜀ(memoryStream, Encoding.UTF8);
		// WriteNode copies the current node with its subtree and moves the reader past it. The
		// returned stream is left positioned at its end.
		writer.WriteNode(reader, false);
		writer.Flush();
		return memoryStream;
	}

	private void SkipWhitespace(XmlReader reader)
	{
		while (reader.NodeType == XmlNodeType.Whitespace)
		{
			reader.Read();
		}
	}

	private void AdvancePastWhitespace(XmlReader reader)
	{
		reader.Read();
		SkipWhitespace(reader);
	}

	private void ReadToElement(XmlReader reader, string localName, Stack<string> elementStack)
	{
		if (reader == null || string.IsNullOrEmpty(localName) || elementStack == null)
		{
			return;
		}
		// Loops only while the reader stays on nodes with the given local name. Each start tag
		// pushes onto the stack, and each end tag pops from it. The method returns once the
		// outermost match is closed.
		while (reader.LocalName == localName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				elementStack.Push(reader.LocalName);
				AdvancePastWhitespace(reader);
			}
			else if (reader.NodeType == XmlNodeType.EndElement && elementStack.Count > 0)
			{
				elementStack.Pop();
				if (elementStack.Count == 0)
				{
					return;
				}
				AdvancePastWhitespace(reader);
			}
		}
	}
}
