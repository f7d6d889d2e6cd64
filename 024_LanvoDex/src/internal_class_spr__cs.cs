/*
 * Models list-paragraph formatting, a three-part cell layout, a table row height and a fixed-shape
 * binary record, and turns them into output nodes or bytes. ListFormat collects a list level and
 * list id from applied property records, and Emit then builds a child node on a parent, looks up
 * style and list definitions in the document's tables, picks a numbering start and an indent, and
 * appends the level text as a further child node. TableRowHeight writes a node holding its row
 * index and its height in points. SprmRecord reads and writes five 16-bit values, of which only
 * the second varies; the other four must match fixed values or reading throws.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ListFormat: ElementBase
{
	private MergeSpan level;
	private MergeSpan listId;
	private MergeSpan styleId;
	private MergeSpan indent;
	private MergeSpan flags;

	public MergeSpan Level
	{
		get { return level; }
		set { level = value; }
	}

	public MergeSpan ListId
	{
		get { return listId; }
		set { listId = value; }
	}

	public MergeSpan StyleId
	{
		get { return styleId; }
		set { styleId = value; }
	}

	public MergeSpan Indent
	{
		get { return indent; }
		set { indent = value; }
	}

	public MergeSpan Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	/// <summary>
	/// Returns true only for the two codes it handles: the level is taken from the first operand
	/// byte, and the list id from the first two operand bytes read as an unsigned 16-bit value. Any
	/// other code returns false and leaves every field unchanged.
	/// </summary>
	internal bool ApplySprm( sprᵽ sprm )
	{
		var  sprmCode = ( SprmEnum ) sprm.ᜀ().ᜀ();
		if( sprmCode == SprmEnum.sprmPIlvl )
		{
			level = new MergeSpan( sprm.ᜃ()[ 0 ] );
			return true;
		}
		if( sprmCode == SprmEnum.sprmPIlfo )
		{
			listId = new MergeSpan( BitConverter.ToUInt16( sprm.ᜃ(),  0 ) );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Produces no property items; list data is exposed only through Attributes.
	/// </summary>
	public sprṀ[] Sprms()
	{
		return new sprṀ[ 0 ];
	}

	sprṀ[] ElementBase.ᜀ()
	{
		return this.Sprms();
	}

	/// <summary>
	/// Builds five attributes in fixed field order (level, listId, styleId, indent, flags), the
	/// last three with an extra name argument; fields never set are passed as null.
	/// </summary>
	public spr᷏[] Attributes()
	{
		var  key = 12;
		var  list = new ArrayList();
		list.Add(new spr᷏( PdfNamedAction.DecodeString( "", key ), level ) );
		list.Add(new spr᷏( PdfNamedAction.DecodeString( "", key ), listId ) );
		list.Add(new spr᷏( PdfNamedAction.DecodeString( "", key ), PdfNamedAction.DecodeString( "", key ), styleId ) );
		list.Add(new spr᷏( PdfNamedAction.DecodeString( "", key ), PdfNamedAction.DecodeString( "", key ), indent ) );
		list.Add(new spr᷏( PdfNamedAction.DecodeString( "", key ), PdfNamedAction.DecodeString( "", key ), flags ) );

		return ( spr᷏[] ) list.ToArray( typeof( spr᷏ ) );
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return this.Attributes();
	}

	internal void Emit( ContentNode parent, sprṮ document, FontProperties properties )
	{
		var  key = 13;
		var  node = new ContentNode( PdfNamedAction.DecodeString( "", key ) );
		parent.AddChild( ContentNode.GetRegistry( node ) );
		sprៀ style = null;

		// A style's properties are applied only when its kind value is 0 and it has a sub-part;
		// the size item is half the stored value, so 24 gives 12.
		if ( properties.ᜉ() != null )
		{
			style = ( sprៀ ) document.EntriesByKey()[ properties.ᜉ().ᜁ() ];
			if ( style != null && ( int ) style.ᜆ() == 0 && style.ᜇ() != null )
			{
				if ( style.ᜇ().ᜉ() != null )
				{
					style.ᜇ().ᜉ().ᜀ( node, document );
				}
				if ( style.ᜇ().ᜍ() != null )
				{
					node.AddItem( new sprḜ( PdfNamedAction.DecodeString( "", key ), FormatUtil.ᜂ( style.ᜇ().ᜍ().ᜂ() / 2f ) ) );
				}
			}
		}

		if ( properties.ᜈ() != null )
		{
			properties.ᜈ().ᜀ( node, document );
		}

		// With both list id and level set, the referenced list renders at that level. Otherwise
		// the style's resolved values supply a list key and a font index, and the matching level's
		// start value is used.
		if ( listId != null && level != null )
		{
			var  listStyle = ( StyleRef ) document.EntriesByKey()[ listId.ᜂ() ];
			listStyle.Render( node, document, level.ᜂ() );
		}
		else if ( properties.ᜉ() != null )
		{
			string[] values = ParagraphWriter2.ResolveValues( ( sprៀ ) document.StylesByIdentifier()[ properties.ᜉ().ᜁ() ], properties, document );
			var  styleRef = ( StyleRef ) document.EntriesByKey()[ values[ 0 ] ];
			// Stays -1 and is passed to Render when no level's font index matches; the loop has no
			// break, so the last match wins.
			var  start = -1;
			ArrayList levels = ( ( sprᷞ ) document.RecordsByKey()[ styleRef.Key().ᜂ() ] ).ᜉ();
			foreach ( ListLevel candidate in levels )
			{
				if ( candidate.FontIndex().ᜁ() == values[ 1 ] )
				{
					start = candidate.StartAt().ᜂ();
				}
			}
			styleRef.Render( node, document, start );
		}

		node.AddItem( new sprḜ( PdfNamedAction.DecodeString( "", key ), PdfNamedAction.DecodeString( "", key ) ) );
		var  text = "";
		// Precedence is a list-type tab stop, then the alternative value, then this default; 18 is
		// subtracted on output, so the default yields 18.
		var  indentValue = 36f;
		// Reads ListId whichever branch ran above, so ListId must be set by this point.
		var  listRef = ( StyleRef ) document.EntriesByKey()[ ListId.ᜂ() ];
		ListLevel listLevel = null;
		var  record = ( sprᷞ ) document.RecordsByKey()[ listRef.Key().ᜂ() ];
		ArrayList entries = record.ᜉ();
		// Picks the first level whose StartAt value equals Level's value; if none matches, text
		// stays empty and the default indent is kept.
		foreach ( ListLevel candidate in entries )
		{
			if ( candidate.StartAt().ᜂ() == Level.ᜂ() )
			{
				listLevel = candidate;
				break;
			}
		}

		if ( listLevel != null )
		{
			text = listLevel.LevelText().ᜂ();
		}
		var  tabFound = false;
		if ( listLevel != null && listLevel.FontProps() != null && listLevel.FontProps().ᜂ() != null && listLevel.FontProps().ᜂ().Length > 0 )
		{
			TabStop[] tabs = listLevel.FontProps().ᜂ();
			for ( int index = 0; index < tabs.Length; index++ )
			{
				TabStop tab = tabs[ index ];
				if ( tab.ᜂ() == TabStop.WtabJCValue.List )
				{
					indentValue = tab.ᜀ().ᜃ();
					tabFound = true;
					break;
				}
			}
		}
		if ( !tabFound && listLevel != null && listLevel.FontProps() != null && listLevel.FontProps().ᜀ() != null && listLevel.FontProps().ᜀ().ᜁ() != null )
		{
			indentValue = listLevel.FontProps().ᜀ().ᜁ().ᜃ();
		}

		var  indentItem = new sprḜ( PdfNamedAction.DecodeString( "", key ), FormatUtil.ᜁ( indentValue - 18f ) );
		node.AddItem( indentItem );
		var  textNode = new ContentNode( PdfNamedAction.DecodeString( "", key ) );
		sprṀ[] items = node.GetItems();
		// Translation runs only when some item carries both expected values; the first such item
		// ends the scan.
		for ( int index = 0; index < items.Length; index++ )
		{
			sprṀ item = items[ index ];
			if ( item.ᜂ() == PdfNamedAction.DecodeString( "", key ) && item.ᜃ() == PdfNamedAction.DecodeString( "", key ) )
			{
				text = TranslateText( text, PdfNamedAction.DecodeString( "", key ) );
				break;
			}
		}
		ContentNode.GetRegistry( textNode ).ᜄ( text );
		node.AddChild( ContentNode.GetRegistry( textNode ) );
	}

	/// <summary>
	/// Each character is cut to its low 8 bits before lookup, so U+0141 is looked up as 0x41; the
	/// result joins whatever the table returns for each code.
	/// </summary>
	public static string TranslateText( string text, string tableName )
	{
		var  table = CodeTable.GetByName( tableName );
		var  builder = new StringBuilder();
		foreach ( char ch in text )
		{
			int code = ch;
			code &= 255;
			builder.Append( table.ᜀ( code ) );
		}
		return builder.ToString();
	}

}

/// <summary>
/// Exposes its margin, width and provider as three property items in that order, and no attributes.
/// </summary>
internal class Alignment2: ElementBase
{
	private CellMargin margin;
	private Twips width;
	private ProviderBase provider;

	public sprṀ[] Sprms()
	{
		var  key = 1;
		var  list = new ArrayList();
		list.Add(new sprṀ( PdfNamedAction.DecodeString( "", key ), margin ) );
		list.Add(new sprṀ( PdfNamedAction.DecodeString( "", key ), width ) );
		list.Add(new sprṀ( PdfNamedAction.DecodeString( "", key ), provider ) );
		return ( sprṀ[] ) list.ToArray( typeof( sprṀ ) );
	}

	sprṀ[] ElementBase.ᜀ()
	{
		return this.Sprms();
	}

	public spr᷏[] Attributes()
	{
		return new spr᷏[ 0 ];
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return this.Attributes();
	}

}

internal class TableRowHeight: ElementBase
{
	private Twips height;

	public Twips Height
	{
		get { return height; }
		set { height = value; }
	}

	public sprṀ[] Sprms()
	{
		var  key = 1;
		return new sprṀ[]{ new sprṀ( PdfNamedAction.DecodeString( "", key ), height ) };

	}

	sprṀ[] ElementBase.ᜀ()
	{
		return this.Sprms();
	}

	public spr᷏[] Attributes()
	{
		return new spr᷏[ 0 ];
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return this.Attributes();
	}

	/// <summary>
	/// Adds a child node holding the row index as a decimal string and the height converted with
	/// ToPoints.
	/// </summary>
	internal void Write( ContentNode parent, int index )
	{
		var  key = 18;
		var  node = new ContentNode( PdfNamedAction.DecodeString( "", key ) );
		parent.AddChild( ContentNode.GetRegistry( node )  );
		node.AddItem( new sprḜ( PdfNamedAction.DecodeString( "", key ), index.ToString() ) );
		node.AddItem( new sprḜ( PdfNamedAction.DecodeString( "", key ), FormatUtil.ᜁ( height.ToPoints() ) )  );
	}

}

internal class SprmRecord: sprḭ
{
	private int payload;

	internal int Payload
	{
		get { return payload; }
		set { payload = value; }
	}

	/// <summary>
	/// Expects the sequence 0, payload, 64, 0, 10 and throws at the first mismatch; payload is
	/// stored before the last three checks, so a failed read can leave it changed.
	/// </summary>
	protected override void Read( BinaryReader reader )
	{
		var  key = 18;
		if ( ByteConverter.ReadUInt16( reader ) != 0 )
		{
			throw new Exception( PdfNamedAction.DecodeString( "", key ) );
		}
		payload = ByteConverter.ReadUInt16( reader );
		if ( ByteConverter.ReadUInt16( reader ) != 64 )
		{
			throw new Exception( PdfNamedAction.DecodeString( "", key ) );
		}
		if ( ByteConverter.ReadUInt16( reader ) != 0 )
		{
			throw new Exception( PdfNamedAction.DecodeString( "", key ) );
		}
		if ( ByteConverter.ReadUInt16( reader ) != 10 )
		{
			throw new Exception( PdfNamedAction.DecodeString( "", key ) );
		}
	}

	/// <summary>
	/// Writes the same five values in the same order that Read checks, so a written record reads
	/// back without throwing.
	/// </summary>
	protected override void Write( BinaryWriter writer )
	{
		ByteConverter.WriteUInt16( writer, 0 );
		ByteConverter.WriteUInt16( writer, payload );
		ByteConverter.WriteUInt16( writer, 64 );
		ByteConverter.WriteUInt16( writer, 0 );
		ByteConverter.WriteUInt16( writer, 10 );
	}
}
