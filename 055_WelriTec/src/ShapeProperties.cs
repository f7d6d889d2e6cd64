/*
 * Wraps a key/value store given at construction and exposes typed shape text-path settings, each
 * bound to one integer key that it reads and writes through GetValue and SetValue. Getters cast
 * the stored object straight to the property's type, so a key holding another type throws
 * InvalidCastException on read. Weight and PathScale keep an int in the store and convert it to
 * and from double with two sprṜ helpers. Setting PathScale also writes a second key.
 */
using WelriTec.Collections;
using WelriTec.Fields.Shape;

internal class ShapeProperties
{
	/// <summary>
	/// This is the only state. The constructor keeps the reference it is given, so any two
	/// instances built over the same store see each other's writes.
	/// </summary>
	private readonly sprὗ store;

	internal ShapeProperties(sprὗ store)
	{
		this.store = store;
	}

	public bool IsOutlined
	{
		get
		{
			return (bool)GetValue(241);
		}
		set
		{
			SetValue(241, value);
		}
	}

	public bool IsShadowed
	{
		get
		{
			return (bool)GetValue(247);
		}
		set
		{
			SetValue(247, value);
		}
	}

	public bool IsStroked
	{
		get
		{
			return (bool)GetValue(245);
		}
		set
		{
			SetValue(245, value);
		}
	}

	public string Caption
	{
		get
		{
			return (string)GetValue(197);
		}
		set
		{
			SetValue(197, value);
		}
	}

	public double Weight
	{
		get
		{
			// The stored value is unboxed as int before conversion, so a double stored directly
			// under key 195 would throw here.
			return sprṜ.ᜁ((int)GetValue(195));
		}
		set
		{
			SetValue(195, sprṜ.ᜄ(value));
		}
	}

	public bool IsBold
	{
		get
		{
			return (bool)GetValue(250);
		}
		set
		{
			SetValue(250, value);
		}
	}

	public bool IsFlipped
	{
		get
		{
			return (bool)GetValue(251);
		}
		set
		{
			SetValue(251, value);
		}
	}

	public bool IsLocked
	{
		get
		{
			return (bool)GetValue(254);
		}
		set
		{
			SetValue(254, value);
		}
	}

	public bool IsHidden
	{
		get
		{
			return (bool)GetValue(242);
		}
		set
		{
			SetValue(242, value);
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return (bool)GetValue(246);
		}
		set
		{
			SetValue(246, value);
		}
	}

	public bool IsSelected
	{
		get
		{
			return (bool)GetValue(243);
		}
		set
		{
			SetValue(243, value);
		}
	}

	public bool IsAnchored
	{
		get
		{
			return (bool)GetValue(253);
		}
		set
		{
			SetValue(253, value);
		}
	}

	public bool IsRotated
	{
		get
		{
			return (bool)GetValue(252);
		}
		set
		{
			SetValue(252, value);
		}
	}

	public bool IsLinked
	{
		get
		{
			return (bool)GetValue(255);
		}
		set
		{
			SetValue(255, value);
		}
	}

	public bool IsHorizontal
	{
		get
		{
			return (bool)GetValue(248);
		}
		set
		{
			SetValue(248, value);
		}
	}

	public string Text
	{
		get
		{
			return (string)GetValue(192);
		}
		set
		{
			// The value goes to a StringHelper call before it is stored; if that call throws, key
			// 192 keeps its old value.
			StringHelper.ᜀ(value, ColumnCollection.b("", 17));
			SetValue(192, value);
		}
	}

	public TextPathAlignment PathAlignment
	{
		get
		{
			return (TextPathAlignment)GetValue(194);
		}
		set
		{
			SetValue(194, value);
		}
	}

	public bool IsEnabled
	{
		get
		{
			return (bool)GetValue(240);
		}
		set
		{
			SetValue(240, value);
		}
	}

	public double PathScale
	{
		get
		{
			return sprṜ.ᜁ((int)GetValue(196));
		}
		set
		{
			SetValue(196, sprṜ.ᜄ(value));
			// Key 244 is set to true on every scale write, and no property here reads or clears
			// it.
			SetValue(244, true);
		}
	}

	public bool IsAutoSized
	{
		get
		{
			return (bool)GetValue(249);
		}
		set
		{
			SetValue(249, value);
		}
	}

	/// <summary>
	/// Returns whatever object the store holds for the key, with no conversion.
	/// </summary>
	private object GetValue(int key)
	{
		return store.ᜂ(key);
	}

	private void SetValue(int key, object value)
	{
		store.ᜀ(key, value);
	}
}
