internal partial class PdfAnnotation : PdfObjectBase, IPageTree {
    /// <summary>
    /// Matrix exposed through Root and SetDictionary; Accept sets it to null in several layout
    /// cases, and DeepCopy gives the copy the result of alja on it.
    /// </summary>
    private AffineMatrix3 root;

    private FormItem page;

    private GraphicsPath3 appearance;

    [System.Runtime.CompilerServices.SpecialName]
    public FormItem GetPage() {
        return this.page;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPage(FormItem value) {
        this.page = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutRegion GetLayout() {
        return this.aisi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLayout(LayoutRegion value) {
        this.aisi = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AffineMatrix3 Root() {
        return this.root;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDictionary(AffineMatrix3 value) {
        this.root = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsPath3 GetAppearance() {
        return this.appearance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAppearance(GraphicsPath3 value) {
        this.appearance = value;
    }

    /// <summary>
    /// The base walk is always wrapped between state.Visit and state.Visit2. With no layout the
    /// element is always visited. A layout that contains state.imz is visited and its matrix
    /// dropped, one that only intersects it is visited and tracked through adsv and adsw, and one
    /// outside it is skipped with its matrix dropped.
    /// </summary>
    public override void Accept(RenderState state) {
        if ((this.GetLayout() != null)) {
            if (this.GetLayout().Contains(state.imz)) {
                state.Visit(this);
                base.__n454f63ac30c8322997ef025e(state);
                state.Visit2(this);
                if ((this.Root() != null)) {
                    this.SetDictionary(((AffineMatrix3)(null)));
                }
            }
            else {
                if (this.GetLayout().IntersectsWith(state.imz)) {
                    // An adsv of 0 means overlaps have not yet been counted for this layout. With
                    // three overlaps, adsv becomes 3 and adsw 1, the element joins state.Shapes,
                    // and the matrix is kept after the visit below; with one overlap both become 1
                    // and the matrix is dropped.
                    if ((this.GetLayout().adsv == 0)) {
                        int overlaps = this.GetLayout().CountOverlaps(state.imz);
                        if (overlaps > 1) {
                            this.GetLayout().adsv = overlaps;
                            this.GetLayout().adsw = 1;
                            state.Shapes.Add(this);
                        }
                        else {
                            this.GetLayout().adsv = 1;
                            this.GetLayout().adsw = 1;
                        }
                    }
                    state.Visit(this);
                    base.__n454f63ac30c8322997ef025e(state);
                    state.Visit2(this);
                    // The matrix is kept while adsv exceeds adsw; this method never raises adsw,
                    // so after more than one overlap the matrix is dropped here only if adsw is
                    // raised elsewhere.
                    if (((this.GetLayout().adsv <= this.GetLayout().adsw) 
                                && (this.Root() != null))) {
                        this.SetDictionary(((AffineMatrix3)(null)));
                    }
                }
                else {
                    if ((this.Root() != null)) {
                        this.SetDictionary(((AffineMatrix3)(null)));
                    }
                }
            }
        }
        else {
            state.Visit(this);
            base.__n454f63ac30c8322997ef025e(state);
            state.Visit2(this);
        }
    }

    /// <summary>
    /// Inserts the children one after another from index, raising it per child so their order is
    /// kept; an empty array returns at once.
    /// </summary>
    public void InsertChildren(int index, PdfElement2[] children) {
        if ((children.Length == 0)) {
            return;
        }
        for (int i = 0; (i < children.Length); i++) {
            this.__n454f63ac30c8322997ef025e(index++, children[i]);
        }
    }

    /// <summary>
    /// MemberwiseClone copies field by field, so reference-type fields such as the layout and page
    /// end up shared with this instance.
    /// </summary>
    public PdfAnnotation Clone() {
        return ((PdfAnnotation)(this.MemberwiseClone()));
    }

    /// <summary>
    /// Starts from the base class copy, then, when set, replaces its matrix with the result of alja
    /// and its appearance with a DeepCopy; other fields stay as base.DeepCopy left them.
    /// </summary>
    public override PdfElement2 DeepCopy() {
        PdfAnnotation copy = ((PdfAnnotation)(base.DeepCopy()));
        if ((this.Root() != null)) {
            copy.SetDictionary(this.Root().alja());
        }
        if ((this.GetAppearance() != null)) {
            copy.SetAppearance(((GraphicsPath3)(this.GetAppearance().DeepCopy())));
        }
        return copy;
    }
}
