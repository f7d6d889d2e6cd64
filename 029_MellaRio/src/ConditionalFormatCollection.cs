/*
 * Finds the ConditionalFormatContainer among this collection's parents and keeps it as the main
 * record. New conditions are added through the element at index 0, and the main record's count is
 * refreshed after each addition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class ConditionalFormatCollection : XlsObject, IConditionalFormats
{
    private ConditionalFormatContainer m_record;

    internal ConditionalFormatCollection(AppHost application, Object owner)
        : base(application, owner)
    {
    }

    /// <summary>
    /// Caches the nearest parent ConditionalFormatContainer in m_record. If there is none, it
    /// throws ArgumentOutOfRangeException, because GetConditionCount dereferences m_record without
    /// a null check.
    /// </summary>
    private void CheckCFRecord()
    {
        m_record =
            FindParent(typeof(ConditionalFormatContainer)) as ConditionalFormatContainer;

        if (m_record == null)
        {
            throw new ArgumentOutOfRangeException("m_record",
                                                  "No main Conditional Formatting record is created");
        }
    }

    public int GetConditionCount()
    {
        return m_record.GetCount();
    }

    #region IConditionalFormats Members
    
    int IConditionalFormats.Count
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// The new condition goes to the end of element 0, so its index is that element's count minus
    /// one. For example, if element 0 held 2 conditions, the new one sits at index 2. That index is
    /// then read back through the IConditionalFormats indexer.
    /// </summary>
    public IConditionalFormat AddCondition()
    {
        this[0].AddCondition();
        int iIndex = this[0].Count - 1;
        UpdateMainRecordCount();

        IConditionalFormats conditionFormats = this;

        return conditionFormats[iIndex];
    }

    #endregion

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
        return null;
    }

    #endregion
}
