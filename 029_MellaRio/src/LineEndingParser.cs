/// <summary>
/// Sets the context's active handler from the first character of the name and leaves the name
/// unchanged.
/// </summary>
internal class LineEndingParser : NameResolver {
public LineEndingParser(SheetImageRenderer A_0) {Context=A_0;}
public override ParseResult ResolveName(ref string A_0) {
// An empty name fails and leaves the active handler as it was.
if (A_0.Length == 0) return ParseResult.Failed;
char first = A_0[0];
if (first == '\n' || first == '\r') Context.ActiveHandler = Context.ShapeHandlerField;
else if (first == '&') Context.ActiveHandler = Context.TextHandlerField;
else Context.ActiveHandler = Context.CellHandlerField;
return ParseResult.Success; } } // class LineEndingParser
