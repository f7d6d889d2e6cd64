/*
 * Holds an email validation outcome code and an optional exception, and builds a readable
 * description from both.
 */
using System;
using System.Runtime.CompilerServices;
using RenvoNex.Implementation.Validator;

internal class ValidationResult
{
	private string successMessage = "No error found in the email validation.";

	private string syntaxErrorMessage = "Syntax error found in the email validation";

	private string domainErrorMessage = "Domain error found in the email validation";

	private string mailServerErrorMessage = "Mail server error found in the mail validation";

	private ValidationResponseCode code;

	private Exception lastException;

	/// <summary>
	/// A result built without arguments reports ValidationSuccess and has no exception.
	/// </summary>
	public ValidationResult()
		: this(ValidationResponseCode.ValidationSuccess)
	{
	}

	public ValidationResult(ValidationResponseCode code)
	{
		this.code = code;
	}

	public ValidationResult(ValidationResponseCode code, Exception exception)
	{
		lastException = exception;
		this.code = code;
	}

	[SpecialName]
	public ValidationResponseCode ValidationCode()
	{
		return code;
	}

	[SpecialName]
	public void ValidationCode(ValidationResponseCode value)
	{
		code = value;
	}

	[SpecialName]
	public string Description()
	{
		// Codes other than the four listed give empty text. The exception message is appended only
		// when the code's numeric value is nonzero, so SyntaxValidationFailed with message
		// "timeout" yields "Syntax error found in the email validation Last Exception: timeout".
		string text = "";
		switch (code)
		{
		case ValidationResponseCode.ValidationSuccess:
			text = successMessage;
			break;
		case ValidationResponseCode.DomainValidationFailed:
			text = domainErrorMessage;
			break;
		case ValidationResponseCode.MailServerValidationError:
			text = mailServerErrorMessage;
			break;
		case ValidationResponseCode.SyntaxValidationFailed:
			text = syntaxErrorMessage;
			break;
		}
		if (code != 0 && lastException != null)
		{
			text = text + " Last Exception: " + lastException.Message;
		}
		return text;
	}

	[SpecialName]
	public Exception InnerException()
	{
		return lastException;
	}

	[SpecialName]
	public void InnerException(Exception value)
	{
		lastException = value;
	}
}
