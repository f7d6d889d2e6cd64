/*
 * Holds the properties of one table row and turns them into sprm entries in a RecordStream and
 * back. Column widths are kept as cumulative boundary positions, so each width is the difference
 * between two neighbouring boundaries. ReadProperties must read the column definition first,
 * because that sets columnCount and creates the cellBorders array that the later readers index
 * into. WriteTo walks the same state outward with the matching codes, and the accessor pairs
 * expose the scalar settings in between.
 */
using System;
using System.Drawing;
using System.Reflection;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records;

[CLSCompliant(false)]
[DefaultMember("Item")]
internal class TableProperties
{
	#region Construction

	/// <summary>
	/// Builds a blank table of ColCount columns, with default borders and formats and one shading
	/// collection per column; each collection gets its own column index through enf(index). A
	/// negative count fails at the first array allocation.
	/// </summary>
	internal TableProperties(int ColCount)
	{
		if( ColCount > 63 )
		{
			throw new Exception(ColumnCollection.b("喆厠件义勒倗匈㸾", 19));
		}
		else
		{
			columnCount = ColCount;
			cellBorders = new CellBorders[columnCount];
			cellFormats = new CellFormat2[columnCount];
			rowFormat = new CellFormat2();
			cellSprms = new SprmCollection[columnCount];
			rowSprm = new SprmCollection();

			for( int index = 0; index < columnCount; index++ )
			{
				cellBorders[index] = new CellBorders();
				cellFormats[index] = new CellFormat2();
				cellSprms[index] = new SprmCollection();
				cellSprms[index].enf(index);
			}

			// There are columnCount + 1 boundaries, and column i spans boundaries i and i+1.
			columnWidths = new short[columnCount + 1];

			short num = 0;

			// The guard skips the division when there are zero columns, which leaves a single
			// boundary at 0.
			if( columnCount > 0 )
			{
				// The default width of 8000 is split evenly and the remainder is dropped, so for 3
				// columns num = 2666 and the boundaries are 0, 2666, 5332, 7998.
				num = (short) (8000 / columnCount);
			}

			columnWidths[0] = 0;

			for( int i = 1; i < columnCount + 1; i++ )
			{
				columnWidths[i] = (short) (columnWidths[i-1] + num);
			}
		}
	}

	/// <summary>
	/// Fills every field from the stream; ReadColumns throws ArgumentException if code 0xD608 is
	/// absent or too short.
	/// </summary>
	internal TableProperties(RecordStream sprms)
	{
		ReadProperties(sprms);
	}

	/// <summary>
	/// Leaves all arrays null; WriteColumns reads cellBorders.Length, so WriteTo needs the arrays
	/// filled first.
	/// </summary>
	internal TableProperties()
	{
	}

	#endregion Construction

	#region Methods

	/// <summary>
	/// Writes the state in a fixed order of codes; the scalar codes are the ones ReadProperties and
	/// ReadPositioningSprms read back.
	/// </summary>
	internal void WriteTo(RecordStream sprms)
	{
		byte[] b = null;

		b = new byte[]{( byte )0x6c, 0};
		sprms.__n5feceb66ffc86f38d952786c(0x9602, b);

		// The flag is stored as one byte, 1 or 0, which ReadProperties compares with 1 using a
		// default of 0.
		sprms.ydv(0x3404, IsLayoutSet() ? (byte)1 : (byte)0);

		// An indent of 0 is left out, which matches the reader's default of 0 for 0x9407.
		if( leftIndent != 0 )
		{
			sprms.__n5feceb66ffc86f38d952786c(0x9407, leftIndent);
		}

		WriteColumns(sprms);

		if( cellSpacingEnabled )
		{
			sprms.ydv(0x560B, cellSpacingEnabled);
		}

		WriteCellFormats(sprms);
		WritePositioning(sprms);

		// prlw is a type byte followed by a two-byte width; fitContents takes priority over the
		// width type.
		byte[] prlw = new byte[3];

		if( fitContents )
		{
			prlw[0] = 1;
		}
		else if( PreferredWidthType() == FtsWidth.Percentage )
		{
			prlw[0] = 2;
		}
		else
		{
			prlw[0] = 3;
		}

		// For a width of 5000 (0x1388), a little-endian machine gives the bytes 0x88, 0x13.
		byte[] width = BitConverter.GetBytes(PreferredWidth());

		// When fitting contents the width bytes stay zero.
		if( !fitContents )
		{
			prlw[1] = width[0];
			prlw[2] = width[1];
		}

		sprms.__n5feceb66ffc86f38d952786c(0xF614, prlw);

		// The reader maps a true 0x3615 to AutoFit and its absence to Fixed, so only AutoFit
		// writes the flag.
		if( layoutType == WelriTec.LayoutType.AutoFit )
		{
			sprms.ydv(0x3615, true);
		}
		else if( sprms.ydu(0x3615) )
		{
			sprms.ydq(0x3615);
		}

		WriteCellSpacings(sprms);
		sprms.__n5feceb66ffc86f38d952786c(0x941E, BottomDistance());

		if( RightDistance() != 0 )
		{
			sprms.__n5feceb66ffc86f38d952786c(0x941F, RightDistance());
		}

		// The negated flag is stored, and ReadPositioningSprms negates it again on read; the
		// default true therefore writes false.
		sprms.ydv(0x3465, !AllowAutoResize());
		WriteCellShadings(sprms);

		// A negative sharedIndex (the default -1) writes nothing. Otherwise the index fills bytes
		// 4 and 5 of the six-byte value, which is exactly where ReadProperties takes it from.
		if( sharedIndex >= 0 )
		{
			byte[] b1 = new byte[] {0, (byte)1, 15, (byte)3, 0, 0};
			byte[] b2 = BitConverter.GetBytes((UInt16) sharedIndex);
			b2.CopyTo(b1, 4);
			sprms.__n5feceb66ffc86f38d952786c(0xD633, b1);
		}

		WriteRowShading(sprms);

		// rowFormat stays null after a stream read that has no 0xD660, and it is written only when
		// gya() is not Color.Empty.
		if( rowFormat != null )
		{
			if( rowFormat.gya() != Color.Empty )
			{
				byte[] b1 = rowFormat.gyd();
				sprms.__n5feceb66ffc86f38d952786c(0xD660, b1);
			}
		}
	}

