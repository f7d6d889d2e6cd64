/*
 * Reads a record that must open with a header accepted by aes.ᜀ against the template built here,
 * then reads the ᜁ body and the pbn value after it. Writing emits only the body and pbn.
 */
using System;
using System.IO;

namespace FenteRa
{
	internal class sprᩤ : sprᡸ
	{
		public sprṕ ᜁ;
		internal long pbn = 0;

		internal sprᩤ()
		{
			ᜁ = new sprṕ();
		}

		public static aes ᜀ()
		{
			aes str = new aes();

			str.ᜃ(0);
			str.ᜂ(15);
			str.ᜁ((short)0);
			str.ᜁ(0xF00D);
			str.ᜀ(4L);

			return str;
		}

		protected override void ᜀ(BinaryReader reader)
		{
			// When the header check fails, an exception is thrown before any body bytes are
			// consumed.
			if (aes.ᜀ(ᜀ(), reader) == false)
				throw new Exception(LanvoDex.Actions.PdfNamedAction.b("   f                b x    @     @      l  d  uf    c", 2));

			ᜁ.ᜉ(reader);
			pbn = spr᳗.ᜂ(reader);
		}

		protected override void ᜀ(BinaryWriter writer)
		{
			ᜁ.ᜉ(writer);
            spr᳗.ᜀ(writer, pbn);
		}
	}
}
