/// <summary>
/// Represents a named value owned by an EntryCollection7, carrying a kind, an id held in flags, and
/// a hidden marker. Bit 0x1000000 of flags marks a companion entry, and BaseFlags strips that bit.
/// GetResolvedText scans the owner for a companion whose base equals this entry's full flags. The
/// typed accessors unbox Value directly and throw InvalidCastException for any other stored type.
/// </summary>
internal class TableEntry
{
	private EntryCollection7 owner;

	private EntryKind scope;

	private int flags;

	private string name;

	private object entryValue;

	private bool hidden;

	internal TableEntry(EntryCollection7 owner, EntryKind scope, int flags, string name, object value, bool hidden)
	{
		this.owner = owner;
		this.scope = scope;
		this.flags = flags;
		this.name = name;
		entryValue = value;
		this.hidden = hidden;
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public object Value
	{
		get
		{
			return entryValue;
		}
		set
		{
			// Only the setter rejects null. The constructor stores any value, and GetValueKind
			// throws for null or unsupported types.
			if (value == null)
			{
				throw new System.ArgumentNullException("\u0015\u000b\u0012");
			}
			entryValue = value;
		}
	}

	public bool HasResolvedText()
	{
		return GetResolvedText() != null;
	}

	public string GetResolvedText()
	{
		for (int i = 0; i < owner.Count; i++)
		{
			TableEntry entry = owner.GetAt(i);
			if (entry.HasLinkFlag() && entry.BaseFlags == Flags)
			{
				// For entries made by AddReference, this returns the stored reference string, not
				// the cell text.
				return (string)entry.Value;
			}
		}
		return null;
	}

	public ValueKind GetValueKind()
	{
		if (entryValue is string)
		{
			return ValueKind.String;
		}
		if (entryValue is double)
		{
			return ValueKind.Double;
		}
		if (entryValue is bool)
		{
			return ValueKind.Boolean;
		}
		if (entryValue is int)
		{
			return ValueKind.Number;
		}
		if (entryValue is System.DateTime)
		{
			return ValueKind.DateTime;
		}
		if (entryValue is byte[])
		{
			return ValueKind.Blob;
		}
		// uint maps to Number just like int, and AsInt32 and AsInt64 accept both.
		if (entryValue is uint)
		{
			return ValueKind.Number;
		}
		throw new System.Exception("\u0015\u000b\u0012");
	}

	public bool IsHidden
	{
		get
		{
			return hidden;
		}
	}

	internal int Flags
	{
		get
		{
			return flags;
		}
	}

	internal int BaseFlags
	{
		get
		{
			// -16777217 is ~0x1000000, so 0x1000005 gives 5.
			return flags & -16777217;
		}
	}

	internal bool HasLinkFlag()
	{
		return (flags & 0x1000000) != 0;
	}

	internal EntryKind Scope
	{
		get
		{
			return scope;
		}
	}

	public override string ToString()
	{
		switch (GetValueKind())
		{
		case ValueKind.Double:
			return ((double)entryValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
		case ValueKind.DateTime:
			// The short date format follows the current culture, unlike the invariant format used
			// for doubles.
			return ((System.DateTime)entryValue).ToShortDateString();
		case ValueKind.Boolean:
			if ((bool)entryValue)
			{
				return "\u0015\u000b\u0012";
			}
			return "\u0015\u000b\u0012";
		case ValueKind.Number:
			return entryValue.ToString();
		case ValueKind.String:
			return (string)entryValue;
		case ValueKind.Blob:
			return entryValue.ToString();
		default:
			throw new System.Exception("\u0015\u000b\u0012");
		}
	}

	public int AsInt32()
	{
		if (Value is uint)
		{
			// In an unchecked context, uint values above int.MaxValue wrap negative: 4294967295
			// becomes -1.
			return (int)(uint)Value;
		}
		return (int)Value;
	}

	internal long AsInt64()
	{
		if (Value is uint)
		{
			return (uint)Value;
		}
		return (int)Value;
	}

	public double AsDouble()
	{
		// This is exact unboxing: a stored int throws here rather than converting.
		return (double)Value;
	}

	public System.DateTime AsDateTime()
	{
		return (System.DateTime)Value;
	}

	public bool AsBoolean()
	{
		return (bool)Value;
	}

	internal TableEntry Clone()
	{
		// The clone is shallow, so owner and value stay shared with the source.
		return (TableEntry)MemberwiseClone();
	}
}
