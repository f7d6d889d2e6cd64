/*
 * Serializable application exception that passes a message and inner exception to
 * ApplicationException.
 */
using System;

[Serializable]
internal partial class ApplicationFailureException : ApplicationException {
  public ApplicationFailureException()
    : this("")
  {
  }

  public ApplicationFailureException(string message, Exception inner)
    : base(message, inner)
  {
  }
}
