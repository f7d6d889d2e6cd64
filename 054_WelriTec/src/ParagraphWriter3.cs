/*
 * Writes the CustomXml ancestors that a paragraph opens or closes. This happens only while the
 * paragraph, and each ancestor in turn, is the first child (for a start) or the last child (for an
 * end) of its owner. WriteParagraph collects in start mode and hands each node to output.ᜀ, and
 * WriteParagraphTree collects in end mode and hands each node to output.ᜁ. Start lists are ordered
 * outermost first and end lists innermost first, so openings and closings nest.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;

internal class ParagraphWriter3
{
	internal static void WriteParagraph(Paragraph paragraph, sprᥦ output)
	{
		Write(paragraph, true, output);
	}

	internal static void WriteParagraphTree(Paragraph paragraph, sprᥦ output)
	{
		Write(paragraph, false, output);
	}

	private static ArrayList CollectCustomXmlAncestors(Paragraph paragraph, bool isStart)
	{
		ArrayList result = null;
		bool isAtEdge;
		// With no parent the walk starts at null, so the result stays null and nothing is written.
		if (paragraph.ParentObject == null)
		{
			isAtEdge = true;
		}
		else if (isStart)
		{
			// The object casts force reference comparison, so any overloaded equality is bypassed.
			isAtEdge = (object)paragraph.ParentObject.FirstChild == (object)paragraph;
		}
		else
		{
			isAtEdge = (object)paragraph.ParentObject.LastChild == (object)paragraph;
		}
		if (!isAtEdge)
		{
			return result;
		}
		DocumentObject current = paragraph.ParentObject;
		while (current != null)
		{
			if (current.DocumentObjectType == DocumentObjectType.CustomXml)
			{
				if (result == null)
				{
					result = new ArrayList();
				}
				if (isStart)
				{
					// With CustomXml B inside CustomXml A, the start list becomes [A, B] and the
					// end list [B, A].
					result.Insert(0, current);
				}
				else
				{
					result.Add(current);
				}
			}
			DocumentObject owner = current.ParentObject;
			if (owner != null)
			{
				bool ownerEdge = isStart
					? (object)owner.FirstChild == (object)current
					: (object)owner.LastChild == (object)current;
				// The current ancestor has already been added if it is CustomXml, so the walk
				// stops above it and not before it.
				if (!ownerEdge)
				{
					return result;
				}
			}
			current = owner;
		}
		return result;
	}

	private static void Write(Paragraph paragraph, bool isStart, sprᥦ output)
	{
		ArrayList nodes = CollectCustomXmlAncestors(paragraph, isStart);
		if (nodes == null)
		{
			return;
		}
		foreach (MarkupNode node in nodes)
		{
			if (isStart)
			{
				// Each node must be convertible to MarkupLevelProvider, otherwise the cast throws.
				output.ᜀ((MarkupLevelProvider)(object)node);
			}
			else
			{
				output.ᜁ((MarkupLevelProvider)(object)node);
			}
		}
	}
}
