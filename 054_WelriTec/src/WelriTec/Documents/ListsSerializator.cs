/*
 * Converts list definitions and list overrides between a document's ListStyleCollection and the
 * binary list sections located through a FileInformationBlock. Reading fills the collection from
 * three sections in a fixed order: list definitions with their levels, overrides with their
 * levels, then the list-name table. It then links paragraph styles to the lists their properties
 * refer to. Writing emits the same three sections and stores each one's start position and byte
 * length back into the FileInformationBlock. Read and Write keep the reader or writer and the
 * block in fields, so each must set up that state before any helper runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;

namespace WelriTec.Documents {

	/// <summary>
	/// This class reads/writes list entries from/to binary.
	/// </summary>
	internal class ListsSerializator
	{
		#region Fields
		/// <summary>
		/// Property keys looked up in paragraph and character formats for list level, list index,
		/// paragraph bidi, picture id and picture bullet flags.
		/// </summary>
		private const int ListLevelKey			= 1110;
		private const int ListIndexKey			= 1120;
		private const int ParagraphBidiKey		= 1560;
		private const int PictureIdKey			= 480;
		private const int PictureBulletFlagsKey	= 490;
		/// <summary>
		/// Prefix stripped from a style id before ApplyList stores it as a level's paragraph style
		/// name.
		/// </summary>
		private const string StyleIdPrefix		= "StyleId";

		/// <summary>
		/// Maps a 1-based override index to the generated override name.
		/// ReadListOverrideFormattings fills it and ApplyList reads it; the dictionary is the one
		/// passed to Read.
		/// </summary>
		Dictionary<int, string>	m_listOverrideFormattingNames;
		/// <summary>
		/// Maps a list definition id, as text, to the 1-based position of that list among those
		/// read; ReadLists creates it when it is first needed.
		/// </summary>
		Dictionary<string, int>	m_listIndexes;
		readonly ListStyleCollection			m_lists;
		readonly SubDocument				m_subDocument;
		readonly StyleEscher				m_listStyleEscher;
		readonly ListEscherConverter		m_escherConverter;
		FileInformationBlock	m_fib;
		BinaryReader			m_reader;
		BinaryWriter			m_writer;
		/// <summary>
		/// Style name to style id map supplied to Read. It resolves level paragraph styles and is
		/// passed on to the character property converter.
		/// </summary>
		Dictionary<string, int>	name2id;
        internal static bool debugger;

		/// <summary>
		/// Replaced in the constructor by the collection's count. Lists read from the file are
		/// appended after the existing ones, so the i-th list read sits at this offset plus i.
		/// </summary>
		private int m_defaultListsCount = 2;
		#endregion

		#region Constructor
		internal ListsSerializator( DocumentSerializer doc, PrlReader reader, ListStyleCollection lists,
			SubDocument subDoc )
		{
			m_lists				= lists;
            m_defaultListsCount = m_lists.Count;
			m_subDocument		= subDoc;
			// The StyleEscher decodes and encodes level paragraph properties; the
			// ListEscherConverter handles level character properties.
			m_listStyleEscher	= new StyleEscher( null, reader );
			m_escherConverter	= new ListEscherConverter( doc, reader );
		}
		#endregion

		#region Public methods
		
		internal void Read( FileInformationBlock fib, BinaryReader reader, Dictionary<string, int> name2id, Dictionary<int, string> id2name )
		{
			this.name2id			= name2id;
			m_listOverrideFormattingNames	= id2name;
			m_fib					= fib;
			m_reader				= reader;
			// Order matters. Overrides need m_listIndexes built by ReadLists, and
			// RestoreLinksWithStyles needs the list-name and override-name maps that the two
			// preceding steps fill.
			ReadLists();
			ReadListOverrideFormattings();
			ReadListNames();
			RestoreLinksWithStyles();
		}

		internal void Write( FileInformationBlock fib, BinaryWriter writer )
		{
			m_fib		= fib;
			m_writer	= writer;
			// Each offset is the stream position just before its section is written, so the three
			// sections sit back to back. The FIB records where each starts and how many bytes its
			// writer reported.
			m_fib.RgFcLcb.PlcfLst.Offset		= (int)m_writer.BaseStream.Position;
			m_fib.RgFcLcb.PlcfLst.Length		= WriteLists();
			m_fib.RgFcLcb.PlfLfo.Offset			= (int)m_writer.BaseStream.Position;
			m_fib.RgFcLcb.PlfLfo.Length			= WriteListOverrides();
			m_fib.RgFcLcb.SttbListNames.Offset	= (int)m_writer.BaseStream.Position;
			m_fib.RgFcLcb.SttbListNames.Length	= WriteListNames();
		}

		/// <summary>
		/// Attaches list formatting to paragraph styles whose properties carry a list index. This
		/// covers both the current properties and a tracked format revision.
		/// </summary>
		void RestoreLinksWithStyles()
		{
            //	go over all the styles in the document
            foreach ( Style style in m_lists.Document.Styles )
            {
                if ( !( style is ParagraphStyle ) )
                    continue;

                if ( style.ParaPr.IsPropertyModified( ListIndexKey ) )
                {
                    int listIndex = (int)style.ParaPr.GetValue( ListIndexKey );
                    // Level defaults to 0 when only the list index is set.
                    int levelNumber = 0;
                    if ( style.ParaPr.IsPropertyModified( ListLevelKey ) )
                        levelNumber = (int)style.ParaPr.GetValue( ListLevelKey );
                    ApplyList( ( style as ParagraphStyle ).ListFormat, listIndex, levelNumber, style.StyleId );
                }

                // When the revised paragraph format also names a list, a separate ListFormat
                // carries that list. It is wrapped in a revision with the paragraph revision's
                // author and time, so the style's current list and its revised list stay distinct.
                if ( style.ParaPr.IsChangedFormat && style.ParaPr.FormatRevision.GetFormat().IsPropertyModified( ListIndexKey ) )
                {
                    ParagraphFormat format = style.ParaPr.FormatRevision.GetFormat() as ParagraphFormat;
                    int listIndex = (int)format.GetValue( ListIndexKey );
                    int levelNumber = 0;
                    if ( format.IsPropertyModified( ListLevelKey ) )
                        levelNumber = (int)format.GetValue( ListLevelKey );

                    ListFormat listFormat = new ListFormat( style.Document, style as ParagraphStyle );
                    ( style as ParagraphStyle ).ListFormat.FormatRevision = new ListFormatRevision( listFormat,
                        style.ParaPr.FormatRevision.GetAuthor(), style.ParaPr.FormatRevision.GetDateTime() );
                    listFormat.IsChangedFormat = true;
                    ApplyList( listFormat, listIndex, levelNumber, style.StyleId );
                }
            }
		}

		/// <summary>
		/// Index 0 marks the format as an empty list and stops. Otherwise the index serves as a key
		/// into ListStyleNames and as the 1-based override index into
		/// m_listOverrideFormattingNames. A missing name leaves listName empty, and the style is
		/// applied only when FindByName returns a list.
		/// </summary>
		private void ApplyList( ListFormat listFormat, int listIndex, int levelNumber, string styleId )
		{
			if ( listIndex == 0 )
			{
				listFormat.IsEmptyList = true;
				return;
			}

			string listName = String.Empty;
			if ( m_lists.ListStyleNames.ContainsKey( listIndex.ToString() ) )
				listName = m_lists.ListStyleNames[ listIndex.ToString() ];

			if ( m_lists.FindByName( listName ) != null )
				listFormat.ApplyStyle( listName );

			if ( m_listOverrideFormattingNames != null && m_listOverrideFormattingNames.ContainsKey( listIndex ) )
				listFormat.LFOStyleName = m_listOverrideFormattingNames[ listIndex ];

			listFormat.ListLevelNumber = levelNumber;

			// Example: style id "StyleId12" becomes paragraph style name "12". The name is set
			// only when the level number resolves to a current level.
			if ( listFormat.CurrentListLevel != null )
				listFormat.CurrentListLevel.ParaStyleName = styleId.Replace( StyleIdPrefix, String.Empty );
		}

		#endregion

		#region Private methods

		#region Reading
		/// <summary>
		/// Read microsoft word's "ListTable" object.
		/// </summary>
        private void ReadLists()
        {
            // A zero-length section means there is no list table, and the reader is not moved.
            if ( m_fib.RgFcLcb.PlcfLst.Length == 0 )
                return;

            // The table holds a 16-bit list count, then all fixed list headers, then every list's
            // level data. Headers and levels are therefore read in two passes.
            m_reader.BaseStream.Position = m_fib.RgFcLcb.PlcfLst.Offset;
            int count = m_reader.ReadInt16();

            for ( int i = 0; i < count; ++i )
                m_lists.Add( ReadOneList() );

            if ( m_listIndexes == null )
                m_listIndexes = new Dictionary<string, int>();

            for ( int i = 0; i < count; ++i )
            {
                ListStyle list = m_lists[ m_defaultListsCount + i ];
                // If a level has no valid text, reading stops there. The remaining lists keep
                // default level values and get no list type or name.
                if ( !ReadListLevels( list ) )
                    return;

                SetListType( list );
                string listId = list.ListDefId.ToString();
                // Only the first list with a given definition id is recorded, with the value i +
                // 1.
                if ( !m_listIndexes.ContainsKey( listId ) )
                    m_listIndexes.Add( listId, i + 1 );
            }
        }

		/// <summary>
		/// Reads one fixed list header: a 32-bit id, a 32-bit template code, nine 16-bit style ids,
		/// a flags byte and a skipped byte. Level data is read later by ReadLists.
		/// </summary>
		private ListStyle ReadOneList()
		{
			int lsid = m_reader.ReadInt32();
			int tplc = m_reader.ReadInt32();	//	TemplateID

			int[] styleIds = new int[9];
			bool noStyles = true;
			for ( int i = 0; i < 9; ++i )
			{
				styleIds[i] = m_reader.ReadInt16();
				if ( styleIds[i] != 0 )
					noStyles = false;
			}

			// When every style id is zero, all nine become 4095, the same value WriteOneList
			// stores for levels without a paragraph style.
			if ( noStyles )
				for ( int i = 0; i < 9; ++i )
					styleIds[i] = 4095;

			int mix = m_reader.ReadByte();
			m_reader.ReadByte();

            // Bit 1 is checked before bit 16, so a flags value of 17 yields SingleLevel.
            ListLevelsType llt;
            if ( ( mix & 1 ) != 0 )
                llt = ListLevelsType.SingleLevel;
            else if ( ( mix & 16 ) != 0 )
                llt = ListLevelsType.HybridMultiLevel;
            else
                llt = ListLevelsType.MultiLevel;
	
			ListStyle retStyle = new ListStyle( m_lists.Document, lsid, llt, tplc );
			int LevelsStandardCount = GetStandardCount( llt );
			
            for ( int j = 0; j < LevelsStandardCount; ++j )
                retStyle.Levels.Add( new ListLevel( m_lists.Document ) );

			// Each level's style id is matched against name2id by linear search. The first name
			// with that id is used; levels with no match get no paragraph style name.
			for ( int j = 0; j < retStyle.Levels.Count; ++j )
			{
				foreach ( KeyValuePair<string, int> name in name2id )
				{
					if ( name.Value == styleIds[j] )
					{
						retStyle.Levels[j].ParaStyleName = name.Key;
						break;
					}
				}
			}
			
			return retStyle;
		}

		/// <summary>
		/// Stops at the first level without valid text and returns false, so ReadLists can abandon
		/// the remaining lists.
		/// </summary>
		private bool ReadListLevels( ListStyle list )
		{
			for ( int i = 0; i < list.Levels.Count; ++i )
			{
				if ( !ReadOneListLevel( list.Levels[i] ) )
					return false;
			}
			return true;
		}

		/// <summary>
		/// A list is Bulleted only when every level uses the Bullet pattern, and one non-bullet
		/// level makes it Numbered. In both branches the name is PropertiesMapping.BookmarkStart
		/// followed by a new GUID, so each list read gets a unique name.
		/// </summary>
		private void SetListType( ListStyle list )
		{
			if ( list.Levels != null )
			{
				list.ListType = ListType.Bulleted;
				foreach ( ListLevel lvl in list.Levels )
				{
					if ( lvl.PatternType != ListPatternType.Bullet )
					{
						list.ListType = ListType.Numbered;
						break;
					}
				}
			}

			if ( list.ListType == ListType.Numbered )
				list.Name	= String.Format( "{0}{1}", ( PropertiesMapping.BookmarkStart ), Guid.NewGuid().ToString() );
			else
				list.Name	= ( PropertiesMapping.BookmarkStart ) + Guid.NewGuid().ToString();

			// IsSimple holds only for a list with exactly one level.
			list.IsSimple = list.Levels != null && list.Levels.Count == 1;
		}

		/// <summary>
		/// Level count for a list kind: 1 for SingleLevel, 9 for the two multi-level kinds; any
		/// other value throws.
		/// </summary>
		private int GetStandardCount( ListLevelsType type )
		{
			switch ( type )
			{
				case ListLevelsType.SingleLevel:	return 1;
				case ListLevelsType.MultiLevel:		return 9;
				case ListLevelsType.HybridMultiLevel: return 9;
				default: throw new InvalidOperationException("CodeEntry.msgWrongListLevelTypeException");
			}
		}

        private void ReadListNames()
        {
            // Reads the string table located by SttbListNames into a local collection.
            StringCollection stringCol = new StringCollection();
            SttbSerializator.Read( m_reader, m_fib.RgFcLcb.SttbListNames, stringCol );
        }

        /// <summary>
        /// Reads one level record in this order: start value, pattern, flags, nine skipped bytes,
        /// follow character, two legacy values, two property block sizes, a restart byte and a
        /// reserved byte. The paragraph block, character block and level text follow. Returns
        /// whether valid text was present.
        /// </summary>
        private bool ReadOneListLevel( ListLevel ilvl )
        {
            ilvl.SetStartAt( m_reader.ReadInt32() );
            ilvl.PatternType = ( ListPatternType ) m_reader.ReadByte();
            int mix = m_reader.ReadByte();

            // The low two bits are the number alignment; bits 4 through 128 are single flags,
            // mirrored by WriteOneList(ListLevel, int).
            ilvl.NumberAlignment = ( ListNumberAlignment ) ( mix & 3 );

			ilvl.IsLegalStyleNumbering	= ( mix & 4 ) != 0;
			bool noRestart = ( mix & 8 ) != 0;
			ilvl.IsPrev = ( mix & 16 ) != 0;
            ilvl.IsPrevSpace = ( mix & 32 ) != 0;
            ilvl.Word6Legacy = ( mix & 64 ) != 0;
            ilvl.IsTentative = ( mix & 128 ) != 0;

            // These nine bytes are the placeholder position table that GetBytes produces on write.
            // The reader recomputes positions from the text instead.
            m_reader.ReadBytes( 9 );
            ilvl.FollowCharacter = ( FollowCharacterType ) m_reader.ReadByte();
            ilvl.LegacySpace = m_reader.ReadInt32();
            ilvl.LegacyIndent = m_reader.ReadInt32();

			int cbGrpprlChpx	= m_reader.ReadByte();
			int cbGrpprlPapx	= m_reader.ReadByte();
			int restartLimit	= m_reader.ReadByte() - 1;
			m_reader.ReadByte();

			// NoRestartByHigher is set only when the no-restart flag is on and the stored restart
			// byte is 1, making restartLimit 0.
			if ( noRestart && restartLimit == 0 )
				ilvl.NoRestartByHigher = true;

			// The paragraph block precedes the character block in the stream, although the
			// character size is read first.
			GrpprlReader codedPAPX	= new GrpprlReader( m_reader, cbGrpprlPapx );
			m_listStyleEscher.ApplyPropModifiers( codedPAPX.GetPrls(), ilvl.ParagraphFormat, null );

			// In a Word97BiDi file, a level without an explicit bidi setting is marked bidi while
			// character properties move into the paragraph format. The bidi entry is then removed,
			// so it is not kept as an explicit property.
			if ( m_fib.NFib == NFibEnum.Word97BiDi && !ilvl.ParagraphFormat.IsPropertyModified( ParagraphBidiKey ) )
			{
				ilvl.ParagraphFormat.IsBidi = true;
				PapxSerializator.ApplyChpxPropertiesToPapx( ilvl.ParagraphFormat );
				ilvl.ParagraphFormat.Remove( ParagraphBidiKey );
			}
			else
				PapxSerializator.ApplyChpxPropertiesToPapx( ilvl.ParagraphFormat );

			GrpprlReader codedCHPX	= new GrpprlReader( m_reader, cbGrpprlChpx );
			m_escherConverter.ApplyChpx( codedCHPX.GetPrls(), ilvl.CharacterFormat, null, name2id );

			// The length is peeked and the stream rewound two bytes so ReadUnicodeString reads the
			// length itself; XstHelper decides whether a string is present.
			ushort textLength = m_reader.ReadUInt16();
			m_reader.BaseStream.Position -= 2;
			bool hasText = XstHelper.IsValid( m_reader, textLength );

			if ( hasText )
			{
				String s0 = SprmReader.ReadUnicodeString( m_reader, true, false );

				// Text is used only if it passes IsValidLevelText, has at most 30 characters and
				// contains no U+FFFF. Otherwise the level's text properties stay unchanged, while
				// hasText remains true.
				if ( ListLevel.IsValidLevelText( s0 ) && s0 != null && s0.Length <= 30 && s0.IndexOf( '\uFFFF' ) < 0 )
				{
					for ( int i = 0; i < 9; ++i )
						s0 = s0.Replace( ( (char)i ).ToString(), String.Format( "%{0}", i + 1 ) );

					if ( ilvl.PatternType == ListPatternType.Bullet )
					{
						ilvl.BulletCharacter = s0;
					}
					else
					{
						ilvl.LevelText = s0;
						// The level's own placeholder is %n with n = LevelNumber + 1. Example:
						// level 0 with text "(%1)" finds index 1, giving prefix "(" and, from
						// index 3, suffix ")".
						int placeholder = s0.IndexOf( "%" + ( ilvl.LevelNumber + 1 ).ToString() );

						// Without its own placeholder, the whole text becomes the prefix, or
						// prefix and suffix are cleared for empty text. NoLevelText tells the
						// writer to omit the placeholder.
						if ( placeholder == -1 )
						{
							ilvl.NoPlaceholder = true;
							if ( String.IsNullOrEmpty( s0 ) )
							{
								ilvl.NumberPrefix = null;
								ilvl.NumberSufix = null;
							}
							else
								ilvl.NumberPrefix = s0;
							ilvl.NoLevelText = true;
						}
						else
						{
							ilvl.NumberPrefix = s0.Substring( 0, placeholder );
							ilvl.NumberPrefix = ReplaceEscapeSymbols( ilvl.NumberPrefix );
							// Skips the two placeholder characters, which relies on n being a
							// single digit.
							int suffixStart = placeholder + 2;
							ilvl.NumberSufix = s0.Substring( suffixStart, s0.Length - suffixStart );
						}
					}
				}
			}

			// Picture bullet attributes are converted into PicBulletId whether or not text was
			// read.
			PictureBullet( ilvl );
			return hasText;
		}

		private void ReadListOverrideFormattings()
		{
			// Like the list table, this section holds a 32-bit count, then all fixed override
			// headers, then all override level blocks. Levels are therefore read in a second loop
			// after every header.
			if ( m_fib.RgFcLcb.PlfLfo.Length == 0 )
				return;

			m_reader.BaseStream.Seek( m_fib.RgFcLcb.PlfLfo.Offset, SeekOrigin.Begin );

			int lfoCount = m_reader.ReadInt32();
			List<ListOverrideStyle> overrides = new List<ListOverrideStyle>();

			for ( int i = 0; i < lfoCount; ++i )
			{
				ListOverrideStyle listOverride = ReadOneListOverride();
				overrides.Add( listOverride );
				// The key is one less than the current ListStyleNames count. Example: with three
				// names present the key is "2"; each added name raises the count, so successive
				// overrides get successive keys.
				string key = ( m_lists.ListStyleNames.Count - 2 + 1 ).ToString();
				string listId = listOverride.GetListId().ToString();
				bool hasList = m_listIndexes != null && m_listIndexes.ContainsKey( listId );

				// An override that redefines levels is registered with the subdocument and its
				// name stored under index i + 1; Dictionary.Add throws if that index is already
				// present. Either way, when its list id was read, the key maps to the name of the
				// list found through m_listIndexes.
				if ( listOverride.GetLevelCount() > 0 )
				{
					m_subDocument.AddListOverride( listOverride );
					m_listOverrideFormattingNames.Add( i + 1, listOverride.Name );
					if ( hasList )
						m_lists.ListStyleNames.Add( key, m_lists[ m_listIndexes[ listId ] + 1 ].Name );
					// The style index is the ListStyleNames count after any add above.
					listOverride.SetStyleIndex( m_lists.ListStyleNames.Count );
				}
				else if ( hasList )
				{
					m_lists.ListStyleNames.Add( key, m_lists[ m_listIndexes[ listId ] + 1 ].Name );
				}
			}

			for ( int i = 0; i < overrides.Count; ++i )
				ReadOverrideLevels( overrides[i] );
		}

		/// <summary>
		/// Reads a 16-byte override header: list id, two skipped 32-bit values, the overridden
		/// level count capped at 9, and three skipped bytes. This matches what WriteListOverrides
		/// and WriteListOverride emit.
		/// </summary>
		private ListOverrideStyle ReadOneListOverride()
		{
			int lsid = m_reader.ReadInt32();
			ListOverrideStyle listOverride = new ListOverrideStyle( m_lists.Document, lsid );
			listOverride.Name = ( PropertiesMapping.BookmarkStart ) + Guid.NewGuid().ToString();
			m_reader.ReadInt32();
			m_reader.ReadInt32();
			int len = Math.Min( (int)m_reader.ReadByte(), 9 );
			listOverride.SetLevelCount( len );
			m_reader.ReadByte();
			m_reader.ReadByte();
			m_reader.ReadByte();
			return listOverride;
		}

		private void ReadOverrideLevels( ListOverrideStyle listOverride )
		{
			// Skips the 32-bit value that WriteOverrideLevels writes as UInt32.MaxValue, then
			// reads one record per overridden level.
			m_reader.ReadInt32();
			for ( int i = 0; i < listOverride.GetLevelCount(); ++i )
				ReadOverrideLevel( listOverride );
		}

		private void ReadOverrideLevel( ListOverrideStyle listOverride )
		{
			int startAt	= m_reader.ReadInt32();
			int mix		= m_reader.ReadByte();
			// The low four bits give the level slot. Bit 16 marks a start-at override and bit 32 a
			// formatting override, which is followed by a full level record.
			int lvl		= mix & 15;

			OverrideLevelFormat format = new OverrideLevelFormat( m_lists.Document );
			listOverride.GetOverrideLevels().SetLevel( lvl, format );
			format.OverrideListLevel = new ListLevel( m_lists.Document );
			format.OverrideListLevel.SetOwner( format );
			format.StartAt = startAt;
			format.OverrideStartAtValue = ( mix & 16 ) != 0;
			format.OverrideFormatting = ( mix & 32 ) != 0;
			format.FormatOriginal = m_reader.ReadInt16();
			format.FormatReserved = m_reader.ReadByte();

			if ( format.OverrideFormatting )
				ReadOneListLevel( format.OverrideListLevel );
		}

		/// <summary>
		/// PicBulletId is set only when both attributes exist and the Active flag is on. Both
		/// attributes are always removed, so they never remain as ordinary character properties;
		/// WritePictureBullet restores them before writing.
		/// </summary>
		private static void PictureBullet( ListLevel ilvl )
		{
			object bulletFlags	= ilvl.CharacterFormat.GetValue( PictureBulletFlagsKey );
			object pictureId	= ilvl.CharacterFormat.GetValue( PictureIdKey );
			if ( bulletFlags != null && pictureId != null && ( (PictureBulletFlags)bulletFlags & PictureBulletFlags.Active ) != 0 )
				ilvl.PicBulletId	= (Int16)(int)pictureId;

			ilvl.CharacterFormat.Remove( PictureBulletFlagsKey );
			ilvl.CharacterFormat.Remove( PictureIdKey );
		}
		#endregion
		
		#region Writing

		private int WriteLists()
		{
			// Writes nothing and returns 0 when the collection or its definitions are empty.
			if ( m_lists.Count == 0 )
				return 0;
			if ( m_lists.ListDefinitions == null )
				return 0;
			if ( m_lists.ListDefinitions.Count == 0 )
				return 0;

			int start = (int)m_writer.BaseStream.Position;
			m_writer.Write( (Int16)m_lists.ListDefinitions.Count );	//	size of the List section

			for ( int i = 0; i < m_lists.ListDefinitions.Count; ++i )
			{
				// Each definition's id is written as i + 1, which ReadOneList reads back as the
				// list id.
				m_writer.Write( i + 1 );
				WriteOneList( m_lists.ListDefinitions[i] );
			}

			// The length is taken before the level data, so it covers only the count and list
			// headers; the level records follow directly.
			int length = (int)m_writer.BaseStream.Position - start;

			for ( int i = 0; i < m_lists.ListDefinitions.Count; ++i )
				WriteListLevels( m_lists.ListDefinitions[i] );

			return length;
		}

		/// <summary>
		/// Writes the header after the list id: template code, nine 16-bit style indexes, and a
		/// 16-bit flags value. Its low byte is the flags byte ReadOneList reads, and its high byte
		/// is the byte it skips.
		/// </summary>
		private void WriteOneList( ListStyle list )
		{
			m_writer.Write( list.TemplateCode );

			for ( int i = 0; i < 9; ++i )
			{
				// 4095 is written for levels beyond Levels.Count and for levels without a
				// paragraph style name.
				int styleId = 4095;
				string styleName = i < list.Levels.Count ? list.Levels[i].ParaStyleName : String.Empty;
				if ( !String.IsNullOrEmpty( styleName ) )
					styleId = list.Document.Styles.GetStyleIndex( styleName );
				m_writer.Write( (short)styleId );
			}

			int mix = 0;
			switch ( list.ListLevelsType )
			{
				case ListLevelsType.SingleLevel:
					mix |= 1;
					break;
				// A MultiLevel list gets the single-level bit when IsSimple or when it has one
				// level, bit 16 when IsHybrid, and no bit otherwise.
				case ListLevelsType.MultiLevel:
					if ( list.IsSimple )
						mix |= 1;
					else if ( list.IsHybrid )
						mix |= 16;
					else if ( list.Levels.Count == 1 )
						mix |= 1;
					break;
				case ListLevelsType.HybridMultiLevel:
					mix |= 16;
					break;
				default:
					throw new InvalidOperationException( "CodeEntry.msgWrongListLevelTypeException" );
			}

			m_writer.Write( (ushort)mix );
		}

		private void WriteListLevels( ListStyle list )
		{
			for ( int i = 0; i < list.Levels.Count; ++i )
				WriteOneList( list.Levels[i], i );
		}

		/// <summary>
		/// Writes a level record in the layout ReadOneListLevel reads; override levels use the same
		/// method.
		/// </summary>
		private void WriteOneList( ListLevel ilvl, int ilvlIndex )
		{
			m_writer.Write( ilvl.StartAt );
			m_writer.Write( (Byte)ilvl.PatternType );
			{
				int mix = 0;
				mix |= (byte)ilvl.NumberAlignment;	//	can be 0, 1, and 2
				mix |=	(ilvl.IsLegalStyleNumbering ?	4 : 0);
				mix |=	(ilvl.NoRestartByHigher ?		8 : 0);
				mix |=	(ilvl.IsPrev ?					16 : 0);
				mix |=	(ilvl.IsPrevSpace ?				32 : 0);
				mix |=	(ilvl.Word6Legacy ?				64 : 0);
				mix |=	(ilvl.IsTentative ?				128 : 0);

                m_writer.Write( (Byte)mix );
			}

			string prefix;

            if ( ilvl.PatternType == ListPatternType.Bullet )
            {
                prefix = ilvl.BulletCharacter;
            }
            else
            {
                prefix = ( ilvl.NumberPrefix != null && ilvl.NumberPrefix.Length > 0 ) ?
                    ReplaceEscapes( ilvl.NumberPrefix ) : String.Empty;

                if ( !ilvl.NoLevelText && ilvl.NumberSufix != null )
                    prefix = prefix + Convert.ToChar( ilvlIndex ) + ilvl.NumberSufix;
                else if ( ilvl.PatternType == ListPatternType.None )
                    prefix = ilvl.LevelText;
            }

			// The replaced control characters exclude 0 to 8, so placeholder characters survive.
			// GetBytes then yields the nine-byte position table that the reader skips.
			prefix				= ReplaceEscapeSymbols( prefix );
			Byte[] bprefix		= GetBytes( prefix );
            m_writer.Write( bprefix );

			m_writer.Write( (Byte)ilvl.FollowCharacter );
			m_writer.Write( ilvl.LegacySpace );
			m_writer.Write( ilvl.LegacyIndent );

            // Picture bullet attributes are set on the level's character format before it is
            // encoded, and they stay there afterwards.
            WritePictureBullet( ilvl );

			var chpxList			= m_escherConverter.Write( ilvl.CharacterFormat, null, false );
			// The character size byte precedes the paragraph size byte, but the paragraph bytes
			// are written first, matching the read order. Each size is cast to a byte.
			m_writer.Write( (Byte)chpxList.ToByteArray().Length );

			var priorCodedPAPX		= m_listStyleEscher.PriorWrite( ilvl.ParagraphFormat, null );
			m_writer.Write( (Byte)priorCodedPAPX.ToByteArray().Length );
			// Zero fills both the restart byte and the reserved byte.
			m_writer.Write( (Int16)0 );
			
			m_writer.Write( priorCodedPAPX.ToByteArray() );
			m_writer.Write( chpxList.ToByteArray() );

            SprmReader.WriteUnicodeString( prefix, int.MaxValue, m_writer, true, false );
		}

		/// <summary>
		/// Writes the 32-bit override count, then one header per OverrideListIndexes entry, taking
		/// ListOverrides in the same order through a running index. All override level blocks
		/// follow. Returns 0 when ListOverrides is null.
		/// </summary>
		private int WriteListOverrides()
		{
			int start = (int)m_writer.BaseStream.Position;

			if ( m_lists.ListOverrides == null )
				return 0;

			m_writer.Write( m_lists.ListOverrides.Count );

			int index = 0;
			foreach ( KeyValuePair<int, int> pair in m_lists.OverrideListIndexes )
			{
				// The list id written is the dictionary value plus one.
				m_writer.Write( pair.Value + 1 );
				WriteListOverride( m_lists.ListOverrides[index] );
				++index;
			}

			for ( int i = 0; i < m_lists.ListOverrides.Count; ++i )
				WriteOverrideLevels( m_lists.ListOverrides[i] );

			return (int)m_writer.BaseStream.Position - start;
		}

        /// <summary>
        /// Header remainder after the list id: two zero 32-bit values, the overridden level count,
        /// a zero byte and a zero 16-bit value. With the id, this makes 16 bytes.
        /// </summary>
        private void WriteListOverride( ListOverrideStyle listOverride )
        {
            m_writer.Write( 0 );
            m_writer.Write( 0 );
            m_writer.Write( (byte)listOverride.GetOverrideLevels().Count );	//	number of overridden levels
            m_writer.Write( (byte)0 );
            m_writer.Write( (short)0 );	//	reserved
        }

		private void WriteOverrideLevels( ListOverrideStyle listOverride )
		{
			// Marker value that ReadOverrideLevels skips before the level records.
			m_writer.Write( UInt32.MaxValue );
			foreach ( OverrideLevelFormat lvl in listOverride.GetOverrideLevels() )
				WriteOneListStyle( lvl );
		}

		private void WriteOneListStyle( OverrideLevelFormat ilvle )
		{
			m_writer.Write( ilvle.StartAt );
			int mix		= 0;
			// The level number occupies the low bits that ReadOverrideLevel masks with 15.
			mix |= ilvle.OverrideListLevel.LevelNumber;
			mix |= ilvle.OverrideStartAtValue ? 16 : 0;
			mix |= ilvle.OverrideFormatting ? 32 : 0;

			m_writer.Write( (byte)mix );
			m_writer.Write( (Int16)ilvle.FormatOriginal );
			m_writer.Write( (byte)ilvle.FormatReserved );

			if ( ilvle.OverrideFormatting )
			{
				// Override levels pass their own level number as the placeholder index used when
				// building the text.
				WriteOneList( ilvle.OverrideListLevel, ilvle.OverrideListLevel.LevelNumber );
			}
		}

		/// <summary>
		/// Names come from every list in the collection in collection order, including lists
		/// present before reading. The value SttbSerializator.Write returns becomes the section
		/// length.
		/// </summary>
		private int WriteListNames()
		{
			StringCollection names = new StringCollection();
			for ( int i = 0; i < m_lists.Count; ++i )
				names.Add( m_lists[i].Name );

			return SttbSerializator.Write( m_writer, names );
		}
		#endregion

		private String ReplaceEscapes( string str )
		{
			for ( int i = 0; i < 9; ++i )
			{
				str = str.Replace( String.Format( "%{0}", i + 1 ), ( (char)i ).ToString() );
			}
			return str;
		}

		/// <summary>
		/// Null and empty strings are returned unchanged. Otherwise each of the nine listed control
		/// characters is replaced with character 7.
		/// </summary>
		private string ReplaceEscapeSymbols( string str )
		{
		    if ( str == null )
		        return str;
            int charNewStyle = 7;
            if ( str == String.Empty )
                return str;

            str	= str.Replace( Convert.ToChar( (char)9 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)10 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)18 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)23 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)24 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)25 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)27 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)29 ), Convert.ToChar( (char)charNewStyle ) );
            str	= str.Replace( Convert.ToChar( (char)30 ), Convert.ToChar( (char)charNewStyle ) );
		
			return str;
		}

		/// <summary>
		/// Sets both picture bullet attributes: the picture index with the Active flag when the
		/// level has a picture bullet, otherwise 0 with None.
		/// </summary>
		private static void WritePictureBullet( ListLevel lvl )
		{
			CharacterFormat chpx = lvl.CharacterFormat;
            if ( lvl.HasPictureBullet )
            {
                chpx.SetAttr( PictureIdKey, lvl.CharacterFormat.ListPictureIndex );
                chpx.SetAttr( PictureBulletFlagsKey, PictureBulletFlags.Active );
                return;
            }
            chpx.SetAttr( PictureIdKey, 0 );
            chpx.SetAttr( PictureBulletFlagsKey, PictureBulletFlags.None );
		}

        /// <summary>
        /// Returns a nine-byte table holding the 1-based positions of characters that
        /// ListLevel.IsPlaceholderChar accepts, in order and zero-padded. Null yields all zeros,
        /// and only the first nine positions are kept. Example: if characters at indexes 0 and 2
        /// qualify, the table starts 1, 3.
        /// </summary>
        private static Byte[] GetBytes( string str )
        {
			const int MAGIC = 9;
            Byte[] bytes		= new Byte[MAGIC];
            int index			= 0;

            if ( str == null )
                return bytes;

            for ( int i = 0; i < str.Length; ++i )
            {
                if ( ListLevel.IsPlaceholderChar( str[ i ] ) )
                {
                    bytes[ index ] = (Byte) ( i + 1 );
                    ++index;
                    if ( index >= bytes.Length )
                        return bytes;
                }
            }

            return bytes;
        }

		#endregion
	}
}
