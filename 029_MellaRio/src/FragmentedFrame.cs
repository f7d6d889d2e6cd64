/*
 * Writes records with tag 2150 in two modes: paged fragment data from PageWriter2, or timing data
 * from RecordBuilder. Each Configure method creates the helper that its matching Write method
 * reads, so it must be called first. Every record is laid out the same way: the tag, a short
 * length equal to the payload plus the 14-byte header, the header, then the payload. Header byte
 * 12 is 2 on the first fragment record, 6 on continuation records and 1 on the timing record.
 */
using System;
using System.Collections;

internal class FragmentedFrame : PacketBase
{
	#region 构造
	private short m_headerLength;
	private PageWriter2 m_pages;
	private RecordBuilder m_builder;
	public FragmentedFrame()
	{
		//设置Tag编号
		Tag(2150);
		this.m_headerLength = 14;
	}
	#endregion

	internal void ConfigureFragments( WorkbookContext context, ChunkSet chunks )
	{
		this.m_pages = new PageWriter2( context, m_headerLength );
		this.m_pages.WriteNodes( chunks );
	}

	internal void WriteFragments( BinaryStreamWriter writer )
	{
		int length;
		// With no Offsets the whole payload goes in one record; otherwise Offsets[0] sets the
		// length of the first record.
		if ( m_pages.Offsets == null )
		{
			length = m_pages.Size();
		}
		else
		{
			length = (int)m_pages.Offsets[0];
		}

		writer.Write( Tag() );
		writer.Write( (short)(length + m_headerLength) );
		byte[] header = new byte[m_headerLength];
		header[0] = 0x66;
		header[1] = 8;
		header[12] = 2;
		writer.Write( header );
		writer.Write( m_pages.Payload(), length );

		ArrayList pages = m_pages.GetPages();
		if ( pages == null )
		{
			return;
		}

		// Continuation records reuse the same header buffer with only byte 12 changed.
		header[12] = 6;
		for ( int i = 0; i < pages.Count; i++ )
		{
			byte[] page = (byte[])pages[i];
			// Page i uses Offsets[i+1] when that entry exists, else its full length. For example,
			// with two offsets and two pages, page 0 writes Offsets[1] bytes and page 1 writes all
			// of its bytes.
			if ( i + 1 >= m_pages.Offsets.Count )
			{
				length = page.Length;
			}
			else
			{
				length = (int)m_pages.Offsets[i + 1];
			}
			writer.Write( Tag() );
			writer.Write( (short)(length + m_headerLength) );
			writer.Write( header );
			writer.Write( page, length );
		}
	}

	internal void ConfigureTiming( ShapeCollection shapes )
	{
		this.m_builder = new RecordBuilder();
		this.m_builder.Build( shapes );
	}

	internal void WriteTiming( BinaryStreamWriter writer )
	{
		writer.Write( Tag() );
		writer.Write( (short)(m_builder.Length + m_headerLength) );
		byte[] header = new byte[m_headerLength];
		header[0] = 0x66;
		header[1] = 8;
		header[12] = 1;
		writer.Write( header );
		writer.Write( m_builder.Payload() );
	}
}
