/// <summary>
/// Base for objects written to the PDF output through CrossReferenceWriter, each taking an id from
/// its FontContext2 when constructed. Subclasses that override ResourceType also receive a resource
/// name at construction, made from the type's prefix plus one more than the number of resources of
/// that type already held by the owner, so with two already held the suffix is 3. The virtual
/// ResourceType is read inside the base constructor, before any constructor body of a subclass has
/// run.
/// </summary>
internal abstract class PdfObject2 {
    // Fields
    protected FontContext2 owner;
    protected string resourceName;
    private int resourceId;

    // Methods
    public abstract void Write(CrossReferenceWriter writer);
    internal PdfObject2(FontContext2 context) {
        this.owner = context;
        this.resourceId = context.NextId();
        if (this.HasResourceType()) {
            this.resourceName = this.GenerateName();
        }
    }

    internal int ResourceId {
        get {
            return this.resourceId;
        }
    }


    internal string ResourceKey {
        get {
            return string.Format(this.resourceId.ToString() + LanvoDex.Actions.PdfNamedAction.DecryptString("y", 5), new object[0]);
        }
    }

    internal string ResourceName {
        get {
            return this.resourceName;
        }
    }


    internal virtual LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType {
        get {
            return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.None;
        }
    }

    internal bool HasResourceType() {
        return (this.ResourceType != LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.None);
    }

    internal virtual string GenerateName() {
        if (!this.HasResourceType()) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("ty", 2));
        }
        string str = ResourceNames.GetPrefix(this.ResourceType);
        int num = this.owner.Resources().CountOf(this.ResourceType) + 1;
        return (str + num.ToString());
    }
}
