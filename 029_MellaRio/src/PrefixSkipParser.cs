/*
 * Drops a two-character code, applies the owner's page size, then resumes content parsing.
 */
#region Prefix skip token
internal class PrefixSkipParser : NameResolver{

	public PrefixSkipParser( SheetImageRenderer owner ){
		Context = owner;
	}
	
	public override ParseResult ResolveName(ref string toBeParsed){
		toBeParsed = toBeParsed.Substring( 2 );
		Context.ApplyPageSize();
		Context.ActiveHandler = Context.ContentHandlerField;
		return ParseResult.Process;
	}
}
#endregion Prefix skip token
