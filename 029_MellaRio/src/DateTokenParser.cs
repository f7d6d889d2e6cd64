/*
 * Expands one two-character header/footer code into the owner's CurrentText. The code letter sits
 * at index 1. Most codes append text, hand control back to the content handler and drop the
 * consumed characters from toBeParsed. Graphics and unknown codes switch handler without consuming
 * anything.
 */
using System;
using System.Globalization;
using System.IO;

#region Header and footer code token
internal class DateTokenParser : NameResolver{
	
	public DateTokenParser( SheetImageRenderer owner ){
		Context = owner;
	}
	
	public override ParseResult ResolveName(ref string toBeParsed){
		int offset = 0;
		int pageIndex;
		int pointer;
		char letter;
		DateTime date;
		DateTime time;
		// Input shorter than two characters returns Empty and leaves the text and handler
		// untouched.
		if( toBeParsed.Length < 2 )
			return ParseResult.Empty;
		letter = toBeParsed[1];
		switch( letter ){
			case ' ':
				Context.ActiveHandler = Context.ContentHandlerField;
				break;
			case '&':
				Context.CurrentText += "&";
				Context.ActiveHandler = Context.ContentHandlerField;
				break;
			case 'A': //Sheet name
				Context.CurrentText += Context.Context.GetSheetName();
				Context.ActiveHandler = Context.ContentHandlerField;
				break;
			case 'D': //Date
				date = DateTime.Now;
				// Formats the current date through the workbook settings' format lookup rather
				// than a fixed pattern.
				Context.CurrentText += Context.Context.GetWorkbook().GetSettings().Settings().ResolveByIndex( 14, date ).Text();
				Context.ActiveHandler = Context.ContentHandlerField;
				break;
			case 'F': //File name
				// Any exception from the path lookup is swallowed, so nothing is appended and
				// parsing continues.
				try{
					Context.CurrentText += Path.GetFileName( Context.Context.Document().GetFullPath() );
				}
				catch{
				}
				Context.ActiveHandler = Context.ContentHandlerField;
				break;
			case 'G': //Graphics
				Context.ActiveHandler = Context.ChartHandlerField;
				return ParseResult.Process;
			case 'T': //Time
				time = DateTime.Now;
				Context.CurrentText += time.ToShortTimeString();
				Context.ActiveHandler = Context.ContentHandlerField;
				break;
			case 'Z': //Path
				try{
					Context.CurrentText += Path.GetDirectoryName( Context.Context.Document().GetFullPath() );
				}
				catch{
				}
				Context.ActiveHandler = Context.ContentHandlerField;
				break;
			case 'N': //Pages count
			case 'P': //Page number
				pageIndex = 0;
				if( letter == 'N' )
					pageIndex = Context.LastIndex;
				if( letter == 'P' )
					pageIndex = Context.FirstIndex;
				pointer = 2;
				// A doubled sign such as "&P++" appends the page number followed by one sign
				// character and consumes four characters.
				if( toBeParsed.Length > 2 && pointer + 1 < toBeParsed.Length
				   && ( toBeParsed[pointer] == '+' || toBeParsed[pointer] == '-' )
				   && toBeParsed[pointer + 1] == toBeParsed[pointer] ){
					Context.CurrentText += ( pageIndex + offset );
					Context.CurrentText += toBeParsed[pointer];
					Context.ActiveHandler = Context.ContentHandlerField;
					toBeParsed = toBeParsed.Substring( pointer + 2 );
					return ParseResult.Process;
				}
				// A single sign followed by digits is a page offset. For "&P+2x" the loop stops at
				// index 4, so "+2" is parsed as 2 and FirstIndex+2 is appended, leaving "x".
				if( toBeParsed.Length > 2 && ( toBeParsed[pointer] == '+' || toBeParsed[pointer] == '-' ) ){
					for( pointer++; pointer < toBeParsed.Length; pointer++ ){
						if( !char.IsDigit( toBeParsed[pointer] ) )
							break;
					}
					// A sign with no digits, as in "&P+x", leaves the offset at 0 but still
					// consumes the sign.
					if( pointer > 3 )
						offset = int.Parse( toBeParsed.Substring( 2, pointer - 2 ), NumberStyles.Integer );
				}
				Context.CurrentText += ( pageIndex + offset );
				Context.ActiveHandler = Context.ContentHandlerField;
				toBeParsed = toBeParsed.Substring( pointer );
				return ParseResult.Process;
			default:
				// Unknown letters pass the whole string, unchanged, to the picture handler.
				Context.ActiveHandler = Context.PictureHandlerField;
				return ParseResult.Process;
		}
		toBeParsed = toBeParsed.Substring( 2 );
		return ParseResult.Process;
	}
}
#endregion Header and footer code token
