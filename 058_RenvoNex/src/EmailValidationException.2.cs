/*
 * Keeps an ErrorCode status and an optional inner exception and turns them into a readable
 * message; the parameterless constructor starts at status 0, the no-error code.
 */
using System;

internal class EmailValidationException
{
	private ErrorCode status;

	private Exception innerException;

	private string noErrorMessage = "No error found in the email validation.";

	private string syntaxErrorMessage = "Syntax error found in the email validation";

	private string domainErrorMessage = "Domain error found in the email validation";

	private string serverErrorMessage = "Mail server error found in the mail validation";

	public EmailValidationException()
		: this((ErrorCode)0)
	{
	}

	public EmailValidationException(ErrorCode status)
	{
		this.status = status;
	}

	public EmailValidationException(ErrorCode status, Exception innerException)
	{
		this.innerException = innerException;
		this.status = status;
	}

	public ErrorCode GetStatus()
	{
		return status;
	}

	public void SetStatus(ErrorCode status)
	{
		this.status = status;
	}

	public string BuildMessage()
	{
		string result = "";
		// Codes 0, -1, -2 and -3 select the no-error, syntax, domain and server texts; any other
		// code leaves the result empty.
		switch (status)
		{
		case (ErrorCode)(-2):
			result = domainErrorMessage;
			break;
		case (ErrorCode)(-1):
			result = syntaxErrorMessage;
			break;
		case (ErrorCode)0:
			result = noErrorMessage;
			break;
		case (ErrorCode)(-3):
			result = serverErrorMessage;
			break;
		}
		// The inner exception's message is added only for a nonzero status, so status 0 reports no
		// error even when an exception was set.
		if ((int)status != 0 && innerException != null)
		{
			result = result + " Last Exception: " + innerException.Message;
		}
		return result;
	}

	public Exception GetInnerException()
	{
		return innerException;
	}

	public void SetInnerException(Exception innerException)
	{
		this.innerException = innerException;
	}
}
