/*
 * Reads and writes a group of ChildRecord entries preceded by a short. Read treats that short as
 * the byte length of the children that follow. UpdateLength sets it back to the sum of the
 * children's ᜁ values. After Children changes, UpdateLength has to run before Write so the written
 * short matches the bytes that follow.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordGroup : BinaryRecord
{
    #region Fields
    internal short GroupType
    {
        get { return groupType; }
        set { groupType = value; }
    }
    short groupType;

    internal ArrayList Children
    {
        get { return children; }
    }
    private ArrayList children;
    #endregion

    internal RecordGroup()
    {
        children = new ArrayList();
    }

    protected override void Read(BinaryReader reader)
    {
        GroupType = spr᳘.ᜀ(reader);

        // The loop stops at the first child that ends at or past start + GroupType. A zero or
        // negative value reads no children.
        long pos = reader.BaseStream.Position + GroupType;

        while (reader.BaseStream.Position < pos)
        {
            ChildRecord ffString = new ChildRecord();
            ffString.ᜉ(reader);
            Children.Add(ffString);
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        spr᳘.ᜀ(writer, GroupType);

        foreach (ChildRecord ffString in Children)
            ffString.ᜉ(writer);
    }

    /// <summary>
    /// Returns false when obj is not a RecordGroup.
    /// </summary>
    public override bool Equals2(object obj)
    {
        RecordGroup other = obj as RecordGroup;
        if (other == null)
            return false;

        if (!GroupType.Equals(other.GroupType))
            return false;

        if (Children.Count != other.Children.Count)
            return false;

        for (int i = 0; i < Children.Count; i++)
        {
            // Children are compared pairwise in order with their own Equals, so the same children
            // in a different order do not match.
            if (!Children[i].Equals(other.Children[i]))
                return false;
        }

        return true;
    }

    internal void UpdateLength()
    {
        GroupType = 0;

        foreach (ChildRecord item in Children)
        {
            // The cast to short happens at each step, so a total above 32767 wraps around.
            GroupType = (short)(GroupType + item.ᜁ);
        }
    }
}
