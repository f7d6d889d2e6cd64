/*
 * Holds an ordered list of Binding criteria, each a mode and a comparison value, and tests either
 * a plain object or a Cell against them. Matches and MatchesSource run the same loop, call their
 * own MatchesCondition overload for each criterion, and combine the results using the matchAny
 * flag. The Cell path uses the computed value for null checks and comparisons, but the display
 * text for the Contain modes. CopyFrom copies another collection's flag and clones each Binding,
 * so the two lists share no criterion objects.
 */
using System.Collections;
using System.Text.RegularExpressions;

internal class CriteriaCollection : CollectionBase
{
	/// <summary>
	/// Read by both matching loops to decide how per-criterion results combine, and returned as the
	/// result when the collection is empty.
	/// </summary>
	private bool matchAny;

	public bool MatchAny()
	{
		return matchAny;
	}

	public void MatchAny(bool value)
	{
		matchAny = value;
	}

	/// <summary>
	/// Copies the flag and appends a fresh clone of every source Binding. Existing entries are not
	/// removed first, so on a non-empty collection the copies are added after what is already
	/// there.
	/// </summary>
	internal void CopyFrom(CriteriaCollection source)
	{
		matchAny = source.matchAny;
		for (int i = 0; i < source.Count; i++)
		{
			Binding value = source.GetCriteria(i);
			Binding binding = new Binding();
			binding.CopyFrom(value);
			base.InnerList.Add(binding);
		}
	}

	internal void AddCriteria(Binding criteria)
	{
		base.InnerList.Add(criteria);
	}

	/// <summary>
	/// Casts without a check, so an index outside 0..Count-1 throws from the underlying list.
	/// </summary>
	public Binding GetCriteria(int index)
	{
		return (Binding)base.InnerList[index];
	}

	/// <summary>
	/// With the flag set, the first failing criterion returns false, and true comes back only when
	/// all pass. With it clear, the first passing criterion returns true, and false comes back when
	/// none pass. Example: if A passes and B fails, a set flag gives false at B and a clear flag
	/// gives true at A.
	/// </summary>
	internal bool Matches(object value, bool option)
	{
		for (int i = 0; i < Count; i++)
		{
			Binding binding = GetCriteria(i);
			if (MatchesCondition(value, binding.Mode, binding.Value, option))
			{
				if (MatchAny())
				{
					continue;
				}
			}
			else
			{
				if (MatchAny())
				{
					return false;
				}
				continue;
			}
			return true;
		}
		return MatchAny();
	}

