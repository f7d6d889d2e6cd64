/*
 * Holds icon-set settings for conditional formatting and builds default thresholds from the chosen
 * icon set. The threshold list is created lazily on first read and rebuilt whenever the icon set
 * changes, so any custom thresholds are dropped on that change. Cloning copies the flags and gives
 * the copy its own threshold objects.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;

internal class IconSetFormat : IIconSet, ICloneable
{
	private IConditionValue[] m_iconCriteria;

	private IconSetType m_iconSet;

	private bool m_percentileValues;

	private bool m_isReverseOrder;

	private bool m_showIconOnly;

	#region Clone

	public IconSetFormat DeepClone()
	{
		IconSetFormat newIconSet = (IconSetFormat)MemberwiseClone();

		// Each threshold is cloned so edits on the copy leave the original's list untouched; a
		// null list stays null and is filled lazily later.
		if (this.m_iconCriteria != null)
		{
			int length = m_iconCriteria.Length;
			newIconSet.m_iconCriteria = new ConditionValue[length];

			for (int i = 0; i < length; i++)
			{
				newIconSet.m_iconCriteria[i] = (m_iconCriteria[i] as ConditionValue).Clone();
			}
		}

		return newIconSet;
	}

	#endregion

	#region ICloneable Members

	#region ICloneable Members

	object ICloneable.Clone()
	{
		return DeepClone();
	}

	#endregion

	#endregion

	#region IIconSet Members

	IList<IConditionValue> IIconSet.IconCriteria
	{
		get
		{
			if (m_iconCriteria == null)
			{
				this.FillCriteria();
			}

			return m_iconCriteria;
		}
	}

	IconSetType IIconSet.IconSet
	{
		get
		{
			return m_iconSet;
		}
		set
		{
			if (m_iconSet != value)
			{
				m_iconSet = value;

				this.FillCriteria();
			}
		}
	}

	bool IIconSet.PercentileValues
	{
		get
		{
			return m_percentileValues;
		}
		set
		{
			m_percentileValues = value;
		}
	}

	bool IIconSet.IsReverseOrder
	{
		get
		{
			return m_isReverseOrder;
		}
		set
		{
			m_isReverseOrder = value;
		}
	}

	bool IIconSet.ShowIconOnly
	{
		get
		{
			return m_showIconOnly;
		}
		set
		{
			m_showIconOnly = value;
		}
	}

	#endregion

	private void FillCriteria()
	{
		string code = m_iconSet.ToString();
		int quotesNumber;
		ConditionValue conditionValue;

		// The threshold count comes from the prefix of the enum name; any other name throws.
		if (code.StartsWith("Rating", StringComparison.Ordinal))
		{
			quotesNumber = 3;
		}

		else if (code.StartsWith("Triangles", StringComparison.Ordinal))
		{
			quotesNumber = 4;
		}

		else if (code.StartsWith("Indicators", StringComparison.Ordinal))
		{
			quotesNumber = 5;
		}

		else
		{
			throw new InvalidOperationException();
		}

		m_iconCriteria = new ConditionValue[quotesNumber];
		int value;

		for (int i = 0; i < quotesNumber; i++)
		{
			// Even percent steps from 0, e.g. three icons give 0, 33, 67 and five give 0, 20, 40,
			// 60, 80.
			value = (int)Math.Round((double)(i * 100) / (double)quotesNumber);
			conditionValue = new ConditionValue(ConditionValueType.Percent, value.ToString());

			m_iconCriteria[i] = conditionValue;

		}
	}
}
