internal partial class ChartPartReader2 : ActionBase, IActionWriter2 {
    
    /// <summary>
    /// Each of the four part readers below is built from nkk() by its getter on first use, and can
    /// be replaced through the matching setter before a read.
    /// </summary>
    private ActionSlots title;
    
    private IDocumentFactory legend;
    
    private IMapper plotArea;
    
    private FormatterAction layout;
    
    public ChartPartReader2(ActionContext A_0) : 
            base(A_0) {
    }
    
    public IDocumentFactory Legend() {
        // A null field, including one cleared by passing null to the setter, makes the next call
        // build a fresh ChartElementParser.
        if ((this.legend == null)) {
            this.legend = new ChartElementParser(this.nkk());
        }
        return this.legend;
    }
    
    public void Legend(IDocumentFactory A_0) {
        this.legend = A_0;
    }
    
    public ActionSlots Title() {
        if ((this.title == null)) {
            this.title = new ActionSlots(this.nkk());
        }
        return this.title;
    }
    
    public void Title(ActionSlots A_0) {
        this.title = A_0;
    }
    
    public IMapper PlotArea() {
        if ((this.plotArea == null)) {
            this.plotArea = new DmlTextReader(this.nkk());
        }
        return this.plotArea;
    }
    
    public void PlotArea(IMapper A_0) {
        this.plotArea = A_0;
    }
    
    public FormatterAction Layout() {
        if ((this.layout == null)) {
            this.layout = new ActionBuilder(this.nkk());
        }
        return this.layout;
    }
    
    public void Layout(FormatterAction A_0) {
        this.layout = A_0;
    }
    
    /// <summary>
    /// Calls nkl(A_0) first. Only an element whose local name is "ser" or "chart" is parsed. Any
    /// other name, a null name, or any exception while parsing returns null rather than a partial
    /// result.
    /// </summary>
    public ClipRegionRenderer __n5feceb66ffc86f38d952786c(XmlContentReader A_0) {
        ClipRegionRenderer v0;
        string v1;
        this.nkl(A_0);
        try {
            v1 = A_0.LocalName();
            if (((v1 != null) 
                        && ((v1 == "ser") 
                        || (v1 == "chart")))) {
                this.ReadElements();
                v0 = this.abpu;
            }
            else {
                v0 = null;
            }
        }
        catch (System.Exception ) {
            v0 = null;
        }
        return v0;
    }
    
    /// <summary>
    /// Starts a new abpu and reads children while the current node is still a start element named
    /// v0. Every branch must move nkj forward, or the loop never ends.
    /// </summary>
    private void ReadElements() {
        string v0;
        string v3;
        this.abpu = new ClipRegionRenderer();
        v0 = this.nkj.LocalName();
        System.Collections.Generic.Dictionary<string, int> v1;
        int v2;
        while (this.nkj.IsStartElement(v0)) {
            v3 = this.nkj.LocalName();
            if ((v3 == null)) {
                this.nkn();
                continue;
            }
            // The name table is built once and kept in the shared static NameIndex93, so later
            // calls and other instances reuse it.
            if ((SymbolTables.NameIndex93 == null)) {
                v1 = new System.Collections.Generic.Dictionary<string, int>(7);
                v1.Add("autoTitleDeleted", 0);
                v1.Add("clrMapOvr", 1);
                v1.Add("pivotSource", 2);
                v1.Add("protection", 3);
                v1.Add("title", 4);
                v1.Add("pivotFmts", 5);
                v1.Add("disp", 6);
                SymbolTables.NameIndex93 = v1;
            }
            if ((SymbolTables.NameIndex93.TryGetValue(v3, out v2) == false)) {
                this.nkn();
                continue;
            }
            // Indices follow the dictionary. For example, "title" maps to 4 and is handled as a
            // layout shape, while "autoTitleDeleted" maps to 0 and goes to Title().
            switch (v2) {
                case 0:
                    this.Title().ReadState(this.nkj, this.abpu);
                    break;
                case 1:
                    this.abpu.SetLayout(this.Legend().__n5feceb66ffc86f38d952786c(this.nkj));
                    break;
                case 2:
                    this.abpu.SetClip(this.PlotArea().__n5feceb66ffc86f38d952786c(this.nkj));
                    break;
                case 3:
                    // Indices 3 and 4 both write into the clip object, so an empty LayoutState is
                    // created when no earlier child has set one.
                    if ((this.abpu.GetClip() == null)) {
                        this.abpu.SetClip(new LayoutState());
                    }
                    ((DmlTextReader)(this.PlotArea())).ApplyNamedAttribute(this.nkj, this.abpu.GetClip().Style(), "style");
                    break;
                case 4:
                    if ((this.abpu.GetClip() == null)) {
                        this.abpu.SetClip(new LayoutState());
                    }
                    this.abpu.GetClip().Options(this.Layout().BuildShape(this.nkj));
                    break;
                case 5:
                case 6:
                    this.nkm();
                    break;
                default:
                    this.nkn();
                    break;
            }
        }
    }
}
