/*
 * Holds a property bag and reads typed values from it by 64-bit key, returning null or false when
 * the key is absent. Text and byte reads fall back to the key whose low 16 bits are switched
 * between 30 and 31, so a value stored under either variant is still found. The CodePage property
 * resolves a code page from stored properties once and caches it, and ReadAuto and TryReadString
 * depend on it to choose a decoding. Explicit interface members forward to internal virtual
 * methods, most of which throw NotSupportedException unless a subclass overrides them. WriteBytes
 * and WriteText update a value in one bag and record its length in the store of a second stream.
 */
using System;
using System.Text;

/// <summary>
/// Base class for Microsoft Outlook property collections.
/// </summary>
internal abstract class StringTableBase : IActionContext
{
	#region Fields
	/// <summary>
	/// Zero means the code page is not yet resolved; CodePage fills this on first read and returns
	/// it unchanged afterwards, so a stored code page of zero would be read again on every call.
	/// </summary>
	internal int codePageCache;
	internal PropertyBag2 store;
	#endregion

	#region Methods
	public abstract void Commit(MapiProperty property);
	#endregion

	#region Constructors
	/// <summary>
	/// Starts with an empty bag of its own, while the other constructor keeps the caller's bag, so
	/// writes through either object are seen by both.
	/// </summary>
	internal StringTableBase()
	{
		store = new PropertyBag2();
	}

	internal StringTableBase(PropertyBag2 propertiesStream)
	{
		store = propertiesStream;
	}
	#endregion

	#region Properties

	public virtual PropertyBag2 GetStore()
	{
		return store;
	}

	public virtual int CodePage
	{
		get
		{
			if (codePageCache == 0)
			{
				int fallback = 20127;
				// Example: an internet code page of 50000 triggers a read of the message code
				// page, and if that is missing the value becomes 20127. A 50932 from either read
				// is replaced with 50220. With no internet code page at all, 20127 is used.
				if (TryReadInt(ConstantHolder.InternetCodePage, ref codePageCache))
				{
					if (codePageCache == 50000 && !TryReadInt(ConstantHolder.MessageCodePage, ref codePageCache))
					{
						codePageCache = fallback;
					}

					if (codePageCache == 50932)
					{
						codePageCache = 50220;
					}
				}
				else
				{
					codePageCache = fallback;
				}
			}
			return codePageCache;
		}
	}

	PropertyBag2 IActionContext.GetStore()
	{
		return store;
	}
	#endregion

	#region Methods

	/// <summary>
	/// Tries the exact key first and only then the sibling key, keeping the bits in 0xFFFF0000 and
	/// swapping type 31 for 30 or 30 for 31. For example, 0x0037001F falls back to 0x0037001E. Only
	/// one hop is made, since ReadStringAt does not fall back again.
	/// </summary>
	public string ReadText(long key, int codePage)
	{
		MapiProperty value = store.Get(key);

		if (value != null)
			return value.ReadString(codePage);

		switch (key & 0xFFFF)
		{
			case 31:
				return ReadStringAt((key & 0xFFFF0000) | 30, codePage);

			case 30:
				return ReadStringAt((key & 0xFFFF0000) | 31, codePage);

			default:
				return null;
		}
	}
	/// <summary>
	/// Uses the same one-step sibling fallback as ReadText but returns the property's bytes without
	/// decoding them.
	/// </summary>
	public byte[] ReadBytes(long key)
	{
		MapiProperty value = store.Get(key);

		if (value != null)
			return value.Data();

	    switch (key & 0xFFFF)
		{
			case 31:
				return ReadRaw((key & 0xFFFF0000) | 30);

			case 30:
				return ReadRaw((key & 0xFFFF0000) | 31);

			default:
				return null;
		}
	}

