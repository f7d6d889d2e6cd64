/*
 * Resolves function names to shared definitions. Names in idsByName map to ids, and GetById builds
 * the definition for an id on first use and caches it in instancesById; names added by Register
 * are kept in instancesByName. GetByName tries both tables with the exact name, then once more
 * with an uppercased, prefix-trimmed form.
 */
using System.Collections;

internal partial class FunctionDefinition
{
	private static Hashtable idsByName;

	private static Hashtable instancesByName;

	private static FunctionDefinition[] instancesById;

	private string name;

	private FunctionExpression expression;

	public string GetName()
	{
		return name;
	}

	/// <summary>
	/// Any name absent from idsByName, including each registered one, reports UserDefined.
	/// </summary>
	public FunctionId GetFunctionId()
	{
		object obj = idsByName[name];
		if (obj != null)
		{
			return (FunctionId)obj;
		}
		return FunctionId.UserDefined;
	}

	public FunctionExpression GetExpression()
	{
		return expression;
	}

	public bool IsBuiltIn()
	{
		FunctionId id = GetFunctionId();
		if (id == FunctionId.UserDefined)
		{
			return false;
		}
		return (int)id < 380;
	}

	/// <summary>
	/// Only these six ids count as volatile; any other id, UserDefined included, does not.
	/// </summary>
	public bool IsVolatile()
	{
		FunctionId id = GetFunctionId();
		switch (id)
		{
		case FunctionId.Rand:
		case FunctionId.Now:
		case FunctionId.Offset:
		case FunctionId.Cell:
		case FunctionId.Indirect:
		case FunctionId.Today:
			return true;
		default:
			return false;
		}
	}

	public string GetDisplayName(ParseContext A_0)
	{
		if (GetFunctionId() == FunctionId.Dbcs)
		{
			switch (A_0.GetTokenKind())
			{
			case TokenKind4.Multiply:
			case TokenKind4.Divide:
			case TokenKind4.Power:
			case TokenKind4.Concat:
			case TokenKind4.GreaterThan:
			case TokenKind4.Intersect:
				return "";
			}
		}
		return name;
	}

	/// <summary>
	/// An id at or past the table length gives null; a negative id is not checked. The second null
	/// test under the lock makes two threads racing on one id create a single instance.
	/// </summary>
	public static FunctionDefinition GetById(int A_0)
	{
		bool lockTaken = false;
		if (A_0 >= instancesById.Length)
		{
			return null;
		}
		if (instancesById[A_0] == null)
		{
			try
			{
				System.Threading.Monitor.Enter(instancesById, ref lockTaken);
				if (instancesById[A_0] == null)
				{
					instancesById[A_0] = CreateForId((FunctionId)A_0);
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(instancesById);
				}
			}
		}
		return instancesById[A_0];
	}

	/// <summary>
	/// The retry runs only when uppercasing or trimming changed the string, so an unchanged name
	/// that failed returns null at once.
	/// </summary>
	public static FunctionDefinition GetByName(string A_0)
	{
		object obj = idsByName[A_0];
		if (obj != null)
		{
			return GetById((int)obj);
		}
		obj = instancesByName[A_0];
		if (obj != null)
		{
			return (FunctionDefinition)obj;
		}
		string text = A_0.ToUpper();
		if (text.StartsWith("COM.ASPOSE."))
		{
			text = text.Substring(6);
		}
		if (text == A_0)
		{
			return null;
		}
		A_0 = text;
		obj = idsByName[A_0];
		if (obj != null)
		{
			return GetById((int)obj);
		}
		obj = instancesByName[A_0];
		if (obj != null)
		{
			return (FunctionDefinition)obj;
		}
		return null;
	}

	public static FunctionDefinition CreateFromFormula(string A_0)
	{
		return new FunctionDefinition(A_0, FormulaParser3.Parse("Unknown Name"));
	}

	/// <summary>
	/// When both counts are zero, the definition wraps only the value kind A_3 instead of a built
	/// function.
	/// </summary>
	public static FunctionDefinition CreateFromTokens(string A_0, int A_1, int A_2, ValueKind A_3, ValueKind[] A_4)
	{
		if (A_1 != 0 || A_2 != 0)
		{
			return new FunctionDefinition(A_0, FormulaParser3.CreateFunction(A_1, A_2, A_3, A_4, A_4));
		}
		return new FunctionDefinition(A_0, new TokenWrapper(A_3));
	}

	/// <summary>
	/// Keys are uppercased while the definition keeps the original spelling; a later registration
	/// with the same uppercased name is ignored.
	/// </summary>
	public static void Register(string A_0, int A_1, int A_2, ValueKind A_3, ValueKind[] A_4)
	{
		string text = A_0.ToUpper();
		if (instancesByName[text] == null)
		{
			instancesByName.Add(text, CreateFromTokens(A_0, A_1, A_2, A_3, A_4));
		}
	}

	private FunctionDefinition(string A_0, FunctionExpression A_1)
	{
		name = A_0;
		expression = A_1;
	}

	private FunctionDefinition(string A_0, string A_1)
	{
		name = A_0;
		expression = FormulaParser3.Parse(A_1);
	}
}
