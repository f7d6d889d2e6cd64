/*
 * Walks a parsed element tree depth first, enlarging a shared size, folding view bounds into the
 * content stream's transform, and sending each child through ProcessNode into the stream it should
 * draw into. Children that point at other elements through elementIndex are replaced by clones
 * carrying merged attributes. Some children are filed in classTable or passed to IndexFields
 * instead of being drawn. The size is passed by reference through the recursion, so dimensions
 * found in deeper elements carry over to later siblings and to the caller. An exception raised
 * anywhere in the walk is caught and discarded, which leaves the rest of that node's children
 * unvisited.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class SvgRenderer
{
    /// <summary>
    /// Size acts as a running maximum: a keyed length replaces a dimension only when it is larger.
    /// With Width 200, a resolved 150 leaves 200, while 300 raises it to 300.
    /// </summary>
    private void ResolveSize(PdfDictionary node, ContentStream contentStream, ref SizeF size)
    {
        try
        {
            // Sizing, the view transform and style parsing happen only for nodes with this name;
            // the child walk further down runs for every node regardless.
            if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                if (node.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18))
                    && this.ResolveLengthValue(node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 18), node) > size.Width)
                {
                    size.Width = this.ResolveLengthValue(node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 18), node);
                }
                else if (size.Width <= 0f)
                {
                    // Reached when the attribute is missing or not larger and the width is still
                    // zero or negative; for example, Width 0 with a resolved -5 falls through to
                    // this document default.
                    size.Width = DocumentDefaults.DefaultHeight;
                }

                if (node.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18))
                    && this.ResolveLengthValue(node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 18), node) > size.Height)
                {
                    size.Height = this.ResolveLengthValue(node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 18), node);
                }
                else if (size.Height <= 0f)
                {
                    // Same fallback rule as the width branch, applied to the height.
                    size.Height = DocumentDefaults.DefaultWidth;
                }

                if (node.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                {
                    // The aspect string starts from a fixed value and is replaced by the node's
                    // own attribute when one is present; the result is handed to
                    // CalculateTransform.
                    string aspectRatio = LanvoDex.Actions.PdfNamedAction.b("", 18);
                    if (node.Attributes.Contains((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        aspectRatio = (string)node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)];

                    // RemoveEmptyEntries keeps doubled separators from producing blank entries; a
                    // list that yields anything other than exactly four entries skips the
                    // transform entirely.
                    string[] viewBox = node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18) }, StringSplitOptions.RemoveEmptyEntries);
                    if (viewBox.Length == 4)
                    {
                        // The (int) casts drop the fractional part of the resolved offsets, so
                        // 12.7 becomes 12, while the two extents below keep their fractions.
                        float viewX = (int)this.ResolveLengthValue(viewBox[0], "", node);
                        float viewY = (int)this.ResolveLengthValue(viewBox[1], "", node);
                        // The extents are parsed with the invariant culture, so a dot is the
                        // decimal mark on every locale. Text that Convert.ToDecimal cannot parse
                        // throws and ends the walk through the outer catch. The values go into
                        // instance fields, so the last four-entry list processed stays visible to
                        // other members.
                        defaultWidth = (float)Convert.ToDecimal(viewBox[2], (IFormatProvider)CultureInfo.InvariantCulture);
                        defaultHeight = (float)Convert.ToDecimal(viewBox[3], (IFormatProvider)CultureInfo.InvariantCulture);
                        float[] bounds = new float[] { viewX, viewY, defaultWidth, defaultHeight };
                        TransformMatrix2 viewTransform = CalculateTransform(bounds, size.Width, size.Height, aspectRatio);
                        // A missing transform is created first so the view transform has something
                        // to be combined into; Append order is used relative to whatever transform
                        // the stream already holds.
                        if (contentStream.GetTransform() == null)
                            contentStream.SetTransform(new TransformMatrix2());
                        contentStream.GetTransform().Multiply(viewTransform, MatrixOrder.Append);
                    }
                }

                // Declarations are parsed from the attribute string only while Styles is empty, so
                // styles already set on the node are left as they are.
                if (node.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)) && node.Styles.Count == 0)
                {
                    string[] declarations = StripDecorations(node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString()).Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 18) }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string declaration in declarations)
                    {
                        // Splitting on every colon keeps just the text between the first and
                        // second colon as the value, so a:b:c stores key a with value b. A
                        // repeated key keeps its first value because later ones are skipped.
                        string[] keyValue = declaration.Split(new char[] { ':' });
                        if (node.Styles.ContainsKey((object)keyValue[0].Trim()))
                            continue;
                        node.Styles.Add((object)keyValue[0].Trim(), (object)keyValue[1].Trim());
                    }

                    if (node.Styles.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18))
                        && node.Styles[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 18))
                    {
                        if (node.Styles.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                            this.ResolveLengthValue(node.Styles[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 18), node);
                        if (node.Styles.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                            this.ResolveLengthValue(node.Styles[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 18), node);
                    }
                }
            }

            // Children are stored under integer keys 0 to Count-1 and read back by index, which is
            // why appended entries use Count as their key.
            for (int index = 0; index < node.Children.Count; index++)
            {
                // Passed to ProcessNode to say whether the node being drawn came from a resolved
                // reference.
                bool inherited = false;
                PdfDictionary child = (PdfDictionary)node.Children[(object)index];

                if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18))
                    continue;
                // Children whose keyed attribute equals either of two fixed values are skipped
                // before any reference resolution or drawing.
                if (child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                {
                    if (Convert.ToString(child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)]) == LanvoDex.Actions.PdfNamedAction.b("", 18))
                        continue;
                    if (Convert.ToString(child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)]) == LanvoDex.Actions.PdfNamedAction.b("", 18))
                        continue;
                }

                // A reference resolves only when its attribute, with a fixed substring removed,
                // matches a key already present in elementIndex; otherwise the child goes on
                // unchanged.
                if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18)
                    && child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18))
                    && elementIndex.ContainsKey((object)child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), "")))
                {
                    string reference = child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), "");
                    PdfDictionary referenced = (PdfDictionary)elementIndex[(object)reference];
                    // Working on a clone leaves the indexed original as it is, so the same element
                    // can be referenced several times with different attributes.
                    PdfDictionary copy = (PdfDictionary)referenced.Clone();

                    // For copies with particular names, two attributes get a default of 0 when
                    // they are absent.
                    if (copy.Name == LanvoDex.Actions.PdfNamedAction.b("", 18) && !copy.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        copy.Attributes.Add((object)LanvoDex.Actions.PdfNamedAction.b("", 18), (object)0);
                    if (copy.Name == LanvoDex.Actions.PdfNamedAction.b("", 18) && !copy.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        copy.Attributes.Add((object)LanvoDex.Actions.PdfNamedAction.b("", 18), (object)0);

                    // The clone is also appended under the next integer key as the reference
                    // node's last child, keeping its child keys dense.
                    child.Children.Add((object)child.Children.Count, (object)copy);

                    // Two attributes are duplicated under alternate keys only when the alternate
                    // is missing, so an existing value under the alternate key wins.
                    if (child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)) && !child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        child.Attributes.Add((object)LanvoDex.Actions.PdfNamedAction.b("", 18), (object)child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString());
                    if (child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)) && !child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        child.Attributes.Add((object)LanvoDex.Actions.PdfNamedAction.b("", 18), (object)child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString());

                    float offsetX = 0f;
                    float offsetY = 0f;
                    if (child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        offsetX = this.ResolveLengthValue(child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), "", node);
                    if (child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        offsetY = this.ResolveLengthValue(child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), "", node);

                    // A translation is added only for a nonzero offset. With offsetX 10 and
                    // offsetY 0 both numbers are written with the invariant culture, so 2.5 stays
                    // 2.5 rather than 2,5.
                    if (offsetX != 0f || offsetY != 0f)
                    {
                        string translation = string.Concat(new string[]
                        {
                            LanvoDex.Actions.PdfNamedAction.b("", 18),
                            offsetX.ToString((IFormatProvider)CultureInfo.InvariantCulture),
                            LanvoDex.Actions.PdfNamedAction.b("", 18),
                            offsetY.ToString((IFormatProvider)CultureInfo.InvariantCulture),
                            LanvoDex.Actions.PdfNamedAction.b("", 18)
                        });
                        // string.Concat places the translation after the existing value rather
                        // than replacing it.
                        if (child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                            child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)] = string.Concat(child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)], (object)translation);
                        else
                            child.Attributes.Add((object)LanvoDex.Actions.PdfNamedAction.b("", 18), (object)translation);
                    }

                    // Merging rules: two keys are never copied, two keys from the reference node
                    // override the clone's values, and other keys are added only where the clone
                    // has none, so the referenced element's own attributes win.
                    foreach (DictionaryEntry attribute in child.Attributes)
                    {
                        string key = attribute.Key.ToString();
                        if (key == LanvoDex.Actions.PdfNamedAction.b("", 18) || key == LanvoDex.Actions.PdfNamedAction.b("", 18))
                            continue;
                        if (key == LanvoDex.Actions.PdfNamedAction.b("", 18) && copy.Attributes.ContainsKey((object)key))
                            copy.Attributes.Remove((object)key);
                        if (key == LanvoDex.Actions.PdfNamedAction.b("", 18) && copy.Attributes.ContainsKey((object)key))
                            copy.Attributes.Remove((object)key);
                        if (!copy.Attributes.ContainsKey((object)key))
                            copy.Attributes.Add((object)key, (object)attribute.Value.ToString());
                    }

                    // From here on the clone stands in for the child, so the name checks and
                    // drawing below apply to it.
                    child = copy;
                    inherited = true;
                    ConvertActionTree(child, size, true);
                }

                // A second kind of reference looks up a DictionaryEntry in elementIndex and clones
                // its value as a template.
                if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18)
                    && child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18))
                    && elementIndex.ContainsKey((object)child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), "")))
                {
                    DictionaryEntry entry = (DictionaryEntry)elementIndex[(object)child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), "")];
                    PdfDictionary template = (PdfDictionary)entry.Value;
                    PdfDictionary instance = (PdfDictionary)template.Clone();

                    // The child's attributes are added first and the parent's second, both only
                    // where the template lacks them. The template therefore beats the child and
                    // the child beats the parent; one key is excluded in both passes.
                    foreach (DictionaryEntry attribute in child.Attributes)
                    {
                        if (!instance.Attributes.ContainsKey(attribute.Key) && attribute.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 18))
                            instance.Attributes.Add((object)attribute.Key.ToString(), (object)attribute.Value.ToString());
                    }

                    if (child.Parent.Name == LanvoDex.Actions.PdfNamedAction.b("", 18))
                    {
                        foreach (DictionaryEntry attribute in child.Parent.Attributes)
                        {
                            if (!instance.Attributes.ContainsKey(attribute.Key) && attribute.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 18))
                                instance.Attributes.Add((object)attribute.Key.ToString(), (object)attribute.Value.ToString());
                        }
                    }

                    ConvertActionTree(instance, size, true);
                    child = instance;
                }

                // These children are recorded in classTable, keyed by an attribute value, and are
                // not drawn; the name check accepts the fixed name and its lowercase form.
                if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18) || child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18).ToLower())
                {
                    classTable.Add(child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)], (object)child);
                    continue;
                }
                if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18))
                {
                    // Handed to IndexFields and not drawn.
                    IndexFields(child);
                    continue;
                }
                if (child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18))
                    continue;

                // The caller's stream is saved so a clipping stream set up for this child does not
                // carry over to later siblings.
                ContentStream parentStream = contentStream;
                if (child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)) && child.Name == LanvoDex.Actions.PdfNamedAction.b("", 18))
                {
                    ContentStream clipStream = new ContentStream();
                    // The clip stream is added to the current stream before the child draws into
                    // it. Its clip path is transformed by a matrix built from the child's keyed
                    // attribute when both exist.
                    clipStream.SetClipPath(this.BuildTextRun(size, child));
                    contentStream.AddElement(clipStream);
                    if (clipStream.GetClipPath() != null && child.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 18)))
                        clipStream.GetClipPath().Transform(MatrixConverter.FromMatrix(this.BuildTransformMatrix(child.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString(), size)));
                    contentStream = clipStream;
                }

                // The child is drawn, then recursed into with the same size by reference, so
                // dimensions found below raise the size for the remaining siblings.
                this.ProcessNode(child, contentStream, size, inherited, true);
                this.ResolveSize(child, contentStream, ref size);
                // Restoring the saved stream keeps the clip stream limited to this one child.
                contentStream = parentStream;
            }
        }
        catch (Exception)
        {
        }
    }
}
