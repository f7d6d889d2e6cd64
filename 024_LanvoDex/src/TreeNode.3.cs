/// <summary>
/// Holds owner, scope, parent and sibling references for a chart node and visits its children
/// between two visitor callbacks, with Scope deciding whether the children are visited and when
/// Parent is cleared; Clone replaces Parent and Sibling with copies.
/// </summary>
internal class TreeNode : ChartContext2, PdfTransformElement {
    private PdfAnnotationElement owner;
    private spr3285 scope;
    private Matrix2 parent;
    private Annotation sibling;

    public PdfAnnotationElement Owner {
        get { return owner; }
        set { owner = value; }
    }

    public spr3285 Scope {
        get { return scope; }
        set { scope = value; }
    }

    public Matrix2 Parent {
        get { return parent; }
        set { parent = value; }
    }

    public Annotation Sibling {
        get { return sibling; }
        set { sibling = value; }
    }

    public override void Visit(ChartVisitor visitor) {
        if (Scope == null) {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.igg(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }
        if (Scope.acyp(visitor.hsj)) {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.igg(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            if (Matrix2.aknx(Parent, null)) {
                Parent = null;
            }
            return;
        }
        // When acyr is false the children are skipped, and only the Parent check runs.
        if (!Scope.acyr(visitor.hsj)) {
            if (Matrix2.aknx(Parent, null)) {
                Parent = null;
            }
            return;
        }
        // On the first pass acyn is 0, so it is set from acyq's count: a count of 3 gives acyn 3
        // and acyo 1 and adds this node to visitor.hsi, while a count of 0 or 1 gives 1 and 1.
        if (Scope.acyn == 0) {
            int count = Scope.acyq(visitor.hsj);
            if (count <= 1) {
                Scope.acyn = 1;
                Scope.acyo = 1;
            } else {
                Scope.acyn = count;
                Scope.acyo = 1;
                visitor.hsi.Add(this);
            }
        }
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
        base.igg(visitor);
        visitor.__nf5ca38f748a1d6eaf726b8a4(this);
        // With acyn 3 and acyo 1 the test fails and Parent is kept; with 1 and 1 it is cleared
        // when aknx is true.
        if (Scope.acyn <= Scope.acyo && Matrix2.aknx(Parent, null)) {
            Parent = null;
        }
    }

    public void InsertRange(int index, ChartComponent[] items) {
        if (items.Length == 0) {
            return;
        }
        // index is incremented per item, so items land in consecutive slots in their array order.
        for (int i = 0; i < items.Length; i++) {
            igg(index++, items[i]);
        }
    }

    public TreeNode ShallowCopy() {
        return (TreeNode)this.MemberwiseClone();
    }

    /// <summary>
    /// Unlike ShallowCopy, Parent and Sibling are replaced by copies; Owner and Scope are not
    /// changed here.
    /// </summary>
    public override ChartComponent Clone() {
        TreeNode copy = (TreeNode)base.Clone();
        if (Matrix2.aknx(Parent, null)) {
            copy.Parent = Parent.akoh();
        }
        if (Sibling != null) {
            copy.Sibling = (Annotation)Sibling.Clone();
        }
        return copy;
    }

    public TreeNode() { }
}
