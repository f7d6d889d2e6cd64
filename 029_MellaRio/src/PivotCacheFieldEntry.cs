using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio;

/// <summary>
/// Represents grouping parameters and item data of a <see cref="MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField"/>.
/// </summary>
internal partial class PivotCacheFieldEntry 
{

    /// <summary>
    /// Grouping settings of the field.
    /// </summary>
    internal class GroupingInfo
    {

        internal List<string> items;
        internal bool isAutoGrouped;
        internal bool isRangeGrouped;
        internal DateTime groupEndDate;
        internal double groupInterval;
        internal PivotFieldGroupType groupType;
        internal double groupMinimum;
        internal DateTime groupStartDate;
        internal double groupMaximum;

        public List<string> Items
        {
            get
            {
                if (items == null)
                    items = new List<string>();
                return items;
            }
        }

        public bool IsRangeGrouped
        {
            get
            {
                return isRangeGrouped;
            }
            set
            {
                isRangeGrouped = value;
            }
        }

        public bool RangeGroupedFlag
        {
            get
            {
                return isRangeGrouped;
            }
        }

        public bool IsRangeGrouped2
        {
            set
            {
                isRangeGrouped = value;
            }
        }

        public DateTime GroupEndDate
        {
            get
            {
                return groupEndDate;
            }
            set
            {
                groupEndDate = value;
            }
        }

        public double GroupInterval
        {
            get
            {
                return groupInterval;
            }
            set
            {
                groupInterval = value;
            }
        }

        public PivotFieldGroupType GroupType
        {
            get
            {
                return groupType;
            }
            set
            {
                groupType = value;
            }
        }

        public double GroupMinimum
        {
            get
            {
                return groupMinimum;
            }
            set
            {
                groupMinimum = value;
            }
        }

        public DateTime GroupStartDate
        {
            get
            {
                return groupStartDate;
            }
            set
            {
                groupStartDate = value;
            }
        }

        public double GroupMaximum
        {
            get
            {
                return groupMaximum;
            }
            set
            {
                groupMaximum = value;
            }
        }

    }

    /// <summary>
    /// Item names and item indices of the field.
    /// </summary>
    private class ItemStore
    {

        internal List<string> nameList;
        private byte[] m_arrIndices;

        public List<string> Names
        {
            get
            {
                if (nameList == null)
                    nameList = new List<string>();
                return nameList;
            }
        }

        public byte[] Bytes
        {
            get
            {
                return m_arrIndices;
            }
            set
            {
                m_arrIndices = value;
            }
        }

    }

    private XlsPivotCacheField m_fld;
    private GroupingInfo m_grpOpt;
    private ItemStore m_grpStrGrp;
    private bool m_blnDirty;
    private bool m_blnValueDirty;
    private int m_iIndex;

    /// <summary>
    /// Gets or sets ordinal of this object.
    /// </summary>
    public int Ordinal
    {
        get
        {
            return m_iIndex;
        }
        internal set
        {
            m_iIndex = value;
        }
    }

    /// <summary>
    /// Gets index of the field which parameteres are described.
    /// </summary>
    public int CacheFieldIndex
    {
        get
        {
            return m_fld.Index;
        }
    }

    /// <summary>
    /// Gets parent <see cref="XlsPivotCacheField"/> for this instance object.
    /// </summary>
    public XlsPivotCacheField CacheField
    {
        get
        {
            return m_fld;
        }
    }

    /// <summary>
    /// Gets the grouping settings of this field.
    /// </summary>
    internal GroupingInfo GroupSettings
    {
        get
        {
            if (m_grpOpt == null)
                m_grpOpt = new GroupingInfo();
            return m_grpOpt;
        }
    }

    /// <summary>
    /// Gets or sets start date of groupping.
    /// </summary>
    public DateTime GroupStartDate
    {
        get
        {
            return GroupSettings.groupStartDate;
        }
        set
        {
            IsAutoGrouped = false;
            GroupSettings.groupStartDate = value;
            IsDirty = true;
        }
    }

    /// <summary>
    /// Gets or sets end date of groupping.
    /// </summary>
    public DateTime GroupEndDate
    {
        get
        {
            return GroupSettings.groupEndDate;
        }
        set
        {
            GroupSettings.groupEndDate = value;
            IsDirty = true;
        }
    }

