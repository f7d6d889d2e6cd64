using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

[Serializable]
internal class FieldCodeException : Exception
{
	private string detail;

	public FieldCodeException()
	{
	}

	public FieldCodeException(string message) : base(message)
	{
	}

#if WELRITEC_FIELDCODEEXCEPTION_DETAIL_UNUSED // called by nothing built; ErrorDetailSource is declared nowhere (the same constructor of the twins PatternException and EntityContextException names ErrorInfo and Entity, declared nowhere too)
	public FieldCodeException(string message, ErrorDetailSource operational) : base(message)
	{
		if (operational != null)
		{
			detail = operational.ppo();
		}
	}
#endif

	public FieldCodeException(string message, Exception inner) : base(message, inner)
	{
	}

	protected FieldCodeException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		if (info != null)
		{
			detail = info.GetString("");
		}
	}

	[SpecialName]
	public string ReadDetail()
	{
		return detail;
	}

	[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		if (info == null)
		{
			throw new ArgumentNullException("");
		}
		info.AddValue("", detail);
		base.GetObjectData(info, context);
	}
}