	private bool MatchesCondition(object value, AnchorType mode, object criteria, bool option)
	{
		// A null value satisfies Contain only when the criterion is also null, and NotContain only
		// when it is non-null; every other mode fails.
		if (value == null)
		{
			switch (mode)
			{
			case AnchorType.Contain:
				return criteria == null;
			case AnchorType.NotContain:
				return criteria != null;
			default:
				return false;
			}
		}
		switch (mode)
		{
		case AnchorType.Equal:
			// Only a bool result from the evaluator counts; any other returned object is treated
			// as no match.
			object obj12 = CriteriaEvaluator.CompareObjectsDefault(value, criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), option);
			if (obj12 is bool)
			{
				return (bool)obj12;
			}
			return false;
		case AnchorType.NotEqual:
			object obj13 = CriteriaEvaluator.CompareObjectsDefault(value, criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), option);
			if (obj13 is bool)
			{
				return (bool)obj13;
			}
			return false;
		case AnchorType.Contain:
			// The criterion text is lower-cased, passed through two replacements and wrapped to
			// form a regex pattern. That pattern is then tested against the lower-cased text of
			// the value. A pattern the Regex constructor rejects throws instead of returning
			// false.
			if (criteria != null)
			{
				string text2 = criteria.ToString().ToLower();
				text2 = text2.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2));
				text2 = text2.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2));
				Regex regex6 = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2) + text2 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2));
				if (regex6.IsMatch(value.ToString().ToLower()))
				{
					return true;
				}
				return false;
			}
			return false;
		// For a non-null criterion this is the inverse of Contain; with a null criterion every
		// non-null value passes.
		case AnchorType.NotContain:
			if (criteria != null)
			{
				string text4 = criteria.ToString().ToLower();
				text4 = text4.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2));
				text4 = text4.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2));
				Regex regex8 = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2) + text4 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2));
				if (regex8.IsMatch(value.ToString().ToLower()))
				{
					return false;
				}
				return true;
			}
			return true;
		case AnchorType.GreatThan:
		{
			object obj = CriteriaEvaluator.CompareObjectsDefault(value, criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), option);
			if (obj is bool)
			{
				return (bool)obj;
			}
			return false;
		}
		case AnchorType.LessThan:
		{
			object obj9 = CriteriaEvaluator.CompareObjectsDefault(value, criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 2), option);
			if (obj9 is bool)
			{
				return (bool)obj9;
			}
			return false;
		}
		// Any mode not handled above passes for a non-null value.
		default:
			return true;
		}
	}

	/// <summary>
	/// Uses the same combination rule as Matches, applied through the Cell overload of
	/// MatchesCondition.
	/// </summary>
	internal bool MatchesSource(Cell cell, bool option)
	{
		for (int i = 0; i < Count; i++)
		{
			Binding binding = GetCriteria(i);
			if (MatchesCondition(cell, binding.Mode, binding.Value, option))
			{
				if (MatchAny())
				{
					continue;
				}
			}
			else
			{
				if (MatchAny())
				{
					return false;
				}
				continue;
			}
			return true;
		}
		return MatchAny();
	}

	private bool MatchesCondition(Cell cell, AnchorType mode, object criteria, bool option)
	{
		// A missing cell and a cell whose computed value is null are treated alike, following the
		// same rules as a null value in the object overload.
		if (cell == null || cell.ComputedValue() == null)
		{
			switch (mode)
			{
			case AnchorType.Contain:
				return criteria == null;
			case AnchorType.NotContain:
				return criteria != null;
			default:
				return false;
			}
		}
		switch (mode)
		{
		case AnchorType.Equal:
			// Comparison modes use the computed value, while the Contain modes below search the
			// display text, so how the cell is shown matters only for those two modes.
			object obj12 = CriteriaEvaluator.CompareObjectsDefault(cell.ComputedValue(), criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), option);
			if (obj12 is bool)
			{
				return (bool)obj12;
			}
			return false;
		case AnchorType.NotEqual:
			object obj13 = CriteriaEvaluator.CompareObjectsDefault(cell.ComputedValue(), criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), option);
			if (obj13 is bool)
			{
				return (bool)obj13;
			}
			return false;
		case AnchorType.Contain:
			if (criteria != null)
			{
				string text2 = criteria.ToString().ToLower();
				text2 = text2.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12));
				text2 = text2.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12));
				Regex regex6 = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12) + text2 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12));
				if (regex6.IsMatch(cell.DisplayText().ToLower()))
				{
					return true;
				}
				return false;
			}
			return false;
		case AnchorType.NotContain:
			if (criteria != null)
			{
				string text4 = criteria.ToString().ToLower();
				text4 = text4.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12));
				text4 = text4.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12));
				Regex regex8 = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12) + text4 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12));
				if (regex8.IsMatch(cell.DisplayText().ToLower()))
				{
					return false;
				}
				return true;
			}
			return true;
		case AnchorType.GreatThan:
		{
			object obj = CriteriaEvaluator.CompareObjectsDefault(cell.ComputedValue(), criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), option);
			if (obj is bool)
			{
				return (bool)obj;
			}
			return false;
		}
		case AnchorType.LessThan:
		{
			object obj9 = CriteriaEvaluator.CompareObjectsDefault(cell.ComputedValue(), criteria, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("נץྦྷᑲ᙮ᕠ", 12), option);
			if (obj9 is bool)
			{
				return (bool)obj9;
			}
			return false;
		}
		default:
			return true;
		}
	}
}
