/*
 * Walks a ContentNode tree depth-first, enlarging a shared size and building a tree of
 * ContentStream2 owners with their transforms. For a node with one matching name, it takes width
 * and height from properties or from ElementNode defaults. It also builds a transform from a
 * four-part property and appends it to the owner's matrix, and fills the node's Resources from a
 * delimited property. Each child is then skipped, expanded from a NamedActionTable entry,
 * registered in ResourceTable or IndexDestinations, or walked with WalkFieldEntries and a
 * recursive call, sometimes under a new nested owner. Size is passed by reference, so growth found
 * in a subtree is seen by later siblings and by the caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class PathDataParser
{
    private void MeasureContent(ContentNode node, ContentStream2 owner, ref SizeF size)
    {
        // Any exception in the body is caught and dropped, so the call returns with size, owner
        // and the tables in whatever state they had reached. Later siblings are then not walked.
        try
        {
            string style = "";
            string t = "";
            string[] tSegments;
            string[] fs;
            Matrix3 p = null;
            bool Reset = false;
            int i;

            if (node.Name == PdfNamedAction.b("", 2))
            {
                // Size only grows from the property, and ParseLength runs a second time to store
                // the value. Example: with Width 100, a parsed 150 sets 150 and a parsed 80 leaves
                // 100. With Width 0 and a parsed 0, the else branch applies the ElementNode.kkh
                // default.
                if (node.Properties.ContainsKey(PdfNamedAction.b("", 2))
                    && this.ParseLength(node.Properties[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node) > size.Width)
                {
                    size.Width = this.ParseLength(node.Properties[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                }
                else if (size.Width <= 0)
                {
                    size.Width = ElementNode.kkh;
                }

                if (node.Properties.ContainsKey(PdfNamedAction.b("", 2))
                    && this.ParseLength(node.Properties[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node) > size.Height)
                {
                    size.Height = this.ParseLength(node.Properties[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                }
                else if (size.Height <= 0)
                {
                    // Height follows the same rule as width, falling back to ElementNode.kkg when
                    // nothing larger was found and the current height is not positive.
                    size.Height = ElementNode.kkg;
                }

                if (node.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                {
                    // The style starts as a fixed literal and is replaced only when the node
                    // carries its own style property. It is then passed to CreateTransform.
                    style = PdfNamedAction.b("", 2);
                    if (node.Properties.Contains(PdfNamedAction.b("", 2)))
                    {
                        style = (string)node.Properties[PdfNamedAction.b("", 2)];
                    }

                    // Splitting on two separators with empty entries removed lets repeated
                    // separators pass. The transform is applied only when exactly four parts
                    // remain; any other count leaves the owner's matrix unchanged.
                    fs = node.Properties[PdfNamedAction.b("", 2)].ToString().Split(new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) }, StringSplitOptions.RemoveEmptyEntries);
                    if (fs.Length == 4)
                    {
                        // The first two parts go through ParseLength and are truncated to whole
                        // numbers by the int cast. The last two are read with the invariant
                        // culture, so '.' is the decimal mark, and they are stored in the
                        // defaultWidth and defaultHeight fields.
                        float x = (int)this.ParseLength(fs[0], "", node);
                        float y = (int)this.ParseLength(fs[1], "", node);
                        defaultWidth = (float)Convert.ToDecimal(fs[2], CultureInfo.InvariantCulture.NumberFormat);
                        defaultHeight = (float)Convert.ToDecimal(fs[3], CultureInfo.InvariantCulture.NumberFormat);
                        float[] area = new float[] { x, y, defaultWidth, defaultHeight };
                        p = this.CreateTransform(area, size.Width, size.Height, style);

                        // The owner gets a fresh Matrix3 before appending when its current matrix
                        // compares equal to null under Matrix3.ahcb. MatrixOrder.Append puts p
                        // after any transform already on the owner.
                        if (Matrix3.ahcb(owner.__nd4735e3a265e16eee03f5971(), null))
                        {
                            owner.aevm(new Matrix3());
                        }
                        owner.__nd4735e3a265e16eee03f5971().ahbz(p, MatrixOrder.Append);
                    }
                }

                // Resources are parsed only while empty, so a node visited again keeps its first
                // parsed set.
                if (node.Properties.ContainsKey(PdfNamedAction.b("", 2)) && node.Resources.Count == 0)
                {
                    t = RemoveDelimiters(node.Properties[PdfNamedAction.b("", 2)].ToString());
                    tSegments = t.Split(new string[] { PdfNamedAction.b("", 2) }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string tSegment in tSegments)
                    {
                        // Each segment is split on ':'. Only the first two pieces are used, so "a:
                        // b:c" yields key "a" and value "b". A segment without ':' throws and ends
                        // the call through the outer catch.
                        string[] keyvalue = tSegment.Split(new char[] { ':' });
                        // On a duplicate key the first value is kept.
                        if (!node.Resources.ContainsKey(keyvalue[0].Trim()))
                        {
                            node.Resources.Add(keyvalue[0].Trim(), keyvalue[1].Trim());
                        }
                    }

                    if (node.Resources.ContainsKey(PdfNamedAction.b("", 2))
                        && node.Resources[PdfNamedAction.b("", 2)].ToString() == PdfNamedAction.b("", 2))
                    {
                        if (node.Resources.ContainsKey(PdfNamedAction.b("", 2)))
                        {
                            this.ParseLength(node.Resources[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                        }
                        if (node.Resources.ContainsKey(PdfNamedAction.b("", 2)))
                        {
                            this.ParseLength(node.Resources[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                        }
                    }
                }
            }

            Reset = false;
            for (i = 0; i < node.Children.Count; i++)
            {
                // Reset is true only for a child that was replaced by a template clone in the
                // first expansion branch, and it is passed on to WalkFieldEntries.
                Reset = false;
                ContentNode InnerHasht = (ContentNode)node.Children[i];

                if (InnerHasht.Name == PdfNamedAction.b("", 2))
                {
                    continue;
                }

                if (InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2))
                    && (Convert.ToString(InnerHasht.Properties[PdfNamedAction.b("", 2)]) == PdfNamedAction.b("", 2)
                        || Convert.ToString(InnerHasht.Properties[PdfNamedAction.b("", 2)]) == PdfNamedAction.b("", 2)))
                {
                    continue;
                }

                // The lookup key is a property value with one substring removed, and the same key
                // is rebuilt below to fetch the template.
                if (InnerHasht.Name == PdfNamedAction.b("", 2)
                    && InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2))
                    && NamedActionTable.ContainsKey(InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString().Replace(PdfNamedAction.b("", 2), "")))
                {
                    string templateName = InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString().Replace(PdfNamedAction.b("", 2), "");
                    ContentNode template = (ContentNode)NamedActionTable[templateName];
                    // The template is cloned so that merging this child's properties never changes
                    // the shared NamedActionTable entry.
                    ContentNode InnerHasht2 = (ContentNode)template.Clone();

                    // Clones of certain names get two properties defaulted to 0 when absent.
                    if (InnerHasht2.Name == PdfNamedAction.b("", 2) && !InnerHasht2.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        InnerHasht2.Properties.Add(PdfNamedAction.b("", 2), 0);
                    }
                    if (InnerHasht2.Name == PdfNamedAction.b("", 2) && !InnerHasht2.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        InnerHasht2.Properties.Add(PdfNamedAction.b("", 2), 0);
                    }

                    // The clone is added under the current child count, following the integer keys
                    // that the index loop reads.
                    InnerHasht.Children.Add(InnerHasht.Children.Count, InnerHasht2);

                    // Each of these copies one property into another key only when the target key
                    // is absent, so an explicit value is never overwritten.
                    if (InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)) && !InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        InnerHasht.Properties.Add(PdfNamedAction.b("", 2), InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString());
                    }
                    if (InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)) && !InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        InnerHasht.Properties.Add(PdfNamedAction.b("", 2), InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString());
                    }

                    float x = 0;
                    float y = 0;
                    if (InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        x = this.ParseLength(InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString(), "", node);
                    }
                    if (InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        y = this.ParseLength(InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString(), "", node);
                    }

                    // An offset is recorded only when it is non-zero. Example: x 10 and y 0 give a
                    // string containing "10" and "0", formatted with the invariant culture so
                    // decimals use '.'. It is appended to an existing property or added as a new
                    // one.
                    if (x != 0 || y != 0)
                    {
                        string key = PdfNamedAction.b("", 2) + x.ToString(CultureInfo.InvariantCulture) + PdfNamedAction.b("", 2) + y.ToString(CultureInfo.InvariantCulture) + PdfNamedAction.b("", 2);

                        if (InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                            InnerHasht.Properties[PdfNamedAction.b("", 2)] = string.Concat(InnerHasht.Properties[PdfNamedAction.b("", 2)], key);
                        else
                            InnerHasht.Properties.Add(PdfNamedAction.b("", 2), key);
                    }

                    // Properties of the child are merged into the clone. Two keys are skipped
                    // entirely, two keys are first removed from the clone so the child's value
                    // replaces the template's, and every other key is added only if the template
                    // lacks it.
                    foreach (DictionaryEntry htKeyValuePair in InnerHasht.Properties)
                    {
                        if (htKeyValuePair.Key.ToString() == PdfNamedAction.b("", 2) || htKeyValuePair.Key.ToString() == PdfNamedAction.b("", 2))
                        {
                            continue;
                        }

                        if (htKeyValuePair.Key.ToString() == PdfNamedAction.b("", 2) && InnerHasht2.Properties.ContainsKey(htKeyValuePair.Key.ToString()))
                        {
                            InnerHasht2.Properties.Remove(htKeyValuePair.Key.ToString());
                        }
                        if (htKeyValuePair.Key.ToString() == PdfNamedAction.b("", 2) && InnerHasht2.Properties.ContainsKey(htKeyValuePair.Key.ToString()))
                        {
                            InnerHasht2.Properties.Remove(htKeyValuePair.Key.ToString());
                        }

                        if (!InnerHasht2.Properties.ContainsKey(htKeyValuePair.Key.ToString()))
                        {
                            InnerHasht2.Properties.Add(htKeyValuePair.Key.ToString(), htKeyValuePair.Value.ToString());
                        }
                    }

                    // From here on the clone stands in for the child. Its entries are resolved
                    // before the name checks below.
                    InnerHasht = InnerHasht2;
                    Reset = true;
                    ResolveActionEntries(InnerHasht, size, true);
                }

                if (InnerHasht.Name == PdfNamedAction.b("", 2)
                    && InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2))
                    && NamedActionTable.ContainsKey(InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString().Replace(PdfNamedAction.b("", 2), "")))
                {
                    // Entries reached through this branch are cast to DictionaryEntry whose Value
                    // is a ContentNode, unlike the first branch, which casts the entry straight to
                    // ContentNode.
                    DictionaryEntry definition = (DictionaryEntry)NamedActionTable[InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString().Replace(PdfNamedAction.b("", 2), "")];
                    ContentNode source = (ContentNode)definition.Value;
                    ContentNode copy = (ContentNode)source.Clone();

                    // Properties already on the copy win. The child's own properties are added
                    // first, then the parent's, so a key on both takes the child's value.
                    foreach (DictionaryEntry innerHasht in InnerHasht.Properties)
                    {
                        if (copy.Properties.ContainsKey(innerHasht.Key))
                        {
                            continue;
                        }

                        if (innerHasht.Key.ToString() != PdfNamedAction.b("", 2))
                        {
                            copy.Properties.Add(innerHasht.Key.ToString(), innerHasht.Value.ToString());
                        }
                    }

                    if (InnerHasht.Parent.Name == PdfNamedAction.b("", 2))
                    {
                        foreach (DictionaryEntry innerHasht in InnerHasht.Parent.Properties)
                        {
                            if (copy.Properties.ContainsKey(innerHasht.Key))
                            {
                                continue;
                            }

                            if (innerHasht.Key.ToString() != PdfNamedAction.b("", 2))
                            {
                                copy.Properties.Add(innerHasht.Key.ToString(), innerHasht.Value.ToString());
                            }
                        }
                    }

                    ResolveActionEntries(copy, size, true);
                    InnerHasht = copy;
                }

                //对当前节点进行判断，
                if (InnerHasht.Name == PdfNamedAction.b("", 2) || InnerHasht.Name == PdfNamedAction.b("", 2).ToLower())
                {
                    // Hashtable.Add throws on a duplicate or null key, and the outer catch then
                    // ends this call.
                    ResourceTable.Add(InnerHasht.Properties[PdfNamedAction.b("", 2)], InnerHasht);
                    continue;
                }

                if (InnerHasht.Name == PdfNamedAction.b("", 2))
                {
                    IndexDestinations(InnerHasht);
                    continue;
                }

                if (InnerHasht.Name == PdfNamedAction.b("", 2))
                {
                    continue;
                }

                // The current owner is saved so that a nested owner created for this child is used
                // only by its subtree.
                ContentStream2 previousOwner = owner;
                if (InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)) && InnerHasht.Name == PdfNamedAction.b("", 2))
                {
                    // The new owner starts with the matrix from ResolveStyle and is attached under
                    // the current owner through hxz. When its __n4e07408562bedb8b60ce05c1 member
                    // is set, it is given a second value converted by MatrixConverter.ufi.
                    ContentStream2 newowner = new ContentStream2();
                    newowner.aevm(ResolveStyle(size, InnerHasht));
                    owner.hxz(newowner);

                    if (newowner.__n4e07408562bedb8b60ce05c1() != null && InnerHasht.Properties.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        newowner.__n4e07408562bedb8b60ce05c1().hyi(MatrixConverter.ufi(this.xih(InnerHasht.Properties[PdfNamedAction.b("", 2)].ToString(), size)));
                    }

                    owner = newowner;
                }

                // WalkFieldEntries receives size by value, while the recursive call shares it by
                // reference. Only the recursion can enlarge the size seen by later siblings.
                this.WalkFieldEntries(InnerHasht, owner, size, Reset, true);
                this.MeasureContent(InnerHasht, owner, ref size);
                // Restoring the saved owner makes the next sibling attach to this node's owner
                // rather than to the nested one.
                owner = previousOwner;
            }
        }
        catch (Exception)
        {
        }
    }
}
