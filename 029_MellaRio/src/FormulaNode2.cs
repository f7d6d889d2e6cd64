// Class held by no folder: a node of a parsed formula tree (name or token text, node kind, encoded token
// bytes, parent and child nodes), written from its callers. The callers reach the same fields under
// several names (Text/pcz/pdg(), Data/pdh(), Kind/pdk(), Parent/pdi(), Arguments/pdj()); each name below
// is one a caller uses.
using System.Collections;

internal partial class FormulaNode2
{
    private ArrayList children;
    private FormulaNode2 parent;
    private NodeKind kind;
    private byte[] data;
    internal string pcz;

    internal FormulaNode2()
    {
    }

    internal string Text
    {
        get { return pcz; }
        set { pcz = value; }
    }

    internal string Token
    {
        get { return pcz; }
    }

    internal NodeKind Kind()
    { return kind; }

    internal void Kind(NodeKind value)
    { kind = value; }

    internal byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    internal byte[] Bytes
    {
        get { return data; }
        set { data = value; }
    }

    internal FormulaNode2 Parent()
    { return parent; }

    internal void Parent(FormulaNode2 value)
    { parent = value; }

    internal ArrayList Arguments()
    { return children; }

    internal void Add(FormulaNode2 child)
    {
        if (children == null)
        {
            children = new ArrayList();
        }
        child.parent = this;
        children.Add(child);
    }

    internal ArrayList pdj()
    {
        return children;
    }

    internal ArrayList Parameters()
    {
        return children;
    }

    internal ArrayList Operands()
    {
        return children;
    }

    internal byte[] pdh()
    {
        return data;
    }

    internal byte[] GetBytes()
    {
        return data;
    }

    internal void SetBytes(byte[] value)
    {
        data = value;
    }

    internal void pdg(byte[] value)
    {
        data = value;
    }

    internal void pdg(NodeKind value)
    {
        kind = value;
    }

    internal string pdg()
    {
        return pcz;
    }

    internal string GetText()
    {
        return pcz;
    }

    internal void SetText(string value)
    {
        pcz = value;
    }

    internal string GetFunctionName()
    {
        return pcz;
    }

    internal FormulaNode2 pdi()
    {
        return parent;
    }

    internal FormulaNode2 GetParent()
    {
        return parent;
    }

    internal NodeKind pdk()
    {
        return kind;
    }

    internal NodeKind GetKind()
    {
        return kind;
    }
}
