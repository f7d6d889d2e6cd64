/*
 * Keeps a table of named double values and computes them in a fixed order. Reset clears the table
 * and stores two inputs under fixed keys. It then evaluates the catalog's files, the annotation
 * list and the field list in turn, storing each result under its label. Later expressions can
 * therefore read earlier results through GetValue.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class ExpressionContext : EvaluationContext
{
    private readonly ArrayList ViewportExpressions = new ArrayList();

    private readonly Hashtable values = new Hashtable();

    private readonly ArrayList WindowExpressions = new ArrayList();

    private CatalogBase action = new EntryCatalog();

    private ArrayList catalogFiles;

    internal ArrayList Annotations
    {
        get
        {
            return ViewportExpressions;
        }
    }

    internal ArrayList Fields
    {
        get
        {
            return WindowExpressions;
        }
    }

    public CatalogBase Action
    {
        get
        {
            return action;
        }
        set
        {
            action = value;
        }
    }

    public double GetValue(string A_0)
    {
        var value = values[A_0];
        // A missing key throws rather than yielding zero.
        if (value == null)
        {
            throw new ArgumentOutOfRangeException(A_0, string.Format(PdfNamedAction.DecryptString("ᘵሷᐹᘻᨽ＿ࠁᘃᨅဇᘉᨋ㈍ഏ጑ᨓᰕ巗ᨙማ㰝㸟ᘡᠣ㰥㤧", 3), A_0));
        }

        return (double)value;
    }

    internal void AddAnnotation(string A_0, string A_1)
    {
        // The located item must be a NamedExpression, or the cast in EvaluateAll fails on the next
        // Reset.
        var item = Action.Locate(A_1, A_0);
        ViewportExpressions.Add(item);
    }

    internal void AddField(string A_0, string A_1)
    {
        var item = Action.Locate(A_1, A_0);
        WindowExpressions.Add(item);
    }

    internal void Reset(double A_0, double A_1)
    {
        values.Clear();
        values[PdfNamedAction.DecryptString("ˆᢊ⇌∎⽐㽒㡔〖捘潚畜牞捠灢ⴤ╦㍨㽪㉬〮", 7)] = A_0;
        values[PdfNamedAction.DecryptString("罈Ⰰ ∄〆㍈㉊猌扎奐桒仔潖慘㥚ₜ㱞㡠㙢爤\"\"∨㥨 ", 7)] = A_1;
        // The file list is fetched again on every Reset, so replacing Action takes effect at the
        // next reset.
        catalogFiles = Action.Files();
        EvaluateAll(catalogFiles);
        EvaluateAll(ViewportExpressions);
        EvaluateAll(WindowExpressions);
    }

    private void EvaluateAll(ArrayList A_0)
    {
        foreach (NamedExpression expression in A_0)
        {
            values[expression.Label()] = expression.StyleRef().Evaluate(this);
        }
    }
}
