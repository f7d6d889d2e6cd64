/*
 * Represents a node that holds groups. It starts with an empty group list, marks itself as a
 * groups node, and can project the groups' summary details into an array.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Spire.Windows.Data;

#endregion

internal class GroupNodeEntry : NodeEntry
{
    private List<Group> _groups;

    #region ctor

    public GroupNodeEntry(GroupNodeEntry parent, int level)
        : base(parent, level)
    {
        SetGroups(new List<Group>());
        IsGroups        = true;
    }

    #endregion ctor

    #region groups

    public List<Group> GetGroups()
    {
        return _groups;
    }

    private void SetGroups(List<Group> value)
    {
        _groups = value;
    }

    #endregion

    public object[] ToSummaryArray()
    {
        List<Group> g = GetGroups();

        // The array keeps list order, and an empty group list gives an empty array.
        return g.Select(group => group.SummaryDetails).ToArray();
    }
}
