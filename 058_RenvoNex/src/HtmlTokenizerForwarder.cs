/*
 * Answers every attribute and tag query by forwarding it to the tokenizer given at construction,
 * so the current token can be read through the same interface as buffered attributes. GetTagName
 * is the one method with its own logic: the byte value of the name index decides whether the name
 * comes from HtmlEntityTable or from text held by the tokenizer.
 */
#nullable disable

internal class HtmlTokenizerForwarder : HtmlAttributeWriterBase
{
    private HtmlTokenizer tokenizer;

    internal HtmlTokenizerForwarder(HtmlTokenizer lexer)
    {
        tokenizer = lexer;
    }

    internal override RenvoNex.Implementation.IO.Html.HtmlAttributeId GetAttributeId(int component_number)
    {
        return tokenizer.ewx(component_number);
    }

    internal override string GetAttributeName(int component_number)
    {
        return tokenizer.eww(component_number);
    }

    internal override AttributePart GetAttributePart(int component_number)
    {
        return tokenizer.ewy(component_number);
    }

    internal override string GetAttributeValue(int component_number)
    {
        return tokenizer.ewz(component_number);
    }

    internal override string GetTagName()
    {
        // For name indexes above 6, the name is taken from the table, but only when the tag part
        // passes gqa; otherwise an empty string is returned.
        if ((byte)fze() > 6)
        {
            TagPart part = fzf();
            if (part.gqa())
            {
                return HtmlEntityTable.lsw[(byte)fze()].ltn;
            }

            return string.Empty;
        }

        TagPart tagPart = fzf();
        // For indexes 6 and below, the name text is read from the tokenizer, but only when the tag
        // part passes gqe.
        if (!tagPart.gqe())
        {
            return string.Empty;
        }

        HtmlPartCatalog.SerializedText text = tokenizer.ewh.lqt();
        return text.lsl(int.MaxValue);
    }

    internal override int CopyValue(int attr_index, char[] chars, int start_index, int max_chars)
    {
        return tokenizer.ewl(attr_index, chars, start_index, max_chars);
    }

    internal override void WriteAttributeParts(int component_number, bool flag, bool predictable)
    {
        tokenizer.ewl(component_number, flag, predictable);
    }

    internal override void WriteAll(bool flag)
    {
        tokenizer.ewm(flag);
    }
}
