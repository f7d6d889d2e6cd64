internal partial class LabelInfo : TextValueBase
{
	/// <summary>
	/// Never returns null: a null title is replaced by an empty string and stored, so later calls
	/// return that stored value.
	/// </summary>
	public string GetTitle()
	{
		if (aljt == null)
		{
			aljt = string.Empty;
		}
		return aljt;
	}

	public void SetTitle(string value)
	{
		aljt = value;
	}

	public string GetDescription()
	{
		if (aljs == null)
		{
			aljs = string.Empty;
		}
		return aljs;
	}

	public void SetDescription(string value)
	{
		aljs = value;
	}

	protected override ArgbColor Resolve(ValidationContext context)
	{
		// An empty or null description returns ArgbColor.ydf without calling TextValidator.
		if (GetDescription().Length == 0)
		{
			return ArgbColor.ydf;
		}
		return TextValidator.__n3fdba35f04dc8c462986c992(GetDescription());
	}

	public override TextSnapshot Clone()
	{
		LabelInfo copy = new LabelInfo();
		// The getters are used here, so null fields reach the copy as empty strings.
		copy.SetTitle(GetTitle());
		copy.SetDescription(GetDescription());
		__n3fdba35f04dc8c462986c992(copy);
		return copy;
	}
}
