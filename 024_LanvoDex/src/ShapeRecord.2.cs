/*
 * Reads and writes one binary shape record: a properties segment, two kind bytes, 16 data bytes,
 * several numeric fields, a length-prefixed UTF-16 name and an optional trailing entry. ReadBody
 * and WriteRecords walk the fields in the same order, so a change to one must be mirrored in the
 * other. When writing, the properties segment is rebuilt from CreateDefaultOptions plus the kind
 * and name length, and records linked through a header entry are written one after another.
 */
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
	internal class ShapeRecord : RecordBase
	{
		private Msobliptype shapeType;
		private Msobliptype shapeKind;
		private long shapeId;
		private EntryItem header;
		private long flags;
		private string name;
		private byte[] data;
		private HeaderSegment properties;
		private long left;
		private int depth;
		private byte[] extension;

		internal Msobliptype ShapeType
		{
			get { return this.shapeType; }
			set { this.shapeType = value; }
		}

		internal Msobliptype ShapeKind
		{
			get { return this.shapeKind; }
			set { this.shapeKind = value; }
		}

		internal long ShapeId
		{
			get { return this.shapeId; }
			set { this.shapeId = value; }
		}

		internal EntryItem Header
		{
			get { return this.header; }
			set { this.header = value; }
		}

		internal long Flags
		{
			get { return this.flags; }
			set { this.flags = value; }
		}

		internal string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		internal byte[] Data
		{
			get { return this.data; }
			set { this.data = value; }
		}

		internal HeaderSegment Properties
		{
			get { return this.properties; }
			set { this.properties = value; }
		}

		internal long Left
		{
			get { return this.left; }
			set { this.left = value; }
		}

		internal int Depth
		{
			get { return this.depth; }
			set { this.depth = value; }
		}

		public byte[] Extension
		{
			get { return this.extension; }
			set { this.extension = value; }
		}

		/// <summary>
		/// Builds a new buffer with a fixed sequence of values; WriteRecords starts from a fresh
		/// copy for every record it writes.
		/// </summary>
		public static ValueBuffer CreateDefaultOptions()
		{
			ValueBuffer a = new ValueBuffer();
			a.vmv(2);
			a.vms((short)0);
			a.vms((short)1);
			a.vms((short)2);
			a.vms((short)3);
			a.vms((short)4);
			a.vms((short)5);
			a.vms((short)6);
			a.vms((short)7);
			a.vms((short)17);
			a.vms((short)18);
			a.vmt(61447);
			return a;
		}

		protected override void ReadBody(BinaryReader A_0)
		{
			// Properties must already exist here; the constructor supplies an empty segment.
			this.Properties.__n5feceb66ffc86f38d952786c(A_0);
			this.ShapeKind = (Msobliptype)BinaryHelper.hym(A_0);
			this.ShapeType = (Msobliptype)BinaryHelper.hym(A_0);
			this.Data = A_0.ReadBytes(16);
			this.Depth = BinaryHelper.hyo(A_0);
			this.Left = BinaryHelper.hyn(A_0);
			this.ShapeId = BinaryHelper.hyn(A_0);
			this.Flags = BinaryHelper.hyn(A_0);
			// This byte and the two bytes after the name length are read and discarded;
			// WriteRecords writes zeros at the same positions to keep both layouts aligned.
			A_0.ReadByte();
			short number = BinaryHelper.hym(A_0);
			A_0.ReadBytes(2);
			// Name bytes are decoded as UTF-16; when writing, a trailing null character is
			// appended and counted in the length, so it is trimmed from a read name.
			this.Name = Encoding.Unicode.GetString(A_0.ReadBytes((int)number)).TrimEnd('\0');
			// The trailing entry is read only when EntryItem.vns returns true; otherwise Header
			// stays as it was.
			if (EntryItem.vns(A_0))
			{
				this.Header = new EntryItem();
				this.Header.__n5feceb66ffc86f38d952786c(A_0);
			}
		}

		private void WriteRecords(BinaryWriter A_0)
		{
			ShapeRecord times = this;
			// Each pass writes one record; when the header entry yields another ShapeRecord, the
			// loop moves on to it instead of writing the entry, so a chain is written without
			// recursion.
			while (times != null)
			{
				short number = 0;
				byte[] bytes = null;
				if (times.Name.Length > 0)
				{
					// For "Ab", the string plus its terminator is 3 UTF-16 units, so bytes holds 6
					// and number is 6.
					bytes = Encoding.Unicode.GetBytes(times.Name + '\0');
					number = (short)bytes.Length;
				}
				ValueBuffer b = ShapeRecord.CreateDefaultOptions();
				b.vmt((short)times.ShapeKind);
				// Adds 36 to the name byte count, so "Ab" gives 42 and an empty name gives 36.
				b.vms((long)(number + 36));
				// Replaces any properties read earlier with the segment built here.
				times.Properties = b.vmt();
				times.Properties.__n06de973bb45531d52cdbd483(A_0);
				// Only the low 8 bits of each kind value are written.
				BinaryHelper.hym(A_0, (short)(byte)times.ShapeKind);
				BinaryHelper.hym(A_0, (short)(byte)times.ShapeType);
				A_0.Write(times.Data);
				BinaryHelper.hym(A_0, times.Depth);
				BinaryHelper.hym(A_0, times.Left);
				BinaryHelper.hym(A_0, times.ShapeId);
				BinaryHelper.hym(A_0, times.Flags);
				A_0.Write((byte)0);
				BinaryHelper.hym(A_0, number);
				A_0.Write(new byte[2]);
				if (number > 0 && bytes != null)
				{
					A_0.Write(bytes);
				}
				// A missing header ends the chain.
				if (times.header == null)
				{
					return;
				}
				ShapeRecord next = times.header.vmm() as ShapeRecord;
				if (next == null)
				{
					times.header.__n06de973bb45531d52cdbd483(A_0);
					return;
				}
				times = next;
			}
		}

		protected override void WriteBody(BinaryWriter A_0)
		{
			this.WriteRecords(A_0);
		}

		/// <summary>
		/// Starts with an empty name so WriteRecords can read its length, and with an empty
		/// properties segment for ReadBody to fill.
		/// </summary>
		public ShapeRecord()
		{
			this.name = "";
			this.properties = new HeaderSegment();
		}
	}
