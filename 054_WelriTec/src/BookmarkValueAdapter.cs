/// <summary>
/// Exposes two values from the wrapped property store, keys 4104 and 4102, as text and a byte
/// array; null text throws, and a null or empty array removes key 4102.
/// </summary>
internal class BookmarkValueAdapter : IBookmarkValue
{
	private readonly IPropertyStore m_Shading;

	internal BookmarkValueAdapter(IPropertyStore store)
	{
		m_Shading = store;
	}

	string IBookmarkValue.Text
	{
		get
		{
			return (string)m_Shading.GetValue(4104);
		}
		set
		{
			StringUtil.CheckNotNull(value, "value");
			m_Shading.SetValue(4104, value);
		}
	}

	byte[] IBookmarkValue.patternCode
	{
		get
		{
			return (byte[])m_Shading.GetValue(4102);
		}
		set
		{
			if (value != null && value.Length != 0)
			{
				m_Shading.SetValue(4102, value);
				return;
			}
			m_Shading.Remove(4102);
		}
	}
}
