/*
 * Abstract base for formula tokens that holds an operation code, a byte size and a classifier
 * built from the token type. Serialize returns a zeroed buffer of DataSize bytes whose first byte
 * is the code, and subclasses may override Convert, Parse, Serialize and ToString.
 */
using System;
using Spire.DataExport.XLS.Formula;

internal abstract class FormulaTokenBase
{
	#region Fields

	private TokenClassifier rec;
	private FormulaTokenCode m_opId;
	private int m_iNumParam = 0;

	#endregion

	#region Constructors

	/// <summary>
	/// The two-argument form classifies the token as Empty.
	/// </summary>
	public FormulaTokenBase( FormulaTokenCode opId, int numParam ):this( opId, numParam, FormulaTokenType.Empty )
	{
		
	}
	public FormulaTokenBase( FormulaTokenCode opId, int numParam, FormulaTokenType type ) 
	{
		m_opId = opId;
		m_iNumParam = numParam;
		rec = new TokenClassifier( type );
	}
				
	#endregion

	#region Virtual methods

	public virtual void Convert( object[] stack )
	{
	}

	public virtual void Parse( byte[] array, int pos)
	{

	}
	public virtual byte[] Serialize()
	{
		// DataSize must be at least 1, or writing byte 0 throws.
		byte[] array = new byte[DataSize];

		array[0] = (byte)Code;

		return array;
	}
	public override string ToString()
	{
		return string.Empty;
	}
	#endregion

	#region Public access

	/// <summary>
	/// Operation identificator.
	/// </summary>
	protected FormulaTokenCode Code
	{
		get{ return m_opId;}
	}

	/// <summary>
	/// Operation identificator byte.
	/// </summary>
	public byte ByteCode
	{
		get{ return (byte)Code; }
	}


	/// <summary>
	/// Length of the whole token (with all parameters).
	/// </summary>
	public virtual int DataSize
	{
		get{ return m_iNumParam;}
	}

	public TokenClassifier TokenType
	{
		get{ return rec; }
	}

	#endregion
}
