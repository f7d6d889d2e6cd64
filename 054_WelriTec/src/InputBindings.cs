/// <summary>
/// Stores five settings that Matches compares, a delay, and a belsarel738 of LatentStyleEntry
/// records. ResetDefaults and LoadDefaults both clear the records with twv, add their own fixed
/// table, then append the shared AddExtendedEntries table. ResetDefaults also overwrites three of
/// the settings, while LoadDefaults leaves every setting as it is. Clone gives the copy its own
/// entries value taken from twu.
/// </summary>
internal class InputBindings
{
	private bool isPressed;

	private bool isHeld;

	/// <summary>
	/// ResetDefaults changes only priority, isLocked and isActive from these starting values;
	/// isPressed, isHeld and delay keep whatever they held.
	/// </summary>
	private bool isLocked = true;

	private int priority = 99;

	private bool isActive = true;

	private int delay = 267;

	private belsarel738 entries = new belsarel738();

	internal InputBindings Clone()
	{
		// MemberwiseClone copies field values, so without the next line the clone and the original
		// would refer to the same entries object.
		InputBindings clone = (InputBindings)base.MemberwiseClone();
		clone.entries = this.entries.twu();
		return clone;
	}

	internal bool Matches(LatentStyleEntry entry)
	{
		// Delay and entries play no part here; all five pairs must be equal for a match.
		return entry.cqm() == this.IsPressed()
			&& entry.cqn() == this.IsHeld()
			&& entry.cqo() == this.IsLocked()
			&& entry.cqp() == this.Priority()
			&& entry.cqq() == this.IsActive();
	}

	internal bool IsPressed()
	{
		return this.isPressed;
	}

	internal void IsPressed(bool value)
	{
		this.isPressed = value;
	}

	internal bool IsHeld()
	{
		return this.isHeld;
	}

	internal void IsHeld(bool value)
	{
		this.isHeld = value;
	}

	internal bool IsLocked()
	{
		return this.isLocked;
	}

	internal void IsLocked(bool value)
	{
		this.isLocked = value;
	}

	internal int Priority()
	{
		return this.priority;
	}

	internal void Priority(int value)
	{
		this.priority = value;
	}

	internal bool IsActive()
	{
		return this.isActive;
	}

	internal void IsActive(bool value)
	{
		this.isActive = value;
	}

	internal int Delay()
	{
		return this.delay;
	}

	internal void Delay(int value)
	{
		this.delay = value;
	}

	internal belsarel738 Entries()
	{
		return this.entries;
	}

	internal void ResetDefaults()
	{
		this.priority = 0;
		this.isLocked = false;
		this.isActive = false;
		this.entries.twv();
		// Every entry in this table gets priority 0, but AddExtendedEntries still adds its own
		// non-zero priorities afterwards.
		this.AddEntry((BuiltInStyleId)0, 0, false, false, true);
		this.AddEntry((BuiltInStyleId)1, 0, false, false, true);
		for (int id = 2; id <= 9; id++)
		{
			this.AddEntry((BuiltInStyleId)id, 0, true, true, true);
		}
		this.AddEntry((BuiltInStyleId)34, 0, true, true, true);
		this.AddEntry((BuiltInStyleId)62, 0, false, false, true);
		this.AddEntry((BuiltInStyleId)74, 0, false, false, true);
		this.AddEntry((BuiltInStyleId)87, 0, false, false, true);
		this.AddEntry((BuiltInStyleId)88, 0, false, false, true);
		this.AddExtendedEntries();
	}

	internal void LoadDefaults()
	{
		this.entries.twv();
		this.AddEntry((BuiltInStyleId)0, 0, false, false, true);
		// Uses the same style ids as ResetDefaults plus 19–27, 65 and 154, each with its own
		// priority instead of 0.
		this.AddEntry((BuiltInStyleId)1, 9, false, false, true);
		for (int id = 2; id <= 9; id++)
		{
			this.AddEntry((BuiltInStyleId)id, 9, true, true, true);
		}
		for (int id = 19; id <= 27; id++)
		{
			this.AddEntry((BuiltInStyleId)id, 39, true, true, false);
		}
		this.AddEntry((BuiltInStyleId)34, 35, true, true, true);
		this.AddEntry((BuiltInStyleId)62, 10, false, false, true);
		this.AddEntry((BuiltInStyleId)65, 1, true, true, false);
		this.AddEntry((BuiltInStyleId)74, 11, false, false, true);
		this.AddEntry((BuiltInStyleId)87, 22, false, false, true);
		this.AddEntry((BuiltInStyleId)88, 20, false, false, true);
		this.AddEntry((BuiltInStyleId)154, 59, false, false, false);
		this.AddExtendedEntries();
	}

	private void AddExtendedEntries()
	{
		this.AddEntry((BuiltInStyleId)156, 99, true, false, false);
		this.AddEntry((BuiltInStyleId)157, 1, false, false, true);
		// cycleIndex is shared by both loops, so the second continues the cycle. Ids 158–177 use
		// indexes 0–19 and get priorities 60–73, then 60–65. Id 182 starts at index 20, 20 % 14 =
		// 6, so its priority is 66. Priorities from these loops stay within 60–73.
		int cycleIndex = 0;
		for (int id = 158; id <= 177; id++)
		{
			this.AddEntry((BuiltInStyleId)id, 60 + cycleIndex % 14, false, false, false);
			cycleIndex++;
		}
		this.AddEntry((BuiltInStyleId)178, 99, true, false, false);
		this.AddEntry((BuiltInStyleId)179, 34, false, false, true);
		this.AddEntry((BuiltInStyleId)180, 29, false, false, true);
		this.AddEntry((BuiltInStyleId)181, 30, false, false, true);
		for (int id = 182; id <= 259; id++)
		{
			this.AddEntry((BuiltInStyleId)id, 60 + cycleIndex % 14, false, false, false);
			cycleIndex++;
		}
		this.AddEntry((BuiltInStyleId)260, 19, false, false, true);
		this.AddEntry((BuiltInStyleId)261, 21, false, false, true);
		this.AddEntry((BuiltInStyleId)262, 31, false, false, true);
		this.AddEntry((BuiltInStyleId)263, 32, false, false, true);
		this.AddEntry((BuiltInStyleId)264, 33, false, false, true);
		this.AddEntry((BuiltInStyleId)265, 37, true, true, false);
		this.AddEntry((BuiltInStyleId)266, 39, true, true, true);
	}

	private void AddEntry(BuiltInStyleId styleId, int entryPriority, bool semiHidden, bool unhideWhenUsed, bool quickFormat)
	{
		// The constructor takes quickFormat before semiHidden and priority before unhideWhenUsed,
		// unlike AddEntry's parameter order, and its second argument is always false here.
		this.entries.twu(new LatentStyleEntry(styleId, false, quickFormat, semiHidden, entryPriority, unhideWhenUsed));
	}
}
