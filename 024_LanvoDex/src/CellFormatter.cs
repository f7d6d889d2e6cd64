/// <summary>
/// Holds a list of child entries plus an active table cell, and turns them into actions or
/// formatted cell output. BuildActions lists an action for the cell, then one for each page or
/// section entry in list order, and appends a fresh page when the last entry is not a page.
/// ApplyFormatting skips the cell when either of its merge values is Restart. Otherwise it nests a
/// cell builder, lets the document, shape, section and cell add their output, and then nests a
/// content builder that the page entries fill. SetActiveCell must be called before either method,
/// since both dereference the cell.
/// </summary>
internal class CellFormatter : ContentElement2 {
    private TableCell activeCell;

    #region 对象属性

    public System.Collections.ArrayList GetEntries() {
        return entries;
    }

    /// <summary>
    /// The list reference is replaced, not copied; a null value makes the foreach loops in
    /// BuildActions and ApplyFormatting throw.
    /// </summary>
    public void SetEntries(System.Collections.ArrayList value) {
        entries = value;
    }

    public TableCell GetActiveCell() {
        return activeCell;
    }

    public void SetActiveCell(TableCell value) {
        activeCell = value;
    }

    #endregion

    #region 对象方法

    /// <summary>
    /// Always returns a new empty array.
    /// </summary>
    public ActionEntry2[] GetSecondaryActions() {
        return new ActionEntry2[0];
    }

    /// <summary>
    /// The cell action always comes first, and entries that are neither pages nor sections are
    /// skipped. For example, entries [Section, Page] give cell, section, page; [Page, Section] give
    /// cell, page, section, plus a new trailing page.
    /// </summary>
    public ActionEntry[] BuildActions() {
        int key = 16;
        System.Collections.ArrayList actions = new System.Collections.ArrayList();
        actions.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b<string>("", key), activeCell));
        bool endsWithPage = false;
        foreach (object entry in entries) {
            // The flag is reset on every entry, so it reflects only the last one, even if that
            // entry is skipped.
            endsWithPage = false;
            PageContext page = entry as PageContext;
            if (page != null) {
                actions.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b<string>("", key), page));
                endsWithPage = true;
                continue;
            }
            Section2 section = entry as Section2;
            if (section != null) {
                actions.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b<string>("", key), section));
            }
        }
        // The Count check keeps an empty list to just the cell action, with no trailing page.
        if (!endsWithPage && entries.Count > 0) {
            PageContext trailingPage = new PageContext();
            trailingPage.hum(new ParagraphSettings());
            trailingPage.hun().xon(new ParagraphStyle(LanvoDex.Actions.PdfNamedAction.b<string>("", key)));
            actions.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b<string>("", key), trailingPage));
        }
        return (ActionEntry[])actions.ToArray(typeof(ActionEntry));
    }

    internal void ApplyFormatting(ContentBuilder builder, Document2 document, Section2 section, Table table, ShapeSettings shape) {
        int key = 18;
        // Returning here means nothing at all is added to the builder for this cell.
        if (activeCell.aduc() == TableCell.WMergeType.Restart) {
            return;
        }
        if (activeCell.adub() == TableCell.WMergeType.Restart) {
            return;
        }

        ContentBuilder cellBuilder = new ContentBuilder(LanvoDex.Actions.PdfNamedAction.b<string>("", key));
        // The cell builder is attached to the parent first and filled afterwards.
        builder.ajkz(ContentBuilder.ajkz(cellBuilder));

        // A height entry is added only when the row height rule is Exact, with each step
        // null-checked.
        if (table.htk() != null
            && table.htk().ahqn() != null
            && table.htk().ahqn().ajlh() == LanvoDex.General.Paper.Word.Docx.WheightRuleType.Exact) {
            cellBuilder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b<string>("", key), NumberFormat2.alto(table.htk().ahqn().ajlg().xnb())));
        }

        // These contributors run in a fixed order, all before the content builder is attached, so
        // their output comes ahead of the cell content.
        if (document.tib() != null) {
            document.tib().anmv(cellBuilder, document, section, table, this);
        }
        if (shape != null) {
            shape.anmv(cellBuilder, document, section, table, this);
        }
        if (section.ahqu().qbp() != null) {
            section.ahqu().qbp().zha(cellBuilder, document, section, table, this);
        }
        if (section.ahqu().qbs() != null) {
            section.ahqu().qbs().anlu(cellBuilder);
        }

        activeCell.adub(cellBuilder, document, section, table, this);
        ContentBuilder contentBuilder = new ContentBuilder(LanvoDex.Actions.PdfNamedAction.b<string>("", key));
        cellBuilder.ajkz(ContentBuilder.ajkz(contentBuilder));

        // Only the Bt_lr and Tb_rl text directions get the height entry and a rotation entry.
        if (activeCell.adud() != null
            && (activeCell.adud().anlj() == WordTypes.WtextDirectionValue.Bt_lr
                || activeCell.adud().anlj() == WordTypes.WtextDirectionValue.Tb_rl)) {
            contentBuilder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b<string>("", key), NumberFormat2.alto(table.htk().ahqn().ajlg().xnb())));
            KeyValueEntry rotation = new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b<string>("", key));
            if (activeCell.adud().anlj() == WordTypes.WtextDirectionValue.Bt_lr) {
                rotation.afvg(LanvoDex.Actions.PdfNamedAction.b<string>("", key));
            } else if (activeCell.adud().anlj() == WordTypes.WtextDirectionValue.Tb_rl) {
                rotation.afvg(LanvoDex.Actions.PdfNamedAction.b<string>("", key));
            }
            contentBuilder.ajkz(rotation);
        }

        // Only page entries write content here; section entries are ignored, although BuildActions
        // lists them.
        foreach (object entry in entries) {
            PageContext page = entry as PageContext;
            if (page != null) {
                page.hun(contentBuilder, document);
            }
        }
    }

    #endregion

    private System.Collections.ArrayList entries = new System.Collections.ArrayList();

    public CellFormatter() {
    }
}
