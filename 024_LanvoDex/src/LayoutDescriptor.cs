internal class LayoutDescriptor : LayoutBase
{
    public LayoutDescriptor(ParentContext2 parent, int value) : base(parent, value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsCollapsed()
    {
        return false;
    }

    protected override FieldDescriptor[] __nef2d127de37b942baad06145()
    {
        return new FieldDescriptor[]
        {
            new FieldDescriptorA(3, 10, this.tup, this.tuo),
            new FieldDescriptorB(3, 1, this.tup, this.tuo)
        };
    }
}
