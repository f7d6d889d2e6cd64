/*
 * Walks a tree of ActionDictionary nodes and turns each into drawn content inside a ShapeGroup2.
 * LayoutNode dispatches on the node's kind string through a shared keyword table, and one kind
 * recurses into the node's gsp children. LayoutChildren works in two passes: it first registers
 * keyed children in fontMap, then lets RegisterNodes resolve references against that map and
 * render the matches. The methods share appearanceCache, fontMap, nestingDepth and baseOffset, so
 * call order matters. Smaller helpers sample a curve, grow a rectangle to cover a point and
 * measure the size of built geometry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
	/// <summary>
	/// Reads four control points as x,y pairs from points[0..7], so points needs at least eight
	/// values. It returns count samples at t = i/(count-1), so t runs from 0 to 1 inclusive; for
	/// count 5, t is 0, 0.25, 0.5, 0.75 and 1. A count of 0 returns an empty array.
	/// </summary>
	internal static PointF[] InterpolateCurve(float[] points, int count)
	{
		float num;
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			num = (float)i / (float)(count - 1);
			array[i] = ArcMath.ᜀ(new PointF(points[0], points[1]), new PointF(points[2], points[3]), new PointF(points[4], points[5]), new PointF(points[6], points[7]), num);
		}
		return array;
	}

	/// <summary>
	/// Grows the rectangle just enough to cover the point and never shrinks it; bounds is a struct,
	/// so the caller must use the returned value. For example, bounds (10,10,5,5) and point (4,20)
	/// move X to 4 and widen Width to 11, then raise Height to 10, giving (4,10,11,10).
	/// </summary>
	private RectangleF ExtendBounds(PointF point, RectangleF bounds)
	{
		float num;
		float num2;
		if (point.X < bounds.X)
		{
			num = bounds.X - point.X;
			bounds.X -= num;
			bounds.Width += num;
		}
		if (point.X > bounds.X)
		{
			num = point.X - bounds.X;
			// Width only grows when the point lies past the current right edge, measured from the
			// possibly moved left edge.
			if (num > bounds.Width)
			{
				bounds.Width = num;
			}
		}
		if (point.Y < bounds.Y)
		{
			num2 = bounds.Y - point.Y;
			bounds.Y -= num2;
			bounds.Height += num2;
		}
		if (point.Y > bounds.Y)
		{
			num2 = point.Y - bounds.Y;
			if (num2 > bounds.Height)
			{
				bounds.Height = num2;
			}
		}
		return bounds;
	}

	private static RectangleF MeasureBounds(ContentElement element)
	{
		// A new calculator is made for every call, so no state carries over between measurements.
		BoundsCalculator2 calculator = new BoundsCalculator2();
		return calculator.ᜁ(element);
	}

	/// <summary>
	/// Builds the geometry for the node's kind and copies only its Size, so the returned Location
	/// is always (0,0). A null or unmatched kind returns an empty rectangle.
	/// </summary>
	private RectangleF ComputeNodeBounds(ActionDictionary node, SizeF size)
	{
		RectangleF result = default(RectangleF);
		string value;
		if ((value = node.ᜇ) != null)
		{
			if (value == PdfNamedAction.b("", 7))
			{
				PdfPath2 geometryPath = new PdfPath2();
				geometryPath.ᜁ(BuildPathGeometry(node, true, size));
				RectangleF rectangleF = MeasureBounds(geometryPath);
				result.Size = rectangleF.Size;
			}
			else if (value == "Px")
			{
				PdfPath2 boundedPath = new PdfPath2();
				boundedPath.ᜁ(BuildBoundedPaths(node, size));
				RectangleF rectangleF2 = MeasureBounds(boundedPath);
				result.Size = rectangleF2.Size;
			}
			else if (value == "P")
			{
				PdfPath2 path = BuildPath(node, size, false);
				RectangleF rectangleF3 = MeasureBounds(path);
				result.Size = rectangleF3.Size;
			}
			else if (value == "Sx")
			{
				// "Sx" and "Sh" build and measure their geometry in the same way.
				PdfPath2 appearance = BuildAppearance(node, size, true);
				RectangleF rectangleF4 = MeasureBounds(appearance);
				result.Size = rectangleF4.Size;
			}
			else if (value == "Sh")
			{
				PdfPath2 appearance2 = BuildAppearance(node, size, true);
				RectangleF rectangleF5 = MeasureBounds(appearance2);
				result.Size = rectangleF5.Size;
			}
			else if (value == "S")
			{
				PathFigure2 border = BuildBorderPath(node, size, true);
				RectangleF rectangleF6 = MeasureBounds(border);
				result.Size = rectangleF6.Size;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true when the node lacks the filter key. Otherwise it splits the stored value into
	/// segments and then splits each segment into a trimmed name and an optional trimmed option. It
	/// returns false at the first segment whose name matches and whose option contains none of the
	/// three markers.
	/// </summary>
	private bool HasMatchingEntry(ActionDictionary node)
	{
		if (!node.gsl.ContainsKey(PdfNamedAction.b("टञॲअ", 9)))
		{
			return true;
		}
		string[] array = node.gsl[PdfNamedAction.b("टञॲअ", 9)].ToString().Split(new string[1]
		{
			PdfNamedAction.b("टञॲअ", 9)
		}, StringSplitOptions.RemoveEmptyEntries);
		string[] array2 = array;
		foreach (string value in array2)
		{
			string[] splitStrArr = value.Split(new string[1]
			{
				PdfNamedAction.b("टञॲअ", 9)
			}, StringSplitOptions.RemoveEmptyEntries);
			string splitStr = splitStrArr[0].Trim();
			// When a segment has no second part, the option stays empty for the checks below.
			string option = string.Empty;
			if (splitStrArr.Length > 1)
			{
				option = splitStrArr[1].Trim();
			}
			if (splitStr == PdfNamedAction.b("टञॲअ", 9) && !option.Contains(PdfNamedAction.b("टञॲअ", 9)) && !option.Contains(PdfNamedAction.b("टञॲअ", 9)) && !option.Contains(PdfNamedAction.b("टञॲअ", 9)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Any exception thrown by a handler is caught and dropped, so a failure ends this node's
	/// layout without reaching the caller.
	/// </summary>
	private void LayoutNode(ActionDictionary node, ShapeGroup2 group, SizeF size, bool nested, bool applyBorder)
	{
		string text;
		Hashtable hashtable;
		try
		{
			if (node.gsl.ContainsKey(PdfNamedAction.b("टञॲअ", 7)))
			{
				text = node.gsl[PdfNamedAction.b("टञॲअ", 7)].ToString().Replace(PdfNamedAction.b("टञॲअ", 7), "");
				// Keeps the first node seen for each cleaned key; later nodes with the same key do
				// not replace it.
				if (!appearanceCache.ContainsKey(text))
				{
					appearanceCache.Add(text, node);
				}
			}
			// Nodes rejected by the entry filter, or nodes with no kind, produce nothing.
			if (!HasMatchingEntry(node))
			{
				return;
			}
			string kind = node.ᜇ;
			if (kind == null)
			{
				return;
			}
			// The kind-to-case table is static and built once on first use. It maps fifteen
			// strings to cases 0–14, and unknown kinds return at TryGetValue.
			if (KeywordTable.ᦉ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 0);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 1);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 2);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 3);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 4);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 5);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 6);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 7);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 8);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 9);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 10);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 11);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 12);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 13);
				dictionary.Add(PdfNamedAction.b("टञॲअ", 7), 14);
				KeywordTable.ᦉ = dictionary;
			}
			int value;
			if (!KeywordTable.ᦉ.TryGetValue(kind, out value))
			{
				return;
			}
			switch (value)
			{
			case 0:
				Prepare(node);
				break;
			case 1:
				DrawFill(node, group, size, nested);
				break;
			case 2:
				RenderTemplate(node, group, size);
				break;
			case 3:
				RenderAnnotation(node, group, size);
				break;
			case 4:
				AddAppearanceEntries(node, group, size);
				break;
			case 5:
				ReadNamedValue(node);
				break;
			case 6:
				AddFieldAppearance(node, group, size, true);
				break;
			case 7:
				RenderOverlay(node, group, size, true);
				break;
			case 8:
				RenderOverlay(node, group, size, false);
				break;
			case 9:
				hashtable = node.gsm;
				// Swaps that gsm entry for another value only when it currently equals the
				// expected value; the border is drawn either way.
				if (hashtable.ContainsKey(PdfNamedAction.b("टञॲअ", 7)) && object.Equals(hashtable[PdfNamedAction.b("टञॲअ", 7)], PdfNamedAction.b("टञॲअ", 7)))
				{
					hashtable.Remove(PdfNamedAction.b("टञॲअ", 7));
					hashtable.Add(PdfNamedAction.b("टञॲअ", 7), PdfNamedAction.b("टञॲअ", 7));
				}
				DrawBorderShape(node, group, size, applyBorder);
				break;
			case 10:
				// This case chooses between page and layout rendering from the kind of node.gsj,
				// not from this node's own kind.
				if (node.gsj.ᜇ == PdfNamedAction.b("टञॲअ", 7) || node.gsj.ᜇ == PdfNamedAction.b("टञॲअ", 7))
				{
					RenderPage(node, group, size);
				}
				if (node.gsj.ᜇ == PdfNamedAction.b("टञॲअ", 7))
				{
					RenderLayout(node, group, size);
				}
				break;
			case 11:
				// The offset is reset before ResetLineOffsets so that line positions restart from
				// zero.
				baseOffset = 0f;
				ResetLineOffsets(node, size);
				break;
			case 12:
				LayoutParagraph(node, group, size);
				break;
			case 13:
				DrawAppearance(node, group, size, true);
				break;
			case 14:
				{
					// Recurses into every child entry with the same group, size and flags. The
					// enumerator is disposed in finally, even when a child throws.
					IDictionaryEnumerator enumerator = node.gsp.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
							LayoutNode((ActionDictionary)dictionaryEntry.Value, group, size, nested, applyBorder);
						}
					}
					finally
					{
						IDisposable disposable;
						if ((disposable = (enumerator as IDisposable)) != null)
						{
							disposable.Dispose();
						}
					}
					break;
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Copies only keys the source has and the target lacks, so values already on the target win.
	/// </summary>
	private void CopyEntries(ActionDictionary source, ActionDictionary target, string[] keys)
	{
		string[] array = keys;
		foreach (string text in array)
		{
			if (source.gsl.ContainsKey(text) && !target.gsl.ContainsKey(text))
			{
				target.gsl.Add(text, source.gsl[text]);
			}
		}
	}

	private void LayoutChildren(ActionDictionary node, ShapeGroup2 group, SizeF size)
	{
		// Every keyed child is registered in fontMap before any reference is resolved, so the
		// second loop can find siblings that appear later in the list.
		for (int i = 0; i < node.gsp.Count; i++)
		{
			ActionDictionary child = (ActionDictionary)node.gsp[i];
			if (!child.gsl.ContainsKey(PdfNamedAction.b("टञॲअ", 9)))
			{
				continue;
			}
			// Children of the matching kind first inherit four entries from the parent node.
			if (child.ᜇ == PdfNamedAction.b("टञॲअ", 9))
			{
				CopyEntries(node, child, new string[4]
				{
					PdfNamedAction.b("टञॲअ", 9),
					PdfNamedAction.b("टञॲअ", 9),
					PdfNamedAction.b("टञॲअ", 9),
					PdfNamedAction.b("टञॲअ", 9)
				});
			}
			fontMap.Add(child.gsl[PdfNamedAction.b("टञॲअ", 9)], child);
		}
		for (int k = 0; k < node.gsp.Count; k++)
		{
			ActionDictionary child = (ActionDictionary)node.gsp[k];
			if (child.ᜇ == PdfNamedAction.b("टञॲअ", 9))
			{
				RegisterNodes(child, group, size);
			}
		}
	}

	/// <summary>
	/// Looks up two possible references through values in the node's gsl. For each referenced node
	/// found in fontMap, it may copy a value onto that node, increases nestingDepth and renders it.
	/// The second referenced node is also stamped with the depth before the increment.
	/// </summary>
	private void RegisterNodes(ActionDictionary node, ShapeGroup2 group, SizeF size)
	{
		if (node.gsl.ContainsKey(PdfNamedAction.b("टञॲअ", 8)) && fontMap.ContainsKey(node.gsl[PdfNamedAction.b("टञॲअ", 8)]))
		{
			ActionDictionary referenced = (ActionDictionary)fontMap[node.gsl[PdfNamedAction.b("टञॲअ", 8)].ToString()];
			if (node.gsl.ContainsKey(PdfNamedAction.b("टञॲअ", 8)))
			{
				referenced.gsl.Add(PdfNamedAction.b("टञॲअ", 8), node.gsl[PdfNamedAction.b("टञॲअ", 8)].ToString());
			}
			nestingDepth++;
			RenderAnnotation(referenced, group, size);
		}
		if (node.gsl.ContainsKey(PdfNamedAction.b("टञॲअ", 8)) && fontMap.ContainsKey(node.gsl[PdfNamedAction.b("टञॲअ", 8)]))
		{
			ActionDictionary spr = (ActionDictionary)fontMap[node.gsl[PdfNamedAction.b("टञॲअ", 8)].ToString()];
			if (node.gsl.ContainsKey(PdfNamedAction.b("टञॲअ", 8)))
			{
				spr.gsl.Add(PdfNamedAction.b("टञॲअ", 8), node.gsl[PdfNamedAction.b("टञॲअ", 8)].ToString());
			}
			spr.ᜑ = nestingDepth;
			nestingDepth++;
			RenderAnnotation(spr, group, size);
		}
	}
}
