// Written from its callers (NumberParser and FormatRuleSet, the cell-input number and date parsers, name it as their base
// class). No caller reaches a member through the base: each parser keeps its own entry point (ParseValue, Parse).
internal abstract class NumberParserBase
{
}
