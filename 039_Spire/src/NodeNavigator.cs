/*
 * Walks a tree of groups, records, child views and summary records in display order, returning the
 * neighbour of a node or the node at a flat position, or null when there is none. GetNextNode
 * dispatches on the node's type: it descends into groups, moves from a record to its child views
 * or to the next record, then to the group's summary records, and finally climbs to the next
 * sibling group through GetNextGroupNode. GetPreviousNode mirrors this backwards and uses
 * GetLastNode, and those two call each other, to reach the deepest last node of the preceding
 * group. The ignoreExpansion flag set at construction is read only by GetFirstChildNode and
 * GetNextRecordNode; the other methods read IsExpanded directly.
 */
using System.Collections.Generic;
using Spire.Windows.Data;

internal class NodeNavigator
{
  private bool ignoreExpansion;

  public NodeNavigator()
  {
    this.ignoreExpansion = false;
  }

  public NodeNavigator(bool ignoreExpansion)
  {
    this.ignoreExpansion = ignoreExpansion;
  }

  public NodeEntry GetNextNode(NodeEntry node)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    if (node is Group)
    {
      Group group = node as Group;
      nodeEntry = this.GetFirstChildNode(group);
    }
    else if (node is RecordEntry)
    {
      RecordEntry recordEntry = node as RecordEntry;
      Group parent = recordEntry.Parent as Group;
      if (node is SummaryRecordEntry)
      {
        SummaryRecordEntry summaryRecordEntry = node as SummaryRecordEntry;
        GroupRecordsEntry details = parent.Details as GroupRecordsEntry;
        if (summaryRecordEntry == details.SummaryRecords()[details.SummaryRecords().Count - 1])
          nodeEntry = this.GetNextGroupNode(parent);
        else
          nodeEntry = details.SummaryRecords()[details.SummaryRecords().IndexOf(summaryRecordEntry) + 1];
      }
      else if (node is ChildView)
      {
        Group ownerGroup = node.Parent.Parent as Group;
        // When c() equals the owning group's ai(), the view is treated as the final one, so
        // traversal leaves the record: it goes to the next record, else the first summary record,
        // else the next group.
        if (((ChildView) node).c() == ownerGroup.ai())
        {
          int index = ownerGroup.Records.IndexOf((RecordEntry) node.Parent);
          int count = ownerGroup.Records.Count;
          if (index != count - 1)
            nodeEntry = ownerGroup.Records[index + 1];
          else if (((GroupRecordsEntry) ownerGroup.Details).SummaryRecords().Count == 0)
            nodeEntry = this.GetNextGroupNode(ownerGroup);
          else
            nodeEntry = ((GroupRecordsEntry) ownerGroup.Details).SummaryRecords()[0];
        }
        else
        {
          ChildView childView = node as ChildView;
          // If the record is collapsed, or this view is the last pair in ChildViews, nodeEntry
          // stays null.
          if (recordEntry.IsExpanded)
          {
            bool found = false;
            // Once the current view is matched, the loop breaks on the entry after it, so nodeEntry
            // ends up as the child view that follows the current one.
            foreach (KeyValuePair<string, ChildView> pair in recordEntry.ChildViews)
            {
              if (found)
              {
                nodeEntry = pair.Value;
                break;
              }
              if (pair.Value == childView)
                found = true;
            }
          }
        }
      }
      else
        nodeEntry = this.GetNextRecordNode(parent, recordEntry);
    }
    else if (node is SummaryRecordEntry)
    {
      SummaryRecordEntry summaryRecordEntry = node as SummaryRecordEntry;
      Group parent = summaryRecordEntry.Parent as Group;
      GroupRecordsEntry details = parent.Details as GroupRecordsEntry;
      if (summaryRecordEntry == details.SummaryRecords()[details.SummaryRecords().Count - 1])
        nodeEntry = this.GetNextGroupNode(parent);
      else
        nodeEntry = details.SummaryRecords()[details.SummaryRecords().IndexOf(summaryRecordEntry) + 1];
    }
    return nodeEntry;
  }

  private NodeEntry GetFirstChildNode(Group group)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    // An expanded group, or any group when ignoreExpansion is set, yields its first row, which is
    // its first record or first child group, and it skips ahead when that row would be empty.
    if (group.IsExpanded || this.ignoreExpansion)
    {
      if (group.IsBottomLevel)
      {
        if (group.v() != 0)
          nodeEntry = group.Records[0];
        else
          nodeEntry = this.GetNextGroupNode(group);
      }
      else if (group.ak() == 0)
      {
        nodeEntry = this.GetNextGroupNode(group);
      }
      else
      {
        Group firstGroup = group.Groups[0];
        // Only the first child group is tested here; if it is empty, GetNextGroupNode skips it and
        // any further empty siblings.
        int count = firstGroup.IsBottomLevel ? firstGroup.v() : firstGroup.ak();
        if (count != 0)
          nodeEntry = firstGroup;
        else
          nodeEntry = this.GetNextGroupNode(firstGroup);
      }
    }
    // A collapsed group, or one with nothing to enter while ignoreExpansion is set, falls through
    // to the next group.
    if ((!group.IsExpanded || this.ignoreExpansion) && nodeEntry == null)
      nodeEntry = this.GetNextGroupNode(group);
    return nodeEntry;
  }

  private NodeEntry GetNextGroupNode(Group group)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    Group parent = group.Parent;
    bool found = false;
    // The loop climbs while the group is the last child of its parent and stops at the first level
    // that has a following sibling. For example, if the group is the last child of A and A is the
    // second of three root children, the result is the third root child. Reaching the root without
    // a following sibling leaves found false and returns null.
    while (group != null && parent != null)
    {
      if (parent.Groups.IndexOf(group) != parent.Groups.Count - 1)
      {
        found = true;
        break;
      }
      parent = parent.Parent;
      group = group.Parent;
    }
    if (found)
    {
      int index = parent.Groups.IndexOf(group) + 1;
      nodeEntry = parent.Groups[index];
      Group sibling = parent.Groups[index];
      // A sibling whose v() or ak() is zero is skipped by recursing, so an empty group is never
      // returned.
      if (sibling.IsBottomLevel)
      {
        if (sibling.v() == 0)
          nodeEntry = this.GetNextGroupNode(sibling);
      }
      else if (sibling.ak() == 0)
        nodeEntry = this.GetNextGroupNode(sibling);
    }
    return nodeEntry;
  }

  private NodeEntry GetNextRecordNode(Group group, RecordEntry record)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    // The first pair the ChildViews enumeration yields is taken as the first child view.
    if ((record.IsExpanded || this.ignoreExpansion) && record.ChildViews != null)
    {
      foreach (KeyValuePair<string, ChildView> pair in record.ChildViews)
      {
        nodeEntry = pair.Value;
        break;
      }
    }
    // When ignoreExpansion is set, this block also runs, and its result replaces the child view
    // picked above.
    if (!record.IsExpanded || this.ignoreExpansion)
    {
      int index = group.Records.IndexOf(record);
      if (index != group.Records.Count - 1)
        nodeEntry = group.Records[index + 1];
      else if (((GroupRecordsEntry) group.Details).SummaryRecords().Count == 0)
        nodeEntry = this.GetNextGroupNode(group);
      else
        nodeEntry = ((GroupRecordsEntry) group.Details).SummaryRecords()[0];
    }
    return nodeEntry;
  }

  public NodeEntry GetPreviousNode(NodeEntry node)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    if (node is Group)
    {
      Group group = node as Group;
      // A group without a parent has no previous node, so the result is null. A first child steps
      // up to its parent; any other child steps to the last visible node of its preceding sibling.
      if (group.Parent != null)
      {
        int index = group.Parent.Groups.IndexOf(group);
        if (index != 0)
          nodeEntry = this.GetLastNode(group.Parent.Groups[index - 1]);
        else
          nodeEntry = group.Parent;
      }
    }
    else if (node is RecordEntry)
    {
      if (node is SummaryRecordEntry)
      {
        Group parent = node.Parent as Group;
        parent.ai();
        GroupRecordsEntry details = parent.Details as GroupRecordsEntry;
        int index = details.SummaryRecords().IndexOf((SummaryRecordEntry) node);
        if (index != 0)
        {
          nodeEntry = details.SummaryRecords()[index - 1];
        }
        else
        {
          // The first summary row is preceded by the group's last record, or by that record's last
          // child view if it is expanded. An expanded record with no views gives null.
          RecordEntry lastRecord = parent.Records[parent.Records.Count - 1];
          if (!lastRecord.IsExpanded)
          {
            nodeEntry = lastRecord;
          }
          else
          {
            foreach (KeyValuePair<string, ChildView> pair in lastRecord.ChildViews)
              nodeEntry = pair.Value;
          }
        }
      }
      else if (node is ChildView)
      {
        ChildView childView = node as ChildView;
        // When c() is 1, the view is preceded by its owning record. Otherwise the loop keeps the
        // pair just before this view, and the result is null for the first view or for a collapsed
        // owner.
        if (childView.c() == 1)
        {
          nodeEntry = childView.Parent;
        }
        else
        {
          RecordEntry ownerRecord = childView.Parent as RecordEntry;
          if (ownerRecord.IsExpanded)
          {
            foreach (KeyValuePair<string, ChildView> pair in ownerRecord.ChildViews)
            {
              if (pair.Value == childView)
                break;
              nodeEntry = pair.Value;
            }
          }
        }
      }
      else
      {
        RecordEntry recordEntry = node as RecordEntry;
        Group parent = recordEntry.Parent as Group;
        int index = parent.Records.IndexOf(recordEntry);
        // A first record is preceded by its group header. Otherwise the previous record is used,
        // or that record's last child view if it is expanded.
        if (index != 0)
        {
          RecordEntry previousRecord = parent.Records[index - 1];
          parent.ai();
          if (!previousRecord.IsExpanded)
          {
            nodeEntry = previousRecord;
          }
          else
          {
            foreach (KeyValuePair<string, ChildView> pair in previousRecord.ChildViews)
              nodeEntry = pair.Value;
          }
        }
        else
          nodeEntry = recordEntry.Parent;
      }
    }
    return nodeEntry;
  }

  public NodeEntry GetLastNode(Group group)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    // A collapsed group is its own last node unless v() or ak() is zero. An empty group resolves
    // to whatever comes before it through GetPreviousNode.
    if (!group.IsExpanded)
    {
      int count = group.IsBottomLevel ? group.v() : group.ak();
      if (count != 0)
        nodeEntry = group;
      else
        nodeEntry = this.GetPreviousNode((NodeEntry) group);
    }
    else if (!group.IsBottomLevel)
    {
      int groupCount = group.ak();
      // An expanded non-bottom group recurses into its child at index ak() - 1.
      if (groupCount != 0)
        nodeEntry = this.GetLastNode(group.Groups[groupCount - 1]);
      else
        nodeEntry = this.GetPreviousNode((NodeEntry) group);
    }
    else if (group.v() != 0)
    {
      RecordEntry lastRecord = group.Records[group.Records.Count - 1];
      GroupRecordsEntry details = group.Details as GroupRecordsEntry;
      int summaryCount = details.SummaryRecords().Count;
      group.ai();
      // Summary records come after all record rows, so the last one wins when any exist.
      if (summaryCount != 0)
      {
        nodeEntry = details.SummaryRecords()[summaryCount - 1];
      }
      else if (!lastRecord.IsExpanded)
      {
        nodeEntry = lastRecord;
      }
      else
      {
        foreach (KeyValuePair<string, ChildView> pair in lastRecord.ChildViews)
          nodeEntry = pair.Value;
      }
    }
    else
      nodeEntry = this.GetPreviousNode((NodeEntry) group);
    return nodeEntry;
  }

  /// <summary>
  /// position is a zero-based offset among the rows below group; it returns null if the offset runs
  /// past the end.
  /// </summary>
  public NodeEntry GetNodeAtDepth(Group group, int position)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    foreach (Group childGroup in group.Groups)
    {
      int count = childGroup.IsBottomLevel ? childGroup.v() : childGroup.ak();
      // Empty child groups are skipped without consuming a position.
      if (count == 0)
        continue;
      if (position <= 0)
      {
        nodeEntry = childGroup;
        break;
      }
      // An expanded group consumes aj() positions in total, including its own row. For example,
      // with position 5 and an expanded first child whose aj() is 4: 5 > 3, so position becomes 2
      // and then 1. A nonempty collapsed second child brings it to 0, and the third nonempty child
      // is returned.
      if (childGroup.IsExpanded)
      {
        int size = childGroup.aj();
        if (position <= size - 1)
        {
          // The decrement consumes the group's own row before the search descends into its rows.
          --position;
          if (!childGroup.IsBottomLevel)
            nodeEntry = this.GetNodeAtDepth(childGroup, position);
          else
            nodeEntry = this.GetRecordNodeAt(childGroup, position);
          break;
        }
        position -= size - 1;
      }
      --position;
    }
    return nodeEntry;
  }

  private NodeEntry GetRecordNodeAt(Group group, int position)
  {
    NodeEntry nodeEntry = (NodeEntry) null;
    // Each record takes one position. When ai() is nonzero, a collapsed record also consumes ai()
    // more positions, and an expanded record consumes one per child view until the position
    // reaches zero on a view.
    foreach (RecordEntry record in group.Records)
    {
      if (position == 0)
      {
        nodeEntry = record;
        break;
      }
      --position;
      int childCount = group.ai();
      if (childCount != 0)
      {
        if (!record.IsExpanded)
        {
          position -= childCount;
        }
        else
        {
          foreach (KeyValuePair<string, ChildView> pair in record.ChildViews)
          {
            if (position > 0)
            {
              --position;
            }
            else
            {
              nodeEntry = pair.Value;
              break;
            }
          }
        }
      }
      // Summary records are reached only after the last record. Each one takes a position, so an
      // offset that is still left over selects among them.
      if (nodeEntry == null && group.Records.IndexOf(record) == group.Records.Count - 1 && ((GroupRecordsEntry) group.Details).SummaryRecords() != null)
      {
        foreach (SummaryRecordEntry summaryRecord in ((GroupRecordsEntry) group.Details).SummaryRecords())
        {
          if (position > 0)
          {
            --position;
          }
          else
          {
            nodeEntry = summaryRecord;
            break;
          }
        }
      }
      if (nodeEntry != null)
        break;
    }
    return nodeEntry;
  }
}