	/// <summary>
	/// For any resolved code page other than 20127 this is ReadText with that code page. Only at
	/// 20127 does it decode through the property's own ReadStringValue, trying the exact key and
	/// then the 30/31 sibling.
	/// </summary>
	public string ReadAuto(long key)
	{
		int codePage = CodePage;
		if (codePage != 20127)
		{
			return ReadText(key, codePage);
		}

		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadStringValue();
		}

		switch (key & 0xFFFF)
		{
			case 30:
				return ReadDecoded((key & 0xFFFF0000) | 31);

			case 31:
				return ReadDecoded((key & 0xFFFF0000) | 30);

			default:
				return null;
		}
	}

	/// <summary>
	/// Looks up the exact key only, with no fallback. The typed readers below follow the same
	/// pattern and return null when the key is absent.
	/// </summary>
	public string ReadStringAt(long key, int codePage)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadString(codePage);
		}

		return null;
	}

	public string ReadDecoded(long key)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadStringValue();
		}

		return null;
	}

	public byte[] ReadRaw(long key)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.Data();
		}

		return null;
	}

	public int? ReadInt(long key)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadInt32();
		}

		return null;
	}

	public long? ReadLong(long key)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadInt64();
		}

		return null;
	}

	public short? ReadShort(long key)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadInt16();
		}

		return null;
	}

	public bool? ReadBool(long key)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadBoolean();
		}

		return null;
	}

	public DateTime? ReadDate(long key)
	{
		MapiProperty value = store.Get(key);
		if (value != null)
		{
			return value.ReadDateTime();
		}

		return null;
	}

	/// <summary>
	/// Presence is checked on the exact key only, so a value reachable only through the sibling key
	/// still yields false and leaves value unchanged.
	/// </summary>
	public bool TryReadText(long key, ref string value, int codePage)
	{
		MapiProperty actual = store.Get(key);
		if (actual != null)
		{
			value = ReadText(key, codePage);
			return true;
		}

		return false;
	}

	public bool TryReadString(long key, ref string value)
	{
		MapiProperty actual = store.Get(key);
		if (actual != null)
		{
			value = ReadAuto(key);
			return true;
		}

		return false;
	}

	public bool TryReadDate(long key, ref DateTime value)
	{
		MapiProperty actual = store.Get(key);
		if (actual != null)
		{
			value = actual.ReadDateTime();
			return true;
		}

		return false;
	}

	public bool TryReadLong(long key, ref long value)
	{
		MapiProperty actual = store.Get(key);
		if (actual != null)
		{
			value = actual.ReadInt64();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Leaves value untouched when the key is missing, which CodePage relies on to keep its earlier
	/// value after a failed read.
	/// </summary>
	public bool TryReadInt(long key, ref int value)
	{
		MapiProperty actual = store.Get(key);
		if (actual != null)
		{
			value = actual.ReadInt32();
		    return true;
		}

		return false;
	}

	void IActionContext.WriteEntry(MapiProperty A_0, long key, long flags)
	{
		WriteEntry(A_0, key, flags);
	}

	/// <summary>
	/// Passes MapiProperty.DefaultKind to the internal method in place of the key it receives;
	/// WriteLink below does the same.
	/// </summary>
	void IActionContext.WriteRef(OutlookAttachment A_0, long key, long flags)
	{
		WriteRef(A_0, MapiProperty.DefaultKind, flags);
	}

	void IActionContext.WriteLink(Recipient A_0, long key, long flags)
	{
		WriteLink(A_0, MapiProperty.DefaultKind, flags);
	}

	void IActionContext.Write(long A_0, long key, long flags)
	{
		Write(A_0, key, flags);
	}

	void IActionContext.WriteTable(PropertyStreamBase A_0, long key, long flags)
	{
		WriteTable(A_0, key, flags);
	}

	void IActionContext.ReplaceEntry(MapiProperty A_0, long key, long flags)
	{
		ReplaceEntry(A_0, key, flags);
	}

	void IActionContext.RemoveKey(MsgPropertyStore A_0)
	{
		RemoveKey(A_0);
	}

	IPropertyValue IMessageComponent.LoadResource(string A_0)
	{
		return LoadResource(A_0);
	}

	internal virtual void WriteRef(OutlookAttachment A_0, long key, long flags)
	{
		throw new NotSupportedException();
	}

	internal virtual void WriteTable(PropertyStreamBase A_0, long key, long flags)
	{
		throw new NotSupportedException();
	}

	internal virtual void WriteLink(Recipient A_0, long key, long flags)
	{
		throw new NotSupportedException();
	}

	internal virtual void Write(long A_0, long key, long flags)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Stores A_0 under flags rather than key. ReplaceEntry does the same, so the two behave alike
	/// unless a subclass overrides one of them.
	/// </summary>
	internal virtual void WriteEntry(MapiProperty A_0, long key, long flags)
	{
           store.Set(flags, A_0);
	}

	internal virtual void ReplaceEntry(MapiProperty A_0, long key, long flags)
	{
		store.Set(flags, A_0);
	}

	internal virtual void RemoveKey(MsgPropertyStore A_0)
	{
		throw new NotSupportedException();
	}

	internal virtual IPropertyValue LoadResource(string A_0)
	{
		return StreamReaderFactory.GetInstance().CreateEntryForName(A_0);
	}

	/// <summary>
	/// Sets A_3 as the data under key in A_0, creating the property if it is absent. When it
	/// already existed, this object's own store entry for key is set too and must exist. A_1's
	/// store then gets a kind-6 property holding the pair A_3.Length and A_4.
	/// </summary>
	internal virtual void WriteBytes(PropertyBag2 A_0, PropertyStreamBase A_1, long key, byte[] A_3, long A_4)
	{
		MapiProperty propertyStreams = A_0.Get(key);
		if (propertyStreams == null)
		{
			MapiProperty a = new MapiProperty(key);
			a.SetRawData(A_3);
			A_0.Set(key, a);
		}
		else
		{
			propertyStreams.SetData(A_3);
			store.Get(key).SetData(A_3);
		}

		MapiProperty b = A_1.GetStore().Get(key);
		if (b == null)
		{
			MapiProperty c = new MapiProperty(key, 6);
			c.SetLongPairData(A_3.Length, A_4);
			A_1.GetStore().Set(key, c);
		}
		else
		{
			b.SetLongPairData(A_3.Length, A_4);
		}
	}

	/// <summary>
	/// Encodes value and stores those bytes under key in A_0. When A_0 already had the key, this
	/// object's store is updated as well, adding the entry if it is missing. The length recorded in
	/// A_1 adds the encoded terminator; for example, "abc" in UTF-16 gives 6 + 2 = 8, even though
	/// the terminator itself is not stored.
	/// </summary>
	internal virtual void WriteText(PropertyBag2 A_0, PropertyStreamBase A_1, long key, string value, Encoding encoding)
	{
		MapiProperty propertyStreams = A_0.Get(key);

		byte[] valueBytes = encoding.GetBytes(value);
		byte[] terminationBytes = encoding.GetBytes("\0");

		if (propertyStreams == null)
		{
			MapiProperty a = new MapiProperty(key);
			a.SetRawData(valueBytes);
			A_0.Set(key, a);
		}
		else
		{
			propertyStreams.SetData(valueBytes);
			if (!store.Contains(key))
			{
				store.Set(key, new MapiProperty(key, valueBytes));
			}
			else
			{
				store.Get(key).SetData(valueBytes);
			}
		}

		MapiProperty b = A_1.GetStore().Get(key);
		if (b == null)
		{
			MapiProperty c = new MapiProperty(key, 6);
			c.SetLongData(valueBytes.Length + terminationBytes.Length);
			A_1.GetStore().Set(key, c);
		}
		else
		{
			b.SetLongData(valueBytes.Length + terminationBytes.Length);
		}
	}
	#endregion
}
