/*
 * Pairs an operator name with its operand strings and an optional PdfStream annotation, all
 * replaceable through internal setters; the debugger shows the operator and operand count.
 */
using System.Diagnostics;

[DebuggerDisplayAttribute("({OperatorName}, operands={Operands.Length})")]
internal class Instruction
{
	private string[] operands;

	internal string[] Operands
	{
		get { return this.operands; }
		set { this.operands = value; }
	}

	private string operatorName;

	internal string OperatorName
	{
		get { return this.operatorName; }
		set { this.operatorName = value; }
	}

	private PdfStream annotation;

	internal PdfStream Annotation
	{
		get { return this.annotation; }
		set { this.annotation = value; }
	}

	/// <summary>
	/// Delegates with a null annotation, so Annotation stays null unless set later.
	/// </summary>
	public Instruction(string operatorName, string[] operands) : this(operatorName, operands, default(PdfStream))
	{
	}

	public Instruction(string operatorName, string[] operands, PdfStream annotation)
	{
		this.operatorName = operatorName;
		// Stores the caller's array reference, not a copy, so later edits to that array show
		// through Operands.
		this.operands = operands;
		this.annotation = annotation;
	}
}
