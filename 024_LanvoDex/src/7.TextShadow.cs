/// <summary>
/// Joins the declaration list into CSS text by appending ", " after each item and cutting the last
/// two characters, so items a and b give "a, b".
/// </summary>
class CommaSeparatedList : ValueBase
{
    private DeclarationList m_items;

    internal CommaSeparatedList(DeclarationList items) : base(TokenReader.Initial)
    {
        this.m_items = items;
    }

    protected override string ToCssText()
    {
        var sb = new System.Text.StringBuilder();

        foreach (Declaration item in Items)
        {
            sb.Append(item + ", ");
        }

        return sb.ToString(0, sb.Length - 2);
    }

    public DeclarationList Items
    {
        get { return this.m_items; }
    }
}
