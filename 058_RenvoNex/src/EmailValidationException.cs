/*
 * Records the outcome of an email validation as a ConnectionState plus an optional exception, and
 * turns them into a message. It is a plain class rather than an Exception, so it is stored or
 * returned rather than thrown. ErrorDescription picks a fixed text for each state and appends the
 * exception's message only for states other than Valid.
 */
using System;
using System.Runtime.CompilerServices;

internal class EmailValidationException
{
    private ConnectionState error;

    private Exception exception;

    private string noErrorMessage = "No error found in the email validation.";

    private string syntaxErrorMessage = "Syntax error found in the email validation";

    private string domainErrorMessage = "Domain error found in the email validation";

    private string mailServerErrorMessage = "Mail server error found in the mail validation";

    /// <summary>
    /// Chains to the state constructor, so a default instance reports Valid with no exception.
    /// </summary>
    public EmailValidationException() : this(ConnectionState.Valid)
    {
    }

    public EmailValidationException(ConnectionState error)
    {
        this.error = error;
    }

    public EmailValidationException(ConnectionState error, Exception exception)
    {
        this.exception = exception;
        this.error = error;
    }

    [SpecialName]
    public ConnectionState Error()
    {
        return this.error;
    }

    [SpecialName]
    public void SetError(ConnectionState error)
    {
        this.error = error;
    }

    [SpecialName]
    public string ErrorDescription()
    {
        string text = "";
        // A state outside these four cases leaves the text empty, and the exception suffix is
        // still appended if an exception is set.
        switch (this.error)
        {
            case ConnectionState.Valid:
                text = this.noErrorMessage;
                break;
            case ConnectionState.MailServerError:
                text = this.mailServerErrorMessage;
                break;
            case ConnectionState.DomainError:
                text = this.domainErrorMessage;
                break;
            case ConnectionState.SyntaxError:
                text = this.syntaxErrorMessage;
                break;
        }
        // A Valid result never shows the exception, even when one was stored through
        // SetInnerException.
        if (this.error != ConnectionState.Valid && this.exception != null)
        {
            text = text + " Last Exception: " + this.exception.Message;
        }
        return text;
    }

    [SpecialName]
    public Exception InnerException()
    {
        return this.exception;
    }

    [SpecialName]
    public void SetInnerException(Exception exception)
    {
        this.exception = exception;
    }
}
