using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using WelriTec;

[Serializable]
internal class PatternException : Exception
{
	private string errorDetails;

	public string GetErrorDetails()
	{
		return this.errorDetails;
	}

	public PatternException() : base()
	{
	}

	public PatternException(string message) : base(message)
	{
	}

#if WELRITEC_PATTERNEXCEPTION_ERRORINFO_UNUSED // named by nothing built; ErrorInfo is declared nowhere and settled by no twin
	public PatternException(string message, ErrorInfo instance) : base(message)
	{
		if (instance != null)
		{
			this.errorDetails = instance.pnt();
		}
	}
#endif

	public PatternException(string message, Exception innerException) : base(message, innerException)
	{
	}

	protected PatternException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		int keyIndex = 10;
		if (info != null)
		{
			this.errorDetails = info.GetString(BookmarkStart.b("", keyIndex));
		}
	}

	[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		int keyIndex = 14;
		if (info == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", keyIndex));
		}
		info.AddValue(BookmarkStart.b("", keyIndex), this.errorDetails);
		base.GetObjectData(info, context);
	}
}
