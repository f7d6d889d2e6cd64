/*
 * Holds a table of mt entries whose extra sprᩳ data lives in a separate data stream at the offset
 * stored in ᜂ, where uint.MaxValue marks an entry with no data.
 */
using System.IO;

	internal class ExternalDataTable : bo
	{
		internal readonly BinaryReader dataReader;

		internal ExternalDataTable() : base(12)
		{
		}

		internal ExternalDataTable(sprᷪ fib, BinaryReader dataReader, BinaryReader tableReader) : this()
		{
			this.dataReader = dataReader;
			ᜀ(tableReader, fib.ᝃ.fru);
		}

		internal mt this[int index]
		{
			get
			{
				return (mt)ᜊ(index);
			}
		}

		protected override object ᜀ(BinaryReader reader)
		{
			mt result = new mt(reader);
			if (result.ᜂ != uint.MaxValue)
			{
				// Seeks the data reader to the stored offset before reading, so the order in which
				// entries are read does not matter.
				dataReader.BaseStream.Seek(result.ᜂ, SeekOrigin.Begin);
				result.ᜅ = new sprᩳ(dataReader);
			}
			return result;
		}

		/// <summary>
		/// Writes each non-empty entry's data at the writer's current position and records that
		/// offset. Empty entries get uint.MaxValue, and every entry's ᜄ is set to uint.MaxValue.
		/// </summary>
		internal void WriteData(BinaryWriter writer)
		{
			for (int i = 0; i < ᜆ(); i++)
			{
				mt entry = this[i];
				entry.ᜄ = uint.MaxValue;
				if (entry.ᜅ.ᜃ().Length <= 0)
				{
					entry.ᜂ = uint.MaxValue;
					continue;
				}
				entry.ᜂ = (uint)writer.BaseStream.Position;
				entry.ᜅ.ᜀ(writer);
			}
		}
	}
