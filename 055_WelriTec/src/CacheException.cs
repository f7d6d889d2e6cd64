/*
 * An exception for cache errors that carries an optional detail string, taken from an ErrorInfo
 * description when constructed or read back from serialized data, and written out with the base
 * exception state when serialized.
 */
using System;
using System.Runtime.Serialization;
using WelriTec;

[Serializable]
internal class CacheException : Exception
{
	private string detail;

	public CacheException() : base()
	{
	}

	public CacheException(string A_0) : base(A_0)
	{
	}

	public CacheException(string A_0, ErrorInfo A_1) : base(A_0)
	{
		// Without an ErrorInfo, detail stays null.
		if (A_1 != null)
		{
			detail = A_1.GetDescription();
		}
	}

	public CacheException(string A_0, Exception A_1) : base(A_0, A_1)
	{
	}

	protected CacheException(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
	{
		int a = 8;
		if (A_0 != null)
		{
			detail = A_0.GetString(BookmarkStart.b("", a));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDetail()
	{
		return detail;
	}

	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		int a = 13;
		// A null info is rejected before anything is written.
		if (info == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", a));
		}

		// A null detail is stored as a null value.
		info.AddValue(BookmarkStart.b("", a), (object)detail);
		base.GetObjectData(info, context);
	}
}
