/*
 * Wraps one concrete drawing element, chosen either by a tag byte read from a binary stream or by
 * an XML node's local name, and forwards relationship-target and byte queries to it. ReadFrom and
 * Parse read the tag and store the created element in the inner field, while ParseShape is static
 * and returns the concrete element itself without wrapping it. Until an element has been read,
 * queries return empty results and the kind is None.
 */
using System.Xml;

internal class DrawingElement : ElementBase
{
	private ElementBase inner;

	internal DrawingElement()
	{
	}

	internal DrawingElement(string name)
		: base(name)
	{
	}

	internal DrawingElement(string name, string namespaceUri)
		: base(name, namespaceUri)
	{
	}

	/// <summary>
	/// Returns an empty string rather than null when no inner element was read, for example after a
	/// tag of 0 or an unknown tag.
	/// </summary>
	internal override string GetRelationshipTarget(string id)
	{
		if (inner != null)
		{
			return inner.GetRelationshipTarget(id);
		}
		return "";
	}

	internal override byte[] GetBytes()
	{
		if (inner != null)
		{
			return inner.GetBytes();
		}
		// An empty array rather than null, so callers can always take its length.
		return new byte[0];
	}

	internal static ElementBase Parse(BinaryStream stream)
	{
		DrawingElement element = new DrawingElement();
		// Returns the inner element, not the wrapper, so the result is null for a tag of 0 or an
		// unknown tag.
		return element.ReadInner(stream);
	}

	internal override void ReadFrom(BinaryStream stream)
	{
		ReadInner(stream);
	}

	internal ElementBase ReadInner(BinaryStream stream)
	{
		// The tag byte selects the element type. A tag of 0 leaves the inner element unchanged,
		// and unknown values skip the rest of the record.
		byte b = stream.ReadByte();
		switch (b)
		{
		default:
			stream.SkipRecord();
			break;
		case 0:
			break;
		case 9:
		{
			LockedCanvasElement canvas = new LockedCanvasElement();
			// Rewinds to four bytes before the tag byte so the canvas reader starts from that
			// point. The picture, shape, shape-tree and frame readers start just after the tag.
			stream.Seek(stream.GetPosition() - 5);
			canvas.ReadFrom(stream);
			inner = canvas;
			break;
		}
		case 2:
		case 6:
		case 7:
		case 8:
		{
			Picture2 picture = new Picture2();
			picture.ReadFrom(stream);
			inner = picture;
			break;
		}
		case 1:
		{
			Shape2 shape = new Shape2();
			shape.ReadFrom(stream);
			inner = shape;
			break;
		}
		case 3:
		{
			GroupShapeTree shapeTree = new GroupShapeTree();
			shapeTree.ReadFrom(stream);
			inner = shapeTree;
			break;
		}
		case 4:
		{
			GroupElement group = new GroupElement();
			// Same rewind as for tag 9, so the group reader starts before its tag byte.
			stream.Seek(stream.GetPosition() - 5);
			group.ReadFrom(stream);
			inner = group;
			break;
		}
		case 5:
		{
			GraphicFrameElement frame = new GraphicFrameElement();
			frame.ReadFrom(stream);
			inner = frame;
			break;
		}
		}
		// On a reused instance, a tag of 0 or an unknown tag returns the element read earlier.
		return inner;
	}

	internal ElementKind GetKind()
	{
		if (inner == null)
		{
			return ElementKind.None;
		}
		return inner.GetElementKind();
	}

	/// <summary>
	/// Matches on local name only, so any prefix is accepted. Names that are not listed return
	/// null.
	/// </summary>
	internal static ElementBase ParseShape(XmlNode node)
	{
		ElementBase element = null;
		string localName = node.LocalName;
		switch (localName)
		{
		case "spTree":
		case "wpc":
		case "wgp":
		case "grpSp":
		{
			GroupElement group = new GroupElement();
			group.ParseXml(node);
			return group;
		}
		case "lockedCanvas":
		{
			LockedCanvasElement canvas = new LockedCanvasElement();
			canvas.ParseXml(node);
			return canvas;
		}
		case "cxnSp":
		{
			GroupShapeTree shapeTree = new GroupShapeTree();
			shapeTree.ParseXml(node);
			return shapeTree;
		}
		case "sp":
		case "wsp":
		{
			Shape2 shape = new Shape2();
			shape.ParseXml(node);
			return shape;
		}
		case "pic":
		{
			Picture2 picture = new Picture2();
			picture.ParseXml(node);
			return picture;
		}
		case "graphicFrame":
		{
			GraphicFrameElement frame = new GraphicFrameElement();
			frame.ParseXml(node);
			return frame;
		}
		case "AlternateContent":
		{
			// Only the first child is examined: it returns a shape or null either way, so later
			// Choice children are never reached.
			foreach (XmlNode childNode in node.ChildNodes)
			{
				XmlNodeList xmlNodeList = null;
				if (childNode.LocalName == "Choice")
				{
					// A Choice carrying an a14 Requires attribute is used directly; otherwise an
					// mc Fallback sibling of that Choice is used.
					if (HasAttribute("a14", "Requires", childNode))
					{
						xmlNodeList = childNode.ChildNodes;
					}
					else if (FindChild("mc", "Fallback", node, out var fallback))
					{
						xmlNodeList = fallback.ChildNodes;
					}
				}
				// A list with zero or more than one child yields null rather than a shape.
				if (xmlNodeList != null && xmlNodeList.Count == 1)
				{
					return ParseShape(xmlNodeList[0]);
				}
				return null;
			}
			break;
		}
		}
		return element;
	}

	/// <summary>
	/// Compares the prefix text literally, not the namespace URI, and returns the first matching
	/// child.
	/// </summary>
	private static bool FindChild(string prefix, string localName, XmlNode node, out XmlNode found)
	{
		foreach (XmlNode child in node.ChildNodes)
		{
			if (child.Prefix == prefix && child.LocalName == localName)
			{
				found = child;
				return true;
			}
		}
		found = null;
		return false;
	}

	/// <summary>
	/// Like FindChild, this matches on literal prefix and local name, not on namespace.
	/// </summary>
	private static bool HasAttribute(string prefix, string localName, XmlNode node)
	{
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.Prefix == prefix && attribute.LocalName == localName)
			{
				return true;
			}
		}
		return false;
	}
}
