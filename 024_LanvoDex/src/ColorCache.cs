/// <summary>
/// Holds one color under one ulong key; SetColor copies values in, replacing the earlier entry, and
/// TryGetColor copies them out only when the key matches.
/// </summary>
internal class ColorCache
{
	private ulong _cachedKey;

	private int _length;

	private float[] _cachedColor;

	internal ColorCache(int length)
	{
		_length = length;
	}

	internal bool TryGetColor(ulong cs, float[] color)
	{
		if (cs == _cachedKey)
		{
			// Before any SetColor call, key zero matches the default key, so this check is needed.
			if (_cachedColor != null)
			{
				for (int i = 0; i < color.Length; i++)
				{
					color[i] = _cachedColor[i];
				}
				return true;
			}
		}
		return false;
	}

	internal void SetColor(ulong cs, float[] color)
	{
		if (_cachedColor == null)
		{
			_cachedColor = new float[color.Length];
		}
		_cachedKey = cs;
		for (int i = 0; i < color.Length; i++)
		{
			_cachedColor[i] = color[i];
		}
	}
}
