/*
 * Each override of the base writer's hooks passes one value to the session object held in jwg,
 * using ColumnCollection.b with a fixed key as the first argument. Every write method goes through
 * jwg, so BindSession has to run before any of them. WriteRecipients writes one group per
 * recipient from source.ifl(), opened with ntu and closed with ntv.
 */
using System.Text;
using WelriTec;
using WelriTec.Collections;

internal class RecipientDataWriter : PropertyWriterBase
{
	internal void BindSession(StorageContext context, WriteSession session)
	{
		// jwg is assigned before jwf runs, and the write methods depend on this assignment.
		jwg = session.__nb17ef6d19c7a5b1ee83b907c();
		jwf(context, (PropertyStore)session);
	}

	protected override void WriteTitle(string value)
	{
		int key = 18;
		jwg.nui(ColumnCollection.b("", key), value);
	}

	protected override void WriteSubject(string value)
	{
		int key = 13;
		jwg.nui(ColumnCollection.b("", key), value);
	}

	protected override void WriteFilePath(string value)
	{
		int key = 15;
		jwg.nui(ColumnCollection.b("", key), value);
	}

	protected override void WriteRecipientFlag(RecipientSource source)
	{
		int key = 12;
		jwg.nui(ColumnCollection.b("", key), ValueConverter.ylb(source.ifj(), false));
		// When iff() is true, a second nuk entry with 1 follows the nui value.
		if (source.iff())
		{
			jwg.nuk(ColumnCollection.b("", key), 1);
		}
	}

	protected override void WriteRecipients(RecipientSource source)
	{
		int key = 2;
		foreach (OdsoRecipientData recipient in source.ifl())
		{
			jwg.ntu(ColumnCollection.b("", key));
			// Only inactive recipients get the nuk entry with 0. Active recipients write nothing
			// for this flag.
			if (!recipient.Active)
			{
				jwg.nuk(ColumnCollection.b("", key), 0);
			}
			jwg.nuh(ColumnCollection.b("", key), recipient.Column, 0);
			jwg.nuh(ColumnCollection.b("", key), recipient.Hash, 0);
			byte[] uniqueTag = recipient.UniqueTag;
			// A null UniqueTag leaves the entry out. Otherwise the bytes are decoded as UTF-16
			// text.
			if (uniqueTag != null)
			{
				jwg.nui(ColumnCollection.b("", key), Encoding.Unicode.GetString(uniqueTag, 0, uniqueTag.Length));
			}
			jwg.ntv();
		}
	}

	public RecipientDataWriter()
	{
	}
}
