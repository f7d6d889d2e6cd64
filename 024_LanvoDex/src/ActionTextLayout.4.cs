/*
 * Lays out a tree of ActionDictionary nodes by walking it recursively and sending each drawable
 * child to ProcessAnnotation with the current RenderContext3 and a shared size. A "Matrix" node
 * may first enlarge the size passed by reference, add an alignment transform to the context, and
 * fill hoj from its "Res" string. Pattern and XObject children that point into NodesByKey are
 * replaced by the dictionary that __nf5ca38f748a1d6eaf726b8a4 returns from the target, with the
 * child's own keys merged in. Pattern, Normal, Clip, "c" and clip-subtype children are handled or
 * skipped without recursion. An XObject with Resources gets its own nested context for the
 * recursive call, and the caller's context is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Globalization;

partial class ActionTextLayout
{
    /// <summary>
    /// A_2 is passed by reference, so a size enlarged here or in any recursive call stays enlarged
    /// for later siblings and for the caller. Any exception, including a failed cast or a parse
    /// error, is swallowed by the catch at the end, which silently stops work on this node and its
    /// remaining children.
    /// </summary>
    void LayoutElement(ActionDictionary A_0, RenderContext3 A_1, ref SizeF A_2)
    {
        string Alignment;
        string[] NumArry;
        TransformMatrix matrix;
        bool bSubContens = false;
        int number = 0;
        ActionDictionary child;
        ActionDictionary StyleDict;
        ActionDictionary StyleDictimage;
        RenderContext3 RevRes;
        RenderContext3 Res;

        try
        {
            if (A_0.hom == "Matrix")
            {
                // The size only grows. With A_2.Width at 100 and w at 80 the width stays 100. With
                // no w and a width of 0, the width becomes LayoutConstants.kjf. A w that is not
                // larger leaves a positive width unchanged.
                if (A_0.hoh.ContainsKey("w") && this.ParseLength(A_0.hoh["w"].ToString(), "", A_0) > A_2.Width)
                {
                    A_2.Width = this.ParseLength(A_0.hoh["w"].ToString(), "", A_0);
                }
                else if (A_2.Width <= 0f)
                {
                    A_2.Width = LayoutConstants.kjf;
                }

                if (A_0.hoh.ContainsKey("h") && this.ParseLength(A_0.hoh["h"].ToString(), "", A_0) > A_2.Height)
                {
                    A_2.Height = this.ParseLength(A_0.hoh["h"].ToString(), "", A_0);
                }
                else if (A_2.Height <= 0f)
                {
                    A_2.Height = LayoutConstants.kje;
                }

                // The alignment mode defaults to "LEFT" and is replaced by the node's BBOX value
                // when one is present.
                if (A_0.hoh.ContainsKey("Matrix"))
                {
                    float[] MatrixArry;
                    Alignment = "LEFT";
                    if (A_0.hoh.Contains("BBOX"))
                    {
                        Alignment = (string)A_0.hoh["BBOX"];
                    }
                    // The value must split into exactly four entries, or no transform is added.
                    // Empty pieces, such as those from ",,", are dropped before the count is
                    // checked.
                    NumArry = A_0.hoh["Matrix"].ToString().Split(new string[] { ",", ", " }, StringSplitOptions.RemoveEmptyEntries);
                    if (NumArry.Length == 4)
                    {
                        // Left and top go through ParseLength and are then cut to whole numbers by
                        // the int cast. Width and height are parsed as invariant-culture decimals
                        // and also kept in the defaultWidth and defaultHeight fields.
                        float f_Left = (int)this.ParseLength(NumArry[0], "", A_0);
                        float f_Top = (int)this.ParseLength(NumArry[1], "", A_0);
                        defaultWidth = (float)Convert.ToDecimal(NumArry[2], CultureInfo.InvariantCulture);
                        defaultHeight = (float)Convert.ToDecimal(NumArry[3], CultureInfo.InvariantCulture);
                        MatrixArry = new float[] { f_Left, f_Top, defaultWidth, defaultHeight };
                        matrix = CreateAlignmentMatrix(MatrixArry, A_2.Width, A_2.Height, Alignment);
                        // When TransformMatrix.ahbv returns true for the context's current matrix
                        // and null, a fresh TransformMatrix is set first. This gives the append on
                        // the next line a matrix to act on.
                        if (TransformMatrix.ahbv(A_1.__nd4735e3a265e16eee03f5971(), null))
                        {
                            A_1.aevg(new TransformMatrix());
                        }
                        A_1.__nd4735e3a265e16eee03f5971().ahbt(matrix, MatrixOrder.Append);
                    }
                }

                // Res is parsed only while hoj is empty, so laying out the same node again does
                // not add the entries a second time.
                if (A_0.hoh.ContainsKey("Res") && A_0.hoj.Count == 0)
                {
                    string[] strArry;
                    string[] arry;
                    string str;
                    // Each comma-separated entry is split at ':' into a trimmed key and value.
                    // When a key repeats, the first value is kept. An entry without a colon
                    // throws, and the outer catch ends this call.
                    strArry = StripDelimiters(A_0.hoh["Res"].ToString()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < strArry.Length; i++)
                    {
                        str = strArry[i];
                        arry = str.Split(':');
                        if (!A_0.hoj.ContainsKey(arry[0].Trim()))
                        {
                            A_0.hoj.Add(arry[0].Trim(), arry[1].Trim());
                        }
                    }

                    if (A_0.hoj.ContainsKey("sh") && A_0.hoj["sh"].ToString() == "ColorSpace")
                    {
                        if (A_0.hoj.ContainsKey("Do"))
                            this.ParseLength(A_0.hoj["Do"].ToString(), "", A_0);
                        if (A_0.hoj.ContainsKey("Tf"))
                        {
                            this.ParseLength(A_0.hoj["Tf"].ToString(), "", A_0);
                        }
                    }
                }
            }

            bSubContens = false;
            number = 0;

            // Children in hol are read by integer key from 0 up to Count-1, so the loop depends on
            // those keys being contiguous.
            while (number < A_0.hol.Count)
            {
                bSubContens = false;
                child = (ActionDictionary)A_0.hol[number];

                if (child.hom == "c")
                {
                    number++;
                    continue;
                }

                if (child.hoh.ContainsKey("Subtype"))
                {
                    if (System.Convert.ToString(child.hoh["Subtype"]) == "clip" || System.Convert.ToString(child.hoh["Subtype"]) == "EOClip")
                    {
                        number++;
                        continue;
                    }
                }

                // The Pattern value is looked up in NodesByKey after every '/' is removed, so
                // "/P1" and "P1" find the same node. That entry must itself be an ActionDictionary
                // for the cast to succeed.
                if (child.hom == "Pattern" && child.hoh.ContainsKey("Pattern") && NodesByKey.ContainsKey(child.hoh["Pattern"].ToString().Replace("/", "")))
                {
                    string patternKey = child.hoh["Pattern"].ToString().Replace("/", "");
                    ActionDictionary patternSource = (ActionDictionary)NodesByKey[patternKey];
                    StyleDict = (ActionDictionary)patternSource.__nf5ca38f748a1d6eaf726b8a4();

                    // A source of type "re" gets "m" and "l" set to 0 when they are missing.
                    if (StyleDict.hom == "re" && !StyleDict.hoh.ContainsKey("m"))
                    {
                        StyleDict.hoh.Add("m", 0);
                    }
                    if (StyleDict.hom == "re" && !StyleDict.hoh.ContainsKey("l"))
                    {
                        StyleDict.hoh.Add("l", 0);
                    }

                    // The result is appended to the child's own hol under the next free integer
                    // key.
                    child.hol.Add(child.hol.Count, StyleDict);

                    // A missing step copies the other one, so a pattern with only XStep 10 gets
                    // YStep "10" as well.
                    if (child.hoh.ContainsKey("XStep") && !child.hoh.ContainsKey("YStep"))
                    {
                        child.hoh.Add("YStep", child.hoh["XStep"].ToString());
                    }
                    if (child.hoh.ContainsKey("YStep") && !child.hoh.ContainsKey("XStep"))
                    {
                        child.hoh.Add("XStep", child.hoh["YStep"].ToString());
                    }

                    float f_Width = 0, f_Height = 0;
                    if (child.hoh.ContainsKey("XStep"))
                    {
                        f_Width = this.ParseLength(child.hoh["XStep"].ToString(), "", A_0);
                    }
                    if (child.hoh.ContainsKey("YStep"))
                    {
                        f_Height = this.ParseLength(child.hoh["YStep"].ToString(), "", A_0);
                    }

                    // For the steps 10 and 10, the text "\r\n10 10 re\r\nf\r\n" is appended to
                    // Stream, or it becomes Stream if there is none yet.
                    if (f_Width != 0f || f_Height != 0f)
                    {
                        string Mk = "\r\n"
                          + f_Width.ToString(CultureInfo.InvariantCulture) + " "
                          + f_Height.ToString(CultureInfo.InvariantCulture) + " re\r\nf\r\n";

                        if (child.hoh.ContainsKey("Stream"))
                        {
                            child.hoh["Stream"] += Mk;
                        }
                        else
                        {
                            child.hoh.Add("Stream", Mk);
                        }
                    }

                    // The child's keys are copied into StyleDict as strings, skipping Subtype and
                    // Length. Resources and Stream from the child replace StyleDict's values. For
                    // any other key StyleDict already has, StyleDict's own value is kept.
                    foreach (DictionaryEntry entry in child.hoh)
                    {
                        if (entry.Key.ToString() == "Subtype")
                        {
                            continue;
                        }
                        if (entry.Key.ToString() == "Length")
                        {
                            continue;
                        }
                        if (entry.Key.ToString() == "Resources" && StyleDict.hoh.ContainsKey(entry.Key.ToString()))
                        {
                            StyleDict.hoh.Remove(entry.Key.ToString());
                        }
                        if (entry.Key.ToString() == "Stream" && StyleDict.hoh.ContainsKey(entry.Key.ToString()))
                        {
                            StyleDict.hoh.Remove(entry.Key.ToString());
                        }
                        if (StyleDict.hoh.ContainsKey(entry.Key.ToString()))
                        {
                            continue;
                        }

                        StyleDict.hoh.Add(entry.Key.ToString(), entry.Value.ToString());
                    }

                    // From here on the merged dictionary stands in for the child, and bSubContens
                    // marks it as pattern content for ProcessAnnotation.
                    child = StyleDict;
                    bSubContens = true;
                    ApplyActionTransforms(child, A_2, true);
                }

                // Unlike the pattern lookup, this NodesByKey entry must be a DictionaryEntry whose
                // Value is the ActionDictionary.
                if (child.hom == "XObject" && child.hoh.ContainsKey("Location") && NodesByKey.ContainsKey(child.hoh["Location"].ToString().Replace("/", "")))
                {
                    string stemp = child.hoh["Location"].ToString().Replace("/", "");
                    DictionaryEntry imageEntry = (DictionaryEntry)NodesByKey[stemp];
                    ActionDictionary A_2temp = (ActionDictionary)imageEntry.Value;
                    StyleDictimage = (ActionDictionary)A_2temp.__nf5ca38f748a1d6eaf726b8a4();

                    // The child's keys are merged before the parent's (hof) keys. Because existing
                    // keys are skipped, the child's values win over the parent's. Resources is
                    // never copied from either.
                    foreach (DictionaryEntry entry in child.hoh)
                    {
                        if (StyleDictimage.hoh.ContainsKey(entry.Key))
                        {
                            continue;
                        }
                        if (entry.Key.ToString() != "Resources")
                        {
                            StyleDictimage.hoh.Add(entry.Key.ToString(), entry.Value.ToString());
                        }
                    }

                    if (child.hof.hom == "XObject")
                    {
                        foreach (DictionaryEntry entry in child.hof.hoh)
                        {
                            if (StyleDictimage.hoh.ContainsKey(entry.Key))
                            {
                                continue;
                            }
                            if (entry.Key.ToString() != "Resources")
                            {
                                StyleDictimage.hoh.Add(entry.Key.ToString(), entry.Value.ToString());
                            }
                        }
                    }

                    ApplyActionTransforms(StyleDictimage, A_2, true);
                    child = StyleDictimage;
                }

                // A child that is still a pattern at this point is only registered in NodesByAlias
                // under its Pattern value and is not laid out.
                if (child.hom == "Pattern" || child.hom == "Pattern".ToLower())
                {
                    NodesByAlias.Add(child.hoh["Pattern"], child);
                    number++;
                    continue;
                }

                // A Normal child feeds BuildLookupTables and is not recursed into.
                if (child.hom == "Normal")
                {
                    BuildLookupTables(child);
                    number++;
                    continue;
                }

                if (child.hom == "Clip")
                {
                    number++;
                    continue;
                }

                // The current context is saved so that every sibling after an XObject with
                // Resources still renders into the original context.
                RevRes = A_1;
                if (child.hoh.ContainsKey("Resources") && child.hom == "XObject")
                {
                    // The nested context is filled from ResolveNodes and added to the current
                    // context with hww before the child is laid out into it.
                    Res = new RenderContext3();
                    Res.aevg(this.ResolveNodes(A_2, child));
                    A_1.hww((IContentElement)Res);

                    // When the nested context's __n4e07408562bedb8b60ce05c1 is non-null and the
                    // child has "l", its value is parsed against the current size and passed to
                    // hxf.
                    if (Res.__n4e07408562bedb8b60ce05c1() != null && child.hoh.ContainsKey("l"))
                    {
                        Res.__n4e07408562bedb8b60ce05c1().hxf(GeometryHelper2.uex(this.ParseTransform(child.hoh["l"].ToString(), A_2)));
                    }
                    A_1 = Res;
                }

                // ProcessAnnotation runs for the child before recursion, so the child is handled
                // before any of its own children.
                this.ProcessAnnotation(child, A_1, A_2, bSubContens, true);
                this.LayoutElement(child, A_1, ref A_2);
                A_1 = RevRes;
                number++;
                continue;
            }
        }
        catch (Exception)
        {

        }

    }
}
