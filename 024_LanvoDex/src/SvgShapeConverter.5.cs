/*
 * Dispatches parsed configuration nodes to shape-building methods by node name, and measures built
 * geometry. LayoutNode handles one node: it records the node in aais, stops when HasKeyToken
 * rejects it, maps the name to a number through a static table built on first use, and calls the
 * matching method, recursing into children for one kind. MeasureNode builds geometry for a node
 * and keeps only its size. LayoutChildren registers keyed children in CacheTable before
 * LayoutLinked resolves references against it, numbering the nodes it handles with ItemCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class SvgShapeConverter
{
	/// <summary>
	/// Samples count points at evenly spaced t from 0 to 1 by passing four control points and t to
	/// ArcFactory.itg; controlPoints must hold at least eight floats, read as X,Y pairs. For
	/// example, count 5 gives t = 0, 0.25, 0.5, 0.75 and 1, and count 0 returns an empty array.
	/// </summary>
	internal static PointF[] SampleCurve(float[] controlPoints, int count)
	{
		PointF[] points = new PointF[count];
		for (int index = 0; index < count; index++)
		{
			// Dividing by count - 1 rather than count makes the last sample land exactly on t = 1.
			float t = (float)index / (float)(count - 1);
			points[index] = ArcFactory.itg(new PointF(controlPoints[0], controlPoints[1]), new PointF(controlPoints[2], controlPoints[3]), new PointF(controlPoints[4], controlPoints[5]), new PointF(controlPoints[6], controlPoints[7]), t);
		}
		return points;
	}

	/// <summary>
	/// Grows rect just enough to contain point and returns the result; RectangleF is a struct, so
	/// the caller's rectangle changes only if it stores the return value. For example, rect
	/// (10,10,5,5) and point (20,8) give width 10 from the first test, then Y moves to 8 and height
	/// grows by 2, returning (10,8,10,7).
	/// </summary>
	private RectangleF ExpandRectToPoint(PointF point, RectangleF rect)
	{
		// The right and bottom edges are pushed out first, while X and Y still hold the old
		// origin, so the widths measured from it are correct.
		if (point.X > rect.X)
		{
			float width = point.X - rect.X;
			if (width > rect.Width)
			{
				rect.Width = width;
			}
		}
		if (point.Y > rect.Y)
		{
			float height = point.Y - rect.Y;
			if (height > rect.Height)
			{
				rect.Height = height;
			}
		}
		// Moving the origin left also widens the rectangle by the same amount, so the right edge
		// stays where it was.
		if (point.X < rect.X)
		{
			float deltaX = rect.X - point.X;
			rect.X -= deltaX;
			rect.Width += deltaX;
		}
		if (point.Y < rect.Y)
		{
			float deltaY = rect.Y - point.Y;
			rect.Y -= deltaY;
			rect.Height += deltaY;
		}
		return rect;
	}

	/// <summary>
	/// A new BoundsMeasurer is created for each call.
	/// </summary>
	private static RectangleF GetShapeBounds(TreeNode shape)
	{
		BoundsMeasurer measurer = new BoundsMeasurer();
		return measurer.MeasureBounds(shape);
	}

	/// <summary>
	/// Only Size is filled in; Location stays at (0,0) from the default value, so callers get
	/// dimensions and no offset. A null or unmatched name returns an empty rectangle.
	/// </summary>
	private RectangleF MeasureNode(ConfigNode node, SizeF size)
	{
		RectangleF bounds = default(RectangleF);
		string name = node.iqy;
		if (name == null)
		{
			return bounds;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.b("!\u0000", 12))
		{
			LineShape shape = new LineShape();
			shape.Add3(ParseGeometry(node, true, size));
			bounds.Size = GetShapeBounds(shape).Size;
		}
		else if (name == LanvoDex.Actions.PdfNamedAction.b("!\u0000", 12))
		{
			LineShape shape = new LineShape();
			shape.Add3(BuildBoundedGeometry(node, size));
			bounds.Size = GetShapeBounds(shape).Size;
		}
		else if (name == LanvoDex.Actions.PdfNamedAction.b("!\u0000", 12))
		{
			LineShape geometry = BuildGeometry(node, size, false);
			bounds.Size = GetShapeBounds(geometry).Size;
		}
		else if (name == LanvoDex.Actions.PdfNamedAction.b("!\u0000", 12))
		{
			LineShape group = BuildContentGroup(node, size, true);
			bounds.Size = GetShapeBounds(group).Size;
		}
		else if (name == LanvoDex.Actions.PdfNamedAction.b("!\u0000", 12))
		{
			LineShape group = BuildContentGroup(node, size, true);
			bounds.Size = GetShapeBounds(group).Size;
		}
		else if (name == LanvoDex.Actions.PdfNamedAction.b("!\u0000", 12))
		{
			PdfPath2 path = BuildBorderPath(node, size, true);
			bounds.Size = GetShapeBounds(path).Size;
		}
		return bounds;
	}

	/// <summary>
	/// Returns true when the node lacks the attribute, so nodes without it always pass. Otherwise
	/// it splits the value into entries and each entry into a key and an optional token, and
	/// rejects the node only when an entry's key matches and its token contains none of the three
	/// substrings.
	/// </summary>
	private bool HasKeyToken(ConfigNode node)
	{
		if (!node.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("\'\u0000", 14)))
		{
			return true;
		}
		string value = node.iqt[LanvoDex.Actions.PdfNamedAction.b("2\u0000", 14)].ToString();
		string[] entries = value.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("2\u0000", 14) }, StringSplitOptions.RemoveEmptyEntries);
		for (int index = 0; index < entries.Length; index++)
		{
			string[] parts = entries[index].Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("2\u0000", 14) }, StringSplitOptions.RemoveEmptyEntries);
			string key = parts[0].Trim();
			// An entry with no second part gets an empty token, which contains none of the
			// substrings, so a matching key alone is enough to reject the node.
			string token = "";
			if (parts.Length > 1)
			{
				token = parts[1].Trim();
			}
			if (key == LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000", 14)
				&& !token.Contains(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000", 14))
				&& !token.Contains(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000", 14))
				&& !token.Contains(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000", 14)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Registration in aais happens before the HasKeyToken check, so even nodes that are then
	/// skipped are recorded. Only the first node seen for a given key is kept.
	/// </summary>
	private void LayoutNode(ConfigNode node, LayoutElement2 element, SizeF size, bool option, bool secondOption)
	{
		try
		{
			if (node.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("IQT", 13)))
			{
				string key = node.iqt[LanvoDex.Actions.PdfNamedAction.b("IQY", 13)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("FONT", 13), "");
				if (!aais.ContainsKey(key))
				{
					aais.Add(key, node);
				}
			}
			if (!HasKeyToken(node))
			{
				return;
			}
			string name = node.iqy;
			if (name == null)
			{
				return;
			}
			// The name table is built once and shared through the static KeywordTables.aurb, so
			// later calls reuse it; names not in it leave the node unhandled.
			if (KeywordTables.aurb == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(15);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("KIDS", 13), 0);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Type", 13), 1);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Size", 13), 2);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Parent", 13), 3);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("First", 13), 4);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Prev", 13), 5);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Next", 13), 6);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Last", 13), 7);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Count", 13), 8);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Dest", 13), 9);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Parent", 13), 10);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("This", 13), 11);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("AA", 13), 12);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("Rect", 13), 13);
				table.Add(LanvoDex.Actions.PdfNamedAction.b("This", 13), 14);
				KeywordTables.aurb = table;
			}
			int kind;
			if (!KeywordTables.aurb.TryGetValue(name, out kind))
			{
				return;
			}
			switch (kind)
			{
				case 0:
					ClearState(node);
					break;
				case 1:
					DrawBorder(node, element, size, option);
					break;
				case 2:
					ApplyPageActions(node, element, size);
					break;
				case 3:
					DrawTextField(node, element, size);
					break;
				case 4:
					CollectActionPaths(node, element, size);
					break;
				case 5:
					ReadActionValue(node);
					break;
				case 6:
					BuildShapes(node, element, size, true);
					break;
				case 7:
					ApplyPageActionsRecursive(node, element, size, true);
					break;
				case 8:
					ApplyPageActionsRecursive(node, element, size, false);
					break;
				case 9:
					{
						Hashtable attributes = node.iqu;
						if (attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("FDF", 13)) && attributes[LanvoDex.Actions.PdfNamedAction.b("PDF", 13)] == (object)LanvoDex.Actions.PdfNamedAction.b("PDF", 13))
						{
							attributes.Remove(LanvoDex.Actions.PdfNamedAction.b("Metadata", 13));
							attributes.Add(LanvoDex.Actions.PdfNamedAction.b("PDF", 13), LanvoDex.Actions.PdfNamedAction.b("SUBMetadata", 13));
						}
						AppendBorder(node, element, size, secondOption);
						break;
					}
				// This kind chooses its builder by the iqy of node.iqr, not by the node's own
				// name; when neither match holds, nothing is built.
				case 10:
					if (node.iqr.iqy == LanvoDex.Actions.PdfNamedAction.b("NeedsAppearances", 13) || node.iqr.iqy == LanvoDex.Actions.PdfNamedAction.b("NoView", 13))
					{
						BuildAppearance(node, element, size);
					}
					else if (node.iqr.iqy == LanvoDex.Actions.PdfNamedAction.b("XYZ", 13))
					{
						BuildMultilineAppearance(node, element, size);
					}
					break;
				case 11:
					// LineWidth is reset to zero before ComputeOffsets runs.
					LineWidth = 0f;
					ComputeOffsets(node, size);
					break;
				case 12:
					RenderRuns(node, element, size);
					break;
				case 13:
					DrawAppearance(node, element, size, true);
					break;
				// Each child is laid out with the same element, size and flags, and each recursive
				// call has its own try block, so an exception in one child ends only that child's
				// call.
				case 14:
					foreach (DictionaryEntry entry in node.iqx)
					{
						LayoutNode((ConfigNode)entry.Value, element, size, option, secondOption);
					}
					break;
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Copies each listed key from source to target only when target lacks it, so values already on
	/// the target are kept; a key listed twice is copied once.
	/// </summary>
	private void CopyKeys(ConfigNode source, ConfigNode target, string[] keys)
	{
		for (int index = 0; index < keys.Length; index++)
		{
			string key = keys[index];
			if (source.iqt.ContainsKey(key) && !target.iqt.ContainsKey(key))
			{
				target.iqt.Add(key, source.iqt[key]);
			}
		}
	}

	/// <summary>
	/// Two passes are needed: every keyed child must be in CacheTable before any linking child is
	/// resolved, since LayoutLinked looks its targets up there. Children without the key attribute
	/// are not registered.
	/// </summary>
	private void LayoutChildren(ConfigNode node, LayoutElement2 element, SizeF size)
	{
		for (int index = 0; index < node.iqx.Count; index++)
		{
			ConfigNode child = (ConfigNode)node.iqx[index];
			if (!child.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("title", 18)))
			{
				continue;
			}
			if (child.iqy == LanvoDex.Actions.PdfNamedAction.b("SQL", 18))
			{
				CopyKeys(node, child, new string[] { LanvoDex.Actions.PdfNamedAction.b("IQR\u0000\u0000", 18), LanvoDex.Actions.PdfNamedAction.b("Low", 18), LanvoDex.Actions.PdfNamedAction.b("Limit", 18), LanvoDex.Actions.PdfNamedAction.b("Fields", 18) });
			}
			CacheTable.Add(child.iqt[LanvoDex.Actions.PdfNamedAction.b("title\u0000", 18)], child);
		}
		for (int index = 0; index < node.iqx.Count; index++)
		{
			ConfigNode child = (ConfigNode)node.iqx[index];
			if (child.iqy == LanvoDex.Actions.PdfNamedAction.b("Len", 18))
			{
				LayoutLinked(child, element, size);
			}
		}
	}

	/// <summary>
	/// Each of the two references is followed only when the attribute exists and names a node in
	/// CacheTable. With ItemCount at 3 and both present, the first target is drawn with ItemCount
	/// raised to 4, then the second gets iri = 4 and ItemCount becomes 5.
	/// </summary>
	private void LayoutLinked(ConfigNode node, LayoutElement2 element, SizeF size)
	{
		if (node.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("First", 14)) && CacheTable.ContainsKey(node.iqt[LanvoDex.Actions.PdfNamedAction.b("First", 14)]))
		{
			ConfigNode first = (ConfigNode)CacheTable[node.iqt[LanvoDex.Actions.PdfNamedAction.b("First", 14)].ToString()];
			if (node.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("Buf", 14)))
			{
				first.iqt.Add(LanvoDex.Actions.PdfNamedAction.b("Buf", 14), node.iqt[LanvoDex.Actions.PdfNamedAction.b("Buf", 14)].ToString());
			}
			ItemCount++;
			DrawTextField(first, element, size);
		}
		if (node.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("Direction", 14)) && CacheTable.ContainsKey(node.iqt[LanvoDex.Actions.PdfNamedAction.b("Direction", 14)]))
		{
			ConfigNode target = (ConfigNode)CacheTable[node.iqt[LanvoDex.Actions.PdfNamedAction.b("Direction", 14)].ToString()];
			if (node.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("Type", 14)))
			{
				target.iqt.Add(LanvoDex.Actions.PdfNamedAction.b("Type", 14), node.iqt[LanvoDex.Actions.PdfNamedAction.b("Type", 14)].ToString());
			}
			// iri takes the count before the increment, so it holds this target's position in the
			// sequence.
			target.iri = ItemCount;
			ItemCount++;
			DrawTextField(target, element, size);
		}
	}
}
