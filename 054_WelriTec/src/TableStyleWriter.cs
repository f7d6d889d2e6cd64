/*
 * Gathers table-style values keyed by numeric property id through SetValue, converting each to a
 * string, and Write then emits them as name–value pairs inside one ᜊ…ᜉ block. When entries were
 * supplied, Write nests a second block holding one child per entry, whose three fields are turned
 * into strings by the StyleResolver. propertyCount decides whether anything is written, so every
 * SetValue call must come before Write.
 */
using WelriTec.Collections;

internal class TableStyleWriter
{
	private PropertyWriter writer;

	private StyleResolver resolver;

	private string editAs;

	private int propertyCount;

	private string intValue1;

	private string intValue2;

	private string intValue3;

	private string intValue4;

	private string arrayValue;

	private string binaryValue1;

	private string binaryValue2;

	private StyleEntry[] entries;

	internal string EditAs
	{
		get
		{
			return this.editAs;
		}
	}

	internal TableStyleWriter(StyleResolver resolver, PropertyWriter writer)
	{
		this.writer = writer;
		this.resolver = resolver;
	}

	internal void SetValue(int propertyId, object value)
	{
		// Every call is counted, including unknown ids; the 1280 case undoes its increment, so
		// setting only EditAs leaves the count at 0 and Write emits nothing.
		this.propertyCount++;
		switch (propertyId)
		{
			case 1280:
			{
				// EditAs is exposed only through the property and is not written by Write.
				this.editAs = sprᤧ.ᜀ((WelriTec.EditAs)value);
				this.propertyCount--;
				break;
			}
			case 1281:
			{
				this.intValue1 = IntFormatter.ᜍ((int)value);
				break;
			}
			case 1284:
			{
				this.entries = (StyleEntry[])value;
				break;
			}
			case 1285:
			{
				this.intValue2 = IntFormatter.ᜍ((int)value);
				break;
			}
			case 1286:
			{
				this.intValue3 = IntFormatter.ᜍ((int)value);
				break;
			}
			case 1287:
			{
				this.intValue4 = IntFormatter.ᜍ((int)value);
				break;
			}
			case 1288:
			{
				this.arrayValue = ArrayConverter.ᜀ((int[])value);
				break;
			}
			case 1340:
			{
				this.binaryValue1 = DeflateHelper.ᜀ(value);
				break;
			}
			case 1341:
			{
				this.binaryValue2 = DeflateHelper.ᜀ(value);
				break;
			}
		}
	}

	internal void Write()
	{
		if (this.propertyCount <= 0)
		{
			return;
		}
		this.writer.ᜊ(ColumnCollection.b("", 6));
		this.writer.ᜁ(ColumnCollection.b("", 6), ColumnCollection.b("", 6));
		this.writer.ᜁ(ColumnCollection.b("", 6), this.intValue1);
		this.writer.ᜁ(ColumnCollection.b("", 6), this.intValue2);
		this.writer.ᜁ(ColumnCollection.b("", 6), this.intValue3);
		this.writer.ᜁ(ColumnCollection.b("", 6), this.intValue4);
		this.writer.ᜁ(ColumnCollection.b("", 6), this.arrayValue);
		this.writer.ᜁ(ColumnCollection.b("", 6), this.binaryValue1);
		this.writer.ᜁ(ColumnCollection.b("", 6), this.binaryValue2);
		// The nested block is written only for a non-null, non-empty entries array.
		if (this.entries != null && this.entries.Length > 0)
		{
			this.writer.ᜊ(ColumnCollection.b("", 6));
			this.writer.ᜁ(ColumnCollection.b("", 6), ColumnCollection.b("", 6));
			StyleEntry[] entryArray = this.entries;
			for (int i = 0; i < entryArray.Length; i++)
			{
				StyleEntry entry = entryArray[i];
				this.writer.ᜊ(ColumnCollection.b("", 6));
				this.writer.ᜁ(ColumnCollection.b("", 6), ColumnCollection.b("", 6));
				this.writer.ᜁ(ColumnCollection.b("", 6), this.resolver.ᜀ(entry.ᜀ));
				this.writer.ᜁ(ColumnCollection.b("", 6), this.resolver.ᜀ(entry.ᜁ));
				this.writer.ᜁ(ColumnCollection.b("", 6), this.resolver.ᜀ(entry.ᜂ));
				// Closes the per-entry block; the next two calls close the entries block and the
				// outer block, matching each ᜊ.
				this.writer.ᜉ();
			}
			this.writer.ᜉ();
		}
		this.writer.ᜉ();
	}
}
