internal class DivideOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c( System.Collections.Generic.Stack< object > stack )
    {
        double divisor = hhy( stack.Pop() );
        double dividend = hhy( stack.Pop() );

        stack.Push( dividend / divisor );
    }
}
