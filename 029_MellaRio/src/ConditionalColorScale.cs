/*
 * Exposes the criteria of a color scale, reached through the parent conditional format, as a list
 * of proxy objects kept the same length as the wrapped list. The constructor and both ends of an
 * update bracket resynchronize the proxies. A count change made between BeginUpdate and EndUpdate
 * therefore shows up in the list once EndUpdate returns.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio;

internal class ConditionalColorScale : IColorScale, IOptimizedUpdate
{
	IList<IColorConditionValue> IColorScale.Criteria {
		get {
			// The read-only wrapper is made once and reused. It views the criteria list rather
			// than copying it, so later syncs show through.
			if (readOnlyCriteria == null) {
				readOnlyCriteria = criteria.AsReadOnly();
			}

			return readOnlyCriteria;
		}
	}

	private ConditionalFormatWrapper parent;

	private List<IColorConditionValue> criteria;

	private IList<IColorConditionValue> readOnlyCriteria;

	public void SetConditionCount(int count)
	{
		BeginUpdate();
		GetWrappedColorScale().SetConditionCount(count);
		EndUpdate();
	}

	public void BeginUpdate()
	{
		parent.BeginUpdate();
		SyncCriteria(GetWrappedColorScale().GetCriteria(), this);
	}

	public void EndUpdate()
	{
		parent.EndUpdate();
		SyncCriteria(GetWrappedColorScale().GetCriteria(), this);
	}

	public ConditionalColorScale(ConditionalFormatWrapper parent)
	{
		criteria = new List<IColorConditionValue>();
		this.parent = parent;
		SyncCriteria(GetWrappedColorScale().GetCriteria(), this);
	}

	/// <summary>
	/// Grows or trims the proxies to the wrapped count, with a null source counting as zero, then
	/// rebinds the proxies that were already there. With 2 proxies and 4 items, 2 are added and the
	/// first 2 rebound. With 4 proxies and 1 item, 3 are removed from the end and 1 rebound.
	/// </summary>
	private void SyncCriteria(IList<IColorConditionValue> source, IOptimizedUpdate owner)
	{
		int num = (source != null) ? source.Count : 0;
		int num2 = criteria.Count;

		if (num > num2) {
			AddCriteria(num - num2, source);
		}
		else if (num2 > num) {
			RemoveCriteria(num2 - num);
		}

		UpdateCriteria(Math.Min(num, num2));
	}

	private void AddCriteria(int count, IList<IColorConditionValue> source)
	{
		// New proxies continue from the current end, so source index and proxy index stay aligned.
		int start = criteria.Count;

		for (int i = 0; i < count; i++) {
			ConditionValueProxy item = new ConditionColorValue(source[start + i], this);
			criteria.Add(item as IColorConditionValue);
		}
	}

	private void UpdateCriteria(int count)
	{
		WrappedColorScale wrapped = GetWrappedColorScale();
		IList<IColorConditionValue> list = wrapped.GetCriteria();

		for (int i = 0; i < count; i++) {
			ConditionValueProxy item = criteria[i] as ConditionValueProxy;
			item.SetWrapped((IConditionValue)list[i]);
		}
	}

	private void RemoveCriteria(int number)
	{
		criteria.RemoveRange(criteria.Count - number, number);
	}

	private WrappedColorScale GetWrappedColorScale()
	{
		return parent.GetCondition().ColorScale.Wrapped;
	}
}
