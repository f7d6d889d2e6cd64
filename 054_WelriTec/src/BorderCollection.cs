/*
 * Keeps six border settings in fixed slots: top 0, left 1, bottom 2, right 3, horizontal 4 and
 * vertical 5. The indexer and the named properties reach the same elements.
 */
using System;

[CLSCompliant(false)]
internal class BorderCollection
{
	private BorderSprm[] borders = new BorderSprm[6];

	/// <summary>
	/// An index outside 0 to 5 throws from the array access.
	/// </summary>
	internal BorderSprm this[int index]
	{
		get
		{
			return borders[index];
		}
		set
		{
			borders[index] = value;
		}
	}

	internal BorderSprm Left
	{
		get
		{
			return borders[1];
		}
		set
		{
			borders[1] = value;
		}
	}

	internal BorderSprm Right
	{
		get
		{
			return borders[3];
		}
		set
		{
			borders[3] = value;
		}
	}

	internal BorderSprm Top
	{
		get
		{
			return borders[0];
		}
		set
		{
			borders[0] = value;
		}
	}

	internal BorderSprm Bottom
	{
		get
		{
			return borders[2];
		}
		set
		{
			borders[2] = value;
		}
	}

	internal BorderSprm Horizontal
	{
		get
		{
			return borders[4];
		}
		set
		{
			borders[4] = value;
		}
	}

	internal BorderSprm Vertical
	{
		get
		{
			return borders[5];
		}
		set
		{
			borders[5] = value;
		}
	}

	internal BorderCollection()
	{
		this.InitializeBorders();
	}

	internal BorderCollection(PropertyCollection store)
	{
		if (store != null)
		{
			// The stored value is read as six 4-byte groups. When the key is absent, 24 zero bytes
			// are used instead, so every slot is still filled.
			byte[] array = store.GetBytes(54789);
			if (array == null)
			{
				array = new byte[24];
			}
			int num = 0;
			while (num < 6)
			{
				borders[num] = new BorderSprm(array, num * 4);
				num++;
			}
			return;
		}
		this.InitializeBorders();
	}

	private void InitializeBorders()
	{
		for (int i = 0; i < 6; i++)
		{
			borders[i] = new BorderSprm();
		}
	}
}
