using System;
using System.Collections;
using System.IO;

internal class LongSetSerializer : VersionedPropertyStore
{
	protected override MemoryStream CreateBuffer()
	{
		MemoryStream stream = new MemoryStream();
		stream.Write(new byte[8], 0, 8);

		IEnumerator keys = base.GetEntries().__n4e07408562bedb8b60ce05c1().GetEnumerator();
		try
		{
			while (keys.MoveNext())
			{
				long key = (long) keys.Current;
				stream.Write(VersionedPropertyStore.EncodeLong(key), 0, 4);
				PropertyValue value = base.GetEntries().__n6b86b273ff34fce19d6b804e(key);

				if (value.IsDefaultKind())
				{
					stream.WriteByte(6);
				}
				else
				{
					stream.WriteByte(2);
				}

				stream.WriteByte(0);
				stream.WriteByte(0);
				stream.WriteByte(0);

				int padding = 8 - value.Data().Length;
				while (padding > 0)
				{
					stream.WriteByte(0);
					padding--;
				}

				stream.Write(value.Data(), 0, value.Data().Length);
			}
		}
		finally
		{
			IDisposable disposable = keys as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		return stream;
	}

	// A value saved on its own is kept in the entry table under its tag, as the other property stores do
	// (NamedPropertyStore); CreateBuffer writes the table out.
	public override void SaveEntry(PropertyValue value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		GetEntries().Set(value.Tag(), value);
	}
}
