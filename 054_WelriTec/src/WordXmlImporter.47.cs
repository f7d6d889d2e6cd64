/*
 * Copies frame and tab-stop settings from the current element of an XmlReader into a
 * ParagraphFormat. Each attribute is looked up by local name, with its namespace taken from
 * attributeNames under that same name. A missing or unmatched value leaves the matching property
 * as it was, so values already on the format survive. ReadTabs is the only method that moves the
 * reader: it walks the child elements of a tab list and creates or updates Tab entries, using the
 * three Parse helpers to turn strings into enum values.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlImporter : IDisposable {

	/// <summary>
	/// Maps each frame position code to a small integer: one value gives 1, another gives 2, and
	/// either of two further values gives 0.
	/// </summary>
	private void ReadFramePosition(XmlReader reader, ParagraphFormat format)
	{
		string horizontal = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (!string.IsNullOrEmpty(horizontal))
		{
			if (horizontal == BookmarkStart.b("", 2))
			{
				format.FrameHorizontalPos = 1;
			}
			else if (horizontal == BookmarkStart.b("", 2))
			{
				format.FrameHorizontalPos = 2;
			}
			else if (horizontal == BookmarkStart.b("", 2) || horizontal == BookmarkStart.b("", 2))
			{
				format.FrameHorizontalPos = 0;
			}
		}

		// Unlike the horizontal branch, an empty vertical value ends the method with a return,
		// which only works because it is the last attribute read.
		string vertical = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (string.IsNullOrEmpty(vertical))
		{
			return;
		}
		if (vertical == BookmarkStart.b("", 2))
		{
			format.FrameVerticalPos = 0;
		}
		else if (vertical == BookmarkStart.b("", 2))
		{
			format.FrameVerticalPos = 1;
		}
		else if (vertical == BookmarkStart.b("", 2))
		{
			format.FrameVerticalPos = 2;
		}
	}

	/// <summary>
	/// Reads the frame's anchors, offsets, wrap mode and distance from text, each on its own and in
	/// any combination.
	/// </summary>
	private void ReadFrameProperties2(XmlReader reader, ParagraphFormat format)
	{
		string horizontalAnchor = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (!string.IsNullOrEmpty(horizontalAnchor))
		{
			if (horizontalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameHorizontalPosition = HorizontalPosition.Right;
			}
			else if (horizontalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameHorizontalPosition = HorizontalPosition.Center;
			}
			else if (horizontalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameHorizontalPosition = HorizontalPosition.Inside;
			}
			else if (horizontalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameHorizontalPosition = HorizontalPosition.Outside;
			}
			else if (horizontalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameHorizontalPosition = HorizontalPosition.Left;
			}
			else if (horizontalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameHorizontalPosition = HorizontalPosition.None;
			}
		}

		string x = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (!string.IsNullOrEmpty(x))
		{
			// The ParseTwips result is narrowed to short, so offsets must fit in -32768..32767 to
			// keep their value.
			format.FrameX = (short)ParseTwips(x);
		}

		string verticalAnchor = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (!string.IsNullOrEmpty(verticalAnchor))
		{
			if (verticalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameVerticalPosition = VerticalPosition.Top;
			}
			else if (verticalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameVerticalPosition = VerticalPosition.Bottom;
			}
			else if (verticalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameVerticalPosition = VerticalPosition.Center;
			}
			else if (verticalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameVerticalPosition = VerticalPosition.Inside;
			}
			else if (verticalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameVerticalPosition = VerticalPosition.Outside;
			}
			else if (verticalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameVerticalPosition = VerticalPosition.Inline;
			}
			else if (verticalAnchor == BookmarkStart.b("", 10))
			{
				format.FrameVerticalPosition = VerticalPosition.None;
			}
		}

		string y = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (!string.IsNullOrEmpty(y))
		{
			format.FrameY = (short)ParseTwips(y);
		}

		string wrap = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		// Only a missing attribute is skipped here, not an empty one; a value that matches none of
		// the cases leaves FrameWrapType unchanged.
		if (wrap != null)
		{
			if (wrap == BookmarkStart.b("", 10))
			{
				format.FrameWrapType = WrapType.Around;
			}
			else if (wrap == BookmarkStart.b("", 10))
			{
				format.FrameWrapType = WrapType.Tight;
			}
			else if (wrap == BookmarkStart.b("", 10))
			{
				format.FrameWrapType = WrapType.NotBeside;
			}
			else if (wrap == BookmarkStart.b("", 10))
			{
				format.FrameWrapType = WrapType.None;
			}
			else if (wrap == BookmarkStart.b("", 10))
			{
				format.FrameWrapType = WrapType.Through;
			}
			else if (wrap == BookmarkStart.b("", 10))
			{
				format.FrameWrapType = WrapType.Auto;
			}
		}

		string horizontalSpace = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (!string.IsNullOrEmpty(horizontalSpace))
		{
			// Horizontal and vertical distances are narrowed to short in the same way as FrameX
			// and FrameY.
			format.FrameHorizontalDistanceFromText = (short)ParseTwips(horizontalSpace);
		}

		string verticalSpace = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (!string.IsNullOrEmpty(verticalSpace))
		{
			format.FrameVerticalDistanceFromText = (short)ParseTwips(verticalSpace);
		}
	}

	/// <summary>
	/// Precondition: the reader sits on the tab-list start element; any other element raises
	/// XmlException. An empty element has no children, so the method returns without reading
	/// further.
	/// </summary>
	private void ReadTabs(XmlReader reader, ParagraphFormat format)
	{
		if (reader.LocalName != BookmarkStart.b("", 19))
		{
			throw new XmlException(BookmarkStart.b("", 19));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}

		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// Reads until the reader reaches a node with the list's own name again, which is its end
		// tag, or until the input ends; the reader is left on that node.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 19))
			{
				Tab tab = null;
				float position = ReadFloatAttribute(reader, BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]);
				string justification = reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]);
				// A position equal to float.MaxValue from ReadFloatAttribute is treated as having
				// no usable position, so no tab is looked up or added.
				if (position != float.MaxValue)
				{
					// Matching by exact position means a repeated or inherited stop at the same
					// place is updated rather than added twice.
					foreach (Tab existing in format.Tabs)
					{
						if (existing.Position == position)
						{
							tab = existing;
							break;
						}
					}
					if (tab == null)
					{
						tab = format.Tabs.AddTab();
					}
					// This justification value marks a cleared stop: the old position is kept in
					// DeletePosition scaled by 20 (36 becomes 720) and Position is reset to 0.
					if (justification == BookmarkStart.b("", 19))
					{
						tab.Justification = TabJustification.Left;
						tab.DeletePosition = position * 20f;
						tab.Position = 0f;
					}
					else
					{
						tab.Position = position;
					}
				}
				// The clearing value is excluded so it does not overwrite the Left justification
				// set just above.
				if (justification != null && justification != BookmarkStart.b("", 19))
				{
					tab.Justification = ParseTabJustification(justification);
				}
				string leader = reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]);
				// With no leader attribute, a reused tab keeps its current leader.
				if (leader != null)
				{
					tab.TabLeader = ParseTabLeader(leader);
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Both null and any unknown value fall back to Left, so this method never fails on bad input.
	/// </summary>
	private TabJustification ParseTabJustification(string value)
	{
		if (value == null)
		{
			return TabJustification.Left;
		}
		if (value == BookmarkStart.b("", 11))
		{
			return TabJustification.Centered;
		}
		if (value == BookmarkStart.b("", 11))
		{
			return TabJustification.Right;
		}
		if (value == BookmarkStart.b("", 11))
		{
			return TabJustification.Decimal;
		}
		if (value == BookmarkStart.b("", 11))
		{
			return TabJustification.Bar;
		}
		if (value == BookmarkStart.b("", 11))
		{
			return TabJustification.List;
		}
		return TabJustification.Left;
	}

	/// <summary>
	/// Only one value gives Indent; null, the Margin value and anything else all give Margin.
	/// </summary>
	private TabMode ParseTabMode(string value)
	{
		if (value == null)
		{
			return TabMode.Margin;
		}
		if (value == BookmarkStart.b("", 14))
		{
			return TabMode.Margin;
		}
		if (value == BookmarkStart.b("", 14))
		{
			return TabMode.Indent;
		}
		return TabMode.Margin;
	}

	/// <summary>
	/// Null or an unknown leader string gives NoLeader; each of the five known values maps to its
	/// own leader style.
	/// </summary>
	private TabLeader ParseTabLeader(string value)
	{
		if (value == null)
		{
			return TabLeader.NoLeader;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return TabLeader.Dotted;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return TabLeader.Hyphenated;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return TabLeader.Single;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return TabLeader.Heavy;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return TabLeader.MiddleDot;
		}
		return TabLeader.NoLeader;
	}
}
