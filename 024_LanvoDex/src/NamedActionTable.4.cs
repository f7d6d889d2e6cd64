/*
 * Reads and writes a table resource tagged "post" that maps integer indices to names and names
 * back to indices. ReadContent reads a fixed header of two floats, two shorts and five uints, then
 * branches on the version value. Version 2.0 reads a per-glyph index list followed by
 * length-prefixed custom names. Version 4 turns one ushort per glyph into a formatted name, and
 * versions 1.0, 2.5 and 3 stop after the header. GetName and GetIndex query the two Hashtables
 * that these branches fill, falling back to the shared standardNames array or a formatted default.
 * When idn() is true, ToBytes writes the same header fields back in read order; otherwise it
 * defers to the base class.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Both constructors pass their arguments straight to ResourceBase, but only the table constructor
/// allocates the two lookup maps.
/// </summary>
internal class NamedActionTable : ResourceBase
	{
		public const string	TableTag = "post";

		public const string	TableName = "post";

        /// <summary>
        /// Read as a float and compared exactly against 1.0, 2.0, 2.5, 3 and 4 in ReadContent.
        /// These values are exactly representable as floats, so the == tests behave as intended.
        /// </summary>
        private float version;
        private float ratio;
        private short level;
        private short mode;
        private uint position;
        private uint size;
        private uint capacity;
        private uint limit;
        private uint marker;
        /// <summary>
        /// When several indices resolve to the same name, the highest index assigned last wins,
        /// because each assignment in ReadContent overwrites the previous entry.
        /// </summary>
        private Hashtable nameToIndex;
        /// <summary>
        /// Keys are boxed int indices. GetName treats any key absent here as a cue to fall back to
        /// standardNames or the default string.
        /// </summary>
        private Hashtable indexToName;
        /// <summary>
        /// Shared by every instance and filled once by the static constructor. In version 2.0,
        /// index values from 0 to 257 are looked up here directly, and GetName uses it for any
        /// index missing from indexToName.
        /// </summary>
        internal static readonly string[] standardNames;

		static NamedActionTable()
		{
			// Each element's position in the array is the index that ReadContent and GetName use
			// to look it up, so the order of these entries matters.
			standardNames = new string[]
			{
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0),
				PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0)
			};
		}

		public NamedActionTable(ResourceOwner owner):base(owner)
		{
			// A table built from an owner starts at version 3, which ReadContent treats as
			// header-only. The two maps are not allocated by this constructor.
			this.version = 3f;
			this.position = 0u;
		}

		public NamedActionTable(ResourceTable table, uint checksum, uint offset, uint length):base(table, checksum, offset, length)
		{
			// The maps are created before any read so that ReadContent can add entries to them.
			this.nameToIndex = new Hashtable();
			this.indexToName = new Hashtable();
		}

		public float Version
		{
			// Each accessor calls idr() before reading its field, the same way GetName and
			// GetIndex do.
			get { this.idr(); return this.version; }
		}

		public float Ratio
		{
			get { this.idr(); return this.ratio; }
		}

		public short Level
		{
			get { this.idr(); return this.level; }
		}

		public short Mode
		{
			get { this.idr(); return this.mode; }
		}

		public uint Position
		{
			get { this.idr(); return this.position; }
		}

		public uint Size
		{
			get { this.idr(); return this.size; }
		}

		public uint Capacity
		{
			get { this.idr(); return this.capacity; }
		}

		public uint Limit
		{
			get { this.idr(); return this.limit; }
		}

		public uint Marker
		{
			get { this.idr(); return this.marker; }
		}

		public string GetName(int index)
		{
			this.idr();
			// Mapped entries take priority over standard names. For example, an unmapped index 5
			// returns standardNames[5], while an unmapped index past the array's end drops through
			// to the default string below.
			if (!this.indexToName.ContainsKey(index) && index < NamedActionTable.standardNames.Length)
			{
				return NamedActionTable.standardNames[index];
			}
			if (!this.indexToName.ContainsKey(index))
			{
				// The default name is returned for any index that is neither mapped nor inside
				// standardNames.
				return PdfNamedAction.b(@"H4W1[D0?", 14);
			}
			return (string)this.indexToName[index];
		}

		public int GetIndex(string name)
		{
			this.idr();
			// An unknown name returns 0, which is the same value returned for a name mapped to
			// index 0, so a caller cannot tell the two cases apart from the result alone.
			if (!this.nameToIndex.ContainsKey(name))
			{
				return 0;
			}
			return (int)this.nameToIndex[name];
		}

		internal override void ReadHeader(DataReader reader)
		{
			// Header parsing is delegated entirely to the base class.
			base.ido(reader);
		}

		protected override void ReadContent(DataReader reader)
		{
			base.__n8b940be7fb78aaa6b6567dd7(reader);
			reader.iec((long)this.idp());
			// The header fields are read in the same order that ToBytes writes them, and changing
			// one order requires changing the other to match.
			this.version = reader.ieh();
			this.ratio = reader.ieh();
			this.level = reader.iel();
			this.mode = reader.iel();
			this.position = reader.iep();
			this.size = reader.iep();
			this.capacity = reader.iep();
			this.limit = reader.iep();
			this.marker = reader.iep();
			if (this.version == 1.0)
			{
				return;
			}
			if (this.version == 2.0)
			{
				// The count read here is compared against idl().aser().ambj(). A mismatch is
				// reported through ErrorReporter.kzh, but reading continues with the count taken
				// from the data.
				ushort glyphCount = reader.ieo();
				if (glyphCount != this.idl().aser().ambj())
				{
					ErrorReporter.kzh(PdfNamedAction.b(@"H4W1[D0?", 17));
				}
				ushort[] nameIndices = new ushort[(int)glyphCount];
				ushort maxIndex = 0;
				for (int i = 0; i < glyphCount; i++)
				{
					ushort nameIndex = reader.ieo();
					// Index values of 32768 and above are reported and replaced with 0, so that
					// glyph then resolves to standardNames[0].
					if (nameIndex >= 32768)
					{
						ErrorReporter.kzh(string.Format(PdfNamedAction.b(@"H4W1[D0?", 17), i, nameIndex));
						nameIndex = 0;
					}
					nameIndices[i] = nameIndex;
					if (nameIndex > maxIndex)
					{
						maxIndex = nameIndex;
					}
				}
				// Index values above 257 point into the custom name list. For example, maxIndex
				// 260 gives customCount 3, while a maxIndex of 257 or lower gives no custom names
				// at all.
				int customCount = maxIndex > 257 ? maxIndex - 257 : 0;
				string[] customNames = new string[customCount];
				for (int i = 0; i < customCount; i++)
				{
					// Each custom name is stored as a one-byte length followed by that many bytes.
					// These names are read only after the entire index list, which matches their
					// position in the data.
					byte length = reader.ied();
					customNames[i] = reader.iec((int)length, PdfNamedAction.b(@"H4W1[D0?", 17));
				}
				for (int i = 0; i < glyphCount; i++)
				{
					int nameIndex = nameIndices[i];
					if (nameIndex >= 258 + customCount)
					{
						continue;
					}
					// The subtraction maps custom indices onto the array: nameIndex 258 becomes
					// customNames[0], and 260 becomes customNames[2].
					if (nameIndex > 257)
					{
						this.indexToName[i] = customNames[nameIndex - 257 - 1];
					}
					else
					{
						this.indexToName[i] = NamedActionTable.standardNames[nameIndex];
					}
					// The reverse map is keyed by the name just stored, so a later glyph with the
					// same name replaces the earlier index.
					this.nameToIndex[this.indexToName[i]] = i;
				}
				return;
			}
			if (this.version == 2.5 || this.version == 3f)
			{
				return;
			}
			if (this.version == 4f)
			{
				// The loop bound is re-evaluated on every iteration. One ushort is read per index
				// and formatted into that index's name.
				for (int i = 0; i < this.idl().aser().ambj(); i++)
				{
					this.indexToName[i] = string.Format(PdfNamedAction.b(@"H4W1[D0?", 17), reader.ieo());
					this.nameToIndex[this.indexToName[i]] = i;
				}
			}
		}

		internal override void ToBytes(out byte[] data, out uint checksum, out uint length)
		{
			// When idn() returns false, output comes entirely from the base ido overload and this
			// table's fields are not rewritten.
			if (!this.idn())
			{
				base.ido(out data, out checksum, out length);
				return;
			}
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				DataWriter writer = new DataWriter(memoryStream, true);
				// The write order mirrors the reads in ReadContent, and the overload of kyi is
				// selected by each field's type: float, short or uint.
				writer.kyi(this.version); 
				writer.kyi(this.ratio);
				writer.kyi(this.level);
				writer.kyi(this.mode); 
				writer.kyi(this.position);
				writer.kyi(this.size);
				writer.kyi(this.capacity);
				writer.kyi(this.limit); 
				writer.kyi(this.marker); 
				// ido receives both the writer and the stream and produces the final data,
				// checksum and length.
				this.ido(writer, memoryStream, out data, out checksum, out length);
			}
			finally
			{
				// The finally block disposes the stream even if a write or ido throws.
				if (memoryStream != null)
				{
					((IDisposable)memoryStream).Dispose();
				}
			}
		}
	}