	/// <summary>
	/// The order matters: ReadColumns sets columnCount and cellBorders, ReadCellFormats and
	/// ReadCellShadings size their arrays from that count, and ReadCellSpacings writes into the
	/// borders.
	/// </summary>
	internal void ReadProperties(RecordStream sprms)
	{
		byte[] b;

		ReadColumns(sprms);
		ReadCellFormats(sprms);
		ReadCellShadings(sprms);
		ReadRowSprm(sprms);
		ReadPositioningSprms(sprms);
		IsLayoutSet(sprms.__n5feceb66ffc86f38d952786c(0x3404, (byte)0) == 1);

		b = sprms.ydr(0xD633);

		// Only a six-byte value is accepted; any other length keeps the current sharedIndex.
		if( b != null && b.Length == 6 )
		{
			sharedIndex = BitConverter.ToUInt16(b, 4);
		}

		leftIndent = sprms.ydv(0x9407, (short)0);
		fitContents = sprms.__n5feceb66ffc86f38d952786c(0x3615, false);

		// layoutType is derived only from the 0x3615 flag, so any value set earlier is replaced.
		if( fitContents )
		{
			layoutType = WelriTec.LayoutType.AutoFit;
		}
		else
		{
			layoutType = WelriTec.LayoutType.Fixed;
		}

		cellSpacingEnabled = sprms.__n5feceb66ffc86f38d952786c(0x560B, false);

		ReadCellSpacings(sprms);
	}

