/// <summary>
/// Keeps a note kind as a ColorMode and maps it from text or a byte code: continuationNotice or 0
/// gives Zero, continuationSeparator or 1 One, normal or 2 Two, separator or 3 Three. Any other
/// input yields Two, as does a new instance; ParseNoteKind only returns its result.
/// </summary>
internal class NoteSeparator
{
	private ColorMode kind;

	internal NoteSeparator()
	{
		SetKind(ColorMode.Two);
	}

	internal void SetKind(ColorMode value)
	{
		kind = value;
	}

	internal ColorMode GetKind()
	{
		return kind;
	}

	internal ColorMode ParseNoteKind(string value)
	{
		if (!(value == "continuationNotice"))
		{
			if (!(value == "continuationSeparator"))
			{
				if (!(value == "normal"))
				{
					if (!(value == "separator"))
					{
						return ColorMode.Two;
					}
					return ColorMode.Three;
				}
				return ColorMode.Two;
			}
			return ColorMode.One;
		}
		return ColorMode.Zero;
	}

	internal void ReadNoteKind(byte code)
	{
		switch (code)
		{
		default:
			SetKind(ColorMode.Two);
			break;
		case 0:
			SetKind(ColorMode.Zero);
			break;
		case 1:
			SetKind(ColorMode.One);
			break;
		case 2:
			SetKind(ColorMode.Two);
			break;
		case 3:
			SetKind(ColorMode.Three);
			break;
		}
	}
}
