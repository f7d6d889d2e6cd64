/*
 * Keeps an icon set's display settings and the threshold list used to pick icons. Changing the
 * icon set type rebuilds the thresholds from the type's enum name and spreads percentages evenly.
 * The list is also built on first read if it is still empty. DeepClone copies the flags by
 * memberwise clone and gives the copy its own threshold objects, so editing one rule's criteria
 * leaves the other unchanged.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Iconset规则
/// </summary>
internal class IconSetRule : IIconSet, ICloneable
{
    #region IIconSet Members
    /// <summary>
    /// 条件集合
    /// </summary>
    /// <seealso cref="IconSetRule.DeepClone"/>
    IConditionValue[] criteria;

    /// <summary>
    /// The memberwise clone still shares the criteria array, so it is replaced with a new array of
    /// Copy results, each element cast to ConditionValueBase. A null criteria stays null, and the
    /// copy builds it on its first read.
    /// </summary>
    public IconSetRule DeepClone()
    {
        int num2;
        IconSetRule iset = (IconSetRule)this.MemberwiseClone();
        if (this.criteria != null)
        {
            int length = criteria.Length;
            iset.criteria = new ConditionValueBase[length];
            for (num2 = 0; num2 < length; num2++)
            {
                iset.criteria[num2] = ((ConditionValueBase)criteria[num2]).Copy();
            }
        }
        return iset;
    }

    object ICloneable.Clone()
    {
        return this.DeepClone();
    }

    IList<IConditionValue> IIconSet.IconCriteria
    {
        get
        {
            // Built on first read. The array itself is returned, so edits made through the list
            // change this rule directly.
            if (this.criteria == null)
            {
                this.CreateCriteria();
            }
            return this.criteria;
        }
    }

    IconSetType iconSetType;
    IconSetType IIconSet.IconSet
    {
        set
        {
            // Only a real change rebuilds the criteria, which discards any thresholds edited
            // since. Setting the same type again keeps them.
            if (this.iconSetType != value)
            {
                this.iconSetType = value;
                CreateCriteria();
            }
        }
        get
        {
            return this.iconSetType;
        }
    }

    //百分比
    bool percentileValues;
    bool IIconSet.PercentileValues
    {
        set
        {
            this.percentileValues = value;
        }
        get
        {
            return this.percentileValues;
        }
    }

    /// <summary>
    /// 反方向显示
    /// </summary>
    bool isReverseOrder;
    bool IIconSet.IsReverseOrder
    {
        set
        {
            this.isReverseOrder = value;
        }
        get
        {
            return this.isReverseOrder;
        }
    }

    /// <summary>
    /// 只显示图标，而不显示内容
    /// </summary>
    bool showIconOnly;
    bool IIconSet.ShowIconOnly
    {
        set
        {
            this.showIconOnly = value;
        }
        get
        {
            return this.showIconOnly;
        }
    }

    /// <summary>
    /// The threshold count comes from prefix checks on the enum name, with None handled as the
    /// three-value case. A name that matches nothing throws InvalidOperationException before the
    /// old criteria are replaced.
    /// </summary>
    private void CreateCriteria()
    {
        int index;
        string name = this.iconSetType.ToString();
        int numValues = 0;
        if (name.StartsWith(RecordTableEnumerator.b("㶤渧Ⴊ滬ᐮ漰ᜲ缴", 12)) || this.iconSetType == IconSetType.None)
        {
            numValues = 3;
        }
        else if (name.StartsWith(RecordTableEnumerator.b("㶤渧Ⴊ滬ᐮ漰ᜲ缴", 12)))
        {
            numValues = 4;
        }
        else if (name.StartsWith(RecordTableEnumerator.b("㶤渧Ⴊ滬ᐮ漰ᜲ缴", 12)))
        {
            numValues = 5;
        }
        else
        {
            throw new InvalidOperationException();
        }

        this.criteria = new ConditionValueBase[numValues];
        for (index = 0; index < numValues; index++)
        {
            // Each threshold is index*100/numValues, rounded. Three values give 0, 33, 67 (from
            // 33.33 and 66.67), four give 0, 25, 50, 75, and five give 0, 20, 40, 60, 80.
            int num2 = (int)Math.Round((double)(index * 100) / (double)numValues);
            ConditionValueBase criterion = new ConditionValueBase(ConditionValueType.Percent, num2.ToString());//比较值类型诶百分比
            this.criteria[index] = criterion;
        }
    }
    #endregion
}
