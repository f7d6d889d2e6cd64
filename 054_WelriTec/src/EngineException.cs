/*
 * Message-only exception; the text-shape builder catches it and falls back to default guides.
 */
using System;

internal class EngineException : ApplicationException
{
	internal EngineException(string A_0)
		: base(A_0)
	{
	}
}
