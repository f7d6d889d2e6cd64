internal partial class ReferenceHolder : ItemGroup, IStyleable {
    public IColorScheme Reference {
        get {
            return this.xvd;
        }
        set {
            this.xvd = value;
        }
    }

    /// <summary>
    /// Delegates to Reference.Accumulate with a null second argument, and gives ArgbColor.ArgbZero
    /// when no reference is set.
    /// </summary>
    protected override ArgbColor Evaluate(IThemeResolver resolver) {
        if (this.Reference != null) {
            return this.Reference.Accumulate(resolver, null);
        }
        return ArgbColor.ArgbZero;
    }

    public override IColorScheme Copy() {
        ReferenceHolder copy = new ReferenceHolder();
        if (this.Reference != null) {
            // Copy clones the reference, whereas Assign stores the scheme object it receives as it
            // is.
            copy.Reference = this.Reference.Clone();
        }
        this.CopyItemsTo(copy);
        return copy;
    }

    public override void Assign(IColorScheme scheme) {
        this.Reference = scheme;
    }

    public ReferenceHolder() {
    }
}
