/*
 * Pairs a pivot cache field with a name, a position and a ConditionalFormatRule built from that
 * field when the object is created.
 */
using System;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class PivotCacheFieldInfo : spr4186
{
    private string m_strOverriden;
    private XlsPivotCacheField m_cacheField;
    private int m_cachedIndex;
    private ConditionalFormatRule m_intialvalues;

    #region Properties
    public string Name
    {
        get { return m_strOverriden; }
        set { m_strOverriden = value; }
    }

    /// <summary>
    /// Fixed at construction; assigning CacheField later leaves this built from the original field.
    /// </summary>
    public ConditionalFormatRule Items
    {
        get
        {
            return m_intialvalues;
        }
    }

    internal XlsPivotCacheField CacheField
    {
        get
        {
            return m_cacheField;
        }
        set
        {
            m_cacheField = value;
        }
    }

    internal int Index
    {
        get
        {
            return m_cachedIndex;
        }
        set
        {
            m_cachedIndex = value;
        }
    }

    #endregion

    public PivotCacheFieldInfo(XlsPivotCacheField cacheField)
    {
        m_cacheField = cacheField;
        m_intialvalues = new ConditionalFormatRule(m_cacheField);
        // Index stays -1 until a caller sets it.
        m_cachedIndex = -1;
    }
}
