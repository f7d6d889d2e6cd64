// Other names under which the evaluators and reference tokens use ErrorPtg's shared error tokens (ErrorPtg.cs).
internal partial class ErrorPtg
{
  internal static ErrorPtg NotAvailable => NotAvailableError;

  internal static ErrorPtg DivisionByZero => DivisionByZeroError;

  internal static ErrorPtg RefError => ReferenceError;
}
