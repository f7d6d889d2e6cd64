/*
 * Holds the fields of a font's "hhea" table, filled by ReadFields in one fixed order and written
 * back in that same order by ToBytes. ToBytes either defers wholly to the base serialization, when
 * ije() is false, or rebuilds the table from these fields into a memory stream. The setters on
 * NumberOfHMetrics, Ascender and Descender let callers change those values before ToBytes runs.
 */
using System.IO;

internal class HheaTable : TableBase
	{
		public const string TableTag = "hhea";
		public new const string LegacyTableTag = "hhea";

		private float version;

		private ushort advanceWidthMax;

		private ushort numberOfHMetrics;

		private short ascender;

		private short descender;

		private short lineGap;

		private short minLeftSideBearing;

		private short minRightSideBearing;

		private short xMaxExtent;

		private short caretSlopeRise;

		private short caretSlopeRun;

		private short caretOffset;

		private short metricDataFormat;

		public ushort AdvanceWidthMax => advanceWidthMax;

		public ushort NumberOfHMetrics
		{
			get
			{
				return numberOfHMetrics;
			}
			set
			{
				numberOfHMetrics = value;
			}
		}

		public short Ascender
		{
			get
			{
				return ascender;
			}
			set
			{
				ascender = value;
			}
		}

		public short Descender
		{
			get
			{
				return descender;
			}
			set
			{
				descender = value;
			}
		}

		public short LineGap => lineGap;

		public HheaTable(TableRecord record)
			: base(record)
		{
			// A table built from a record starts at version 1; the other constructor leaves
			// version at 0 until ReadFields sets it.
			version = 1f;
		}

		public HheaTable(FontFile font, uint checksum, uint offset, uint length)
			: base(font, checksum, offset, length)
		{
		}

		internal override void ReadFields(TableReader reader)
		{
			reader.ijs(ijg());
			version = reader.ijx();
			ascender = reader.ijz();
			descender = reader.ijz();
			lineGap = reader.ijz();
			advanceWidthMax = reader.ijy();
			minLeftSideBearing = reader.ijz();
			minRightSideBearing = reader.ijz();
			xMaxExtent = reader.ijz();
			caretSlopeRise = reader.ikb();
			caretSlopeRun = reader.ikb();
			caretOffset = reader.ikb();
			// Four values are read and discarded here, and ToBytes writes zeros in their place, so
			// whatever they held is not carried over.
			reader.ikb();
			reader.ikb();
			reader.ikb();
			reader.ikb();
			metricDataFormat = reader.ikb();
			// The horizontal-metrics count is the last field read before the base class finishes
			// with the reader.
			numberOfHMetrics = reader.ike();
			base.ijf(reader);
		}

		internal override void ToBytes(out byte[] data, out uint checksum, out uint length)
		{
			// When ije() is false the base class produces data, checksum and length, and none of
			// the fields below are written.
			if (!ije())
			{
				base.ijf(out data, out checksum, out length);
				return;
			}
			using MemoryStream memoryStream = new MemoryStream();
			ByteWriter writer = new ByteWriter(memoryStream, true);
			// These three fields are overwritten with fixed values just before writing, so the
			// output carries 10, -100 and 100 however ReadFields set them.
			minLeftSideBearing = 10;
			minRightSideBearing = -100;
			xMaxExtent = 100;
			// The write order matches the read order in ReadFields field for field, with the four
			// zeros in the discarded slots.
			writer.led(version);
			writer.leb(ascender);
			writer.leb(descender);
			writer.leb(lineGap);
			writer.led(advanceWidthMax);
			writer.leb(minLeftSideBearing);
			writer.leb(minRightSideBearing);
			writer.leb(xMaxExtent);
			writer.led(caretSlopeRise);
			writer.led(caretSlopeRun);
			writer.led(caretOffset);
			writer.led((short)0);
			writer.led((short)0);
			writer.led((short)0);
			writer.led((short)0);
			writer.led(metricDataFormat);
			writer.leb(numberOfHMetrics);
			// The writer and stream are handed to ijf, which sets the three out parameters.
			ijf(writer, memoryStream, out data, out checksum, out length);
		}
	}
