/*
 * Walks a parsed node tree depth-first and builds a ChartSeriesElement hierarchy from it. A root
 * node with a matching Id first sets the page size and the viewport transform. Each child is then
 * either skipped, swapped for a merged clone of an entry in lookupTable, recorded in clipPathTable
 * or through RegisterFields, or arranged with ArrangeNode before its own children are visited. A_2
 * is passed by ref, so a size settled at the top is seen by every later call in the recursion.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class PathDataParser
{
	/// <summary>
	/// A_1 is the series element that the nodes arranged at this level attach to. A_2 carries the
	/// current width and height, and may be raised or defaulted here.
	/// </summary>
	private void LayoutElement(SvgNode A_0, ChartSeriesElement A_1, ref SizeF A_2)
	{
		// Any exception stops the rest of this call only. Each recursive call has its own try, so
		// a failure inside one subtree does not stop its siblings in the caller's loop.
		try
		{
			// Only a node whose Id matches this key gets size, viewport and style handling.
			if (A_0.Id == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				// The size only ever grows from the attribute. With A_2.Width = 300, a value
				// parsing to 500 sets 500, while one parsing to 200 keeps 300. The default is used
				// only when no larger value was found and the width is still zero or less.
				if (A_0.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && this.ParseLength(A_0.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 5), A_0) > A_2.Width)
				{
					A_2.Width = this.ParseLength(A_0.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 5), A_0);
				}
				else if (A_2.Width <= 0f)
				{
					A_2.Width = PageSettings2.DefaultHeight;
				}
				if (A_0.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && this.ParseLength(A_0.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 5), A_0) > A_2.Height)
				{
					A_2.Height = this.ParseLength(A_0.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 5), A_0);
				}
				else if (A_2.Height <= 0f)
				{
					A_2.Height = PageSettings2.DefaultWidth;
				}
				// A viewport-like attribute must split into exactly four numbers before a
				// transform is built.
				if (A_0.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
				{
					// Starts from a fixed alignment value, which a node attribute can replace, and
					// passes it to CreateTransform.
					string alignment = LanvoDex.Actions.PdfNamedAction.b("", 5);
					if (A_0.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						alignment = (string)A_0.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)];
					}
					// Splits on two separators and drops empty entries, so runs of separators do
					// not create extra parts.
					string[] parts = A_0.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Split(new string[2]
					{
						LanvoDex.Actions.PdfNamedAction.b("", 5),
						LanvoDex.Actions.PdfNamedAction.b("", 5)
					}, StringSplitOptions.RemoveEmptyEntries);
					// Any other count of parts leaves A_1's transform untouched.
					if (parts.Length == 4)
					{
						// The first two parts go through ParseLength and are cast to int, which
						// truncates toward zero, so "10.7" becomes 10.
						float left = (int)this.ParseLength(parts[0], "", A_0);
						float top = (int)this.ParseLength(parts[1], "", A_0);
						// The last two parts are read as plain invariant-culture decimals. A
						// non-numeric value throws, and the outer catch ends this call. The values
						// are kept in the defaultWidth and defaultHeight fields.
						defaultWidth = (float)Convert.ToDecimal(parts[2], CultureInfo.InvariantCulture);
						defaultHeight = (float)Convert.ToDecimal(parts[3], CultureInfo.InvariantCulture);
						float[] box = new float[4] { left, top, defaultWidth, defaultHeight };
						TransformMatrix matrix = CreateTransform(box, A_2.Width, A_2.Height, alignment);
						// A fresh matrix is installed when the element has none, so that Multiply
						// has a target.
						if (A_1.Effect() == null)
						{
							A_1.Data(new TransformMatrix());
						}
						// With Append, the viewport mapping is applied after whatever the
						// element's matrix already holds.
						A_1.Effect().Multiply(matrix, MatrixOrder.Append);
					}
				}
				// The style-like attribute is parsed only while Defaults is still empty, so a node
				// is not filled twice.
				if (A_0.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && A_0.Defaults.Count == 0)
				{
					string style = StripDelimiters(A_0.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString());
					string[] entries = style.Split(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 5) }, StringSplitOptions.RemoveEmptyEntries);
					for (int index = 0; index < entries.Length; index++)
					{
						// An entry with no colon gives a one-element array, so pair[1] throws and
						// the outer catch absorbs it.
						string[] pair = entries[index].Split(new char[1] { ':' });
						// When a key is repeated, its first occurrence wins.
						if (!A_0.Defaults.ContainsKey(pair[0].Trim()))
						{
							A_0.Defaults.Add(pair[0].Trim(), pair[1].Trim());
						}
					}
					if (A_0.Defaults.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && A_0.Defaults[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
					{
						if (A_0.Defaults.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
						{
							this.ParseLength(A_0.Defaults[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 5), A_0);
						}
						if (A_0.Defaults.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
						{
							this.ParseLength(A_0.Defaults[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 5), A_0);
						}
					}
				}
			}
			// Reset for each child, and passed to ArrangeNode to say whether the node being
			// arranged is a clone.
			bool cloned = false;
			for (int n = 0; n < A_0.Children.Count; n++)
			{
				cloned = false;
				SvgNode child = (SvgNode)A_0.Children[n];
				if (child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5))
				{
					continue;
				}
				if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && (Convert.ToString(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)]) == LanvoDex.Actions.PdfNamedAction.b("", 5) || Convert.ToString(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)]) == LanvoDex.Actions.PdfNamedAction.b("", 5)))
				{
					continue;
				}
				// A reference child names a lookupTable key once a prefix is stripped from its
				// attribute value. Children whose key is not in the table fall through unchanged.
				if (child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5) && child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && lookupTable.ContainsKey(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), "")))
				{
					string reference = child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), "");
					SvgNode source = (SvgNode)lookupTable[reference];
					// The cloned node, not the table entry itself, receives the merged attributes
					// below.
					SvgNode copy = (SvgNode)source.Clone();
					// For matching clone kinds, a missing attribute is given the value 0 so later
					// parsing finds one.
					if (copy.Id == LanvoDex.Actions.PdfNamedAction.b("", 5) && !copy.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						copy.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
					}
					if (copy.Id == LanvoDex.Actions.PdfNamedAction.b("", 5) && !copy.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						copy.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
					}
					// Children is keyed by position, so using the current count as the key appends
					// the clone at the next index.
					child.Children.Add(child.Children.Count, copy);
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && !child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						child.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString());
					}
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && !child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						child.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString());
					}
					// The reference child's two offsets are parsed against A_0. Only when one of
					// them is nonzero is the text built from them appended to the existing
					// attribute, or added as a new one.
					float offsetX = 0f;
					float offsetY = 0f;
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						offsetX = this.ParseLength(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), "", A_0);
					}
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						offsetY = this.ParseLength(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), "", A_0);
					}
					if (offsetX != 0f || offsetY != 0f)
					{
						string text = string.Concat(new string[5]
						{
							LanvoDex.Actions.PdfNamedAction.b("", 5),
							offsetX.ToString(CultureInfo.InvariantCulture),
							LanvoDex.Actions.PdfNamedAction.b("", 5),
							offsetY.ToString(CultureInfo.InvariantCulture),
							LanvoDex.Actions.PdfNamedAction.b("", 5)
						});
						if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
						{
							string key = LanvoDex.Actions.PdfNamedAction.b("", 5);
							child.Attributes[key] = string.Concat(child.Attributes[key], text);
						}
						else
						{
							child.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), text);
						}
					}
					// Copies the reference child's attributes onto the clone. Two keys are
					// skipped, two keys replace the clone's own values, and all other keys only
					// fill gaps.
					IDictionaryEnumerator enumerator = child.Attributes.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
							if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5) || entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
							{
								continue;
							}
							if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5) && copy.Attributes.ContainsKey(entry.Key.ToString()))
							{
								copy.Attributes.Remove(entry.Key.ToString());
							}
							if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5) && copy.Attributes.ContainsKey(entry.Key.ToString()))
							{
								copy.Attributes.Remove(entry.Key.ToString());
							}
							if (!copy.Attributes.ContainsKey(entry.Key.ToString()))
							{
								copy.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
							}
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
					// The clone stands in for the child for the rest of this iteration, including
					// ArrangeNode and the recursive call.
					child = copy;
					cloned = true;
					ApplyElementStyles(child, A_2, true);
				}
				if (child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5) && child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && lookupTable.ContainsKey(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), "")))
				{
					// Under this kind of key, lookupTable holds a DictionaryEntry whose Value is
					// the template node, not a bare node.
					DictionaryEntry definition = (DictionaryEntry)lookupTable[child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), "")];
					SvgNode template = (SvgNode)definition.Value;
					SvgNode merged = (SvgNode)template.Clone();
					IDictionaryEnumerator childEnumerator = child.Attributes.GetEnumerator();
					try
					{
						while (childEnumerator.MoveNext())
						{
							DictionaryEntry entry = (DictionaryEntry)childEnumerator.Current;
							// The template's attributes take priority. The child fills only the
							// keys the template lacks, except one excluded key.
							if (!merged.Attributes.ContainsKey(entry.Key) && entry.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 5))
							{
								merged.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
							}
						}
					}
					finally
					{
						IDisposable disposable = childEnumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
					// When the parent's Id matches, the parent's attributes fill any keys still
					// missing, after the child's.
					if (child.ParentNode.Id == LanvoDex.Actions.PdfNamedAction.b("", 5))
					{
						IDictionaryEnumerator parentEnumerator = child.ParentNode.Attributes.GetEnumerator();
						try
						{
							while (parentEnumerator.MoveNext())
							{
								DictionaryEntry entry = (DictionaryEntry)parentEnumerator.Current;
								if (!merged.Attributes.ContainsKey(entry.Key) && entry.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 5))
								{
									merged.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
								}
							}
						}
						finally
						{
							IDisposable disposable = parentEnumerator as IDisposable;
							if (disposable != null)
							{
								disposable.Dispose();
							}
						}
					}
					ApplyElementStyles(merged, A_2, true);
					child = merged;
				}
				// The Id is compared both to the key and to its lower-case form. Such nodes are
				// stored in clipPathTable by an attribute value and are not arranged.
				if (child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5) || child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5).ToLower())
				{
					clipPathTable.Add(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)], child);
					continue;
				}
				if (child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5))
				{
					RegisterFields(child);
					continue;
				}
				if (child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5))
				{
					continue;
				}
				// A_1 is saved so that it can be restored after this child, which keeps every
				// sibling attached to the same parent element.
				ChartSeriesElement previous = A_1;
				// A matching grouping child gets its own ChartSeriesElement. It carries a line
				// from BuildStyleNode and an optional transform, and it becomes the parent for
				// this child's subtree.
				if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)) && child.Id == LanvoDex.Actions.PdfNamedAction.b("", 5))
				{
					ChartSeriesElement group = new ChartSeriesElement();
					group.Line(this.BuildStyleNode(A_2, child));
					A_1.AddChild(group);
					if (group.GetLine() != null && child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
					{
						group.GetLine().SetTransform(TransformHelper.FormatMatrix(this.BuildTransformMatrix(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString(), A_2)));
					}
					A_1 = group;
				}
				// The child is arranged before its own children are visited, so parents are always
				// laid out first.
				this.ArrangeNode(child, A_1, A_2, cloned, true);
				this.LayoutElement(child, A_1, ref A_2);
				A_1 = previous;
			}
		}
		catch (Exception)
		{
		}
	}
}
