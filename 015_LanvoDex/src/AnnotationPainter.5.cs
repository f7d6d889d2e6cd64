/*
 * Turns parsed annotation and field nodes into drawing calls and geometry. LayoutFieldTree is the
 * recursive dispatcher: it registers each node's /D value in ResourceTable, drops nodes that
 * ContainsNamedValue rejects, and sends the rest to a drawing routine chosen by node name.
 * LayoutChildren fills ObjectTable with every child keyed by /T before resolving /Ref children, so
 * ResolveFieldReferences can find linked nodes and render them in order via the shared
 * nextNodeIndex counter. The remaining helpers sample curves, grow rectangles and measure path
 * sizes.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class AnnotationPainter
{
	/// <summary>
	/// Reads four control points as X,Y pairs from the first eight floats and samples them at
	/// evenly spaced parameters; count 5 gives amounts 0, 0.25, 0.5, 0.75 and 1, so the first and
	/// last samples use the end parameters.
	/// </summary>
	internal static PointF[] SampleBezierCurve(float[] points, int count)
	{
		PointF[] samples = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			float amount = (float)i / (float)(count - 1);
			samples[i] = ArcGeometry.hpd(new PointF(points[0], points[1]), new PointF(points[2], points[3]), new PointF(points[4], points[5]), new PointF(points[6], points[7]), amount);
		}
		return samples;
	}

	/// <summary>
	/// Grows rect just enough to reach point and returns the grown copy. For X=10, Width=5 and
	/// point X=20, the width becomes 10; for point X=4, X moves to 4 and Width grows by 6 to 11.
	/// Points already inside leave it unchanged.
	/// </summary>
	private RectangleF ClampRectangleToPoint(PointF point, RectangleF rect)
	{
		float width = 0f;
		float height = 0f;
		if (point.X > rect.X)
		{
			width = point.X - rect.X;
			if (width > rect.Width)
			{
				rect.Width = width;
			}
		}
		else if (point.X < rect.X)
		{
			float offsetX = rect.X - point.X;
			rect.X -= offsetX;
			rect.Width += offsetX;
		}
		if (point.Y > rect.Y)
		{
			height = point.Y - rect.Y;
			if (height > rect.Height)
			{
				rect.Height = height;
			}
		}
		else if (point.Y < rect.Y)
		{
			float offsetY = rect.Y - point.Y;
			rect.Y -= offsetY;
			rect.Height += offsetY;
		}
		return rect;
	}

	/// <summary>
	/// Uses a new BoundsCalculator2 on each call, so no state carries between measurements.
	/// </summary>
	private static RectangleF MeasureBounds(IDrawable drawable)
	{
		BoundsCalculator2 calculator = new BoundsCalculator2();
		return calculator.__n785f3ec7eb32f30b90cd0fcf(drawable);
	}

	/// <summary>
	/// Only Size is filled, so the result's location stays at the origin; a name matching no branch
	/// yields an empty rectangle. /Thread and /Named share the same outline builder.
	/// </summary>
	private RectangleF ComputeFieldBounds(SvgElementNode node, SizeF size)
	{
		RectangleF result = default(RectangleF);
		string name;
		if ((name = node.Name) != null && name == "/GoTo")
		{
			GraphicsPath2 path = new GraphicsPath2();
			path.hvf(ConvertPathData(node, true, size));
			result.Size = MeasureBounds(path).Size;
		}
		else
		{
			if (name == "/GoTo3DView")
			{
				GraphicsPath2 rectanglePath = new GraphicsPath2();
				rectanglePath.hvf(BuildRectanglePath(node, size));
				result.Size = MeasureBounds(rectanglePath).Size;
				return result;
			}
			if (name == "/GoToR")
			{
				GraphicsPath2 parsedPath = ParsePath(node, size, false);
				result.Size = MeasureBounds(parsedPath).Size;
				return result;
			}
			if (name == "/Thread")
			{
				GraphicsPath2 outlinePath = BuildOutlinePath(node, size, true);
				result.Size = MeasureBounds(outlinePath).Size;
				return result;
			}
			if (name == "/Named")
			{
				GraphicsPath2 namedPath = BuildOutlinePath(node, size, true);
				result.Size = MeasureBounds(namedPath).Size;
				return result;
			}
			if (name == "/Launch")
			{
				PathSegment3 segment = BuildPath(node, size, true);
				result.Size = MeasureBounds(segment).Size;
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true when there is no /D entry. Otherwise /D is split into entries on "] " and each
	/// entry into key and value on " [", and false is returned only for a /FitB key whose value has
	/// none of /XYZ, /FitH or /FitV; "/FitB [/XYZ 0 0] " passes.
	/// </summary>
	private bool ContainsNamedValue(SvgElementNode node)
	{
		if (!node.Styles.ContainsKey("/D"))
		{
			return true;
		}
		string text = node.Styles["/D"].ToString();
		string[] entries = text.Split(new string[]
		{
		"] "
		}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < entries.Length; i++)
		{
			string entry = entries[i];
			string[] parts = entry.Split(new string[]
			{
			" ["
			}, StringSplitOptions.RemoveEmptyEntries);
			string key = parts[0].Trim();
			string value = "";
			if (parts.Length > 1)
			{
				value = parts[1].Trim();
			}
			if (key == "/FitB" && !value.Contains("/XYZ") && !value.Contains("/FitH") && !value.Contains("/FitV"))
			{
				return false;
			}
		}
		return true;
	}

	private void LayoutFieldTree(SvgElementNode node, DrawingElement element, SizeF size, bool borderFlag, bool pathFlag)
	{
		try
		{
			// Registration happens before the filter below, so rejected nodes are still stored;
			// the first node with a given /D text keeps the slot.
			if (node.Styles.ContainsKey("/D"))
			{
				string text = node.Styles["/D"].ToString().Replace("/D", "");
				if (!ResourceTable.ContainsKey(text))
				{
					ResourceTable.Add(text, node);
				}
			}
			if (!ContainsNamedValue(node))
			{
				return;
			}
			string name = node.Name;
			switch (name)
			{
				case "/FirstPage":
					SkipAnnotation(node);
					break;
				case "/PrevPage":
					DrawBorderGroup(node, element, size, borderFlag);
					break;
				case "/NextPage":
					DrawFieldContent(node, element, size);
					break;
				case "/LastPage":
					RenderText(node, element, size);
					break;
				case "/Back":
					CollectPathSegments(node, element, size);
					break;
				case "/Forward":
					ReadDictionaryValue(node);
					break;
				case "/Up":
					ApplyStyleAttributes(node, element, size, true);
					break;
				case "/Down":
					DrawShape(node, element, size, true);
					break;
				case "/Left":
					DrawShape(node, element, size, false);
					break;
				case "/Right":
					{
						// A /Relative value of /T is swapped for /Type before the path is drawn.
						Hashtable resources = node.Resources;
						if (resources.ContainsKey("/Relative") && resources["/Relative"] == (object)"/T")
						{
							resources.Remove("/Relative");
							resources.Add("/Relative", "/Type");
						}
						DrawPath(node, element, size, pathFlag);
						break;
					}
				case "/ActualSize":
					// The parent's name selects the renderer; a parent named otherwise draws
					// nothing.
					if (node.ParentNode.Name == "/Hide" || node.ParentNode.Name == "/Next")
					{
						RenderTextBlock(node, element, size);
					}
					if (node.ParentNode.Name == "/Show")
					{
						RenderFieldRuns(node, element, size);
					}
					break;
				case "/Top":
					// The offset is reset so each /Top node computes its offsets from zero.
					accumulatedOffset = 0f;
					ComputeOffsets(node, size);
					break;
				case "/Bottom":
					LayoutLines(node, element, size);
					break;
				case "/CenterLeft":
					DrawAnnotation(node, element, size, true);
					break;
				case "/CenterRight":
					// Descends into every child with the same element, size and flags.
					foreach (DictionaryEntry entry in node.ChildNodes)
					{
						LayoutFieldTree((SvgElementNode)entry.Value, element, size, borderFlag, pathFlag);
					}
					break;
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Keys already present on target are left as they are, so only missing values are inherited.
	/// </summary>
	private void CopyMissingKeys(SvgElementNode source, SvgElementNode target, string[] keys)
	{
		for (int i = 0; i < keys.Length; i++)
		{
			string key = keys[i];
			if (source.Styles.ContainsKey(key) && !target.Styles.ContainsKey(key))
			{
				target.Styles.Add(key, source.Styles[key]);
			}
		}
	}

	private void LayoutChildren(SvgElementNode node, DrawingElement element, SizeF size)
	{
		// All /T children are registered in a first pass so that /Ref children in the second pass
		// can reach siblings listed after them. A repeated /T value makes Hashtable.Add throw.
		for (int i = 0; i < node.ChildNodes.Count; i++)
		{
			SvgElementNode child = (SvgElementNode)node.ChildNodes[i];
			if (child.Styles.ContainsKey("/T"))
			{
				if (child.Name == "/Named")
				{
					CopyMissingKeys(node, child, new string[]
					{
					"/D",
					"/F",
					"/T",
					"/Rect"
					});
				}
				ObjectTable.Add(child.Styles["/T"], child);
			}
		}
		for (int j = 0; j < node.ChildNodes.Count; j++)
		{
			SvgElementNode child = (SvgElementNode)node.ChildNodes[j];
			string childName = child.Name;
			if (childName != null && childName == "/Ref")
			{
				ResolveFieldReferences(child, element, size);
			}
		}
	}

	private void ResolveFieldReferences(SvgElementNode node, DrawingElement element, SizeF size)
	{
		// A /Ref node links a node under /Dest and one under /Destination; each found node gets
		// the other key copied onto it and is rendered. The /Destination node receives the current
		// counter as its Index before the counter advances.
		if (node.Styles.ContainsKey("/Dest") && ObjectTable.ContainsKey(node.Styles["/Dest"]))
		{
			SvgElementNode target = (SvgElementNode)ObjectTable[node.Styles["/Dest"].ToString()];
			if (node.Styles.ContainsKey("/Destination"))
			{
				target.Styles.Add("/Destination", node.Styles["/Destination"].ToString());
			}
			nextNodeIndex++;
			RenderText(target, element, size);
		}
		if (node.Styles.ContainsKey("/Destination") && ObjectTable.ContainsKey(node.Styles["/Destination"]))
		{
			SvgElementNode source = (SvgElementNode)ObjectTable[node.Styles["/Destination"].ToString()];
			if (node.Styles.ContainsKey("/Dest"))
			{
				source.Styles.Add("/Dest", node.Styles["/Dest"].ToString());
			}
			source.Index = nextNodeIndex;
			nextNodeIndex++;
			RenderText(source, element, size);
		}
	}
}