	/// <summary>
	/// Calculates the width of a column.
	/// </summary>
	/// <param name="index">index of the column. Starting from 0.</param>
	internal short GetColumnWidth(int index)
	{
		// The largest accepted index is Length - 2, which is the last column.
		if( index > columnWidths.Length-2 )
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("圈唿冇、义勖、戴嚩卉旧䃪嗬姭䑦启就人关壵块䡸磺池戼", 19));
		}
		// With boundaries 0, 2666, 5332, 7998, index 1 gives 5332 - 2666 = 2666.
		return (short)(columnWidths[index+1] - columnWidths[index]);
	}

	/// <summary>
	/// Sets the width of a column.
	/// </summary>
	/// <param name="index">index of the column. Starting from 0.</param>
	internal void SetColumnWidth(int index, short width)
	{
		if( index > columnWidths.Length-2 )
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("怀吏弭㭓朻㭏栯㠱歳晵斷斻头氊敾憊㹅㍇栉㡋歍挏㠑㭓栕㡗", 6));
		}
		// Only boundary index+1 moves and later boundaries stay put, so the next column absorbs
		// the change. For example, SetColumnWidth(0, 1000) on 0, 2666, 5332 leaves column 1 at
		// 4332.
		columnWidths[index+1] = (short) (width + columnWidths[index]);
	}

	/// <summary>
	/// Parses 0xD608, laid out as a count byte, then count+1 two-byte boundaries, then one
	/// cellSizeBytes border block per column.
	/// </summary>
	internal void ReadColumns(RecordStream sprms)
	{
		byte[] firstBytes = sprms.ydr(0xD608);

		if( firstBytes == null || firstBytes.Length < 1 )
		{
			throw new ArgumentException();
		}

		// The count is a single byte, so it cannot exceed 255.
		columnCount = firstBytes[0];

		if( columnCount < 1 )
		{
			throw new ArgumentException(ColumnCollection.b("崩峑喡団够崕嵟崎嵏巘崕嵟崎嵏巘崕嵟崎嵏必", 4) + columnCount + ColumnCollection.b("崎嵏巘崕嵟崎嵏凘崕嵟崎嵏巘崕嵟崎嵏冘崕嵟崎嵏巘崕嵟崎嵏吘崕嵟崎嵏", 4));
		}

		cellBorders = new CellBorders[columnCount];
		byte[] tmpBuffer = new byte[(columnCount + 1) * 2];

		// For 2 columns the header is 1 + 2*3 = 7 bytes, so the border blocks start at offset 7.
		int pos = 1 + 2 * (columnCount + 1);
		int d = 1 + 2 * (columnCount + 1);

		if( firstBytes.Length < d )
		{
			throw new ArgumentException();
		}

		for( int i = 1; i < d; i++)
		{
			tmpBuffer[i-1] = firstBytes[i];
		}

		columnWidths = new short[columnCount+1];
		// BlockCopy copies raw bytes into the shorts, so the boundaries are read in the machine's
		// byte order.
		System.Buffer.BlockCopy(tmpBuffer, 0, columnWidths, 0, tmpBuffer.Length);

		for( int i = 0; i < columnCount; i++ )
		{
			// A border block that would run past the end of the data becomes a default CellBorders
			// instead of failing.
			if( pos + cellSizeBytes <= firstBytes.Length )
			{
				cellBorders[i] = new CellBorders( firstBytes, pos );
			}
			else
			{
				cellBorders[i] = new CellBorders();
			}
			pos += cellSizeBytes;
		}
	}

	/// <summary>
	/// Builds rowFormat from 0xD660 and the per-column formats from 0xD609 and then from 0xD670 or
	/// 0xD612. The later source updates the objects the earlier one created.
	/// </summary>
	private void ReadCellFormats(RecordStream sprms)
	{
		Sprm sprm;
		byte[] gaps;
		int pos;

		sprm = sprms.ydw( 0xD660 );

		if( sprm != null )
		{
			rowFormat = new CellFormat2();

			// A two-byte value goes through cqz(), and a ten-byte value is parsed from offset 0;
			// any other length leaves a default rowFormat.
			if( sprm.crc().Length == 2 )
			{
				rowFormat.gyb(sprm.cqz());
			}
			else if( sprm.crc().Length == 10 )
			{
				rowFormat.gyb(sprm.crc(), 0);
			}
		}

		cellFormats = new CellFormat2[columnCount];

		int tmp = 0;

		while( tmp < cellFormats.Length )
		{
			cellFormats[tmp] = new CellFormat2();
			tmp++;
		}

		// 0xD609 carries two bytes per column, and columns it does not reach keep their defaults.
		gaps = sprms.ydr( 0xD609 );

		if( gaps != null )
		{
			pos = 0;

			for( int i = 0; i < columnCount && gaps.Length > pos; i++)
			{
				cellFormats[i] = new CellFormat2(BitConverter.ToInt16(gaps, pos));
				pos += 2;
			}
		}

		byte[] property = sprms.ydr(0xD670);
		gaps = sprms.ydr(0xD612);

		// 0xD670 wins over 0xD612 when both are present; WriteCellFormatSprm writes the same bytes
		// under both codes.
		if( property != null )
		{
			gaps = property;
		}

		if( gaps != null )
		{
			pos = 0;

			// Each column takes ten bytes, and parsing stops at columnCount or once the offset
			// reaches the end of the data.
			for( int i = 0; i < columnCount && gaps.Length > pos; i++)
			{
				cellFormats[i].gyb(gaps, pos);
				pos += 10;
			}
		}
	}

	/// <summary>
	/// Replaces cellSprms with an array of nulls and fills it from every 0xD632 entry; columns that
	/// no entry covers stay null.
	/// </summary>
	private void ReadCellShadings(RecordStream sprms)
	{
		cellSprms = new SprmCollection[columnCount];

		foreach( Sprm sprm in sprms )
		{
			if( sprm.crd() == 0xD632 )
			{
				byte[] data = sprm.crc();

				// Entries that are too short, or whose first column is out of range, are skipped.
				if( data == null || data.Length < 2 || data[0] >= columnCount )
				{
					continue;
				}

				byte start = data[0];
				byte end = data[1];

				if( cellSprms[start] != null )
				{
					cellSprms[start].enf(sprm);
				}
				else
				{
					cellSprms[start] = new SprmCollection(sprm);
				}

				// The end byte is exclusive. With data starting 1, 4 the sprm goes to column 1,
				// and columns 2 and 3 get enf() of column 1's collection, each with its own index
				// set.
				for( int i = start + 1; i < end && i < columnCount; i++ )
				{
					cellSprms[i] = cellSprms[start].enf();
					cellSprms[i].enf(i);
				}
			}
		}
	}

	/// <summary>
	/// Every 0xD634 entry is added to one collection; after the stream constructor rowSprm starts
	/// null, and it stays null if no such entry exists.
	/// </summary>
	internal void ReadRowSprm(RecordStream sprms)
	{
		foreach( Sprm sprm in sprms )
		{
			if( sprm.crd() == 0xD634 )
			{
				if( rowSprm != null )
				{
					rowSprm.enf(sprm);
				}
				else
				{
					rowSprm = new SprmCollection(sprm);
				}
			}
		}
	}

	private void ReadCellSpacings(RecordStream sprms)
	{
		uint[] idxes;
		idxes = new uint[columnCount];

		uint[] values;
		values = new uint[columnCount];

		uint[] values1;
		values1 = new uint[columnCount];

		uint[] values2;
		values2 = new uint[columnCount];

		// Each array stays zero-filled unless its code holds exactly columnCount * 4 bytes, so a
		// missing code gives zeros for every border.
		ReadUIntArray(sprms, 0xD61A, ref idxes);
		ReadUIntArray(sprms, 0xD61B, ref values);
		ReadUIntArray(sprms, 0xD61C, ref values1);
		ReadUIntArray(sprms, 0xD61D, ref values2);

		if( idxes == null || idxes.Length != columnCount
			|| values == null || values.Length != columnCount
			|| values1 == null || values1.Length != columnCount
			|| values2 == null || values2.Length != columnCount )
		{
			return;
		}

		// This relies on cellBorders having been created by ReadColumns earlier in ReadProperties.
		for( int i = 0; i < columnCount; i++ )
		{
			cellBorders[i].__n5feceb66ffc86f38d952786c(idxes[i]);
			cellBorders[i].wfs(values[i]);
			cellBorders[i].__n6b86b273ff34fce19d6b804e(values1[i]);
			cellBorders[i].wfx(values2[i]);
		}
	}

	private void ReadUIntArray(RecordStream sprms, int sprmCode, ref uint[] values)
	{
		byte[] data;
		data = sprms.ydr(sprmCode);

		// A length mismatch or a zero column count leaves the caller's array untouched.
		if( columnCount > 0 && data != null && data.Length == columnCount * 4)
		{
			values = new uint[columnCount];

			for( int i = 0; i < columnCount; i++ )
			{
				uint tmpLong = BitConverter.ToUInt32(data, i*4);
				values[i] = tmpLong;
			}
		}
	}

	/// <summary>
	/// Writes 0xD608 in the layout ReadColumns parses; with no borders, nothing is written.
	/// </summary>
	internal void WriteColumns(RecordStream sprms)
	{
		// columnCount is reset from cellBorders so that the count byte matches the border blocks.
		columnCount = cellBorders.Length;

		if( columnCount != 0 )
		{
			// For 2 columns: 2 * 22 + 3 = 47 bytes, which is 1 count byte, 6 boundary bytes and 40
			// border bytes.
			int l = columnCount * (cellSizeBytes + 2) + 3;
			byte[] firstBytes = new byte[l];
			byte[] bytes = new byte[columnWidths.Length * 2 + 2];
			int pos = 1 + 2 * (columnCount + 1);
			System.Buffer.BlockCopy(columnWidths, 0, bytes, 0, columnWidths.Length * 2);
			firstBytes[0] =(byte) columnCount;
			// The two extra zero bytes in bytes land at the offset handed to the first cell's
			// border block.
			bytes.CopyTo(firstBytes, 1);

			for( int i = 0; i < columnCount; i++)
			{
				// Borders are normalised just before each one is serialised.
				NormalizeBorders(i);
				cellBorders[i].ckp(firstBytes, pos);
				pos += cellSizeBytes;
			}

			sprms.__n5feceb66ffc86f38d952786c(0xD608, firstBytes);
		}
	}

	/// <summary>
	/// Returns true only when the array is non-empty and every boundary is zero; a null or empty
	/// array gives false.
	/// </summary>
	internal bool HasValidColumns()
	{
		if( columnWidths == null || columnWidths.Length < 1)
		{
			return false;
		}

		short[] tmp = columnWidths;

		for( int i = 0; i < tmp.Length; i++ )
		{
			short h = tmp[i];

			if( h != 0)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Splits the columns into batches of at most rowSizeBytes. For 50 columns the batches are 22,
	/// 22 and 6, and each batch writes all three codes.
	/// </summary>
	private void WriteCellFormats(RecordStream sprms)
	{
		int widPos = 0;
		int[] sprms1 = new int[]{0xD612, 0xD616, 0xD60C};

		while ( widPos < columnCount )
		{
			int count = rowSizeBytes;

			if( columnCount - widPos < rowSizeBytes )
			{
				count = columnCount - widPos;
			}

			foreach( int i in sprms1 )
			{
				WriteCellFormatSprm(sprms, i, widPos, count);
			}
			widPos += count;
		}
	}

	/// <summary>
	/// Writes the specified classic table sprm.
	/// </summary>
	/// <param name="sprms">The sprms that the sprm will write into.</param>
	/// <param name="sprmCode">The code of classic table sprm.</param>
	/// <param name="startIndex">Start index of the columns.</param>
	/// <param name="colCount">The count of columns which need to written.</param>
	private void WriteCellFormatSprm(RecordStream sprms, int sprmCode, int startIndex, int colCount)
	{
		// Each column contributes the ten bytes from gyd(), packed in column order.
		int endIndex = startIndex+colCount;
		byte[] tmp = new byte[colCount*10];

		int count = 0;

		for(int i = startIndex; i < endIndex; i++)
		{
			byte[] formatBytes = cellFormats[i].gyd();

			formatBytes.CopyTo(tmp, count);
			count += 10;
		}

		sprms.__n5feceb66ffc86f38d952786c(sprmCode, tmp);

		if( sprmCode == 0xD612 )
		{
			sprms.__n5feceb66ffc86f38d952786c(0xD670, tmp);
		}
	}

	/// <summary>
	/// Null collections and those for which enb() is true are skipped; the rest write under 0xD632
	/// with their column index.
	/// </summary>
	private void WriteCellShadings(RecordStream sprms)
	{
		if( cellSprms != null )
		{
			for( int i = 0; i < cellSprms.Length; i++ )
			{
				if( cellSprms[i] == null || cellSprms[i].enb() )
				{
					continue;
				}

				cellSprms[i].enf( sprms, 0xD632, i );
			}
		}
	}

	private void WriteRowShading(RecordStream sprms)
	{
		if( rowSprm != null )
		{
			if( !rowSprm.enb())
			{
				rowSprm.enf( sprms, 0xD634, 0 );
			}
		}
	}

	/// <summary>
	/// Gathers four uint values from each border and writes them under the four codes that
	/// ReadCellSpacings reads.
	/// </summary>
	private void WriteCellSpacings(RecordStream sprms)
	{
		uint[] idxes;
		idxes = new uint[columnCount];

		uint[] values;
		values = new uint[columnCount];

		uint[] values1;
		values1 = new uint[columnCount];

		uint[] values2;
		values2 = new uint[columnCount];

		for( int i = 0; i < columnCount; i++ )
		{
			idxes[i] = cellBorders[i].wgh();
			values[i] = cellBorders[i].wfw();
			values1[i] = cellBorders[i].wgi();
			values2[i] = cellBorders[i].wgj();
		}

		WriteUIntArray(sprms, 0xD61A, idxes);
		WriteUIntArray(sprms, 0xD61B, values);
		WriteUIntArray(sprms, 0xD61C, values1);
		WriteUIntArray(sprms, 0xD61D, values2);
	}

	/// <summary>
	/// Four bytes per column in BitConverter order; with zero columns nothing is written.
	/// </summary>
	private void WriteUIntArray(RecordStream sprms, int sprmCode, uint[] values)
	{
		if( columnCount > 0 )
		{
			byte[] destBytes = new byte[columnCount * 4];

			for( int i = 0; i < columnCount; i++ )
			{
				byte[] tmpBytes = BitConverter.GetBytes( values[i] );
				tmpBytes.CopyTo(destBytes, i*4);
			}

			sprms.__n5feceb66ffc86f38d952786c(sprmCode, destBytes);
		}
	}

	/// <summary>
	/// For each of the four border objects, when both ivf() and ivh() return 0xFF, ivk and ivm are
	/// also set to 0xFF.
	/// </summary>
	private void NormalizeBorders(int index)
	{
		if( cellBorders[index].wge().ivf() == 0xFF && cellBorders[index].wge().ivh() == 0xFF )
		{
			cellBorders[index].wge().ivk((byte)0xFF);
			cellBorders[index].wge().ivm((byte)0xFF);
		}

		if( cellBorders[index].wgb().ivf() == 0xFF && cellBorders[index].wgb().ivh() == 0xFF )
		{
			cellBorders[index].wgb().ivk((byte)0xFF);
			cellBorders[index].wgb().ivm((byte)0xFF);
		}

		if( cellBorders[index].wgf().ivf() == 0xFF && cellBorders[index].wgf().ivh() == 0xFF )
		{
			cellBorders[index].wgf().ivk((byte)0xFF);
			cellBorders[index].wgf().ivm((byte)0xFF);
		}

		if( cellBorders[index].wgg().ivf() == 0xFF && cellBorders[index].wgg().ivh() == 0xFF )
		{
			cellBorders[index].wgg().ivk((byte)0xFF);
			cellBorders[index].wgg().ivm((byte)0xFF);
		}
	}

	/// <summary>
	/// Writes nothing unless positioning is set; ReadPositioningSprms sets that flag.
	/// </summary>
	private void WritePositioning(RecordStream sprms)
	{
		if( !HasPositioning() )
		{
			return;
		}

		// Packs both relation values into one byte. If their byte values are 2 and 1, ((2 << 2) |
		// 1) << 4 = 0x90, which ReadPositionCode splits back into 2 (bits 6-7) and 1 (bits 4-5).
		int code = (byte)HorizontalRelation() << 2;
		code = (code | (byte)VerticalRelation()) << 4;
		sprms.ydv(0x360D, (byte)code);

		// A positive offset is written as is only for Left; named positions use the negative codes
		// that ReadHorizontalPosition maps back.
		if( HorizontalOffset() > 0 && HorizontalPosition() == WelriTec.HorizontalPosition.Left )
		{
			sprms.__n5feceb66ffc86f38d952786c(0x940E, HorizontalOffset());
		}
		else
		{
			switch (HorizontalPosition())
			{
				case WelriTec.HorizontalPosition.Center: sprms.__n5feceb66ffc86f38d952786c(0x940E, (short)(-4)); break;
				case WelriTec.HorizontalPosition.Right: sprms.__n5feceb66ffc86f38d952786c(0x940E, (short)(-8)); break;
				case WelriTec.HorizontalPosition.Inside: sprms.__n5feceb66ffc86f38d952786c(0x940E, (short)(-12)); break;
				case WelriTec.HorizontalPosition.Outside: sprms.__n5feceb66ffc86f38d952786c(0x940E, (short)(-16)); break;
				default: sprms.__n5feceb66ffc86f38d952786c(0x940E, HorizontalOffset()); break;
			}
		}

		// A positive vertical offset is written directly only when the position has the enum's
		// default value.
		if( VerticalOffset() > 0 && VerticalPosition() == default(WelriTec.VerticalPosition) )
		{
			sprms.__n5feceb66ffc86f38d952786c(0x940F, VerticalOffset());
		}
		else
		{
			switch (VerticalPosition())
			{
				case WelriTec.VerticalPosition.Top: sprms.__n5feceb66ffc86f38d952786c(0x940F, (short)(-4)); break;
				case WelriTec.VerticalPosition.Center: sprms.__n5feceb66ffc86f38d952786c(0x940F, (short)(-8)); break;
				case WelriTec.VerticalPosition.Bottom: sprms.__n5feceb66ffc86f38d952786c(0x940F, (short)(-12)); break;
				case WelriTec.VerticalPosition.Inside: sprms.__n5feceb66ffc86f38d952786c(0x940F, (short)(-16)); break;
				case WelriTec.VerticalPosition.Outside: sprms.__n5feceb66ffc86f38d952786c(0x940F, (short)(-20)); break;
				default: sprms.__n5feceb66ffc86f38d952786c(0x940F, VerticalOffset()); break;
			}
		}

		// The top distance is always written, and the left distance only when it is nonzero.
		sprms.__n5feceb66ffc86f38d952786c(0x9410, TopDistance());

		if( LeftDistance() != 0 )
		{
			sprms.__n5feceb66ffc86f38d952786c(0x9411, LeftDistance());
		}
	}

	/// <summary>
	/// Bits 6-7 select the horizontal relation and bits 4-5 the vertical one; values other than 1
	/// or 2 leave the current relation.
	/// </summary>
	private bool ReadPositionCode(byte positionCode)
	{
		bool res = true, fHidden = true;
		int vertRel, horzRel;

		horzRel = positionCode >> 6;

		switch (horzRel)
		{
			case 1: HorizontalRelation(WelriTec.HorizontalRelation.Margin); break;
			case 2: HorizontalRelation(WelriTec.HorizontalRelation.Page); break;
			default: res = false; break;
		}

		vertRel = positionCode >> 4 & 3;

		switch (vertRel)
		{
			case 1: VerticalRelation(WelriTec.VerticalRelation.Page); break;
			case 2: VerticalRelation(WelriTec.VerticalRelation.Paragraph); break;
			default: res = false; break;
		}

		// Because fHidden starts true and never changes, this always returns true, so the presence
		// of the code alone marks the table as positioned.
		return res || fHidden;
	}

	/// <summary>
	/// A positive value is an offset. The negative codes -4 to -20 name the positions. Any other
	/// value is stored as an offset and counts as positioning only when nonzero.
	/// </summary>
	private bool ReadVerticalPosition(short valFtc)
	{
		if (valFtc > 0)
		{
			VerticalOffset(valFtc);
			return true;
		}

		switch (valFtc)
		{
			case -4:  VerticalPosition(WelriTec.VerticalPosition.Top); break;
			case -8:  VerticalPosition(WelriTec.VerticalPosition.Center); break;
			case -12: VerticalPosition(WelriTec.VerticalPosition.Bottom); break;
			case -16: VerticalPosition(WelriTec.VerticalPosition.Inside); break;
			case -20: VerticalPosition(WelriTec.VerticalPosition.Outside); break;
			default:
				VerticalOffset(valFtc);
				return valFtc != 0;
		}
		return true;
	}

	private bool ReadHorizontalPosition(short valFtc)
	{
		if (valFtc > 0)
		{
			HorizontalOffset(valFtc);
			return true;
		}

		switch (valFtc)
		{
			case -4:  HorizontalPosition(WelriTec.HorizontalPosition.Center); break;
			case -8:  HorizontalPosition(WelriTec.HorizontalPosition.Right); break;
			case -12: HorizontalPosition(WelriTec.HorizontalPosition.Inside); break;
			case -16: HorizontalPosition(WelriTec.HorizontalPosition.Outside); break;
			default:
				HorizontalOffset(valFtc);
				return valFtc != 0;
		}
		return true;
	}

	/// <summary>
	/// Scans every sprm by option type; when a type repeats, the last one wins. Positioning is set
	/// if any of the three position readers returned true.
	/// </summary>
	internal void ReadPositioningSprms(RecordStream sprms)
	{
		Sprm sprm;
		bool fIfHoriz = false, fIfVert = false, fIfPosition = false;
		foreach (Sprm spr in sprms)
		{
			sprm = spr;

			switch ((WordSprmOptionType) sprm.crf())
			{
				case WordSprmOptionType.sprmTPositionCode:
				{
					fIfPosition = ReadPositionCode(sprm.cqx());
					break;
				}
				case WordSprmOptionType.sprmTFNoAllowOverlap:
				{
					AllowAutoResize(!sprm.cqw());
					break;
				}
				case WordSprmOptionType.sprmTFrameLeft:
				{
					fIfHoriz = ReadHorizontalPosition(sprm.cqz());
					break;
				}
				case WordSprmOptionType.sprmTFrameTop:
				{
					fIfVert = ReadVerticalPosition(sprm.cqz());
					break;
				}
				case WordSprmOptionType.sprmTFromTextLeft:
				{
					TopDistance(sprm.cqz());
					break;
				}
				case WordSprmOptionType.sprmTFromTextRight:
				{
					BottomDistance(sprm.cqz());
					break;
				}
				case WordSprmOptionType.sprmTFromTextBottom:
				{
					RightDistance(sprm.cqz());
					break;
				}
				case WordSprmOptionType.sprmTFromTextTop:
				{
					LeftDistance(sprm.cqz());
					break;
				}
			}
		}
		// This replaces any earlier HasPositioning value, including one set through the setter.
		HasPositioning(fIfPosition || fIfHoriz || fIfVert);
	}

	#endregion Methods

	#region Properties

	/// <summary>
	/// No bounds check; an index outside the column range throws from the array access.
	/// </summary>
	internal CellBorders GetCellBorders(int index)
	{
		return cellBorders[index];
	}

	internal CellFormat2 RowFormat()
	{
		return rowFormat;
	}

	internal CellFormat2[] CellFormats()
	{
		return cellFormats;
	}

	internal int ColumnCount()
	{
		return columnCount;
	}

	internal void ColumnCount(int value)
	{
		columnCount = value;
	}

	internal short LeftEdge()
	{
		return columnWidths[0];
	}

	/// <summary>
	/// Shifts every boundary by the same delta, which moves the table and keeps each width. For
	/// example, setting 100 on 0, 2666, 5332 gives 100, 2766, 5432.
	/// </summary>
	internal void LeftEdge(short value)
	{
		short tmp = columnWidths[0];
		columnWidths[0] = value;

		for( int tmpI = 1; tmpI < columnWidths.Length; tmpI++ )
		{
			columnWidths[tmpI] += (short) (value-tmp);
		}
	}

	internal SprmCollection[] CellSprms()
	{
		return cellSprms;
	}

	internal SprmCollection RowSprm()
	{
		return rowSprm;
	}

	internal bool IsLayoutSet()
	{
		return isLayoutSet;
	}

	internal void IsLayoutSet(bool value)
	{
		isLayoutSet = value;
	}

	internal int SharedIndex()
	{
		return sharedIndex;
	}

	internal void SharedIndex(int value)
	{
		sharedIndex = value;
	}

	internal bool FitContents()
	{
		return fitContents;
	}

	internal void FitContents(bool value)
	{
		fitContents = value;
	}

	internal LayoutType LayoutType()
	{
		return layoutType;
	}

	internal void LayoutType(LayoutType value)
	{
		layoutType = value;
	}

	internal short LeftIndent()
	{
		return leftIndent;
	}

	internal void LeftIndent(short value)
	{
		leftIndent = value;
	}

	internal bool CellSpacingEnabled()
	{
		return cellSpacingEnabled;
	}

	internal void CellSpacingEnabled(bool value)
	{
		cellSpacingEnabled = value;
	}

	internal bool IsFloating()
	{
		return isFloating;
	}

	internal void IsFloating(bool value)
	{
		isFloating = value;
	}

	internal short PreferredWidth()
	{
		return preferredWidth;
	}

	internal void PreferredWidth(short value)
	{
		preferredWidth = value;
	}

	internal FtsWidth PreferredWidthType()
	{
		return preferredWidthType;
	}

	internal void PreferredWidthType(FtsWidth value)
	{
		preferredWidthType = value;
	}

	internal bool HasPositioning()
	{
		return hasPositioning;
	}

	internal void HasPositioning(bool value)
	{
		hasPositioning = value;
	}

	internal HorizontalPosition HorizontalPosition()
	{
		return horizontalPosition;
	}

	internal void HorizontalPosition(HorizontalPosition value)
	{
		horizontalPosition = value;
	}

	internal VerticalPosition VerticalPosition()
	{
		return verticalPosition;
	}

	internal void VerticalPosition(VerticalPosition value)
	{
		verticalPosition = value;
	}

	internal short HorizontalOffset()
	{
		return horizontalOffset;
	}

	internal void HorizontalOffset(short value)
	{
		horizontalOffset = value;
	}

	internal short VerticalOffset()
	{
		return verticalOffset;
	}

	internal void VerticalOffset(short value)
	{
		verticalOffset = value;
	}

	internal HorizontalRelation HorizontalRelation()
	{
		return horizontalRelation;
	}

	internal void HorizontalRelation(HorizontalRelation value)
	{
		horizontalRelation = value;
	}

	internal VerticalRelation VerticalRelation()
	{
		return verticalRelation;
	}

	internal void VerticalRelation(VerticalRelation value)
	{
		verticalRelation = value;
	}

	internal short LeftDistance()
	{
		return leftDistance;
	}

	internal void LeftDistance(short value)
	{
		leftDistance = value;
	}

	internal short RightDistance()
	{
		return rightDistance;
	}

	internal void RightDistance(short value)
	{
		rightDistance = value;
	}

	internal bool AllowAutoResize()
	{
		return allowAutoResize;
	}

	internal void AllowAutoResize(bool value)
	{
		allowAutoResize = value;
	}

	internal short TopDistance()
	{
		return topDistance;
	}

	internal void TopDistance(short value)
	{
		topDistance = value;
	}

	internal short BottomDistance()
	{
		return bottomDistance;
	}

	internal void BottomDistance(short value)
	{
		bottomDistance = value;
	}

	#endregion

	#region Fields

	internal int cellSizeBytes = 20; // 每个单元格属性的长度

	/// <summary>
	/// Used as the maximum number of columns per batch in WriteCellFormats.
	/// </summary>
	internal int rowSizeBytes = 22;

	private int columnCount;

	private CellBorders[] cellBorders;

	private CellFormat2[] cellFormats;

	private CellFormat2 rowFormat;

	/// <summary>
	/// Cumulative column boundaries, columnCount + 1 entries, with the table's left edge at index
	/// 0.
	/// </summary>
	internal short[] columnWidths;

	/// <summary>
	/// One shading collection per column, written under 0xD632 with the column index; entries can
	/// be null after ReadCellShadings.
	/// </summary>
	private SprmCollection[] cellSprms;

	private SprmCollection rowSprm;

	private bool isLayoutSet;

	private bool fitContents;

	/// <summary>
	/// -1 means no shared index, and WriteTo then skips 0xD633.
	/// </summary>
	private int sharedIndex = -1;

	private short leftIndent;

	private bool cellSpacingEnabled;

	/// <summary>
	/// AutoFit by default, so a new table writes the 0x3615 flag unless the layout is changed.
	/// </summary>
	private LayoutType layoutType = WelriTec.LayoutType.AutoFit;

	private bool allowAutoResize = true;

	private bool isFloating;

	private bool hasPositioning;

	private short preferredWidth;

	private FtsWidth preferredWidthType;

	private HorizontalPosition horizontalPosition;

	private VerticalPosition verticalPosition;

	private short horizontalOffset;

	private short verticalOffset;

	private HorizontalRelation horizontalRelation;

	private VerticalRelation verticalRelation;

	private short leftDistance;

	private short rightDistance;

	private short topDistance;

	private short bottomDistance;

	#endregion
}
