/*
 * Turns action names into calls on this handler, where most methods only skip input on the reader
 * and three read a number into the value sink. Dispatch looks the name up in a static dictionary
 * built on first use, then switches on the index to one of eighteen methods. Unknown and null
 * names do nothing. The store methods advance the token stream built at construction and, only
 * when it yields a token, read a number from the reader into one sink property.
 */
using LanvoDex.Actions;

internal class NamedActionHandler : ActionBase
{
    private TokenStream tokens;
    private ValueSink sink;

    public NamedActionHandler(IContext context, ValueSink valueSink) : base(context)
    {
        sink = valueSink;
        // The token stream wraps the reader returned at construction; the store methods later call
        // GetReader again for ReadNumber and Skip.
        tokens = new TokenStream(((ActionBase)this).GetReader());
        Initialize();
    }

    private void Initialize()
    { }

    public override void Dispatch(string name)
    {
        string key;
        if ((key = name) != null)
        {
            // The dictionary is built only on the first call with a non-null name and is then
            // reused by every handler, because it lives in a static field.
            if (CssKeywordCache.Lookup == null)
            {
                // Dictionary with 18 capacity
                CssKeywordCache.Lookup = new System.Collections.Generic.Dictionary<string, int>(18)
                {
                    { PdfNamedAction.b("AddTopNewLineBottomNewLineKeepingMargin", 12), 0 },
                    { PdfNamedAction.b("AddingLeftBeforeNewLineAndKeepingMargin", 12), 1 },
                    { PdfNamedAction.b("AddingLeftIndentBeforeNewLineAndKeepingMargin", 12), 2 },
                    { PdfNamedAction.b("AddingLeftIndentNewLineAndKeepingMargin", 12), 3 },
                    { PdfNamedAction.b("AddingLeftNewLineAndKeepingMargin", 12), 4 },
                    { PdfNamedAction.b("AddingLineWidthAfterNewLineKeepingMargin", 12), 5 },
                    { PdfNamedAction.b("AddingWidthNewLineAndKeepingMargin", 12), 6 },
                    { PdfNamedAction.b("CommentsUpNewLineDownNewLineKeepingMargin", 12), 7 },
                    { PdfNamedAction.b("DownBelowNewLineContinuedKeepingMargin", 12), 8 },
                    { PdfNamedAction.b("EndFontsInfo", 12), 9 },
                    { PdfNamedAction.b("GraphicPageBoundary", 12), 10 },
                    { PdfNamedAction.b("NewLineDown", 12), 11 },
                    { PdfNamedAction.b("PageInfoItemsInfoInfo", 12), 12 },
                    { PdfNamedAction.b("PageInfoPointsInfo", 12), 13 },
                    { PdfNamedAction.b("ParagraphEndTextInfoInfoInfo", 12), 14 },
                    { PdfNamedAction.b("ParagraphEndUpInfoUpInfoUpInfo", 12), 15 },
                    { PdfNamedAction.b("ParagraphEndUpInfoUpInfoUpLineUpInfo", 12), 16 },
                    { PdfNamedAction.b("ParagraphStartTextInfoUpDownInfo", 12), 17 }
                };
            }

            // Each key maps to its position in the table above, and the switch calls the method at
            // that position; for example, a name equal to the tenth key gives 9 and runs Print. A
            // name with no entry falls through and returns without touching the reader.
            if (CssKeywordCache.Lookup.TryGetValue(key, out var i))
            {
                switch (i)
                {
                    case 0:
                        this.NextPage();
                        return;
                    case 1:
                        this.PreviousPage();
                        return;
                    case 2:
                        this.FirstPage();
                        return;
                    case 3:
                        this.LastPage();
                        return;
                    case 4:
                        this.ZoomIn();
                        return;
                    case 5:
                        this.ZoomOut();
                        return;
                    case 6:
                        this.StoreWholeValue();
                        return;
                    case 7:
                        this.StoreValue();
                        return;
                    case 8:
                        this.StoreRatio();
                        return;
                    case 9:
                        this.Print();
                        return;
                    case 10:
                        this.Save();
                        return;
                    case 11:
                        this.Close();
                        return;
                    case 12:
                        this.Open();
                        return;
                    case 13:
                        this.Reset();
                        return;
                    case 14:
                        this.Rotate();
                        return;
                    case 15:
                        this.Search();
                        return;
                    case 16:
                        this.Undo();
                        return;
                    case 17:
                        this.Redo();
                        return;
                }
            }
        }
    }

    /// <summary>
    /// This method and the other navigation methods through ZoomOut do nothing but call Skip on the
    /// reader.
    /// </summary>
    public void NextPage()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void PreviousPage()
    {
        ((ActionBase)this).GetReader().Skip();
    }


    public void FirstPage()
    {
        ((ActionBase)this).GetReader().Skip();
    }


    public void LastPage()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void ZoomIn()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void ZoomOut()
    {
        ((ActionBase)this).GetReader().Skip();
    }


    public void StoreWholeValue()
    {
        // The starting 0.0 is never stored, so when MoveNext returns false the sink keeps its
        // earlier WholeValue; the Skip after the if runs in both cases.
        double num = 0.0;

        if (tokens.MoveNext())
        {
            num = ((ActionBase)this).GetReader().ReadNumber();
            // The cast truncates toward zero, so 3.9 becomes 3 and -3.9 becomes -3; values outside
            // the long range give an unspecified result in an unchecked context.
            sink.WholeValue = (long)num;
        }

        ((ActionBase)this).GetReader().Skip();
    }

    public void StoreValue()
    {
        double num = 0.0;

        // Unlike StoreWholeValue, the number is stored as a double without truncation and no Skip
        // follows.
        if (tokens.MoveNext())
        {
            num = ((ActionBase)this).GetReader().ReadNumber();
            sink.Value = num;
        }
    }

    public void StoreRatio()
    {
        double num = 0.0;

        // Same flow as StoreValue but writes Ratio; the sink is left unchanged when no token is
        // available.
        if (tokens.MoveNext())
        {
            num = ((ActionBase)this).GetReader().ReadNumber();
            sink.Ratio = num;
        }
    }

    /// <summary>
    /// Print through Redo follow the same pattern as the navigation methods and only call Skip.
    /// </summary>
    public void Print()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void Save()
    {
        ((ActionBase)this).GetReader().Skip();
    }


    public void Close()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void Open()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void Reset()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void Rotate()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void Search()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void Undo()
    {
        ((ActionBase)this).GetReader().Skip();
    }

    public void Redo()
    {
        ((ActionBase)this).GetReader().Skip();
    }
}
