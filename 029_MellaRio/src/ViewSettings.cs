internal partial class AboveAverageOptions
{
	private bool visible = true;

	private bool locked;

	private int level;

	internal void CopyFrom(AboveAverageOptions other)
	{
		// Copies fields directly, bypassing the coupling the setters enforce.
		visible = other.visible;
		locked = other.locked;
		level = other.level;
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
			// Locking forces level 0, and setting level 1–3 clears Locked, so the setters never
			// leave both a lock and a nonzero level. Setting level 0 leaves Locked unchanged.
			if (value)
			{
				level = 0;
			}
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
		set
		{
			if (value < 0 || value > 3)
			{
				throw new CriteriaException(StatusCode.ArgumentOutOfRange, "ප\u0000\u0000");
			}
			if (value >= 1 && value <= 3)
			{
				Locked = false;
			}
			level = value;
		}
	}
}
