/*
 * Walks a node tree recursively and turns each child into drawing content on a DrawingElement. For
 * a "g" node it first settles the drawing size, falling back to PageLayer defaults when a
 * dimension is not positive, and may append an alignment matrix built from a four-part view box to
 * the element's transform. Each child is then skipped, swapped for a clone of a definition from
 * ResourceTable, registered in ImageTable, indexed, or laid out with LayoutFieldTree before the
 * walk recurses into it. Size is passed by ref, so a change made while handling one node is seen
 * by later siblings and by the caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class AnnotationPainter
{
  /// <summary>
  /// An exception anywhere in this call is swallowed by the empty catch, which stops the remaining
  /// children of this node; a parent call carries on with its next sibling.
  /// </summary>
  private void RenderChildren(SvgElementNode node, DrawingElement element, ref System.Drawing.SizeF size)
  {
    // Stays null unless the overflow branch runs, and is passed unchanged to
    // CreateAlignmentMatrix.
    string alignment = null;
    try
    {
      if (node.Name == "g")
      {
        // Size only grows here, it never shrinks; with no usable value and a width of 0, for
        // example, the width becomes PageLayer.DefaultWidth.
        if (node.Styles.ContainsKey("q") && this.ConvertToPoints(node.Styles["width"].ToString(), "width", node) > size.Width)
          size.Width = this.ConvertToPoints(node.Styles["width"].ToString(), "width", node);
        else if (size.Width <= 0f)
          size.Width = PageLayer.DefaultWidth;
        if (node.Styles.ContainsKey("x") && this.ConvertToPoints(node.Styles["height"].ToString(), "height", node) > size.Height)
          size.Height = this.ConvertToPoints(node.Styles["height"].ToString(), "height", node);
        else if (size.Height <= 0f)
          size.Height = PageLayer.DefaultHeight;
        if (node.Styles.ContainsKey("overflow"))
        {
          alignment = "";
          if (node.Styles.Contains("view"))
            alignment = (string) node.Styles["view"];
          // Splitting on "," and "]" with empty entries removed turns "0,0,100,50" into four
          // parts; any other count skips the alignment step.
          string[] viewBox = node.Styles["view"].ToString().Split(new string[2]{ ",", "]" }, StringSplitOptions.RemoveEmptyEntries);
          if (viewBox.Length == 4)
          {
            // The origin is converted to points and then truncated toward zero by the int cast, so
            // 2.7 becomes 2.
            float viewX = (int) this.ConvertToPoints(viewBox[0], "", node);
            float viewY = (int) this.ConvertToPoints(viewBox[1], "", node);
            // These are fields, not locals, so the parsed view box width and height outlive this
            // call. Invariant culture makes "12.5" parse the same in every locale.
            defaultWidth = (float) Convert.ToDecimal(viewBox[2], (IFormatProvider) CultureInfo.InvariantCulture);
            defaultHeight = (float) Convert.ToDecimal(viewBox[3], (IFormatProvider) CultureInfo.InvariantCulture);
            float[] bounds = new float[4]{ viewX, viewY, defaultWidth, defaultHeight };
            TransformMatrix matrix = this.CreateAlignmentMatrix(bounds, size.Width, size.Height, alignment);
            // A transform is created first if the element has none, so that Multiply has a matrix
            // to work on; Append applies the alignment after any existing transform.
            if (TransformMatrix.AreEqual(element.Source(), (TransformMatrix) null))
              element.Next(new TransformMatrix());
            element.Source().Multiply(matrix, MatrixOrder.Append);
          }
        }
        // Runs only while Metadata is empty, so the declarations are parsed into it once per node.
        if (node.Styles.ContainsKey("") && node.Metadata.Count == 0)
        {
          string text = this.RemoveMarkup(node.Styles["view"].ToString());
          string[] declarations = text.Split(new string[1]{ "view" }, StringSplitOptions.RemoveEmptyEntries);
          for (int index = 0; index < declarations.Length; index++)
          {
            // Each declaration is split at ':'; a part without a colon has no pair[1], and the
            // exception ends this node through the catch.
            string[] pair = declarations[index].Split(new char[1]{ ':' });
            // When a name repeats, the first value is kept.
            if (!node.Metadata.ContainsKey(pair[0].Trim()))
              node.Metadata.Add(pair[0].Trim(), pair[1].Trim());
          }
          if (node.Metadata.ContainsKey("") && node.Metadata[""].ToString() == "")
          {
            if (node.Metadata.ContainsKey(""))
              this.ConvertToPoints(node.Metadata["width"].ToString(), "width", node);
            if (node.Metadata.ContainsKey(""))
              this.ConvertToPoints(node.Metadata[""].ToString(), "", node);
          }
        }
      }
      bool fromReference = false;
      for (int index = 0; index < node.ChildNodes.Count; index++)
      {
        // Reset for each child, so only a child resolved from a path reference is laid out as
        // such.
        fromReference = false;
        SvgElementNode child = (SvgElementNode) node.ChildNodes[index];
        if (child.Name == "")
          continue;
        if (child.Styles.ContainsKey("xmlns"))
        {
          if (Convert.ToString(child.Styles["overflow"]) == "hidden")
            continue;
          if (Convert.ToString(child.Styles["overflow"]) == "hidden")
            continue;
        }
        if (child.Name == "path" && child.Styles.ContainsKey("@xlink:href") && ResourceTable.ContainsKey(child.Styles["@xlink:href"].ToString().Replace("#", "")))
        {
          // The id is the href with every "#" removed; the definition is cloned so the shared
          // ResourceTable entry is not changed.
          string id = child.Styles["@xlink:href"].ToString().Replace("#", "");
          SvgElementNode definition = (SvgElementNode) ResourceTable[id];
          SvgElementNode target = (SvgElementNode) definition.Clone();
          if (target.Name == "g" && !target.Styles.ContainsKey(""))
            target.Styles.Add("height", (object) 0);
          if (target.Name == "g" && !target.Styles.ContainsKey(""))
            target.Styles.Add("", (object) 0);
          // The clone is added as the last child, keyed by the current child count.
          child.ChildNodes.Add(child.ChildNodes.Count, target);
          if (child.Styles.ContainsKey("") && !child.Styles.ContainsKey(""))
            child.Styles.Add("", child.Styles[""].ToString());
          if (child.Styles.ContainsKey("") && !child.Styles.ContainsKey(""))
            child.Styles.Add("", child.Styles[""].ToString());
          float offsetX = 0f;
          float offsetY = 0f;
          if (child.Styles.ContainsKey("q"))
            offsetX = this.ConvertToPoints(child.Styles["x"].ToString(), "", node);
          if (child.Styles.ContainsKey("g"))
            offsetY = this.ConvertToPoints(child.Styles["g"].ToString(), "", node);
          if (offsetX != 0f || offsetY != 0f)
          {
            // Non-zero offsets become a translate string that is appended to any existing value
            // under the same key.
            string translate = string.Concat(new string[5]{ "", offsetX.ToString((IFormatProvider) CultureInfo.InvariantCulture), "", offsetY.ToString((IFormatProvider) CultureInfo.InvariantCulture), "" });
            if (!child.Styles.ContainsKey(""))
              child.Styles.Add("", translate);
            else
              child.Styles[""] = string.Concat(child.Styles[""], translate);
          }
          // The referencing node's styles are copied onto the clone without overwriting keys it
          // already has, except for keys removed first so that the referencing value wins.
          foreach (DictionaryEntry entry in child.Styles)
          {
            if (entry.Key.ToString() == "" || entry.Key.ToString() == "")
              continue;
            if (entry.Key.ToString() == "" && target.Styles.ContainsKey(entry.Key.ToString()))
              target.Styles.Remove(entry.Key.ToString());
            if (entry.Key.ToString() == "" && target.Styles.ContainsKey(entry.Key.ToString()))
              target.Styles.Remove(entry.Key.ToString());
            if (!target.Styles.ContainsKey(entry.Key.ToString()))
              target.Styles.Add(entry.Key.ToString(), entry.Value.ToString());
          }
          // From here on the clone is processed in place of the referencing node.
          child = target;
          fromReference = true;
          this.ApplyActionEntries(child, size, true);
        }
        if (child.Name == "" && child.Styles.ContainsKey("xlink:href") && ResourceTable.ContainsKey(child.Styles["xlink:href"].ToString().Replace("#", "")))
        {
          DictionaryEntry resource = (DictionaryEntry) ResourceTable[child.Styles["xlink:href"].ToString().Replace("#", "")];
          // The entry looked up here is a DictionaryEntry whose Value holds the node to clone.
          SvgElementNode source = (SvgElementNode) resource.Value;
          SvgElementNode copy = (SvgElementNode) source.Clone();
          foreach (DictionaryEntry entry in child.Styles)
          {
            if (!copy.Styles.ContainsKey(entry.Key) && entry.Key.ToString() != "xmlns")
              copy.Styles.Add(entry.Key.ToString(), entry.Value.ToString());
          }
          // Styles of a parent named "view" are also inherited, again without overwriting existing
          // keys.
          if (child.ParentNode.Name == "view")
          {
            foreach (DictionaryEntry entry in child.ParentNode.Styles)
            {
              if (!copy.Styles.ContainsKey(entry.Key) && entry.Key.ToString() != "")
                copy.Styles.Add(entry.Key.ToString(), entry.Value.ToString());
            }
          }
          this.ApplyActionEntries(copy, size, true);
          child = copy;
        }
        if (child.Name == "" || child.Name == "".ToLower())
        {
          // Hashtable.Add throws on a key that is already present, and the catch then ends this
          // node's walk.
          ImageTable.Add(child.Styles[""], child);
          continue;
        }
        if (child.Name == "g")
        {
          // A "g" child is indexed but neither laid out nor walked here.
          this.IndexNodes(child);
          continue;
        }
        if (child.Name == "g")
          continue;
        // The current element is saved so that a clipping wrapper only affects this child's
        // subtree; it is restored after the recursion.
        DrawingElement previous = element;
        if (child.Styles.ContainsKey("") && child.Name == "html")
        {
          // The wrapper's outline comes from CreateContent and is moved by the child's parsed
          // transform when one is present.
          DrawingElement clipped = new DrawingElement();
          clipped.Outline(this.CreateContent(size, child));
          element.AddChild((IDrawable) clipped);
          if (clipped.GetOutline() != null && child.Styles.ContainsKey("g"))
            clipped.GetOutline().Transform(MatrixConverter.ToMatrix(this.ParseTransform(child.Styles["g"].ToString(), size)));
          element = clipped;
        }
        // Layout runs before the recursion, so the child's own content is built before its
        // descendants, and all of them share the same size.
        this.LayoutFieldTree(child, element, size, fromReference, true);
        this.RenderChildren(child, element, ref size);
        element = previous;
      }
    }
    catch (Exception)
    {
    }
  }
}
