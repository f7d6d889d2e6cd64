/*
 * Holds an icon-set rule: the set type, its threshold criteria and three display flags. Criteria
 * are built lazily on the first read. They are rebuilt with default thresholds whenever the set
 * type changes, which discards any edited criteria. CloneDeep copies the flags through
 * MemberwiseClone and fills a fresh criteria array by calling qoj on each entry.
 */
using MellaRio;
using MellaRio.Core;
using System;
using System.Collections.Generic;

internal class IconSetDefinition : IIconSet, ICloneable
{
	private IConditionValue[] criteria;

	private IconSetType iconSetType;

	private bool percentileValues;

	private bool isReverseOrder;

	private bool showIconOnly;

	public IconSetDefinition CloneDeep()
	{
		IconSetDefinition copy = (IconSetDefinition)MemberwiseClone();
		if (criteria != null)
		{
			int count = criteria.Length;
			// The clone gets its own array, so replacing entries in the copy leaves the original's
			// list untouched.
			copy.criteria = new ConditionValue[count];
			for (int i = 0; i < count; i++)
			{
				copy.criteria[i] = (criteria[i] as ConditionValue).qoj();
			}
		}
		return copy;
	}

	object ICloneable.Clone()
	{
		return CloneDeep();
	}

	IList<IConditionValue> IIconSet.IconCriteria
	{
		get
		{
			if (criteria == null)
			{
				InitializeCriteria();
			}
			return criteria;
		}
	}

	IconSetType IIconSet.IconSet
	{
		get
		{
			return iconSetType;
		}
		set
		{
			// Assigning the current type again keeps the existing criteria, and only a real change
			// resets them.
			if (iconSetType != value)
			{
				iconSetType = value;
				InitializeCriteria();
			}
		}
	}

	bool IIconSet.PercentileValues
	{
		get
		{
			return percentileValues;
		}
		set
		{
			percentileValues = value;
		}
	}

	bool IIconSet.IsReverseOrder
	{
		get
		{
			return isReverseOrder;
		}
		set
		{
			isReverseOrder = value;
		}
	}

	bool IIconSet.ShowIconOnly
	{
		get
		{
			return showIconOnly;
		}
		set
		{
			showIconOnly = value;
		}
	}

	private void InitializeCriteria()
	{
		// The criteria count comes from the enum name's prefix, and the order of the checks
		// matters because "Icons" also matches the 3 and 4 names. Icons3 or None gives 3, Icons4
		// gives 4, any other Icons name gives 5, and any other name throws.
		string text = iconSetType.ToString();
		int count;
		if (text.StartsWith("Icons3") || iconSetType == IconSetType.None)
		{
			count = 3;
		}
		else if (text.StartsWith("Icons4"))
		{
			count = 4;
		}
		else if (text.StartsWith("Icons"))
		{
			count = 5;
		}
		else
		{
			throw new InvalidOperationException();
		}
		criteria = new ConditionValue[count];
		for (int i = 0; i < count; i++)
		{
			// The thresholds split 0 to 100 evenly and are rounded. For 5 icons, i = 0..4 gives 0,
			// 20, 40, 60, 80. For 3 icons it gives 0, 33 (from 33.3) and 67 (from 66.7).
			int percent = (int)Math.Round((double)(i * 100) / (double)count);
			ConditionValue value = new ConditionValue(ConditionValueType.Percent, percent.ToString());
			criteria[i] = value;
		}
	}
}
