/*
 * Word-wraps header/footer text. It copies characters into CurrentText until it meets a line break
 * or '&', or until text ending in a hyphen or space measures wider than IndentWidth. At that point
 * it emits the range and returns control to the content handler.
 */
using System;
using System.Drawing;

#region Text wrapping token
internal class PathTokenParser : NameResolver{
	
	public PathTokenParser( SheetImageRenderer owner ){
		Context = owner;
	}
	
	public override ParseResult ResolveName( ref string toBeParsed ){
		char c;
		SizeF sz;
		for( int pointer = 0; pointer < toBeParsed.Length; pointer++ ){
			c = toBeParsed[pointer];
			if( c == '\n' || c == '\r' || c == '&' ){
				Context.EmitRange();
				Context.ActiveHandler = Context.ContentHandlerField;
				// The break or '&' stays at the front of the remainder for the content handler to
				// process.
				toBeParsed = toBeParsed.Substring( pointer );
				return ParseResult.Process;
			}
			Context.CurrentText += c;
			if( c != '-' && c != ' ' )
				continue;
			sz = ColorConverter2.MeasureText( Context.CurrentText, Context.Writer, Context.Scale );
			if ( sz.Width <= Context.IndentWidth )
				continue;
			Context.EmitRange();
			Context.ActiveHandler = Context.ContentHandlerField;
			// The hyphen or space stays on the emitted line and is removed from the remainder.
			toBeParsed = toBeParsed.Substring( pointer + 1);
			return ParseResult.Process;
		}
		Context.EmitRange();
		toBeParsed = String.Empty;
		return ParseResult.Process;
	}
}
#endregion Text wrapping token
