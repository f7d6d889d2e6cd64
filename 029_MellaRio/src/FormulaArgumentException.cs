/*
 * Argument exception for formula errors that hands its message and optional inner exception to
 * ArgumentException unchanged.
 */
using System;

[Serializable]
internal partial class FormulaArgumentException : ArgumentException {
  /// <summary>
  /// Composite format with three slots: message, then formula text, then position.
  /// </summary>
  const string MessageFormat = "{0}. Formula: {1}, Position: {2}";
  
  public FormulaArgumentException(string message)
    : base(message)
  {
  }

  public FormulaArgumentException(string message, Exception inner)
    : base(message, inner)
  {
  }
}
