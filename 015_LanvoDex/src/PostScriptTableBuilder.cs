/*
 * Handles one PostScript value per AddTable call, dispatching on its PSObjectTypeEnum: non-null
 * names go to Host.ᜀ, and Int and Real values go to hmtxTable.ᜀ as doubles. Other types are
 * skipped. An IStreamHolder host is deactivated first and, unless enabled, receives the bytes
 * between the two ᜆ() results.
 */
using System;
using LanvoDex.General.Paper.Font.Type1;
using LanvoDex.General.Paper.Font.PostScript.Objects;
using LanvoDex.General.Paper.Font.PostScript.Tokenizers;
using LanvoDex.General.Paper.Encryption;
using LanvoDex.General.Paper.Font.PostScript.Parsers;

internal class PostScriptTableBuilder : sprẾ
{
	protected override void AddTable(spr⃗ table)
	{
		// The cast throws unless the table is a ByteEncoder, such as ParseTable returns.
		ByteEncoder encoder = (ByteEncoder)table;
		IStreamHolder holder = Host as IStreamHolder;
		int start = encoder.ᜆ();
		if (holder != null)
		{
			holder.IsActive = false;
		}
		switch (encoder.ᜁ())
		{
			case PSObjectTypeEnum.Name:
			{
				string name = encoder.ᜃ();
				if (name != null)
				{
					Host.ᜀ(name);
				}
				else
				{
					RegisterName(name);
				}
				break;
			}
			case PSObjectTypeEnum.Int:
				hmtxTable.ᜀ((double)encoder.ᜂ());
				break;
			case PSObjectTypeEnum.Real:
				hmtxTable.ᜀ(encoder.ᜀ());
				break;
		}
		int end = encoder.ᜆ();
		if (holder == null || holder.IsEnabled)
		{
			return;
		}
		for (int i = start; i < end; i++)
		{
			holder.Buffer.WriteByte(encoder.ᜈ().ᜀ(i));
		}
	}

	protected override spr⃗ ParseTable(ByteArrayStream stream)
	{
		return new ByteEncoder(stream);
	}
}
