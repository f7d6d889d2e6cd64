/*
 * Extension methods that walk a Group tree recursively through each group's Groups list to expand
 * or collapse groups and to reset cached counts. Expansion can target one exact Level or a whole
 * subtree. After expansion changes, the methods update the cache of the root TopLevelGroup, which
 * AsTopLevelGroup finds by following Parent links.
 */
using System.Collections.Generic;

namespace Spire.Windows.Data
{
    public static class GroupingExtensions
    {
        /// <summary>
        /// Only groups at exactly the given level are expanded; groups above it are passed through
        /// and the walk goes deeper through non-bottom groups. A bottom-level group reached at the
        /// target level also has its root's cache invalidated for that item.
        /// </summary>
        internal static void ExpandToLevel(this Group group, int level)
        {
            foreach (var item in group.Groups)
            {
                if (item.Level == level)
                {
                    item.IsExpanded = true;
                    if (item.IsBottomLevel)
                    {
                        TopLevelGroup topGroup = item.AsTopLevelGroup();
                        topGroup.InvalidateCache(item);
                    }
                    // Stops descent below a matched group, so its children keep their own expanded
                    // state.
                    continue;
                }
                if (!item.IsBottomLevel)
                {
                    ExpandToLevel(item, level);
                }
            }
        }

        /// <summary>
        /// Unlike ExpandToLevel, this recurses into every non-matching child without checking
        /// IsBottomLevel, and it touches no cache.
        /// </summary>
        internal static void CollapseToLevel(this Group group, int level)
        {
            foreach (var item in group.Groups)
            {
                if (item.Level == level)
                {
                    item.IsExpanded = false;
                    continue;
                }
                CollapseToLevel(item, level);
            }
        }

        internal static void ExpandGroupTree(this Group group)
        {
            if (group != null)
            {
                group.Groups.SetExpanded(true);
                TopLevelGroup topGroup = group.AsTopLevelGroup();
                // The root is flagged for a full cache reset rather than per item, since the whole
                // subtree may have changed.
                topGroup.ResetCache = true;
            }
        }
        internal static void CollapseGroupTree(this Group group)
        {
            if (group != null)
            {
                group.Groups.SetExpanded(false);
                TopLevelGroup topGroup = group.AsTopLevelGroup();
                topGroup.ResetCache = true;
            }
        }
        /// <summary>
        /// Climbs Parent links to the root; returns null when the root is not a TopLevelGroup.
        /// </summary>
        internal static TopLevelGroup AsTopLevelGroup(this NodeEntry ne)
        {
            NodeEntry current = ne;
            while (current.Parent != null)
            {
                current = current.Parent;
            }
            return current as TopLevelGroup;
        }

        /// <summary>
        /// Entries whose IsGroups is false are skipped along with everything below them. The
        /// IsExpanded setter runs only when the value actually differs.
        /// </summary>
        static void SetExpanded(this List<Group> groups, bool value)
        {
            foreach (Group item in groups)
            {
                if (!item.IsGroups)
                {
                    continue;
                }
                Group group = item;
                if (group.IsExpanded != value)
                {
                    group.IsExpanded = value;
                }
                if (!group.IsBottomLevel)
                {
                    SetExpanded(group.Groups, value);
                }
            }
        }
        /// <summary>
        /// A null list does nothing; otherwise each group's count is reset and non-bottom groups
        /// are walked recursively.
        /// </summary>
        internal static void ResetGroupCaches(this List<Group> groups)
        {
            if (groups != null)
            {
                foreach (Group group in groups)
                {
                    group.ResetGroupCount();
                    if (!group.IsBottomLevel)
                    {
                        ResetGroupCaches(group.Groups);
                    }
                }
            }
        }
    }
}
