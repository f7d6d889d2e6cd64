/*
 * Immutable record of a warning's type, source and message, fixed at construction and exposed
 * through read-only properties.
 */
using System;
using LanvoDex.General.Paper.Base;

internal class WarningInfo
{
	private readonly String message;

	private readonly WarningSourceCore source;

	private readonly WarningTypeCore type;

	public WarningInfo(WarningTypeCore type, WarningSourceCore source, String message)
	{
		this.type = type;
		this.source = source;
		this.message = message;
	}

	public WarningTypeCore Type
	{
		get
		{
			return type;
		}
	}

	public String Message
	{
		get
		{
			return message;
		}
	}

	public WarningSourceCore Source
	{
		get
		{
			return source;
		}
	}
}
