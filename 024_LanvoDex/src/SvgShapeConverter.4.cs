/*
 * Walks one ConfigNode and its children and turns them into LayoutElement2 output. For a node of
 * one particular kind it does three things: it raises the shared size A_2 from length attributes
 * or falls back to defaults, builds an alignment matrix from a four-part attribute and appends it
 * to A_1's page transform, and parses an inline style string into iqv. Each child is then either
 * skipped, registered in LookupTable, indexed, or laid out through LayoutNode, after which
 * ResolveStyle recurses into that child. A child that refers to an aais entry is replaced by a
 * node built from that entry before layout. A_2 is passed by reference down the recursion, so a
 * size set while handling one child stays in effect for its later siblings and for the caller. Any
 * exception ends the walk for this node and is discarded by the empty catch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal partial class SvgShapeConverter
{
    private void ResolveStyle(ConfigNode A_0, LayoutElement2 A_1, ref SizeF A_2)
    {
        string text;
        try
        {
            if (A_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12))
            {
                // A resolved length replaces Width only when it is larger. For example, with Width
                // 100, a value resolving to 150 gives 150, while one resolving to 80 leaves 100. A
                // non-positive Width with no larger value falls back to
                // SizeDefaults.DefaultHeight.
                if (A_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12))
                    && this.ResolveLength(A_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), A_0) > A_2.Width)
                {
                    A_2.Width = this.ResolveLength(A_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), A_0);
                }
                else if (A_2.Width <= 0)
                {
                    A_2.Width = SizeDefaults.DefaultHeight;
                }

                // Height follows the same rule as Width, falling back to SizeDefaults.log when the
                // result would stay non-positive.
                if (A_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12))
                    && this.ResolveLength(A_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), A_0) > A_2.Height)
                {
                    A_2.Height = this.ResolveLength(A_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), A_0);
                }
                else if (A_2.Height <= 0)
                {
                    A_2.Height = SizeDefaults.log;
                }

                if (A_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                {
                    // text starts from a fixed value and is replaced by the node's own attribute
                    // when present. It is passed on to CreateAlignmentMatrix.
                    text = LanvoDex.Actions.PdfNamedAction.b("", 12);
                    if (A_0.iqt.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        text = (string)A_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)];
                    }

                    // RemoveEmptyEntries drops the empty pieces left by repeated separators, so
                    // only real values are counted.
                    string[] transvalue = A_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12) }, StringSplitOptions.RemoveEmptyEntries);
                    // Only a value with exactly four parts builds a matrix; any other count leaves
                    // the transform untouched.
                    if (transvalue.Length == 4)
                    {
                        // The first two parts go through ResolveLength and are truncated to int,
                        // so 10.7 becomes 10. The last two are parsed with the invariant culture,
                        // so a comma decimal separator is not accepted there.
                        int e = (int)this.ResolveLength(transvalue[0], "", A_0);
                        int g = (int)this.ResolveLength(transvalue[1], "", A_0);
                        // Scale and Margin are instance fields, so these assignments stay visible
                        // to other methods after this call returns.
                        Scale = (float)Convert.ToDecimal(transvalue[2], System.Globalization.CultureInfo.InvariantCulture);
                        Margin = (float)Convert.ToDecimal(transvalue[3], System.Globalization.CultureInfo.InvariantCulture);
                        float[] t = new float[4];
                        t[0] = e;
                        t[1] = g;
                        t[2] = Scale;
                        t[3] = Margin;
                        TransformMatrix2 m = CreateAlignmentMatrix(t, A_2.Width, A_2.Height, text);
                        // When alhg on the page and null holds, A_1 is first given a new
                        // TransformMatrix2, so that alhe has a matrix to act on.
                        if (TransformMatrix2.alhg(A_1.Page(), null))
                        {
                            A_1.SetParentElement(new TransformMatrix2());
                        }
                        // The alignment matrix is passed with MatrixOrder.Append onto the page
                        // transform of the current element.
                        A_1.Page().alhe(m, MatrixOrder.Append);
                    }
                }

                // The style string is parsed only while iqv is still empty, so properties already
                // collected on the node are not parsed again.
                if (A_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)) && A_0.iqv.Count == 0)
                {
                    string styleText = aakc(A_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString());
                    string[] st = styleText.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 12) }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string entry in st)
                    {
                        // Each entry is split at ':' into a name and a value, both trimmed. When a
                        // name repeats, the first occurrence is kept.
                        string[] pair = entry.Split(':');
                        if (A_0.iqv.ContainsKey(pair[0].Trim()))
                        {
                            continue;
                        }
                        A_0.iqv.Add(pair[0].Trim(), pair[1].Trim());
                    }

                    if (A_0.iqv.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12))
                        && A_0.iqv[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 12))
                    {
                        if (A_0.iqv.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                        {
                            this.ResolveLength(A_0.iqv[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), A_0);
                        }
                        if (A_0.iqv.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                        {
                            this.ResolveLength(A_0.iqv[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), A_0);
                        }
                    }
                }
            }

            // b is true only when a child was replaced through the first aais branch, and it is
            // passed to LayoutNode. It is reset for every child.
            bool b = false;

            for (int indx = 0; indx < A_0.iqx.Count; indx++)
            {
                b = false;
                ConfigNode B_0 = (ConfigNode)A_0.iqx[indx];

                if (B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    continue;
                }

                // A child whose attribute equals either of two fixed values is skipped entirely
                // and is neither registered nor laid out.
                if (B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                {
                    if (Convert.ToString(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)]) == LanvoDex.Actions.PdfNamedAction.b("", 12))
                    {
                        continue;
                    }
                    if (Convert.ToString(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)]) == LanvoDex.Actions.PdfNamedAction.b("", 12))
                    {
                        continue;
                    }
                }

                // A child of this kind whose attribute, after a fixed substring is removed, names
                // an aais key is resolved against the node stored there.
                if (B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12)
                    && B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12))
                    && aais.ContainsKey(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), "")))
                {
                    string key = B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), "");
                    ConfigNode source = (ConfigNode)aais[key];
                    ConfigNode copy = (ConfigNode)source.__n535fa30d7e25dd8a49f15367();

                    // For two node kinds, a missing attribute is added with the value 0, so later
                    // lookups on the node find it.
                    if (copy.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12) && !copy.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        copy.iqt.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 0);
                    }
                    if (copy.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12) && !copy.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        copy.iqt.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), 0);
                    }

                    // The new node is stored under the integer key equal to the current count.
                    // This keeps B_0.iqx keyed 0 to Count-1, which index-based loops like the one
                    // above rely on.
                    B_0.iqx.Add(B_0.iqx.Count, copy);

                    // One attribute is copied under a second key when that key is missing, so both
                    // keys carry the same value.
                    if (B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)) && !B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        B_0.iqt.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString());
                    }
                    if (B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)) && !B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        B_0.iqt.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString());
                    }

                    float t, u;
                    t = 0;
                    u = 0;
                    if (B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        t = this.ResolveLength(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), "", A_0);
                    }
                    if (B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        u = this.ResolveLength(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), "", A_0);
                    }
                    // Two offsets are resolved here. When either is non-zero, a text built from
                    // both, formatted with the invariant culture, is appended to the existing
                    // attribute or added as a new one. For example, t = 5 and u = 0 both appear in
                    // that text. When both are 0, nothing changes.
                    if (t != 0 || u != 0)
                    {
                        string i;
                        i = LanvoDex.Actions.PdfNamedAction.b("", 12) + t.ToString(System.Globalization.CultureInfo.InvariantCulture) + LanvoDex.Actions.PdfNamedAction.b("", 12) + u.ToString(System.Globalization.CultureInfo.InvariantCulture) + LanvoDex.Actions.PdfNamedAction.b("", 12);
                        if (B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                        {
                            Hashtable table = B_0.iqt;
                            object tableKey = LanvoDex.Actions.PdfNamedAction.b("", 12);
                            table[tableKey] = string.Concat(table[tableKey], i);
                        }
                        else
                        {
                            B_0.iqt.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), i);
                        }
                    }

                    // B_0's attributes are merged into copy. Two keys are skipped, and for two
                    // others the value from B_0 replaces copy's value. For every other key, copy
                    // keeps its own value and only missing keys are added.
                    foreach (DictionaryEntry entry in B_0.iqt)
                    {
                        string entryKey = entry.Key.ToString();
                        if (entryKey == LanvoDex.Actions.PdfNamedAction.b("", 12))
                        {
                            continue;
                        }
                        if (entryKey == LanvoDex.Actions.PdfNamedAction.b("", 12))
                        {
                            continue;
                        }
                        if (entryKey == LanvoDex.Actions.PdfNamedAction.b("", 12) && copy.iqt.ContainsKey(entryKey))
                        {
                            copy.iqt.Remove(entryKey);
                        }
                        if (entryKey == LanvoDex.Actions.PdfNamedAction.b("", 12) && copy.iqt.ContainsKey(entryKey))
                        {
                            copy.iqt.Remove(entryKey);
                        }
                        if (!copy.iqt.ContainsKey(entryKey))
                        {
                            copy.iqt.Add(entryKey, entry.Value.ToString());
                        }
                    }

                    // From here on the loop works with copy instead of B_0. NormalizeActionTree
                    // runs on it before it is laid out.
                    B_0 = copy;
                    b = true;
                    NormalizeActionTree(B_0, A_2, true);
                }

                // In this branch the aais entry is a DictionaryEntry, and its Value holds the
                // template node.
                if (B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12)
                    && B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12))
                    && aais.ContainsKey(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), "")))
                {
                    DictionaryEntry template = (DictionaryEntry)aais[B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), "")];
                    ConfigNode templateNode = (ConfigNode)template.Value;
                    ConfigNode merged = (ConfigNode)templateNode.__n535fa30d7e25dd8a49f15367();

                    // Merging here favours the template: keys it already has are never
                    // overwritten, and one key is never taken from B_0.
                    foreach (DictionaryEntry entry in B_0.iqt)
                    {
                        if (merged.iqt.ContainsKey(entry.Key))
                        {
                            continue;
                        }
                        if (entry.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 12))
                        {
                            merged.iqt.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }

                    // When the parent has a particular kind, its attributes are also inherited.
                    // B_0's own attributes were added first, so they win over the parent's.
                    if (B_0.iqr.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12))
                    {
                        foreach (DictionaryEntry entry in B_0.iqr.iqt)
                        {
                            if (merged.iqt.ContainsKey(entry.Key))
                            {
                                continue;
                            }
                            if (entry.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 12))
                            {
                                merged.iqt.Add(entry.Key.ToString(), entry.Value.ToString());
                            }
                        }
                    }

                    // This branch leaves b false, so LayoutNode treats the merged node differently
                    // from the replacement made in the first branch.
                    NormalizeActionTree(merged, A_2, true);
                    B_0 = merged;
                }

                // The kind is matched both as given and in lower case. Matching nodes are stored
                // in LookupTable under one of their attributes and are not laid out.
                if (B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12) || B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12).ToLower())
                {
                    LookupTable.Add(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)], B_0);
                    continue;
                }

                // Nodes of this kind are only indexed through IndexNodes and produce no layout.
                if (B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    IndexNodes(B_0);
                    continue;
                }

                if (B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    continue;
                }

                // previous holds the caller's element so that A_1 can be restored after this
                // child. Siblings then attach to the same parent, not to an element created for an
                // earlier child.
                LayoutElement2 previous = A_1;

                // For this kind with the attribute present, a new LayoutElement2 is styled and
                // added under A_1. Its transform is set from the attribute, and it becomes the
                // target for this child and its descendants.
                if (B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)) && B_0.iqy == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    LayoutElement2 element = new LayoutElement2();
                    element.SetElementStyle(this.ResolveStyle(A_2, B_0));
                    A_1.Add3(element);

                    if (element.__n4e07408562bedb8b60ce05c1() != null && B_0.iqt.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                    {
                        element.__n4e07408562bedb8b60ce05c1().izv(GeometryHelper.wuc(BuildTransformMatrix(B_0.iqt[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), A_2)));
                    }

                    A_1 = element;
                }

                // The child itself is laid out first; the recursion below then handles the child's
                // own children under the same A_1.
                this.LayoutNode(B_0, A_1, A_2, b, true);

                this.ResolveStyle(B_0, A_1, ref A_2);

                A_1 = previous;
            }
        }
        catch (Exception)
        {
        }
    }
}
