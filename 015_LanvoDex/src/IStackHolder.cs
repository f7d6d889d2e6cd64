/// <summary>
/// Exposes an operand Stack and a method that takes a replacement Stack.
/// </summary>
internal interface IStackHolder
{
	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.Stack Entries();

	[System.Runtime.CompilerServices.SpecialName]
	void OperandStack(System.Collections.Stack stack);
}
