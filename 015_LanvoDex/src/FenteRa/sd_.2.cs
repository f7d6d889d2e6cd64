/*
 * Serializes up to two parts in a fixed order, primaryPart first and then secondaryPart, with
 * partCount choosing how many are handled. Reading and writing both test the same count, so they
 * stay aligned.
 */
using System.IO;

namespace FenteRa
{
	internal class spr⃙ : sprᡸ, sprᵊ
	{
		private short partCount = 2;

		private jm primaryPart = new jm();

		private cr secondaryPart = new cr();

		public jm ᜀ()
		{
			return primaryPart;
		}

		public void ᜀ(jm value)
		{
			primaryPart = value;
		}

		/// <summary>
		/// A count of 0 or less skips both parts, and 1 handles only primaryPart.
		/// </summary>
		public void ᜀ(short value)
		{
			partCount = value;
		}

		protected override void ᜀ(BinaryReader reader)
		{
			if (partCount > 0)
				primaryPart.ᜉ(reader);

			if (partCount > 1)
				secondaryPart.ᜉ(reader);
		}

		protected override void ᜀ(BinaryWriter writer)
		{
			if (partCount > 0)
				primaryPart.ᜉ(writer);

			if (partCount > 1)
				secondaryPart.ᜉ(writer);
		}
	}
}
