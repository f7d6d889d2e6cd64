/*
 * Keeps a list of wrapper criteria in step with the criteria of the inner color scale reached
 * through the parent wrapper. The constructor, BeginUpdate and EndUpdate each resynchronize.
 * SetupColors grows or trims the wrapper list to the inner count, then FillIn points the shared
 * leading entries at the current inner values. SetConditionCount changes the inner count between
 * those two calls, so the list matches both before and after.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class ColorScale2 : IColorScale, IOptimizedUpdate
{
    private  ConditionalFormatWrapper m_parentWrapper;
    private List<IColorConditionValue> m_criteria = new List<IColorConditionValue>();
    private IList<IColorConditionValue> m_readOnlyCriteria;

    #region IColorScale Members

    /// <summary>
    /// Caches a read-only view over m_criteria; being a view, it reflects later adds and removes
    /// made by SetupColors.
    /// </summary>
    IList<IColorConditionValue> IColorScale.Criteria
    {
        get 
        {
            if(null == m_readOnlyCriteria)
                m_readOnlyCriteria = m_criteria.AsReadOnly();

            return m_readOnlyCriteria; 
        }
    }

    #endregion

    public void SetConditionCount(int count)
    {
        BeginUpdate();
        InnerColorScale.SetConditionCount(count);
        EndUpdate();
    }

   #region IOptimizedUpdate Members

    public void BeginUpdate()
    {
        m_parentWrapper.BeginUpdate();
        SetupColors(InnerColorScale.Criteria, this);
    }

    public void EndUpdate()
    {
        m_parentWrapper.EndUpdate() ;
        SetupColors(InnerColorScale.Criteria, this);
    }

    #endregion

    public ColorScale2(ConditionalFormatWrapper parentWrapper)

    {  
        m_parentWrapper = parentWrapper;
        SetupColors(InnerColorScale.Criteria, this);
    }
    /// <summary>
    /// Example: the inner scale has 3 criteria and the wrapper list has 2, so one wrapper built
    /// from list[0] is appended and FillIn rewraps the first 2. With 2 inner criteria and 3
    /// wrappers, the last wrapper is dropped instead. A null list counts as 0, which empties the
    /// wrapper list.
    /// </summary>
    private void SetupColors(IList<IColorConditionValue> list, IOptimizedUpdate updater)
    {
        int oldCount = list == null ? 0 : list.Count;
        int count = m_criteria.Count;
        if (oldCount > count)
        {
            InnerSetColorConditionalColors (oldCount - count , list);
        }
        else
            if (count > oldCount)
            {
                InnerSetColorConditionalColors(count - oldCount);
            }

        FillIn(Math.Min(oldCount, count));
    }
    private void InnerSetColorConditionalColors ( int count, IList<IColorConditionValue> list)
    {
        for (int i = 0; i < count; i++)
        {
            spr6394 val = new spr6394(list[i], this);

            m_criteria.Add(val as IColorConditionValue);
        }
    }
    private void FillIn(int defaultCount)
    {
        spr3486 c = InnerColorScale;
        IList<IColorConditionValue> list = c.Criteria;
        for (int i = 0; i < defaultCount; i++)
        {
            spr2013 clValue = m_criteria[i] as spr2013;
            clValue.Wrapped = list[i];
        }
    }

    private void InnerSetColorConditionalColors( int length)
    {
        m_criteria.RemoveRange(m_criteria.Count - length, length);
    }

    private spr3486 InnerColorScale
    {
        get
        {
            return m_parentWrapper.InnerCF.ColorScale.Wrapped;
        }
    }
}