    /// <summary>
    /// Gets or sets end value of groupping.
    /// </summary>
    public double GroupMaximum
    {
        get
        {
            return GroupSettings.groupMaximum;
        }
        set
        {
            GroupSettings.groupMaximum = value;
            m_blnValueDirty = true;
        }
    }

    /// <summary>
    /// Gets or sets interval of groupping for the numeric fields.
    /// </summary>
    public double GroupInterval
    {
        get
        {
            return GroupSettings.groupInterval;
        }
        set
        {
            GroupSettings.groupInterval = value;
            m_blnValueDirty = true;
        }
    }

    /// <summary>
    /// Gets or sets type of groupping.
    /// </summary>
    public PivotFieldGroupType GroupType
    {
        get
        {
            return GroupSettings.groupType;
        }
        set
        {
            GroupSettings.groupType = value;
        }
    }

    /// <summary>
    /// Gets or sets start value of groupping.
    /// </summary>
    public double GroupMinimum
    {
        get
        {
            return GroupSettings.groupMinimum;
        }
        set
        {
            GroupSettings.groupMinimum = value;
        }
    }

    /// <summary>
    /// Gets items of the group.
    /// </summary>
    public List<string> GroupItems
    {
        get
        {
            return GroupSettings.Items;
        }
    }

    /// <summary>
    /// Gets item names of the field.
    /// </summary>
    public List<string> ItemNames
    {
        get
        {
            if (m_grpStrGrp == null)
                m_grpStrGrp = new ItemStore();
            return m_grpStrGrp.Names;
        }
    }

    /// <summary>
    /// Gets or sets item indices of the field.
    /// </summary>
    public byte[] ItemBytes
    {
        get
        {
            return m_grpStrGrp.Bytes;
        }
        set
        {
            m_grpStrGrp.Bytes = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether item data has been created.
    /// </summary>
    public bool HasItemData
    {
        get
        {
            return (m_grpStrGrp != null);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the group is automatic.
    /// </summary>
    public bool IsAutoGrouped
    {
        get
        {
            return GroupSettings.isAutoGrouped;
        }
        set
        {
            GroupSettings.isAutoGrouped = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the group is a range group.
    /// </summary>
    public bool IsRangeGrouped
    {
        get
        {
            return GroupSettings.isRangeGrouped;
        }
        set
        {
            GroupSettings.isRangeGrouped = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the dates were changed.
    /// </summary>
    public bool IsDirty
    {
        get
        {
            return m_blnDirty;
        }
        set
        {
            m_blnDirty = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the numeric values were changed.
    /// </summary>
    public bool IsValueDirty
    {
        get
        {
            return m_blnValueDirty;
        }
        set
        {
            m_blnValueDirty = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotCacheFieldEntry"/> class.
    /// </summary>
    public PivotCacheFieldEntry(XlsPivotCacheField fld, int index)
    {
        if (fld == null)
            throw new ArgumentNullException("fld");

        m_fld = fld;
        this.Ordinal = index;

        this.GroupEndDate = new DateTime();
        this.GroupStartDate = new DateTime();
        this.IsRangeGrouped = true;
        this.IsAutoGrouped = true;
        this.GroupInterval = -1;
        this.GroupMaximum = -1;
        this.IsDirty = false;
        this.IsValueDirty = false;
        this.GroupType = PivotFieldGroupType.None;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotCacheFieldEntry"/> class.
    /// </summary>
    public PivotCacheFieldEntry(XlsPivotCacheField fld) : this(fld, -1)
    {
    }

    /// <summary>
    /// Adds the group items.
    /// </summary>
    /// <param name="items">The items.</param>
    public void AddGroupItems(string[] items)
    {
        GroupItems.AddRange(items);
    }

    /// <summary>
    /// Initializes the items with its inices.
    /// </summary>
    /// <param name="indices">The indices.</param>
    /// <param name="items">The items.</param>
    public void SetItems(int[] indices, string[] items)
    {
        ItemNames.AddRange(items);
        this.ItemBytes = new byte[indices.Length];
        for (int a = 0; a < indices.Length; a++)
        {
            ItemBytes[a] = (byte)indices[a];
        }
    }

}
