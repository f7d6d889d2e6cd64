/*
 * Walks a node tree and builds a layout tree from it, recursing into every child. For a node with
 * one particular name, it reads size attributes, a four-part box attribute and inline
 * declarations. The size can only grow, and the box adds a transform to the parent layout node.
 * Child nodes that refer to entries in NamedElements are replaced by merged clones. Some children
 * are cached, indexed or skipped. The rest go to ProcessNode and then back through this method.
 * The `size` is passed by reference through every recursive call, so a child's change carries on
 * to later siblings and to the caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class ActionDictionaryReader
{
	private void ApplyStyleSize(PdfDictionary3 node, LayoutNode parent, ref System.Drawing.SizeF size)
	{
		try
		{
			if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 63))
			{
				// The width only grows. With size.Width 100 and a parsed 50, it stays 100. With
				// size.Width 0 and a parsed 200, it becomes 200. If no larger value is found and
				// the width is still zero or negative, it falls back to a PageDefaults value.
				if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 35)) && this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 36)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 104), node) > size.Width)
				{
					size.Width = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 105)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 106), node);
				}
				else if (size.Width <= 0f)
				{
					size.Width = PageDefaults.DefaultHeight;
				}
				// The height follows the same grow-only rule as the width, with its own
				// PageDefaults fallback.
				if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 37)) && this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 38)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 107), node) > size.Height)
				{
					size.Height = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 108)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 109), node);
				}
				else if (size.Height <= 0f)
				{
					size.Height = PageDefaults.DefaultWidth;
				}
				if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 110)))
				{
					// The aspect string starts with a fixed value and is replaced only when the
					// node has its own attribute for it.
					string aspect = LanvoDex.Actions.PdfNamedAction.b("", 111);
					if (node.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", 112)))
					{
						aspect = (string)node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 113)];
					}
					string[] parts = node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 114)].ToString().Split(new string[]
					{
						LanvoDex.Actions.PdfNamedAction.b("", 115),
						LanvoDex.Actions.PdfNamedAction.b("", 116)
					}, StringSplitOptions.RemoveEmptyEntries);
					// Only an input with exactly four parts after splitting on two separators is
					// used. Any other count leaves the parent's transform unchanged.
					if (parts.Length == 4)
					{
						// The first two parts go through ParseLength and are then truncated to
						// whole numbers, so 10.7 becomes 10. The last two parts are converted
						// directly with the invariant culture.
						float x = (int)this.ParseLength(parts[0], "", node);
						float y = (int)this.ParseLength(parts[1], "", node);
						// These assignments overwrite the shared defaultWidth and defaultHeight
						// fields, so later code reading them sees the last four-part box
						// processed.
						defaultWidth = (float)Convert.ToDecimal(parts[2], CultureInfo.InvariantCulture);
						defaultHeight = (float)Convert.ToDecimal(parts[3], CultureInfo.InvariantCulture);
						float[] viewBox = new float[] { x, y, defaultWidth, defaultHeight };
						TransformMatrix matrix = CreateRotationMatrix(viewBox, size.Width, size.Height, aspect);
						// If the parent has no primary transform yet, Marker installs a new
						// identity matrix first. The box matrix is then appended, so it applies
						// after any transform already there.
						if (TransformMatrix.AreEqual(parent.Primary(), null))
						{
							parent.Marker(new TransformMatrix());
						}
						parent.Primary().Multiply(matrix, MatrixOrder.Append);
					}
				}
				// Inline declarations are parsed only when the node's Styles table is still empty,
				// so a node reached a second time keeps its first result.
				if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 102)) && node.Styles.Count == 0)
				{
					string style = StripMarkers(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 117)].ToString());
					string[] declarations = style.Split(new string[]
					{
						LanvoDex.Actions.PdfNamedAction.b("", 118)
					}, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < declarations.Length; i++)
					{
						string[] pair = declarations[i].Split(new char[]
						{
							':'
						});
						// For duplicate property names, the first declaration wins. A declaration
						// with no colon makes pair[1] throw. That exception is caught at the end
						// of the method, and the rest of the walk of this node stops.
						if (!node.Styles.ContainsKey(pair[0].Trim()))
						{
							node.Styles.Add(pair[0].Trim(), pair[1].Trim());
						}
					}
					if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 119)) && node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 120)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 121))
					{
						if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 122)))
						{
							this.ParseLength(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 123)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 124), node);
						}
						if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 125)))
						{
							this.ParseLength(node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 126)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 127), node);
						}
					}
				}
			}
			for (int index = 0; index < node.Children.Count; index++)
			{
				// The flag stays false unless the child is replaced by a clone of a NamedElements
				// entry in the block below. It is passed to ProcessNode.
				bool isReference = false;
				PdfDictionary3 child = (PdfDictionary3)node.Children[index];
				if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 128))
				{
					continue;
				}
				if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 129)) && (Convert.ToString(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 130)]) == LanvoDex.Actions.PdfNamedAction.b("", 131) || Convert.ToString(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 132)]) == LanvoDex.Actions.PdfNamedAction.b("", 133)))
				{
					continue;
				}
				// The lookup key is the attribute value with a marker string removed. The same
				// removal is repeated to get the id.
				if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 134) && child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 135)) && NamedElements.ContainsKey(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 81)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 82), "")))
				{
					string id = child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 83)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 84), "");
					PdfDictionary3 target = (PdfDictionary3)NamedElements[id];
					// A clone is used so the stored entry is never changed by the attribute edits
					// below.
					PdfDictionary3 copy = (PdfDictionary3)target.Clone();
					if (copy.Name == LanvoDex.Actions.PdfNamedAction.b("", 136) && !copy.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 137)))
					{
						// Two kinds of clone get a zero-valued attribute when they lack one, so
						// later code always finds it.
						copy.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 138), 0);
					}
					if (copy.Name == LanvoDex.Actions.PdfNamedAction.b("", 139) && !copy.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 140)))
					{
						copy.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 141), 0);
					}
					// The clone is added to the referring child's own Children, keyed by the
					// current count, so it goes after any existing children.
					child.Children.Add(child.Children.Count, copy);
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 142)) && !child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 143)))
					{
						child.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 144), child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 145)].ToString());
					}
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 146)) && !child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 147)))
					{
						child.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 148), child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 149)].ToString());
					}
					// When both offsets are zero, no text is added. If either is nonzero, a string
					// containing both numbers is appended to an existing attribute or added as a
					// new one. For example, offsets 5 and 0 produce prefix + "5" + separator + "0"
					// + suffix.
					float num = 0f;
					float num2 = 0f;
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 25)))
					{
						num = this.ParseLength(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 26)].ToString(), "", node);
					}
					if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 27)))
					{
						num2 = this.ParseLength(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 28)].ToString(), "", node);
					}
					if (num != 0f || num2 != 0f)
					{
						string @in = LanvoDex.Actions.PdfNamedAction.b("", 29) + num.ToString(CultureInfo.InvariantCulture) + LanvoDex.Actions.PdfNamedAction.b("", 30) + num2.ToString(CultureInfo.InvariantCulture) + LanvoDex.Actions.PdfNamedAction.b("", 31);
						if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 32)))
						{
							Hashtable attributes = child.Attributes;
							string key = LanvoDex.Actions.PdfNamedAction.b("", 33);
							attributes[key] = string.Concat(attributes[key], @in);
						}
						else
						{
							child.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 34), @in);
						}
					}
					// The child's attributes are merged into the clone. Two keys are skipped. For
					// two other keys, the child's value replaces the clone's. For every other key,
					// the clone's value is kept and the child only fills gaps.
					foreach (DictionaryEntry entry in child.Attributes)
					{
						if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 16) || entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 150))
						{
							continue;
						}
						if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 151) && copy.Attributes.ContainsKey(entry.Key.ToString()))
						{
							copy.Attributes.Remove(entry.Key.ToString());
						}
						if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 152) && copy.Attributes.ContainsKey(entry.Key.ToString()))
						{
							copy.Attributes.Remove(entry.Key.ToString());
						}
						if (!copy.Attributes.ContainsKey(entry.Key.ToString()))
						{
							copy.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
						}
					}
					// From here on, the clone stands in for the original child in the rest of this
					// iteration.
					child = copy;
					isReference = true;
					NormalizeNode(child, size, true);
				}
				if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 153) && child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 154)) && NamedElements.ContainsKey(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 155)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 156), "")))
				{
					// Here the template's own attributes take priority. The child's attributes
					// fill only the keys the template lacks, and one key is excluded. The child's
					// parent's attributes are added the same way when the parent has a specific
					// name.
					DictionaryEntry namedEntry = (DictionaryEntry)NamedElements[child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 157)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 158), "")];
					PdfDictionary3 template = (PdfDictionary3)namedEntry.Value;
					PdfDictionary3 merged = (PdfDictionary3)template.Clone();
					foreach (DictionaryEntry entry in child.Attributes)
					{
						if (!merged.Attributes.ContainsKey(entry.Key) && entry.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 159))
						{
							merged.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
						}
					}
					if (child.Parent.Name == LanvoDex.Actions.PdfNamedAction.b("", 85))
					{
						foreach (DictionaryEntry entry in child.Parent.Attributes)
						{
							if (!merged.Attributes.ContainsKey(entry.Key) && entry.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 160))
							{
								merged.Attributes.Add(entry.Key.ToString(), entry.Value.ToString());
							}
						}
					}
					NormalizeNode(merged, size, true);
					child = merged;
				}
				if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 161) || child.Name == LanvoDex.Actions.PdfNamedAction.b("", 162).ToLower())
				{
					// Children with either of these names are stored in nodeCache under one of
					// their attributes and are not laid out.
					nodeCache.Add(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 163)], child);
					continue;
				}
				if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 164))
				{
					IndexNodes(child);
					continue;
				}
				if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 165))
				{
					continue;
				}
				// The current parent is saved so that a group created for this child wraps only
				// this child. It is restored after the recursion.
				LayoutNode savedParent = parent;
				if (child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 166)) && child.Name == LanvoDex.Actions.PdfNamedAction.b("", 167))
				{
					LayoutNode group = new LayoutNode();
					group.Box(this.BuildBox(size, child));
					parent.AddChild(group);
					// The child's transform attribute is parsed against the current size and
					// multiplied into the group's transform, but only when the group already has a
					// transform object.
					if (group.Transform() != null && child.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 168)))
					{
						group.Transform().Multiply(MatrixFactory.Create(ParseTransform(child.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 169)].ToString(), size)));
					}
					parent = group;
				}
				// ProcessNode handles the child first, and then the recursive call handles the
				// child's own children. Because `size` is passed by reference, any growth made
				// inside the child persists for later siblings.
				this.ProcessNode(child, parent, size, isReference, true);
				this.ApplyStyleSize(child, parent, ref size);
				parent = savedParent;
			}
		}
		catch (Exception)
		{
		}
	}
}
