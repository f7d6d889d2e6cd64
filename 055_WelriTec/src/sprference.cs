using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class sprឺ : spr᠒, IDisposable
{
  /// <summary>
  /// Adds a row to the table in flt, marks it as an HTML caption and copies the table's format into
  /// its row format. It fills the row's single cell from the node, then sends further output into
  /// that cell through flp before fmr converts the node's content.
  /// </summary>
  private void ᜀ(
    XmlNode node,
    sprឺ.gu context)
  {
    sprឺ.ga.ᜁ();
    TableRow row = this.flt.AddRow(true, false);
    row.RowFormat.ᜄ(this.flt.TableFormat);
    row.IsHtmlCaption = true;
    TableCell cell = row.AddCell();
    this.ᜀ(node, cell, context);
    this.flp = cell.Items;
    // Clearing fls means the caption content starts a new paragraph instead of continuing one from
    // the previous container.
    this.fls = (Paragraph) null;
    this.fmr(node);
  }

  private void ᜁ(XmlNode node, sprឺ.gr grid, sprឺ.gu context)
  {
    // The index starts at -1 and is passed by reference, so the callee may move it forward.
    int index = -1;
    this.ᜀ(node, ref index, grid, context, true);
  }

  /// <summary>
  /// Copies each attribute, with its name lower-cased, into the dictionary and returns the column
  /// span, which is 1 unless "cols.span" is present. For example, cols.span="3" and Class="x"
  /// return 3 and store {"class":"x"}. A later attribute whose lower-cased name matches an earlier
  /// one overwrites it, and a non-numeric span makes int.Parse throw FormatException.
  /// </summary>
  private int ᜀ(XmlNode node, Dictionary<string, string> attributes)
  {
    int num = 1;
    foreach (XmlAttribute attribute in (XmlNamedNodeMap) node.Attributes)
    {
      string lower = attribute.Name.ToLower();
      switch (lower)
      {
        case "cols.span":
          num = int.Parse(attribute.Value);
          break;
        case "rows.span":
          continue;
        default:
          attributes[lower] = attribute.Value;
          continue;
      }
    }
    return num;
  }

  /// <summary>
  /// Walks the row node's children and skips whitespace. Children matching the first name test
  /// become cells. Those matching the second test under a "table" parent become new rows. Any
  /// remaining child must match the third test or a NotSupportedException is thrown.
  /// </summary>
  private void ᜀ(
    XmlNode rowNode,
    TableRow row,
    int rowIndex,
    sprឺ.gr grid,
    sprឺ.gu context)
  {
    foreach (XmlNode current in rowNode.ChildNodes)
    {
      if (current.NodeType == XmlNodeType.Whitespace)
        continue;
      string name = current.Name.ToLower();
      if (name == BookmarkStart.b("", 19) || name == BookmarkStart.b("", 19))
      {
        // The grid supplies the column this cell occupies in the current row, and the cell records
        // it in HTMLColIndex.
        int colIndex = grid.ᜀ(rowIndex);
        TableCell cell = row.AddCell(false);
        cell.HTMLColIndex = colIndex;
        this.ᜣ = false;
        this.flp = cell.Items;
        cell.CellFormat.IsAutoResized = true;
        this.fls = (Paragraph) null;
        this.ᜀ(current, cell, rowIndex, grid, context);
        // A child named "tbody" gets centered, flagged formatting from ᜁ(). fmd is set back to
        // Left after the children are converted so later cells do not inherit centering.
        bool flag = current.Name.ToLower() == "tbody";
        if (flag)
        {
          sprឺ.gt format = this.ᜁ();
          format.ᜀ(HorizontalAlignment.Center);
          this.fmd = HorizontalAlignment.Center;
          format.ᜃ(true);
        }
        this.ᜀ(current.ChildNodes);
        this.ᜀ(this.ᜣ);
        this.ᜍ(rowNode);
        this.ᜀ(flag);
        this.fmd = HorizontalAlignment.Left;
        continue;
      }
      if (name == BookmarkStart.b("", 19) && current.ParentNode.Name.ToLower() == "table")
      {
        XmlNode previous = this.ᜁ(current);
        XmlNode next = this.ᜀ(current);
        // Makes sure the current row has at least one cell before content is moved into the rows
        // added below.
        if (row.Cells.Count == 0)
          row.AddCell(false);
        // With no sibling on either side, the grid state is popped from ᜱ, extended with an entry
        // keyed by its current count, and pushed back. A new row is then filled recursively, and
        // break stops the walk of rowNode.
        if (previous == null && next == null)
        {
          grid.ᜁ(this.ᜱ.ᜀ().Pop());
          grid.ᜁ().Add(grid.ᜁ().Count, grid.fmu);
          this.ᜱ.ᜀ().Push(grid.ᜁ());
          TableRow newRow = this.flt.AddRow(true, false);
          ++rowIndex;
          this.ᜀ(current, newRow);
          grid.ᜂ();
          this.ᜀ(current, newRow, rowIndex, grid, context);
          break;
        }
        XmlNode copy = current.CloneNode(false);
        // Both strings have "<table" and "</table>" text removed, so the current node's markup can
        // be found in the row's inner XML. The substring keeps that node and everything after it.
        // If the markup is not found, IndexOf returns -1 and Substring throws.
        string sOuterXml = rowNode.InnerXml.Replace("<table", string.Empty).Replace("</table>", string.Empty);
        string currentXml = current.OuterXml.Replace("<table", string.Empty).Replace("</table>", string.Empty);
        int num = sOuterXml.IndexOf(currentXml);
        string str = sOuterXml.Substring(num);
        copy.InnerXml = str;
        // Rebuilds the copy's content. "table" children are kept as they are. An opener goes
        // before a matching child whose previous sibling does not match, and a closer goes after
        // one whose next sibling does not match or is absent.
        StringBuilder stringBuilder = new StringBuilder();
        foreach (XmlNode node in copy.ChildNodes)
        {
          if (node.NodeType == XmlNodeType.Whitespace)
            continue;
          string nodeName = node.LocalName.ToLower();
          if (nodeName == "table")
          {
            stringBuilder.Append(node.OuterXml);
          }
          else if (nodeName == BookmarkStart.b("", 19) || nodeName == BookmarkStart.b("", 19))
          {
            XmlNode nodeBefore = this.ᜁ(node);
            XmlNode nodeAfter = this.ᜀ(node);
            if (nodeBefore.LocalName.ToLower() != BookmarkStart.b("", 19) && nodeBefore.LocalName.ToLower() != BookmarkStart.b("", 19))
              stringBuilder.Append("<table");
            stringBuilder.Append(node.OuterXml);
            bool close = nodeAfter == null
              ? nodeName == BookmarkStart.b("", 19) || nodeName == BookmarkStart.b("", 19)
              : nodeAfter.LocalName.ToLower() != BookmarkStart.b("", 19) && nodeAfter.LocalName.ToLower() != BookmarkStart.b("", 19);
            if (close)
              stringBuilder.Append("</table>");
          }
        }
        copy.InnerXml = stringBuilder.ToString();
        // Each rebuilt child gets its own new row, with the same grid push and pop as the
        // single-child case.
        foreach (XmlNode node in copy.ChildNodes)
        {
          grid.ᜁ(this.ᜱ.ᜀ().Pop());
          grid.ᜁ().Add(grid.ᜁ().Count, grid.fmu);
          this.ᜱ.ᜀ().Push(grid.ᜁ());
          TableRow newRow = this.flt.AddRow(true, false);
          ++rowIndex;
          this.ᜀ(node, newRow);
          grid.ᜂ();
          this.ᜀ(node, newRow, rowIndex, grid, context);
        }
        break;
      }
      if (name != BookmarkStart.b("", 19) || current.ParentNode.Name.ToLower() != BookmarkStart.b("", 19))
        throw new NotSupportedException(BookmarkStart.b("", 19));
      XmlNode before = this.ᜁ(current);
      XmlNode after = this.ᜀ(current);
      // With no siblings, the output gathered so far in flp is parked in a BodyRegionCollection.
      // fmr then writes the node into the emptied flp, the result is cloned into a new cell, and
      // the parked content is restored. Restoring before cloning would mix the two.
      if (before == null && after == null)
      {
        BodyRegionCollection regions = new BodyRegionCollection(this.flp.Document);
        this.flp.ᜀ((DocumentObjectCollection) regions);
        this.flp.Clear();
        TableCell cell = row.AddCell(false);
        this.fmr(current);
        this.flp.CloneToImpl(cell.Items);
        this.flp.Clear();
        regions.ᜀ((DocumentObjectCollection) this.flp);
      }
      else if (before == null || before.LocalName.ToLower() == BookmarkStart.b("", 19) && this.ᜃ(current) == null && after != null)
      {
        string afterXml = after.InnerXml.Replace(BookmarkStart.b("", 19), string.Empty).Replace(BookmarkStart.b("", 19), string.Empty);
        string movedXml = current.OuterXml.Replace(BookmarkStart.b("", 19), string.Empty).Replace(BookmarkStart.b("", 19), string.Empty);
        string afterName = after.LocalName.ToLower();
        if (afterName == BookmarkStart.b("", 19) || afterName == BookmarkStart.b("", 19))
        {
          if (before != null)
          {
            string beforeXml = before.OuterXml.Replace(BookmarkStart.b("", 19), string.Empty).Replace(BookmarkStart.b("", 19), string.Empty);
            int position = afterXml.IndexOf(beforeXml, 0);
            after.InnerXml = afterXml.Insert(position + beforeXml.Length, movedXml);
          }
          else
            after.InnerXml = afterXml.Insert(0, movedXml);
        }
        else if (afterName == BookmarkStart.b("", 19))
        {
          // Searches forward from the next sibling for the first node matching either name, which
          // becomes the insertion target.
          XmlNode target = after.NextSibling;
          while (target != null && target.LocalName.ToLower() != BookmarkStart.b("", 19) && target.LocalName.ToLower() != BookmarkStart.b("", 19))
            target = target.NextSibling;
          if (target != null && (target.LocalName.ToLower() == BookmarkStart.b("", 19) || target.LocalName.ToLower() == BookmarkStart.b("", 19)))
          {
            if (before != null)
            {
              string beforeXml = before.OuterXml.Replace(BookmarkStart.b("", 19), string.Empty).Replace(BookmarkStart.b("", 19), string.Empty);
              string targetXml = target.InnerXml.Replace(BookmarkStart.b("", 19), string.Empty).Replace(BookmarkStart.b("", 19), string.Empty);
              int position = targetXml.IndexOf(beforeXml, 0);
              target.InnerXml = targetXml.Insert(position + beforeXml.Length, movedXml);
            }
            else
            {
              string targetXml = target.InnerXml.Replace(BookmarkStart.b("", 19), string.Empty).Replace(BookmarkStart.b("", 19), string.Empty);
              target.InnerXml = targetXml.Insert(0, movedXml);
            }
          }
        }
      }
      else
        this.fmr(current);
    }
    // Output after this row starts a fresh paragraph.
    this.fls = (Paragraph) null;
  }

  /// <summary>
  /// Returns true only for a "table" node whose children are all elements named "table". An empty
  /// table also passes, but any text or whitespace child fails.
  /// </summary>
  private bool ᜅ(XmlNode node)
  {
    if (node.LocalName == "table")
    {
      IEnumerator enumerator = node.ChildNodes.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          if (((XmlNode) enumerator.Current).NodeType != XmlNodeType.Element || !(((XmlNode) enumerator.Current).LocalName == "table"))
            return false;
        }
      }
      finally
      {
        if (enumerator is IDisposable disposable)
          disposable.Dispose();
      }
      return true;
    }
    return false;
  }

  /// <summary>
  /// While the node's name matches, each non-whitespace child's first "table" grandchild is passed
  /// to ᜁ and lifted to sit just before that child. The scan restarts after every move and ends
  /// after a pass that moves nothing. The same node is returned, changed in place.
  /// </summary>
  private XmlNode ᜄ(XmlNode node)
  {
    node.Clone();
    while (node.LocalName.ToLower() == BookmarkStart.b("", 1))
    {
      bool moved = false;
      int num1 = 0;
      int count1 = node.ChildNodes.Count;
      while (num1 < count1 && !moved)
      {
        XmlNode childNode1 = node.ChildNodes[num1];
        if (childNode1.NodeType != XmlNodeType.Whitespace)
        {
          int num2 = 0;
          int count2 = childNode1.ChildNodes.Count;
          while (num2 < count2)
          {
            XmlNode childNode2 = childNode1.ChildNodes[num2];
            if (childNode2.NodeType != XmlNodeType.Whitespace)
            {
              string name = childNode2.LocalName.ToLower();
              // Only the last comparison decides the result, so this matches "table" alone.
              if (name != "tbody" && name != "tr" && name == "table")
              {
                this.ᜁ(childNode2);
                // InsertBefore takes the grandchild out of its old parent, so the child lists
                // change and the scan must restart.
                node.InsertBefore(childNode2, childNode1);
                moved = true;
                break;
              }
            }
            ++num2;
          }
        }
        ++num1;
      }
      if (!moved)
        break;
    }
    return node;
  }
}
