internal partial class FormulaEvaluator3
{
    internal void Relay(Cell3 parent, Cell3 child)
    {
        // Only links the cells while Mode is the default DeliveryMode.
        if (Mode != default(DeliveryMode))
        {
            return;
        }
        // The parent is passed into the child's AddChild.
        child.AddChild(parent);
    }
}
