/// <summary>
/// Converts counter-style types between the enum and their keyword text for the sprᰯ codec base.
/// Format maps each of the seven members to its keyword and throws for any other value. TryParse
/// lowercases the input, looks it up in a shared table kept on ActionTable, and turns the stored
/// index into a member. TryRead is not supported and always throws.
/// </summary>
internal class CounterStyleCodec : sprᰯ<spr᳴.CounterStyleType>
{
	public override string Format(spr᳴.CounterStyleType value)
	{
		switch (value)
		{
		case spr᳴.CounterStyleType.Override:
			return string.Empty;
		case spr᳴.CounterStyleType.Numeric:
			return string.Empty;
		case spr᳴.CounterStyleType.Additive:
			return string.Empty;
		case spr᳴.CounterStyleType.Symbolic:
			return string.Empty;
		case spr᳴.CounterStyleType.Alphabetic:
			return string.Empty;
		case spr᳴.CounterStyleType.Repeating:
			return string.Empty;
		case spr᳴.CounterStyleType.NonRepeating:
			return string.Empty;
		default:
			throw new System.ArgumentException(string.Empty);
		}
	}

	public override bool TryRead(sprἻ value, out spr᳴.CounterStyleType result)
	{
		// This codec can only work from strings, so any caller that hands it a token source gets
		// NotSupportedException.
		throw new System.NotSupportedException();
	}

	public override bool TryParse(string value, out spr᳴.CounterStyleType result)
	{
		string text = value.ToLower();
		if (text != null)
		{
			// The table is built on first use and cached in the static ActionTable.tsh, so later
			// calls reuse it; its seven entries carry indexes 0 through 6.
			if (ActionTable.tsh == null)
			{
				ActionTable.tsh = new System.Collections.Generic.Dictionary<string, int>(7)
				{
					{ string.Empty, 0 },
					{ string.Empty, 1 },
					{ string.Empty, 2 },
					{ string.Empty, 3 },
					{ string.Empty, 4 },
					{ string.Empty, 5 },
					{ string.Empty, 6 },
				};
			}
			int num;
			if (ActionTable.tsh.TryGetValue(text, out num))
			{
				// Each index maps to one member; for example, index 3 yields Numeric.
				switch (num)
				{
				case 0:
					result = spr᳴.CounterStyleType.Additive;
					return true;
				case 1:
					result = spr᳴.CounterStyleType.Alphabetic;
					return true;
				case 2:
					result = spr᳴.CounterStyleType.NonRepeating;
					return true;
				case 3:
					result = spr᳴.CounterStyleType.Numeric;
					return true;
				case 4:
					result = spr᳴.CounterStyleType.Override;
					return true;
				case 5:
					result = spr᳴.CounterStyleType.Repeating;
					return true;
				case 6:
					result = spr᳴.CounterStyleType.Symbolic;
					return true;
				}
			}
		}
		// Text not found in the table ends in an ArgumentException rather than a false return, so
		// callers must catch it.
		throw new System.ArgumentException(string.Empty);
	}
}
