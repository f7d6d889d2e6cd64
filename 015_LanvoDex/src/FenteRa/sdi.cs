/*
 * Holds a document's text in ᜊ as a run of pieces. pcc lists each piece's character start plus one
 * closing end entry, and compressedFlags marks pieces stored as one byte per character.
 * filePositions gives each piece's byte offset. ᜁ(ajh) rebuilds these parallel lists and the text
 * from streams, ᜀ(string) and ᜀ(long, string, bool) edit the text while keeping boundaries and
 * position tables consistent, ᜀ(ajh) writes the text and a fresh piece table back, and
 * ᜁ(long)/ᜀ(long) convert between byte offsets and character positions.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace FenteRa
{
	internal class sprᫌ
	{
        public sprᫌ()
        {
        }

        /// <summary>
        /// Returns the closing pcc entry, which is the total character count, or 0 before anything
        /// is loaded.
        /// </summary>
        public long ᜂ()
        {
            return pcc.Count > 0 ? (long)pcc[pcc.Count-1] : 0;
        }

        private ArrayList filePositions = new ArrayList();
        /// <summary>
        /// For n pieces there are n+1 entries, and the last one is the end of the text.
        /// </summary>
        internal ArrayList pcc = new ArrayList();

        private ArrayList compressedFlags = new ArrayList();

        private ArrayList propertyEntries = new ArrayList();

        /// <summary>
        /// Distinct modifier objects are kept here once each. primaryIndices and secondaryIndices
        /// hold one slot per piece that points into these lists, or -1 when the piece has none.
        /// </summary>
        private ArrayList primaryModifiers = new ArrayList();
        private ArrayList primaryIndices = new ArrayList();
        private ArrayList secondaryModifiers = new ArrayList();

        private ArrayList secondaryIndices = new ArrayList();

        private ArrayList positionTables = new ArrayList();

        public ArrayList ᜄ()
        {
            return positionTables;
        }


        internal string ᜊ = null;
		/// <summary>
		/// While true, the next ᜀ(string) replaces the text instead of appending to it.
		/// </summary>
		internal bool ᜉ = true;

        public string ᜃ()
        {
            return (string)ᜊ.Clone();
        }

        /// <summary>
        /// ᜊ, ᜉ and positionTables are left as they are.
        /// </summary>
        private void ClearTables()
        {
            filePositions.Clear();
            pcc.Clear();
            compressedFlags.Clear();
            propertyEntries.Clear();
            primaryModifiers.Clear();
            primaryIndices.Clear();
            secondaryModifiers.Clear();
            secondaryIndices.Clear();
        }

		/// <summary>
		/// Inserts str at a character position and grows or splits the piece that holds it.
		/// Example: pcc [0,10,25] with position 12 gives BinarySearch ~2, so index is 1. With
		/// matching flags and length 3, pcc becomes [0,10,28].
		/// </summary>
		public void ᜀ(long position, string str, bool compressed)
		{
			ᜊ = ᜊ.Insert((int)position, str);

			int index = pcc.BinarySearch(position);
			// A miss selects the piece starting before position. An exact hit on the closing end
			// entry steps back to the last piece.
			if (index < 0)
				index = ~index - 1;
			else if (index == pcc.Count - 1)
				index--;

			if ((bool)compressedFlags[index] == compressed)
			{
				if (index + 1 >= pcc.Count - 1)
				{
					pcc[index + 1] = (long)pcc[index + 1] + str.Length;
				}
				else
				{
					for (int i = index + 1; i < pcc.Count; i++)
						pcc[i] = (long)pcc[i] + str.Length;
				}
			}
			else
			{
				// When the flags differ, a boundary is inserted at position, and the piece's
				// modifier indices are duplicated for it. The new piece is compressed only if the
				// old one was, so an uncompressed piece never yields a compressed split.
				if (index + 1 >= pcc.Count - 1)
				{
					primaryIndices.Insert(index, primaryIndices[index]);
					secondaryIndices.Insert(index, secondaryIndices[index]);
					pcc.Insert(index + 1, position);
					compressedFlags.Insert(index + 1, (bool)compressedFlags[index] ? compressed : false);
					pcc[index + 2] = (long)pcc[index + 2] + str.Length;
				}
				else
				{
					primaryIndices.Insert(index, primaryIndices[index]);
					secondaryIndices.Insert(index, secondaryIndices[index]);

					pcc.Insert(index + 1, position);
					compressedFlags.Insert(index + 1, (bool)compressedFlags[index] ? compressed : false);

					for (int i = index + 2; i < pcc.Count; i++)
						pcc[i] = (long)pcc[i] + str.Length;
				}
			}

			// Every registered position table is shifted by the inserted length past the insertion
			// point.
			foreach (ajj item in positionTables)
				ShiftPositions(item.ᜀ(), position, str.Length);
		}

		/// <summary>
		/// Adds offset to every entry after the one at or before position. Example: [0,5,9,20] with
		/// position 6 and offset 2 gives index 1, so the result is [0,5,11,22]. When that entry is
		/// second-to-last, only the final entry moves.
		/// </summary>
		private void ShiftPositions(ArrayList list, long position, long offset)
		{
			int index = list.BinarySearch(position);
			if (index < 0)
				index = ~index - 1;

			if (index + 1 >= list.Count - 1)
			{
				list[index + 1] = (long)list[index + 1] + offset;
				return;
			}

			for (int i = index + 1; i < list.Count; i++)
				list[i] = (long)list[i] + offset;
		}

		/// <summary>
		/// Requires pcc to be non-empty, because the closing end entry is always updated.
		/// </summary>
		internal void ᜀ(string str)
		{
			if (ᜉ)
			{
				ᜊ = str;
				pcc[pcc.Count - 1] = (long)str.Length;
				ᜉ = false;

				return;
			}

			ᜊ += str;
			pcc[pcc.Count - 1] = (long)pcc[pcc.Count - 1] + str.Length;
		}

		/// <summary>
		/// Rebuilds each UTF-16 little-endian code unit from its byte pair and reports false on the
		/// first one above 255. For example, é (233) passes and € (8364) fails.
		/// </summary>
		private bool IsSingleByte()
		{
            byte[] array = System.Text.Encoding.Unicode.GetBytes(ᜊ);
            int i = 0;
            while (i < array.Length)
            {
                int j = array[i + 1] << 8 | array[i];
                if (j > 255)
                    return false;
                i += 2;
            }

			return true;
		}

		public void ᜀ(ajh str)
		{
			// A single character above 255 forces every piece to UTF-16 storage.
			if (!IsSingleByte())
			{
				for (int i = 0; i < compressedFlags.Count; i++)
					compressedFlags[i] = false;
			}

			sprᬙ table = new sprᬙ(0L);
			// Writing restarts at the first piece's old byte offset, and filePositions is refilled
			// with the new offsets.
			str.ᜅ().BaseStream.Position = (long)filePositions[0];
			filePositions.Clear();

			for (int index = 0; index < pcc.Count - 1; index++)
			{
				table.ᜁ().Add(pcc[index]);
				filePositions.Add(str.ᜅ().BaseStream.Position);

				long start = (long)pcc[index];
				long length = (long)pcc[index + 1] - (long)pcc[index];
				string text = ᜊ.Substring((int)start, (int)length);

				if ((bool)compressedFlags[index])
					str.ᜅ().Write(System.Text.Encoding.GetEncoding(1252).GetBytes(text));
				else
					str.ᜅ().Write(System.Text.Encoding.Unicode.GetBytes(text));

				vc location = new vc();
				location.ᜀ((bool)compressedFlags[index]);
				location.ᜀ((long)filePositions[index]);
				// The offset is doubled under the same test that the loader answers by halving it.
				if (location.ᜁ())
					location.ᜀ(location.ᜀ() * 2L);

				ang piece = new ang();
				piece.ᜀ(false);
				piece.ᜀ(location);

				// A primary modifier takes precedence over a secondary one.
				if ((int)primaryIndices[index] != -1)
				{
					piece.ᜀ(true);
					piece.ᜀ((spr៩)primaryModifiers[(int)primaryIndices[index]]);
				}
				else if ((int)secondaryIndices[index] != -1)
				{
					piece.ᜀ(true);
					piece.ᜀ((spr៩)secondaryModifiers[(int)secondaryIndices[index]]);
				}

				table.ᜂ().Add(piece);
			}

			// Pads to the next 512-byte boundary. For example, position 1300 is in sector 2, so
			// 1536 − 1300 = 236 zero bytes are written.
			if (str.ᜅ().BaseStream.Position % 512L != 0L)
			{
				int sector = (int)(str.ᜅ().BaseStream.Position >> 9);
				short padding = (short)(((sector + 1) << 9) - str.ᜅ().BaseStream.Position);
				str.ᜅ().Write(new byte[padding]);
			}

			// The closing end entry leaves the table with one more position than pieces.
			table.ᜁ().Add(pcc[pcc.Count - 1]);

			avq indirect = new avq();
			sprᰥ pieceTable = new sprᰥ();
			pieceTable.ᜀ(table);
			pieceTable.ᜀ((long)table.ᜀ());
			indirect.ᜁ = pieceTable;

			foreach (sprᯂ property in propertyEntries)
			{
				spr⃧ entry = new spr⃧();
				entry.ᜀ(property);
				indirect.ome.Add(entry);
			}

			str.ᜀ(indirect);
			str.ᜈ().ᜑ = ᜊ.Length;
		}

		/// <summary>
		/// Maps a byte offset to a character position. An exact hit returns that piece's start.
		/// Otherwise the byte delta inside the preceding piece is halved for UTF-16 and must not
		/// exceed the piece length. Example: filePositions [1024,…], pcc [0,100,…] and an
		/// uncompressed piece give 1124 → 50.
		/// </summary>
		public long ᜁ(long pos)
		{
			int index = filePositions.BinarySearch(pos);

			if (index < 0)
			{
				index = ~index - 1;

				long temp = pos - (long)filePositions[index];

				if (!((bool)compressedFlags[index]))
					temp /= 2;

				if (temp <= (long)pcc[index + 1] - (long)pcc[index])
				{
					long res = (long)pcc[index] + temp;

					return res;
				}
				throw new ArgumentException();
			}

			return (long)pcc[index];
		}

		/// <summary>
		/// Maps a character position to a byte offset. The closing end entry falls through to the
		/// last piece. Example: pcc [0,100,150], filePositions [1024,1300] and flags [false,true]
		/// give 120 → 1320 and 150 → 1350.
		/// </summary>
		public long ᜀ(long position)
		{
			int index = pcc.BinarySearch(position);

            if (index >= 0 && index != filePositions.Count)
				return (long)filePositions[index];

            if (index < 0)
                index = ~index;
            index--;

			long temp = position - (long)pcc[index];

			if ((bool)compressedFlags[index] == false)
				temp *= 2;

			return (long)filePositions[index] + temp;
		}

		/// <summary>
		/// A count past the stream's end is trimmed, so a truncated stream yields shorter text
		/// instead of an error.
		/// </summary>
		private static byte[] ReadPieceBytes(BinaryReader reader, long count)
		{
			if (count < 0L)
				throw new ArgumentException();

			long available = reader.BaseStream.Length - reader.BaseStream.Position;
			if (count > available)
				count = Math.Max(available, 0L);

			return reader.ReadBytes((int)count);
		}

		/// <summary>
		/// Matching uses Equals, so equal modifiers share one slot.
		/// </summary>
		private int IndexOfPrimary(sprⅰ id0)
		{
			for (int i = 0; i < primaryModifiers.Count; i++)
			{
				if (primaryModifiers[i].Equals(id0))
					return i;
			}

			return -1;
		}

		private int IndexOfSecondary(sprᶇ id0)
		{
			for (int i = 0; i < secondaryModifiers.Count; i++)
			{
				if (secondaryModifiers[i].Equals(id0))
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Clears the tables, reads the indirect structure from ᜀ() at noz, then pulls each piece's
		/// text from ᜇ(). New text is appended to ᜊ.
		/// </summary>
		public void ᜁ(ajh str)
		{
            ClearTables();
            str.ᜀ().BaseStream.Seek(str.ᜈ().noz, SeekOrigin.Begin);

            avq indirect = new avq();
            indirect.ᜉ(str.ᜀ());

            foreach (spr⃧ item in indirect.ome)
				propertyEntries.Add(item.ᜀ());

			sprᬙ arrays = indirect.ᜁ.ᜁ();

			for (int i = 0; i < arrays.ᜁ().Count - 1; i++)
			{
				pcc.Add(arrays.ᜁ()[i]);

				ang array = (ang)arrays.ᜂ()[i];
				compressedFlags.Add(array.ᜁ().ᜁ());

				int index;
                long length;

				object obj = array.ᜀ();
				if (obj == null)
				{
					primaryIndices.Add(-1);
					secondaryIndices.Add(-1);
				}
				else if (obj.GetType().Equals(typeof(sprⅰ)))
				{
					index = IndexOfPrimary((sprⅰ)obj);
					if (index == -1)
						index = primaryModifiers.Add(obj);
					primaryIndices.Add(index);
					secondaryIndices.Add(-1);
				}
				else
				{
					index = IndexOfSecondary((sprᶇ)obj);
					if (index == -1)
						index = secondaryModifiers.Add(obj);
					secondaryIndices.Add(index);
					primaryIndices.Add(-1);
				}

				length = (long)arrays.ᜁ()[i + 1] - (long)arrays.ᜁ()[i];
				// Compressed pieces sit at half the stored offset and read length bytes as code
				// page 1252. Other pieces read length×2 bytes as UTF-16.
				if (array.ᜁ().ᜁ())
				{
					str.ᜇ().BaseStream.Position = array.ᜁ().ᜀ() / 2;
					filePositions.Add(str.ᜇ().BaseStream.Position);
					// The first piece's byte offset is recorded once, when str.ᜂ() is still 0.
					if (str.ᜂ() == 0L)
						str.ᜀ(str.ᜇ().BaseStream.Position);
					byte[] input = ReadPieceBytes(str.ᜇ(), length);
					ᜊ += System.Text.Encoding.GetEncoding(1252).GetString(input);
				}
				else
				{
					str.ᜇ().BaseStream.Position = array.ᜁ().ᜀ();
					filePositions.Add(str.ᜇ().BaseStream.Position);
					if (str.ᜂ() == 0L)
						str.ᜀ(str.ᜇ().BaseStream.Position);
                    byte[] input = ReadPieceBytes(str.ᜇ(), length * 2L);
                    ᜊ += System.Text.Encoding.Unicode.GetString(input);
				}
			}

			// Appends the closing end entry after every piece has been added.
			pcc.Add(arrays.ᜁ()[arrays.ᜁ().Count - 1]);
		}
	}
}
