internal class DefaultParserState : ParserState
{
}
