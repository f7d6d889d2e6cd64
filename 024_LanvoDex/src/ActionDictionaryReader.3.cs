/*
 * Walks a tree of PdfDictionary3 nodes and dispatches each one, by its kind string in ire, to
 * building and painting methods; it also holds small geometry helpers for curves and bounds.
 * ProcessNode records named nodes in NamedElements, skips nodes that fail the UnicodeString check,
 * then maps the kind to a case through a shared lookup table. ProcessChildren registers titled
 * children in NodesByTitle before it handles RenderingOrder children, because those children
 * resolve their RefTN and Ln keys through that table. NextIndex is a running counter shared by the
 * linked renders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class ActionDictionaryReader
{
	/// <summary>
	///  Get 2D points according to 8 cube data
	/// </summary>
	internal static PointF[] SampleBezierCurve(float[] controlPoints, int count)
	{
		PointF[] pointFArr = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			// t runs evenly from 0 to 1 inclusive, so count 4 gives 0, 1/3, 2/3 and 1;
			// controlPoints is read as four x,y pairs and needs at least eight entries.
			float t = i / ((float)count - 1);
			pointFArr[i] = ArrayUtil.itm(new PointF(controlPoints[0], controlPoints[1]), new PointF(controlPoints[2], controlPoints[3]), new PointF(controlPoints[4], controlPoints[5]), new PointF(controlPoints[6], controlPoints[7]), t);
		}
		return pointFArr;
	}

	/// <summary>
	/// Grows rect until it contains pt; for example, rect (10,10,5,5) and pt (20,8) gives width 10,
	/// then Y 8 and height 7.
	/// </summary>
	private RectangleF FitRectToPoint(PointF pt, RectangleF rect)
	{
		if (pt.X > rect.X)
		{
			float width = pt.X - rect.X;
			if (width > rect.Width)
			{
				rect.Width = width;
			}
		}
		if (pt.Y > rect.Y)
		{
			float height = pt.Y - rect.Y;
			if (height > rect.Height)
			{
				rect.Height = height;
			}
		}
		// Each axis can take only one of its two branches, since pt is either past the edge or
		// before it.
		if (pt.X < rect.X)
		{
			float dx = rect.X - pt.X;
			rect.X -= dx;
			rect.Width += dx;
		}
		if (pt.Y < rect.Y)
		{
			float dy = rect.Y - pt.Y;
			rect.Y -= dy;
			rect.Height += dy;
		}
		return rect;
	}

	/// <summary>
	/// A new BoundsCalculator2 is created for every measurement, so no state carries over between
	/// calls.
	/// </summary>
	private static RectangleF GetBoundsOf(ChartElement element)
	{
		BoundsCalculator2 calculator = new BoundsCalculator2();
		return calculator.__nf5ca38f748a1d6eaf726b8a4(element);
	}

	/// <summary>
	/// Gets the size of the shape built from the node.
	/// </summary>
	private RectangleF ComputeLayoutSize(PdfDictionary3 node, SizeF size)
	{
		// Only Size is ever set, so the location stays at 0,0, and a kind not listed here returns
		// an empty rectangle.
		RectangleF result = default(RectangleF);
		switch (node.ire)
		{
		case "symbol":
			{
				ChartPath path = new ChartPath();
				// The first two kinds produce raw geometry that must be wrapped in a ChartPath
				// before it can be measured; the other kinds already return measurable elements.
				path.__n454f63ac30c8322997ef025e(this.BuildPathGeometry(node, true, size));
				result.Size = GetBoundsOf(path).Size;
				break;
			}
		case "symbol1":
			{
				ChartPath path = new ChartPath();
				path.__n454f63ac30c8322997ef025e(this.BuildSegmentGeometry(node, size));
				result.Size = GetBoundsOf(path).Size;
				break;
			}
		case "symbol2":
			result.Size = GetBoundsOf(this.BuildPath(node, size, false)).Size;
			break;
		case "symbol3":
		case "symbol4":
			result.Size = GetBoundsOf(this.BuildElementGroup(node, size, true)).Size;
			break;
		case "symbol5":
			result.Size = GetBoundsOf(this.CreateBorderPath(node, size, true)).Size;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns false only when an entry's first token is "N" and its second token has neither "#"
	/// nor "U". Entries are split on double spaces and tokens on single spaces, so "N 12  X #3"
	/// fails on "N 12". A node without the key passes.
	/// </summary>
	private bool HasTokenizedValues(PdfDictionary3 node)
	{
		if (!node.iqz.ContainsKey("UnicodeString"))
		{
			return true;
		}
		string[] entries = node.iqz["UnicodeString"].ToString().Split(new string[]
		{
			"  "
		}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < entries.Length; i++)
		{
			string[] array = entries[i].Split(new string[]
			{
				" "
			}, StringSplitOptions.RemoveEmptyEntries);
			string text = array[0].Trim();
			string text2 = "";
			if (array.Length > 1)
			{
				text2 = array[1].Trim();
			}
			if (text == "N" && !text2.Contains("#") && !text2.Contains("U") && !text2.Contains("#"))
			{
				return false;
			}
		}
		return true;
	}

	private void ProcessNode(PdfDictionary3 node, LayoutNode layout, SizeF size, bool borderFlag, bool groupFlag)
	{
		// Any exception raised while handling a node, including one from a dispatched method, is
		// swallowed, and processing of that node simply stops.
		try
		{
			if (node.iqz.ContainsKey("UniqueAttributes"))
			{
				// The tag text is removed to get the name, and the first node registered under a
				// name keeps it.
				string text = node.iqz["UniqueAttributes"].ToString().Replace("<UniqueAttributes>", "");
				if (!this.NamedElements.ContainsKey(text))
				{
					this.NamedElements.Add(text, node);
				}
			}
			if (!this.HasTokenizedValues(node))
			{
				return;
			}
			string kind = node.ire;
			if (kind == null)
			{
				return;
			}
			// The table is built once and stored in LookupTables.aurp, so every later call and
			// every instance reuses it.
			if (LookupTables.aurp == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add("symbol", 0);
				dictionary.Add("symbol1", 1);
				dictionary.Add("symbol2", 2);
				dictionary.Add("symbol3", 3);
				dictionary.Add("symbol4", 4);
				dictionary.Add("symbol5", 5);
				dictionary.Add("symbol6", 6);
				dictionary.Add("group", 7);
				dictionary.Add("image", 8);
				dictionary.Add("SemanticElement", 9);
				dictionary.Add("DiscoveryGroup", 10);
				dictionary.Add("SemanticGroup", 11);
				dictionary.Add("SemanticElementBegin", 12);
				dictionary.Add("SemanticElementEnd", 13);
				dictionary.Add("SemanticGroupBegin", 14);
				LookupTables.aurp = dictionary;
			}
			int value;
			// Kinds missing from the table are ignored.
			if (LookupTables.aurp.TryGetValue(kind, out value))
			{
				switch (value)
				{
				case 0:
					this.ClearAppearance(node);
					break;
				case 1:
					this.PaintBorderShape(node, layout, size, borderFlag);
					break;
				case 2:
					this.RenderPath(node, layout, size);
					break;
				case 3:
					this.RenderImage(node, layout, size);
					break;
				case 4:
					this.BuildEntryCollection(node, layout, size);
					break;
				case 5:
					this.ReadNamedValue(node);
					break;
				case 6:
					this.BuildPathCommands(node, layout, size, true);
					break;
				case 7:
					this.RenderElements(node, layout, size, true);
					break;
				case 8:
					this.RenderElements(node, layout, size, false);
					break;
				case 9:
					{
						Hashtable hashtable = node.ira;
						// The entry is replaced only when the stored object is the same reference
						// as the "Lf" literal, because the comparison is cast to object.
						if (hashtable.ContainsKey("op") && hashtable["op"] == (object)"Lf")
						{
							hashtable.Remove("op");
							hashtable.Add("op", "op");
						}
						this.PaintBorderGroup(node, layout, size, groupFlag);
						break;
					}
				case 10:
					// This case branches on the kind of node.iqx, not on the node itself.
					if (node.iqx.ire == "group" || node.iqx.ire == "SemanticGroup")
					{
						this.RenderFields(node, layout, size);
					}
					if (node.iqx.ire == "DiscoveryGroup")
					{
						this.RenderAnnotation(node, layout, size);
					}
					break;
				case 11:
					// CurrentOffset is reset so the line metrics start from zero.
					this.CurrentOffset = 0f;
					this.ComputeLineMetrics(node, size);
					break;
				case 12:
					this.FlushFontRuns(node, layout, size);
					break;
				case 13:
					this.PaintStateAppearance(node, layout, size, true);
					break;
				case 14:
					// Each entry in ird is processed with the same size and flags.
					foreach (DictionaryEntry dictionaryEntry in node.ird)
					{
						this.ProcessNode((PdfDictionary3)dictionaryEntry.Value, layout, size, borderFlag, groupFlag);
					}
					break;
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Keys the target already has are kept, not overwritten.
	/// </summary>
	private void CopyKeys(PdfDictionary3 source, PdfDictionary3 target, string[] keys)
	{
		foreach (string key in keys)
		{
			if (source.iqz.ContainsKey(key) && !target.iqz.ContainsKey(key))
			{
				target.iqz.Add(key, source.iqz[key]);
			}
		}
	}

	private void ProcessChildren(PdfDictionary3 node, LayoutNode layout, SizeF size)
	{
		for (int i = 0; i < node.ird.Count; i++)
		{
			PdfDictionary3 child = (PdfDictionary3)node.ird[i];
			if (child.iqz.ContainsKey("UnicodeString"))
			{
				if (child.ire == "GoToFunc")
				{
					// GoToFunc children take any missing link keys from the parent before they are
					// registered.
					this.CopyKeys(node, child, new string[]
					{
						"RefTN",
						"Language",
						"Ln",
						"Rn"
					});
				}
				this.NodesByTitle.Add(child.iqz["UnicodeString"], child);
			}
		}
		// This second pass runs after every title is registered, so a reference to a later sibling
		// still resolves.
		for (int i = 0; i < node.ird.Count; i++)
		{
			PdfDictionary3 child = (PdfDictionary3)node.ird[i];
			if (child.ire == "RenderingOrder")
			{
				this.LinkNodeProperties(child, layout, size);
			}
		}
	}

	/// <summary>
	/// Links the node with the nodes it references and renders them.
	/// </summary>
	private void LinkNodeProperties(PdfDictionary3 node, LayoutNode layout, SizeF size)
	{
		// If NextIndex is 3 and both keys resolve, the RefTN target renders after NextIndex
		// becomes 4, then the Ln target gets iro 4 and NextIndex ends at 5.
		if (node.iqz.ContainsKey("RefTN") && this.NodesByTitle.ContainsKey(node.iqz["RefTN"]))
		{
			PdfDictionary3 referenced = (PdfDictionary3)this.NodesByTitle[node.iqz["RefTN"].ToString()];
			if (node.iqz.ContainsKey("Addr"))
			{
				referenced.iqz.Add("Addr", node.iqz["Addr"].ToString());
			}
			this.NextIndex++;
			this.RenderImage(referenced, layout, size);
		}
		if (node.iqz.ContainsKey("Ln") && this.NodesByTitle.ContainsKey(node.iqz["Ln"]))
		{
			PdfDictionary3 linked = (PdfDictionary3)this.NodesByTitle[node.iqz["Ln"].ToString()];
			if (node.iqz.ContainsKey("Rn"))
			{
				linked.iqz.Add("Rn", node.iqz["Rn"].ToString());
			}
			linked.iro = this.NextIndex;
			this.NextIndex++;
			this.RenderImage(linked, layout, size);
		}
	}
}
