/*
 * Wraps a property collection that ReadData fills from the stream and WriteData writes back, after
 * setting the header from a count of the properties. Lookups by key return null or ~0u when the
 * key is absent or the stored property has another type.
 */
using WelriTec.Core;
using WelriTec.Core.Escher;
using System.Collections.Generic;
using System.IO;

internal partial class EscherOptionsRecord : EscherRecord
{
	internal EscherUIntProperty PibProperty()
	{
		// Returns null when key 260 is missing or holds a property that is not an
		// EscherUIntProperty.
		if (!blj.ContainsKey(260))
		{
			return null;
		}
		return blj[260] as EscherUIntProperty;
	}

	internal EscherUIntProperty Property128()
	{
		EscherUIntProperty property = null;
		if (blj.ContainsKey(128))
		{
			property = (blj[128] as EscherUIntProperty);
		}
		return property;
	}

	internal EscherPropertyCollection Properties()
	{
		return blj;
	}

	internal void SetProperties(EscherPropertyCollection value)
	{
		blj = value;
	}

	internal EscherOptionsRecord()
		: base(MSOFBT.msofbtOPT, 3)
	{
		blj = new EscherPropertyCollection();
	}

	protected override void ReadData(Stream stream)
	{
		blj.Clear();
		blj.a(stream, x().g());
	}

	protected override void WriteData(Stream stream)
	{
		// The header is set before the properties are written, from a count that leaves out
		// properties whose c() is 1000 or more.
		x().b(GetPropertyCount());
		blj.a(stream);
	}

	internal override EscherRecord CloneRecord()
	{
		EscherOptionsRecord b = new EscherOptionsRecord();
		EscherProperty val = null;
		using (IEnumerator<EscherProperty> enumerator = ((IEnumerable<EscherProperty>)blj.Values).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				val = enumerator.Current;
				b.blj.a(val);
			}
		}
		return b;
	}

	internal override void ReleaseResources()
	{
		base.ReleaseResources();
		if (blj != null)
		{
			blj.Clear();
			// After this call, Properties() returns null.
			blj = null;
		}
	}

	public uint GetPropertyValue(int key)
	{
		// ~0u equals uint.MaxValue. It is returned both for a missing key and for a property that
		// is not an EscherUIntProperty.
		uint num = ~0u;
		if (!Properties().ContainsKey(key))
		{
			return num;
		}
		EscherUIntProperty obj = Properties()[key] as EscherUIntProperty;
		if (obj == null)
		{
			return num;
		}
		return obj.b();
	}

	public byte[] GetComplexPropertyData(int key)
	{
		if (Properties().ContainsKey(key))
		{
			// This is a direct cast, so a property under this key that is not an
			// EscherComplexProperty throws InvalidCastException instead of yielding null.
			EscherComplexProperty complexProperty = (EscherComplexProperty)Properties()[key];
			return complexProperty.b();
		}
		return null;
	}

	private int GetPropertyCount()
	{
		int num = 0;
		object current;
		using (IEnumerator<EscherProperty> enumerator = ((IEnumerable<EscherProperty>)blj.Values).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				current = enumerator.Current;
				EscherProperty val = current as EscherProperty;
				if (val.c() >= 1000)
				{
					continue;
				}
				num++;
			}
			return num;
		}
	}
}
