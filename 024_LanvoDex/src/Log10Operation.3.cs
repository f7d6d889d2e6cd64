/// <summary>
/// Replaces the top stack value with its base-10 logarithm, after converting it through gvv.
/// </summary>
internal class Log10Operation : StackOperation, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c( System.Collections.Generic.Stack<object> stack ) {
        // Math.Log10 gives NaN for negative input and negative infinity for zero, e.g. 1000 gives
        // 3.
        stack . Push( (object) System . Math . Log10( gvv( stack . Pop( ) ) ) );
    }
}
