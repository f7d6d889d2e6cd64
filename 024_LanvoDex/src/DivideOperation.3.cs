/// <summary>
/// Pops the divisor, then the dividend, converts each with hch, and pushes their double quotient.
/// </summary>
internal class DivideOperation : OpcodeBase, IStackOperation { public override void __n5feceb66ffc86f38d952786c ( System.Collections.Generic.Stack<object> stack ) { double a = hch ( stack .Pop ( ) ) ; double b = hch ( stack .Pop ( ) ) ; stack .Push ( b / a ) ; } public DivideOperation ( ) { } }
