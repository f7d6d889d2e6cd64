/*
 * Evaluates a formula that is already a postfix token string: it scans the string character by
 * character and keeps operands as strings on a Stack. Cell references are resolved through
 * ResolveReference and recorded with RegisterDependency. Function tokens are looked up in
 * LibraryFunctions, and their nested arguments are evaluated by recursive calls to
 * EvaluateFormula. Single-character opcodes pop two operands and push one result. The
 * arrayColumnCount field is a nesting counter shared by these recursive calls: it rises on entry,
 * falls in finally, and is reset to zero on several failure paths. When a references list is
 * passed, most failures add currentReference to it and return a DecryptString value instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Interop;
using XamlGeneratedNamespace;

namespace Spire.Spreadsheet.Grid
{
	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		/// <summary>
		/// Returns the evaluated value as text. Passing a non-null references list switches to
		/// collection mode: library functions reached through 'q' tokens are not invoked, and
		/// references met along the way are appended to the list.
		/// </summary>
		internal string EvaluateFormula(string formula, ArrayList references)
		{
			// Null or empty input is handed back unchanged, before the nesting counter is touched.
			if (SpreadCellFormulaModel.IsEmptyOrNull(formula))
			{
				return formula;
			}
			// This key is passed to every DecryptString call in the method.
			int stringKey = 14;
			try
			{
				// Each call, including recursive ones for function arguments, counts one nesting
				// level. For example, with maximumRecursiveCalls at 100, the 101st nested call
				// stops here instead of descending further.
				this.arrayColumnCount++;
				if (this.arrayColumnCount > this.maximumRecursiveCalls)
				{
					this.arrayColumnCount = 0;
					if (references == null)
					{
						throw new ArgumentException(ErrorMessages[ErrorCode16]);
					}
					references.Add(this.currentReference);
					return GeneratedInternalTypeHelper.DecryptString("", stringKey);
				}
				Stack stack = new Stack(this.arrayRowCount);
				int i = 0;
				stack.Clear();
				// Holds the text between a pair of '!' marks until the next cell reference
				// consumes it, so the reference becomes prefix plus cell name.
				string sheetPrefix = "";
				// Pre-pass: each occurrence of formulaSource is replaced by the result of a
				// library function called on the text after it. For example, a match at 5 with
				// source length 2 and callEnd 7 passes formula.Substring(7, 5) and replaces
				// characters 5 through 12. The loop repeats while the source text remains and the
				// last FindNameEnd succeeded.
				if (this.AllowShortCircuitIFs && this.EnsureIFCallDuringShortCircuit)
				{
					int callEnd = -1;
					do
					{
						if (i < formula.Length && (i = formula.IndexOf(this.formulaSource, i)) > -1)
						{
							callEnd = this.FindNameEnd(formula.Substring(i));
							if (callEnd > -1)
							{
								LibraryFunction function = (LibraryFunction)this.LibraryFunctions[GeneratedInternalTypeHelper.DecryptString("", stringKey)];
								string callResult = "";
								try
								{
									callResult = function(formula.Substring(i + this.formulaSource.Length, callEnd - this.formulaSource.Length));
								}
								catch (Exception ex)
								{
									if (references != null)
									{
										references.Add(this.currentReference);
										return GeneratedInternalTypeHelper.DecryptString("", stringKey);
									}
									if (!ExceptionFilter.ShouldHandle(this, ex))
									{
										throw;
									}
									return ex.Message;
								}
								// The function result is adjusted in place by NormalizeToken
								// before it is spliced back into the formula.
								this.NormalizeToken(ref callResult);
								string remainder = "";
								if (i + callEnd + 1 < formula.Length)
								{
									remainder = formula.Substring(i + callEnd + 1);
								}
								formula = formula.Substring(0, i) + callResult + remainder;
							}
						}
					}
					while (formula.Contains(this.formulaSource) && callEnd > -1);
				}
				// Main scan: i is advanced by each branch below, and the loop ends when it passes
				// the end of the formula.
				i = 0;
				bool negate = false;
				while (i < formula.Length)
				{
					// A 'b' token carries no operand and is skipped.
					if (formula[i] == 'b')
					{
						i++;
						continue;
					}
					// A 'u' marks the next operand for negation. If it is the last character, the
					// loop simply ends.
					negate = formula[i] == 'u';
					if (negate)
					{
						i++;
						if (i >= formula.Length)
						{
							continue;
						}
					}
					// A '%' rescales a numeric stack top, so "50" becomes 0.5. A non-numeric top
					// is left as is, but the '%' is still consumed.
					if (formula[i] == '%' && stack.Count > 0)
					{
						double percent;
						if (double.TryParse(stack.Peek().ToString(), NumberStyles.Any, null, out percent))
						{
							stack.Pop();
							stack.Push(percent / 100.0);
						}
						i++;
						continue;
					}
					// Collects the sheet qualifier including both '!' marks, such as "!Sheet2!".
					// If there is no closing mark, the scan ends with the prefix unused.
					if (formula[i] == '!')
					{
						sheetPrefix = formula[i].ToString();
						i++;
						while (i < formula.Length && formula[i] != '!')
						{
							sheetPrefix += formula[i];
							i++;
						}
						if (i >= formula.Length)
						{
							continue;
						}
						sheetPrefix += formula[i];
						i++;
					}
					// These tokens are pushed verbatim and are tested before the uppercase branch,
					// which would otherwise take their leading capitals as a cell name. Comparison
					// opcodes push the same two tokens as their results.
					if (formula.Substring(i).StartsWith(this.DateBasisToken))
					{
						stack.Push(this.DateBasisToken);
						i += this.DateBasisToken.Length;
					}
					else if (formula.Substring(i).StartsWith(this.FalseLiteral))
					{
						stack.Push(this.FalseLiteral);
						i += this.FalseLiteral.Length;
					}
					else if (formula[i] == this.Delimiter[0])
					{
						string literal = formula[i].ToString();
						i++;
						while (i < formula.Length && formula[i] != this.Delimiter[0])
						{
							literal += formula[i];
							i++;
						}
						stack.Push(literal + this.Delimiter);
						i++;
					}
					else if (char.IsUpper(formula[i]))
					{
						string reference = "";
						while (i < formula.Length && char.IsUpper(formula[i]))
						{
							reference += formula[i];
							i++;
						}
						while (i < formula.Length && char.IsDigit(formula[i]))
						{
							reference += formula[i];
							i++;
						}
						reference = sheetPrefix + reference;
						sheetPrefix = "";
						// A formula that names its own cell is rejected unless circular references
						// are allowed. Its self-dependency entry and formula dependencies are
						// cleared first.
						if (reference == this.currentReference && !this.AllowCircularReferences)
						{
							this.arrayColumnCount = 0;
							Hashtable dependents = (Hashtable)this.DependentCells[reference];
							if (dependents != null && dependents.ContainsKey(reference))
							{
								dependents.Remove(reference);
							}
							this.ClearFormulaDependencies(this.currentReference);
							if (references == null)
							{
								throw new ArgumentException(ErrorMessages[ErrorCode17] + reference);
							}
							references.Add(this.currentReference);
							return GeneratedInternalTypeHelper.DecryptString("", stringKey);
						}
						// In collection mode the reference is recorded, and in every mode it is
						// registered as a dependency. IsParsingReference is true only while
						// ResolveReference runs.
						if (references != null)
						{
							references.Add(reference);
						}
						this.RegisterDependency(reference);
						this.IsParsingReference = true;
						string cellValue = this.ResolveReference(reference);
						this.IsParsingReference = false;
						double parsed;
						// When the resolved text ends with the DecryptString suffix and the text
						// before its last character parses, the number is divided by 100.
						if (cellValue != null && cellValue.EndsWith(GeneratedInternalTypeHelper.DecryptString("", stringKey)) && double.TryParse(cellValue.Substring(0, cellValue.Length - 1), NumberStyles.Any, null, out parsed))
						{
							cellValue = (parsed / 100.0).ToString();
						}
						if (negate && cellValue != null && double.TryParse(cellValue, NumberStyles.Any, null, out parsed))
						{
							cellValue = (-parsed).ToString();
						}
						negate = false;
						stack.Push(cellValue);
					}
					else if (formula[i] == 'q')
					{
						formula = this.ExpandFormulaTokens(formula, references);
						int nameLength = formula.Substring(i + 1).IndexOf(this.apostropheChar);
						// A missing name is recoverable only if the rewritten formula starts with
						// 'b'. In that case scanning restarts from zero with an empty stack.
						if (nameLength <= 0)
						{
							if (formula[0] == 'b')
							{
								i = 0;
								stack.Clear();
								continue;
							}
							if (references == null)
							{
								return ErrorMessages[ErrorCode19];
							}
							references.Add(this.currentReference);
							return GeneratedInternalTypeHelper.DecryptString("", stringKey);
						}
						// depth is never lowered, so once any apostrophe (a nested call) is seen,
						// the scan runs to the end of the formula and hasArguments is set. Without
						// one, the scan stops at the first closeParen.
						int depth = 0;
						bool hasArguments = false;
						int argumentsStart = nameLength + i + 2;
						int argumentsEnd = argumentsStart;
						while (argumentsEnd < formula.Length && !(formula[argumentsEnd] == this.closeParen && depth <= 0))
						{
							if (formula[argumentsEnd] == this.apostropheChar)
							{
								depth++;
								hasArguments = true;
							}
							argumentsEnd++;
						}
						if (hasArguments)
						{
							// Nested calls are handled by splitting the argument text on
							// ArgumentSeparator2 and evaluating each piece recursively. Text
							// before FindLastDelimiterIndex's split point is kept literally. The
							// pieces are rejoined with the DecryptString separator and spliced
							// back, keeping the last two scanned characters.
							string argumentText = formula.Substring(argumentsStart, argumentsEnd - argumentsStart - 2);
							string rewritten = "";
							string[] arguments = argumentText.Split(new char[] { this.ArgumentSeparator2 });
							for (int n = 0; n < arguments.Length; n++)
							{
								string argument = arguments[n];
								if (rewritten.Length > 0)
								{
									rewritten += GeneratedInternalTypeHelper.DecryptString("", stringKey);
								}
								int splitIndex = this.FindLastDelimiterIndex(argument);
								if (splitIndex > 0)
								{
									rewritten = rewritten + argument.Substring(0, splitIndex) + this.EvaluateFormula(argument.Substring(splitIndex), references);
								}
								else
								{
									rewritten += this.EvaluateFormula(argument, references);
								}
							}
							formula = formula.Substring(0, argumentsStart) + rewritten + formula.Substring(argumentsEnd - 2);
						}
						string functionName = formula.Substring(i + 1, nameLength);
						// An unknown function name yields the ErrorCode18 message, or in
						// collection mode the recorded-failure return.
						if (this.LibraryFunctions[functionName] == null)
						{
							if (references == null)
							{
								return ErrorMessages[ErrorCode18];
							}
							references.Add(this.currentReference);
							return GeneratedInternalTypeHelper.DecryptString("", stringKey);
						}
						// closeIndex is measured from the apostrophe. For example, in "qABC'A1)"
						// at i=0 with nameLength 3, closeIndex is 3, the arguments are
						// Substring(5, 2) = "A1", and i later advances by 3+3+2 to 8, just past
						// the parenthesis.
						int closeIndex = formula.Substring(i + nameLength + 1).IndexOf(this.closeParen);
						string functionArguments = formula.Substring(i + nameLength + 2, closeIndex - 1);
						if (references != null)
						{
							// In collection mode the arguments are only gathered into the list,
							// and a DecryptString value stands in for the call's result.
							this.CollectArguments(references, functionArguments);
							stack.Push(GeneratedInternalTypeHelper.DecryptString("", stringKey));
						}
						else
						{
							try
							{
								// CurrentEngine and activeFunctionName are set while the library
								// function runs, so code it calls can reach this engine and the
								// function name.
								CurrentEngine = this;
								LibraryFunction libraryFunction = (LibraryFunction)this.LibraryFunctions[functionName];
								this.activeFunctionName = functionName;
								string functionResult = libraryFunction(functionArguments);
								// With UseNoAmpersandQuotes, a result wrapped in Delimiter is
								// unwrapped. The Length > 1 check prevents a lone delimiter being
								// treated as both ends.
								if (this.UseNoAmpersandQuotes && functionResult.Length > 1 && functionResult.StartsWith(this.Delimiter) && functionResult.EndsWith(this.Delimiter))
								{
									functionResult = functionResult.Substring(1, functionResult.Length - 2);
								}
								double functionValue = 0.0;
								if (negate && functionResult != null && double.TryParse(functionResult, NumberStyles.Any, null, out functionValue))
								{
									functionResult = (-functionValue).ToString();
								}
								negate = false;
								stack.Push(functionResult);
								this.activeFunctionName = "";
								CurrentEngine = null;
							}
							catch (Exception ex)
							{
								// The exception is written to a trace file except in
								// browser-hosted runs. ExceptionFilter then decides between
								// returning the message and rethrowing.
								if (!BrowserInteropHelper.IsBrowserHosted)
								{
									FileTraceHelper.WriteExceptionTrace(ex);
								}
								if (ExceptionFilter.ShouldHandle(this, ex))
								{
									return ex.Message;
								}
								throw;
							}
						}
						i += closeIndex + nameLength + 2;
					}
					else if (char.IsDigit(formula[i]) || formula[i] == 'u')
					{
						string digits = "";
						if (formula[i] == 'u')
						{
							digits = GeneratedInternalTypeHelper.DecryptString("", stringKey);
							i++;
						}
						else if (negate)
						{
							digits = GeneratedInternalTypeHelper.DecryptString("", stringKey);
						}
						negate = false;
						while (i < formula.Length && (char.IsDigit(formula[i]) || formula[i] == this.ArgumentSeparator))
						{
							digits += formula[i];
							i++;
						}
						stack.Push(digits);
					}
					else
					{
						switch (formula[i])
						{
							case '#':
								// A '#' token spans four characters and is replaced on the stack
								// by a DecryptString value.
								i += 4;
								stack.Push(GeneratedInternalTypeHelper.DecryptString("", stringKey));
								break;
							case 'a':
							{
								// The first pop is the right-hand operand, so each binary opcode
								// computes operand2 op operand1. For example, "n10n3s" pushes 10
								// and 3, then 's' pushes 10-3 = 7.
								double operand1 = this.PopOperandValue(stack);
								double operand2 = this.PopOperandValue(stack);
								stack.Push((operand2 + operand1).ToString());
								i++;
								break;
							}
							case 'c':
							{
								string operand1 = this.PopOperandText(stack);
								// Each operand loses its surrounding delimiters before joining.
								// For example, with a double-quote Delimiter, "ab" and "cd" give
								// "abcd", which is requoted unless hasArrayConstant is set.
								if (operand1.Length > 0 && operand1[0] == this.Delimiter[0] && operand1.Length > 1 && operand1[operand1.Length - 1] == this.Delimiter[0])
								{
									operand1 = operand1.Substring(1, operand1.Length - 2);
								}
								string operand2 = this.PopOperandText(stack);
								if (operand2.Length > 0 && operand2[0] == this.Delimiter[0] && operand2.Length > 1 && operand2[operand2.Length - 1] == this.Delimiter[0])
								{
									operand2 = operand2.Substring(1, operand2.Length - 2);
								}
								if (this.hasArrayConstant)
								{
									stack.Push(operand2 + operand1);
								}
								else
								{
									stack.Push(this.Delimiter + operand2 + operand1 + this.Delimiter);
								}
								i++;
								break;
							}
							case 'd':
							{
								double operand1 = this.PopOperandValue(stack);
								double operand2 = this.PopOperandValue(stack);
								stack.Push((operand2 / operand1).ToString());
								i++;
								break;
							}
							case 'e':
							{
								string operand1 = this.PopOperandText(stack);
								string operand2 = this.PopOperandText(stack);
								double value1;
								double value2;
								string result;
								// Equality is numeric when both operands parse. Otherwise a
								// '#'-prefixed operand yields a DecryptString value. Failing that,
								// the text is compared case-insensitively with delimiters removed.
								if (this.TryParseOperands(operand1, operand2, out value1, out value2))
								{
									result = (value2 == value1) ? this.DateBasisToken : this.FalseLiteral;
								}
								else if ((operand1.Length > 0 && operand1[0] == '#') || (operand2.Length > 0 && operand2[0] == '#'))
								{
									result = GeneratedInternalTypeHelper.DecryptString("", stringKey);
								}
								else
								{
									result = (operand1.ToUpper().Replace(this.Delimiter, "") == operand2.ToUpper().Replace(this.Delimiter, "")) ? this.DateBasisToken : this.FalseLiteral;
								}
								stack.Push(result);
								i++;
								break;
							}
							case 'g':
							{
								string operand1 = this.PopOperandText(stack);
								string operand2 = this.PopOperandText(stack);
								double value1;
								double value2;
								string result;
								if (this.TryParseOperands(operand1, operand2, out value1, out value2))
								{
									result = (value2 > value1) ? this.DateBasisToken : this.FalseLiteral;
								}
								else
								{
									// Non-numeric operands are ordered with string CompareTo after
									// upper-casing and removing delimiters. The same pattern is
									// used by 'j', 'k', 'l' and 'o'.
									result = (operand1.ToUpper().Replace(this.Delimiter, "").CompareTo(operand2.ToUpper().Replace(this.Delimiter, "")) > 0) ? this.DateBasisToken : this.FalseLiteral;
								}
								stack.Push(result);
								i++;
								break;
							}
							case 'j':
							{
								string operand1 = this.PopOperandText(stack);
								string operand2 = this.PopOperandText(stack);
								double value1;
								double value2;
								string result;
								if (this.TryParseOperands(operand1, operand2, out value1, out value2))
								{
									result = (value2 >= value1) ? this.DateBasisToken : this.FalseLiteral;
								}
								else
								{
									result = (operand1.ToUpper().Replace(this.Delimiter, "").CompareTo(operand2.ToUpper().Replace(this.Delimiter, "")) >= 0) ? this.DateBasisToken : this.FalseLiteral;
								}
								stack.Push(result);
								i++;
								break;
							}
							case 'k':
							{
								string operand1 = this.PopOperandText(stack);
								string operand2 = this.PopOperandText(stack);
								double value1;
								double value2;
								string result;
								if (this.TryParseOperands(operand1, operand2, out value1, out value2))
								{
									result = (value2 <= value1) ? this.DateBasisToken : this.FalseLiteral;
								}
								else
								{
									result = (operand1.ToUpper().Replace(this.Delimiter, "").CompareTo(operand2.ToUpper().Replace(this.Delimiter, "")) <= 0) ? this.DateBasisToken : this.FalseLiteral;
								}
								stack.Push(result);
								i++;
								break;
							}
							case 'l':
							{
								string operand1 = this.PopOperandText(stack);
								string operand2 = this.PopOperandText(stack);
								double value1;
								double value2;
								string result;
								if (this.TryParseOperands(operand1, operand2, out value1, out value2))
								{
									result = (value2 < value1) ? this.DateBasisToken : this.FalseLiteral;
								}
								else
								{
									result = (operand1.ToUpper().Replace(this.Delimiter, "").CompareTo(operand2.ToUpper().Replace(this.Delimiter, "")) < 0) ? this.DateBasisToken : this.FalseLiteral;
								}
								stack.Push(result);
								i++;
								break;
							}
							case 'm':
							{
								double operand1 = this.PopOperandValue(stack);
								double operand2 = this.PopOperandValue(stack);
								stack.Push((operand2 * operand1).ToString());
								i++;
								break;
							}
							case 'n':
							{
								i++;
								string number = "";
								// Each fixed token after 'n' is checked in turn, and the
								// plain-digit path runs only if none match.
								if (formula.Substring(i).StartsWith(GeneratedInternalTypeHelper.DecryptString("", stringKey)))
								{
									number = GeneratedInternalTypeHelper.DecryptString("", stringKey);
									i += number.Length;
								}
								else if (formula.Substring(i).StartsWith(this.DateBasisToken))
								{
									number = this.DateBasisToken;
									i += number.Length;
								}
								else if (formula.Substring(i).StartsWith(this.FalseLiteral))
								{
									number = this.FalseLiteral;
									i += number.Length;
								}
								else if (i < formula.Length - 3 && formula.Substring(i, 3) == GeneratedInternalTypeHelper.DecryptString("", stringKey))
								{
									i += 3;
									number = GeneratedInternalTypeHelper.DecryptString("", stringKey);
								}
								else
								{
									if (formula[i] == 'u')
									{
										number = GeneratedInternalTypeHelper.DecryptString("", stringKey);
										i++;
									}
									while (i < formula.Length && (char.IsDigit(formula[i]) || formula[i] == this.ArgumentSeparator))
									{
										number += formula[i];
										i++;
									}
									// An exponent is taken only when at least three characters
									// remain. The 'E', the sign and the next character are copied
									// before further digits.
									if (i < formula.Length - 3 && formula[i] == 'E' && (formula[i + 1] == '+' || formula[i + 1] == '-'))
									{
										number += formula[i];
										i++;
										number += formula[i];
										i++;
										number += formula[i];
										i++;
										while (i < formula.Length && (char.IsDigit(formula[i]) || formula[i] == this.ArgumentSeparator))
										{
											number += formula[i];
											i++;
										}
									}
									// A trailing '%' divides the literal just read, so "n50%"
									// pushes 0.5. With no digits, it divides a numeric stack top
									// instead.
									if (i < formula.Length && formula[i] == '%')
									{
										i++;
										if (number.Length != 0)
										{
											number = (double.Parse(number) / 100.0).ToString();
										}
										else if (stack.Count > 0)
										{
											double top;
											if (double.TryParse(stack.Peek().ToString(), NumberStyles.Any, null, out top))
											{
												stack.Pop();
												number = (top / 100.0).ToString();
											}
										}
									}
								}
								stack.Push(number);
								break;
							}
							case 'o':
							{
								string operand1 = this.PopOperandText(stack);
								string operand2 = this.PopOperandText(stack);
								double value1;
								double value2;
								string result;
								if (this.TryParseOperands(operand1, operand2, out value1, out value2))
								{
									result = (value2 != value1) ? this.DateBasisToken : this.FalseLiteral;
								}
								else
								{
									result = (operand1.ToUpper().Replace(this.Delimiter, "") != operand2.ToUpper().Replace(this.Delimiter, "")) ? this.DateBasisToken : this.FalseLiteral;
								}
								stack.Push(result);
								i++;
								break;
							}
							case 's':
							{
								double operand1 = this.PopOperandValue(stack);
								double operand2 = this.PopOperandValue(stack);
								stack.Push((operand2 - operand1).ToString());
								i++;
								break;
							}
							case 't':
							{
								double operand1 = this.PopOperandValue(stack);
								double operand2 = this.PopOperandValue(stack);
								// Scales by a power of ten: operands 3 and 2 give 3 × 10² = 300,
								// and 'v' below gives 3 × 10⁻² = 0.03.
								stack.Push((operand2 * Math.Pow(10.0, operand1)).ToString());
								i++;
								break;
							}
							case 'v':
							{
								double operand1 = this.PopOperandValue(stack);
								double operand2 = this.PopOperandValue(stack);
								stack.Push((operand2 * Math.Pow(10.0, -operand1)).ToString());
								i++;
								break;
							}
							case '~':
							{
								double operand1 = this.PopOperandValue(stack);
								double operand2 = this.PopOperandValue(stack);
								// Math.Pow(operand2, operand1), so operands 2 and 3 give 8.
								double power = Math.Pow(operand2, operand1);
								stack.Push(power.ToString());
								i++;
								break;
							}
							default:
								// Any character not handled above is a format error. The counter
								// is reset before throwing or recording the failure.
								this.arrayColumnCount = 0;
								if (references == null)
								{
									throw new ArgumentException(ErrorMessages[ErrorCode20]);
								}
								references.Add(this.currentReference);
								return GeneratedInternalTypeHelper.DecryptString("", stringKey);
						}
					}
				}
				// A formula that left nothing on the stack evaluates to an empty string.
				if (stack.Count == 0)
				{
					return "";
				}
				// Leftover operands are an error only at the outermost level, where the counter is
				// 1. Nested calls return the top and ignore the rest. The exception is handled by
				// the catch below.
				if (stack.Count > 1 && this.arrayColumnCount == 1)
				{
					throw new ArgumentException(ErrorMessages[ErrorCode20]);
				}
				string value = stack.Pop().ToString();
				// An empty result is replaced by a DecryptString value unless UseNoAmpersandQuotes
				// is set.
				if (SpreadCellFormulaModel.IsEmptyOrNull(value) && !this.UseNoAmpersandQuotes)
				{
					value = GeneratedInternalTypeHelper.DecryptString("", stringKey);
				}
				return value;
			}
			catch (Exception ex)
			{
				this.arrayColumnCount = 0;
				if (references != null)
				{
					references.Add(this.currentReference);
					return GeneratedInternalTypeHelper.DecryptString("", stringKey);
				}
				// Messages containing the ErrorCode17 text, as in the self-reference error thrown
				// above, always propagate. Other errors go to ExceptionFilter, and an ErrorCode21
				// message becomes an empty result.
				if (ex.Message.IndexOf(ErrorMessages[ErrorCode17]) > -1)
				{
					throw;
				}
				if (!ExceptionFilter.ShouldHandle(this, ex))
				{
					throw;
				}
				if (ex.Message.IndexOf(ErrorMessages[ErrorCode21]) > -1)
				{
					return "";
				}
				return ex.Message;
			}
			finally
			{
				// Pairs with the increment at entry and runs on every return and throw, keeping
				// the shared counter balanced across recursion.
				this.arrayColumnCount--;
			}
		}
	}
}
