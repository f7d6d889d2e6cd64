/*
 * Writes breaks, comments and comment range marks into the shared xmlWriter, and adjusts page
 * breaks in the document tree beforehand. Each comment is given a string id, either looked up in
 * IdStrings or taken from NextRevision. That id links the start and end markers written into the
 * body with a comment element written later. WriteCommentBookmark and WriteCommentMark collect
 * comments in GetComments() and GetCommentIdMap(). SaveToArchive must run after them: it points
 * xmlWriter at a new in-memory writer, writes every collected comment and adds the result to the
 * compound file as a stream.
 */
using System;
using System.IO;
using WelriTec;

using WelriTec.Documents;

using WelriTec.Interface;

using WelriTec.Fields;

using WelriTec.Utility;

using WelriTec.Formatting;

using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable 
{
	#region Write Break

	private void WriteBreak(Break breakItem
)
	{		
		// Breaks other than carriage-return breaks go to the overload that takes only the
		// BreakType; carriage-return breaks are written here as a nested pair of elements.
		if(!breakItem.IsCrBreak)
		{
			WriteBreak(breakItem.BreakType);
			return;
		}
		xmlWriter.WriteStartElement(ClipboardData.b("۪\u0083\u0087\u0089\u008aьӍՏؑ۔܇ࠉࠊࡍࡏ", 16), ClipboardData.b("۪\u0083\u0087\u0089\u008aьӍՏؑ۔܇ࠉࠊࡍࡏ", 16));
		xmlWriter.WriteStartElement(ClipboardData.b("۪\u0083\u0087\u0089\u008aьӍՏؑ۔܇ࠉࠊࡍࡏ", 16), ClipboardData.b("۪\u0083\u0087\u0089\u008aьӍՏؑ۔܇ࠉࠊࡍࡏ", 16));
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();

	}

	#endregion
	#region Write InsertedParagraphMark
	private void WritePageBreakParagraph(Paragraph paragraph)
	{
		if( paragraph.Owner == null )
		{
			return ;
		}
		// The break is moved into the tree as a real Break item, so the flag is cleared to avoid
		// emitting the break twice. An unowned paragraph returns earlier and keeps its flag.
		paragraph.Format.PageBreakAfter = false;
		if(paragraph.NextSibling is Paragraph)
		{
			Paragraph newP = paragraph.NextSibling as Paragraph;
			newP.Items.Insert(0, new  Break(paragraph.Document,BreakType.PageBreak));
			return;
		}
		// With no following paragraph, a new paragraph holding the page break and some text is
		// placed directly after this one.
		int index = paragraph.GetIndexInOwner();
		Paragraph pm = new  Paragraph(paragraph.Document);
		pm.AppendBreak(BreakType.PageBreak);
		pm.AppendText(ClipboardData.b("˸\u0383\u0385\u0387\u0388˜ΜҀЂ֤ؤ۸\u0703\u0705\u0707\u0708ࡀࡂ࣬ࣤह৬\u0af8größer", 3));

		ICompositeObject oldOwner = paragraph.Owner as ICompositeObject;
		// Example: a paragraph at index 2 in an owner with 3 children is last, so 3 == 2 + 1 and
		// the new paragraph is appended; otherwise it is inserted at index 3.
		if(oldOwner.ChildObjects.Count == index + 1)
		{
			oldOwner.ChildObjects.Add(pm);
			return;
		}
		oldOwner.ChildObjects.Insert(index + 1, pm);
	}

	#endregion

	private void WriteCommentBookmark(Comment comment
)
	{	
		// The id is reused from IdStrings when the comment's bookmark tag already has one;
		// otherwise a new one is taken from the NextRevision counter.
		string id = null;
		if ( IdStrings != null && IdStrings.ContainsKey( comment.Format.TagBkmk ) )
		{
			id = IdStrings[comment.Format.TagBkmk];
		}
		else
		{
			int q = NextRevision();
			id = q.ToString();
		}
		// Registering the comment here is what makes SaveToArchive later write its comment element
		// under the same id.
		GetComments().Add( id, comment );
		IsSaving = true;
		if(comment.AppendItems)
		{
			WriteCommentContent( comment, id );
		}

		xmlWriter.WriteStartElement(ClipboardData.b("ۿ\u038cӂՄאۢ۰܀ࠎࡀ", 8), ClipboardData.b("ۿ\u038cӂՄאۢ۰܀ࠎࡀ", 8));
		xmlWriter.WriteStartElement(ClipboardData.b("۟Ӊրׅאۢࠂ\u0849\u0852", 8), ClipboardData.b("۟Ӊրׅאۢࠂ\u0849\u0852", 8));
		xmlWriter.WriteAttributeString(ClipboardData.b("ۛӎրׅאۢࠂ\u0849\u0852", 8), ClipboardData.b("ۛӎրׅאۢࠂ\u0849\u0852", 8), id);
	
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	private void WriteCommentContent(Comment comment, string id
		)
	{
		if ( comment.BodyPart != null )
		{
			// Closes the caller's innermost open element before writing the start marker. Together
			// with the two starts and one end below, this leaves the open-element depth unchanged
			// on return.
			xmlWriter.WriteEndElement();
			// The content is bracketed by the start marker (WriteTextElement) and the end marker
			// (WriteIdElement), both carrying the same id.
			WriteTextElement( id );
			WriteRegions( comment.BodyPart.BodyItems, false );
			WriteIdElement( id );
			
		
			xmlWriter.WriteStartElement(ClipboardData.b("۲\u0383\u0387\u0389\u008aѤԂְד؆\u066d܏ܐࠒࠔ", 17), ClipboardData.b("۲\u0383\u0387\u0389\u008aѤԂְד؆\u066d܏ܐࠒࠔ", 17));
			xmlWriter.WriteStartElement(ClipboardData.b("۲\u0383\u0387\u0389\u008aѤԂְד؆\u066d܏ܐࠒࠔ", 17), ClipboardData.b("۲\u0383\u0387\u0389\u008aѤԂְד؆\u066d܏ܐࠒࠔ", 17));
		
			WriteParagraph(comment.OwnerParagraph.Format, comment.OwnerParagraph);
		
			xmlWriter.WriteEndElement();
		}
		else if ( comment.Items.Count > 0 )
		{
			WriteTextElement( id );
			foreach( ParagraphBase par in comment.Items )
			{
				WriteParagraph( par );
			}
			WriteIdElement( id );
		}
	}

	private void WriteTextElement(
		string id)
	{
		xmlWriter.WriteStartElement(ClipboardData.b("ݥ\u0875ـ\u0874۶࠰\u0846\u084a؂\u064f\u06f2ݳݾࡃࠀऀॄ", 5), ClipboardData.b("ݥ\u0875ـ\u0874۶࠰\u0846\u084a؂\u064f\u06f2ݳݾࡃࠀऀॄ", 5));
		xmlWriter.WriteAttributeString(ClipboardData.b("ݱ؄ـ\u0874۶࠰\u0846\u084a؂\u064f\u06f2ݳݾࡃࠀऀॄ", 5), ClipboardData.b("ݱ؄ـ\u0874۶࠰\u0846\u084a؂\u064f\u06f2ݳݾࡃࠀऀॄ", 5), id);
		xmlWriter.WriteEndElement();
	}

	private void WriteIdElement(
		string id)
	{
		xmlWriter.WriteStartElement(ClipboardData.b("Өӿℹ\u2262┭┯├▌▎◀☂☄☆♠✒✓❤┿╁╃╅╇╉╋╍", 18), ClipboardData.b("Өӿℹ\u2262┭┯├▌▎◀☂☄☆♠✒✓❤┿╁╃╅╇╉╋╍", 18));
		xmlWriter.WriteAttributeString(ClipboardData.b("Өӿℹ\u2262┭┯├▌▎◀☂☄☆♠✒✓❤┿╁╃╅╇╉╋╍", 18), ClipboardData.b("Өӿℹ\u2262┭┯├▌▎◀☂☄☆♠✒✓❤┿╁╃╅╇╉╋╍", 18), id);
		xmlWriter.WriteEndElement();
	}
	private void SaveToArchive()
	{
		// The comments are buffered in memory and added to the compound file as a whole stream.
		// The xmlWriter field is replaced, so later writes through it go to this stream.
		MemoryStream stream = new  MemoryStream();
		xmlWriter = CreateXmlWriter( stream );
		xmlWriter.WriteStartElement(ClipboardData.b("ڜӐևׂՌ׺آ઒\u0aec\u0b60ࠌࡏ", 9), ClipboardData.b("ڜӐևׂՌ׺آ઒\u0aec\u0b60ࠌࡏ", 9), ClipboardData.b("ڜӐևׂՌ׺آ઒\u0aec\u0b60ࠌࡏ", 9));

		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾېִՕࡵࠟ\u0865\u0861\u0877", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾԅև۝ׅՑࡲࠤ\u084aࠞࡸࡣࡥ", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾ܆ր؈ۉў\u0bd1ઞ୆࠘ࠆࡡ\u086eࠞࡶ\u0867࠻࡜ࠔࠤ", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾابփՀ԰\u05ec݆ݾ࡬࡞࢒ࢂңॖঌެ", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾփׅև\u09df\u09c6", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾ۰ֈՆԖ࠷ࠞࡶ\u0865ࠗࠔࡀ࡚ࡗࡌ࢘࢞ॖঌॕ\u09e7", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾՀׅև۹ԞѨҀ׶ڈڢۮࡈ", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾφЊ\u08408ࠞࡶ;࢞ॖঌॕ\u09e7ਖ਼ੜخת", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾօؐהٖ۠܊ݎޔࡄࡌࡏ࢕࢕࢙ॖॕ\u09e7ਖ਼", 9));
		xmlWriter.WriteAttributeString(ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), ClipboardData.b("ڔਊև؆ٌՒؾ۬", 9), null, ClipboardData.b("ڔؾӀׂ֨܊¾ݲھࡤ࡞\u0867࡬࢘࢞ॖॕ\u09e7ੴઔઢ", 9));
		// Only comments registered earlier through WriteCommentBookmark appear here, in the key
		// order of the collection.
		foreach( string key in GetComments().Keys )
		{
			Comment comment = GetComments()[key];
			WriteCommentElement( comment, key );
		}
		xmlWriter.WriteEndElement();
		// Flushing pushes the writer's buffered output into the MemoryStream before the stream is
		// handed to the compound file.
		xmlWriter.Flush();

		compoundFile.AddStream( ClipboardData.b("ڇӈҘӆ\u1ae6᫛᫝᫠᫑᫓᫕᫗᫙᫿ᬹᬻᬽᭁᭅᭇᭉᮇᮉᮋᯍᯏᯑᯓᯕᯗ", 9), stream, false, FileAttributes.Archive);
	}
	#region Write CommentInRange

	internal void WriteCommentElement(Comment comment
,
		string id)
	{	
		// The element carries the id shared with the body markers, then the author and initials
		// from the comment format.
		xmlWriter.WriteStartElement(ClipboardData.b("ՆԢԼՇمِઊ\u0ae2୶ൄآʒҎ", 14), ClipboardData.b("ՆԢԼՇمِઊ\u0ae2୶ൄآʒҎ", 14), ClipboardData.b("ՆԢԼՇمِઊ\u0ae2୶ൄآʒҎ", 14));
		xmlWriter.WriteAttributeString(ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), id);
		xmlWriter.WriteAttributeString(ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), comment.Format.Author);
		xmlWriter.WriteAttributeString(ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), ClipboardData.b("ՂԮԣՉو٬ોଌംሸٸƠͦ", 14), comment.Format.Initial);
		BodyRegion region = null;
		for (int i = 0; i < comment.Body.Items.Count; i++)
		{
			region = comment.Body.Items[i];
			// Each body region is written with the flag set to true, unlike the false used when
			// regions are written inline by WriteCommentContent.
			WriteRegion( region, true );
		}
		
		xmlWriter.WriteEndElement();
	}
	#endregion
	
	private void WriteCommentMark(CommentMark mark
)
	{	
		string id = null;
		// A start mark records its CommentId, allocates a new id and maps CommentId to that id
		// before writing the start marker.
		if(mark.Type == CommentMarkType.CommentStart)
		{
			CommentIdRegistry.GetCommentIds().Add( mark.CommentId );
			int q = NextRevision();
			id = q.ToString();
			GetCommentIdMap().Add( mark.CommentId, id );
			WriteTextElement( id );
			return ;
		}
		// An end mark writes its end marker only when IdStrings holds an id for its CommentId;
		// otherwise it writes nothing.
		if ( IdStrings == null || !IdStrings.ContainsKey( mark.CommentId ) )
		{
			return;
		}
	
		string strS = IdStrings[mark.CommentId];
		
		WriteIdElement( strS );
	
	}
}
