/// <summary>
/// Serves each WriterBase request by passing it straight on to the wrapped ElementSource, except
/// for the current part name, which is chosen by tag code and tag part.
/// </summary>
internal class ParserAdapter : WriterBase {
    private ElementSource source;

    internal ParserAdapter(ElementSource A_0)
    {
        source = A_0;
    }

    internal override CommandCode GetPartInfo(int A_0) {
        return source.fzc(A_0);
    }

    internal override string GetPartName(int A_0) {
        return source.fzb(A_0);
    }

    internal override AttributePart GetAttributePart(int A_0) {
        return source.fzd(A_0);
    }

    internal override string GetPartValue(int A_0) {
        return source.fze(A_0);
    }

    internal override string GetCurrentPartName() {
        // Codes above 6 take their name from EntityTable, and lower codes take it from the
        // source's own text. In both cases the name is given only when the matching check on the
        // current tag part passes, otherwise it is empty.
        if ((byte)hib() > 6) {
            TagPart node = hic();
            if (node.isw()) {
                return EntityTable.oxu[(int)hib()].oyz;
            }
            return string.Empty;
        }
        TagPart part = hic();
        if (part.ita()) {
            return source.fym.ovp().oxj(int.MaxValue);
        }
        return string.Empty;
    }

    internal override int ReadChars(int A_0, char[] A_1, int A_2, int A_3)
    {
        return source.fyq(A_0, A_1, A_2, A_3);
    }

    internal override void WriteCurrent(int A_0, bool A_1, bool A_2)
    {
        source.fyq(A_0, A_1, A_2);
    }

    internal override void WriteAll(bool A_0)
    {
        source.fyr(A_0);
    }
}
