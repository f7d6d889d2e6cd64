/*
 * Unary operator token whose display text comes from a static table keyed by operator code; each
 * token is one byte long and classified as Unary.
 */
using System.Collections;
using Spire.DataExport.XLS.Formula;

internal class UnaryOperatorToken : FormulaTokenBase
{

	#region Fields

	static public readonly Hashtable OperatorNames;
	public static readonly ArrayList OperatorSymbols;

	#endregion

	#region Ctors

	static UnaryOperatorToken()
	{
		OperatorNames = new Hashtable();
		OperatorNames[18] = "";
		OperatorNames[19] = "";
		OperatorNames[20] = "";
		OperatorNames[21] = "";

		OperatorSymbols = new ArrayList();
		OperatorSymbols.AddRange(new char[]{'+','-','%','(',')'});
	}

	/// <summary>
	/// Creates new unary operator token.
	/// </summary>
	/// <param name="opId">Identificator of new token.</param>
	public UnaryOperatorToken( FormulaTokenCode opId ):base(opId, 1, FormulaTokenType.Unary)
	{
		
	}

	#endregion

	#region Public methods

	public override string ToString()
	{
		// The byte code is widened to int to match the table's int keys; a code with no entry
		// yields null.
		string r = OperatorNames[ (int)this.ByteCode ] as string;
		
		return r;
	}
	#endregion
}
