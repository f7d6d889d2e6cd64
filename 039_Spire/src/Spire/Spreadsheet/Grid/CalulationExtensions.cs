/*
 * Compiles a text formula into a delegate that evaluates it against an object of the target's
 * runtime type, by turning the formula into a LINQ expression tree. Quoted literals are first
 * swapped for marker keys and keywords are rewritten to single marker characters. Parenthesized
 * groups are then reduced innermost first, and the rest is reduced by passes over operator groups.
 * Each reduction builds an Expression, stores it in a static dictionary under a marker-wrapped key
 * and splices that key back into the text, so later passes treat it as an operand. Failures come
 * back through an ExpressionError out value and the static LastErrorMessage.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Collections.Generic;

namespace Spire.Spreadsheet.Grid
{
	internal static class CalulationExtensions
	{
		/// <summary>
		/// Wraps the counter in literal keys built by ExtractStringLiterals, so the first quoted
		/// text becomes marker, 0, marker.
		/// </summary>
		private const char StringLiteralMarker = '\u0082';

		/// <summary>
		/// Wraps the counter in sub-expression keys; text fully reduced to one key starts and ends
		/// with this character and holds it nowhere else.
		/// </summary>
		private const char ExpressionMarker = '\u0083';

		/// <summary>
		/// Each operator is a single character, so scanning treats it as one position and an
		/// operand as the text between operators.
		/// </summary>
		private const char GreaterOrEqualOperator = '\u0084';

		private const char LessOrEqualOperator = '\u0085';

		private const char NotEqualOperator = '\u0086';

		private const char AndOperator = '\u0087';

		private const char OrOperator = '\u0088';

		private const char NotOperator = '\u0089';

		private const char StringMethodOperator1 = '\u008A';

		private const char StringMethodOperator2 = '\u008B';

		private const char StringMethodOperator3 = '\u008C';

		private const char DatePartOperator1 = '\u008D';

		private const char DatePartOperator2 = '\u008E';

		private const char DatePartOperator3 = '\u008F';

		private const char DatePartOperator4 = '\u0090';

		private const char DatePartOperator5 = '\u0091';

		private const char AddOperator = '+';

		private const char SubtractOperator = '-';

		private const char MultiplyOperator = '*';

		private const char DivideOperator = '/';

		private const char PowerOperator = '^';

		private const char ModuloOperator = '%';

		private const char GreaterOperator = '>';

		private const char LessOperator = '<';

		private const char EqualOperator = '=';

		private const char QuoteChar = '"';

		private const char OpenBracket = '[';

		private const char CloseBracket = ']';

		private const char OpenParenthesis = '(';

		private const char CloseParenthesis = ')';

		/// <summary>
		/// Maps literal keys to the quoted text they replaced; filled by ExtractStringLiterals,
		/// read by BuildOperand and cleared before CompileFormula returns.
		/// </summary>
		private static Dictionary<string, string> StringLiterals = new Dictionary<string, string>();

		/// <summary>
		/// Maps sub-expression keys to built expressions; keys are numbered by the current count
		/// and nothing in this class removes entries, so numbering keeps rising across
		/// compilations.
		/// </summary>
		private static Dictionary<string, Expression> SubExpressions = new Dictionary<string, Expression>();

		/// <summary>
		/// Every operator character; ReduceOperators uses these as operand boundaries, so an
		/// operand is the trimmed text between the nearest operators.
		/// </summary>
		private static char[] Operators = new char[]
		{
			GreaterOrEqualOperator,
			LessOrEqualOperator,
			NotEqualOperator,
			AndOperator,
			OrOperator,
			NotOperator,
			StringMethodOperator1,
			StringMethodOperator2,
			StringMethodOperator3,
			DatePartOperator1,
			DatePartOperator2,
			DatePartOperator3,
			DatePartOperator4,
			DatePartOperator5,
			AddOperator,
			SubtractOperator,
			MultiplyOperator,
			DivideOperator,
			PowerOperator,
			ModuloOperator,
			GreaterOperator,
			LessOperator,
			EqualOperator
		};

		/// <summary>
		/// Operators that take only a right operand; for these the left operand is passed as empty
		/// and type matching is skipped.
		/// </summary>
		private static char[] FunctionOperators = new char[]
		{
			DatePartOperator1,
			DatePartOperator2,
			DatePartOperator3,
			DatePartOperator4,
			DatePartOperator5
		};

		/// <summary>
		/// Reset at the start of each compilation and set to the message of any exception caught
		/// while building expressions.
		/// </summary>
		internal static string LastErrorMessage = "";

		public static Delegate CompileFormula(this object target, bool caseSensitive, string formula, out ExpressionError error)
		{
			error = ExpressionError.None;
			CalulationExtensions.LastErrorMessage = "";
			Type type = target.GetType();
			ParameterExpression parameter = Expression.Parameter(type, type.Name);
			// Literals are pulled out first so that keyword rewriting and operator scanning below
			// never see their text.
			formula = CalulationExtensions.ExtractStringLiterals(formula, ref error);
			StringBuilder stringBuilder = new StringBuilder(formula);
			// Each keyword, in the listed case variants, becomes one marker character;
			// replacements run in order over the whole text, and '#' and apostrophes are deleted.
			stringBuilder.Replace("True", '\u0084'.ToString()).Replace("False", '\u0085'.ToString()).Replace("Between", '\u0086'.ToString()).Replace("And", '\u0087'.ToString()).Replace("and", '\u0087'.ToString()).Replace("AND", '\u0087'.ToString()).Replace("Or", '\u0088'.ToString()).Replace("or", '\u0088'.ToString()).Replace("OR", '\u0088'.ToString()).Replace("Not", '\u0089'.ToString()).Replace("not", '\u0089'.ToString()).Replace("NOT", '\u0089'.ToString()).Replace("IsNull", '\u008A'.ToString()).Replace("isnull", '\u008A'.ToString()).Replace("ISNULL", '\u008A'.ToString()).Replace("Like", '\u008B'.ToString()).Replace("like", '\u008B'.ToString()).Replace("LIKE", '\u008B'.ToString()).Replace("In", '\u008C'.ToString()).Replace("in", '\u008C'.ToString()).Replace("IN", '\u008C'.ToString()).Replace("IIF", '\u008D'.ToString()).Replace("iif", '\u008D'.ToString()).Replace("Iif", '\u008D'.ToString()).Replace("Trim", '\u008E'.ToString()).Replace("trim", '\u008E'.ToString()).Replace("TRIM", '\u008E'.ToString()).Replace("Len", '\u008F'.ToString()).Replace("len", '\u008F'.ToString()).Replace("LEN", '\u008F'.ToString()).Replace("Substring", '\u0090'.ToString()).Replace("substring", '\u0090'.ToString()).Replace("SUBSTRING", '\u0090'.ToString()).Replace("Convert", '\u0091'.ToString()).Replace("convert", '\u0091'.ToString()).Replace("CONVERT", '\u0091'.ToString()).Replace("#", string.Empty).Replace("'", string.Empty);
			formula = stringBuilder.ToString();
			// For each function marker, the first closing parenthesis after it is deleted from the
			// text; a marker with none after it sets MismatchedParentheses, which ends the loop.
			int functionIndex = formula.IndexOfAny(CalulationExtensions.FunctionOperators);
			while (functionIndex > -1 && functionIndex < formula.Length && error == ExpressionError.None)
			{
				int closing = formula.IndexOf(CloseParenthesis, functionIndex + 1);
				if (closing != -1)
				{
					string remaining = formula.Substring(0, closing);
					if (closing < formula.Length - 1)
					{
						remaining += formula.Substring(closing + 1);
					}
					formula = remaining;
				}
				else
				{
					error = ExpressionError.MismatchedParentheses;
				}
				// The next search starts after the deleted position, and a hit's relative index is
				// shifted back to an absolute one.
				if (closing + 1 >= formula.Length)
				{
					functionIndex = -1;
				}
				else
				{
					functionIndex = formula.Substring(closing + 1).IndexOfAny(CalulationExtensions.FunctionOperators);
				}
				if (functionIndex > -1)
				{
					functionIndex += closing + 1;
				}
			}
			// Innermost groups go first: the first ')' pairs with the last '(' before it. Example:
			// (A+B)*C reduces A+B to key 0, and the text becomes key0*C.
			int close = formula.IndexOf(CloseParenthesis);
			while (close > -1 && close < formula.Length && error == ExpressionError.None)
			{
				int open = formula.Substring(0, close).LastIndexOf(OpenParenthesis);
				if (open != -1)
				{
					string inner = formula.Substring(open + 1, close - open - 1);
					string reducedInner = CalulationExtensions.ParseOperators(target, caseSensitive, inner, parameter, ref error);
					string rebuilt = "";
					if (open > 0)
					{
						rebuilt = formula.Substring(0, open);
					}
					// If the group didn't reduce to a single key, its inner text is kept without
					// the parentheses.
					rebuilt += reducedInner ?? inner;
					if (close < formula.Length - 1)
					{
						rebuilt += formula.Substring(close + 1);
					}
					formula = rebuilt;
				}
				else
				{
					// A ')' with no '(' before it stops the loop with MismatchedParentheses.
					error = ExpressionError.MismatchedParentheses;
				}
				close = formula.IndexOf(CloseParenthesis);
			}
			// With no parentheses left, the remaining text is reduced; continuing the example,
			// key0*C becomes key1, and that key's expression is the lambda body.
			if (error == ExpressionError.None)
			{
				string reduced = CalulationExtensions.ParseOperators(target, caseSensitive, formula, parameter, ref error);
				// A formula with no operator, such as a lone property name or number, doesn't
				// reduce to a key, so it's built directly as one operand.
				if (reduced == null && error == ExpressionError.None)
				{
					Expression expression = CalulationExtensions.BuildOperand(target, caseSensitive, parameter, formula, ref error);
					if (expression != null)
					{
						LambdaExpression lambdaExpression = Expression.Lambda(expression, new ParameterExpression[]
						{
							parameter
						});
						// Literal keys are cleared before each return so the next compilation
						// starts with an empty map.
						CalulationExtensions.StringLiterals.Clear();
						return lambdaExpression.Compile();
					}
				}
				if (error == ExpressionError.None)
				{
					LambdaExpression lambda = Expression.Lambda(CalulationExtensions.SubExpressions[reduced], new ParameterExpression[]
					{
						parameter
					});
					CalulationExtensions.StringLiterals.Clear();
					return lambda.Compile();
				}
			}
			CalulationExtensions.StringLiterals.Clear();
			return null;
		}

		/// <summary>
		/// Reduces a fragment by passes over operator groups in a fixed order: string-method and
		/// function markers, then * and /, then + and -, then ^ and %, then comparisons, then Not,
		/// then And and Or. A later pass runs only while the fragment isn't yet one key and no
		/// error is set. Returns the single key when reduction succeeds, else null.
		/// </summary>
		private static string ParseOperators(object target, bool caseSensitive, string formula, ParameterExpression parameter, ref ExpressionError error)
		{
			bool reduced = CalulationExtensions.ReduceOperators(target, parameter, caseSensitive, ref formula, new char[]
			{
				'\u008A',
				'\u008B',
				'\u008C',
				'\u008D',
				'\u008E',
				'\u008F',
				'\u0090',
				'\u0091'
			}, CalulationExtensions.Operators, out error);
			if (!reduced && error == ExpressionError.None)
			{
				reduced = CalulationExtensions.ReduceOperators(target, parameter, caseSensitive, ref formula, new char[]
				{
					'*',
					'/'
				}, CalulationExtensions.Operators, out error);
			}
			if (!reduced && error == ExpressionError.None)
			{
				reduced = CalulationExtensions.ReduceOperators(target, parameter, caseSensitive, ref formula, new char[]
				{
					'+',
					'-'
				}, CalulationExtensions.Operators, out error);
			}
			if (!reduced && error == ExpressionError.None)
			{
				reduced = CalulationExtensions.ReduceOperators(target, parameter, caseSensitive, ref formula, new char[]
				{
					'^',
					'%'
				}, CalulationExtensions.Operators, out error);
			}
			if (!reduced && error == ExpressionError.None)
			{
				reduced = CalulationExtensions.ReduceOperators(target, parameter, caseSensitive, ref formula, new char[]
				{
					'\u0084',
					'\u0085',
					'\u0086',
					'<',
					'>',
					'='
				}, CalulationExtensions.Operators, out error);
			}
			if (!reduced && error == ExpressionError.None)
			{
				reduced = CalulationExtensions.ReduceOperators(target, parameter, caseSensitive, ref formula, new char[]
				{
					'\u0089'
				}, CalulationExtensions.Operators, out error);
			}
			if (!reduced && error == ExpressionError.None)
			{
				reduced = CalulationExtensions.ReduceOperators(target, parameter, caseSensitive, ref formula, new char[]
				{
					'\u0087',
					'\u0088'
				}, CalulationExtensions.Operators, out error);
			}
			if (!reduced || error != ExpressionError.None)
			{
				return null;
			}
			return formula;
		}

		/// <summary>
		/// Repeatedly takes the first occurrence of any operator in the group, builds it from the
		/// operands bounded by the nearest operators of any kind, stores it under a new key and
		/// splices the key over the operands and operator. Returns true only when the text is then
		/// exactly one key. Example: for key0+C with + and -, start is -1, end is the length, the
		/// operands are key0 and C, and the text becomes key1.
		/// </summary>
		private static bool ReduceOperators(object target, ParameterExpression parameter, bool caseSensitive, ref string formula, char[] operators, char[] allOperators, out ExpressionError error)
		{
			error = ExpressionError.None;
			int operatorIndex = 0;
			while (operatorIndex > -1 && operatorIndex < formula.Length && error == ExpressionError.None)
			{
				operatorIndex = formula.IndexOfAny(operators);
				if (operatorIndex <= -1)
				{
					break;
				}
				// Start and end are the nearest operators of any kind; -1 and the text length mean
				// the operand runs to that edge.
				int start = formula.Substring(0, operatorIndex).LastIndexOfAny(allOperators);
				int end = formula.IndexOfAny(allOperators, operatorIndex + 1);
				if (end == -1)
				{
					end = formula.Length;
				}
				Expression expression;
				// A function marker takes everything up to the next operator as its single right
				// operand.
				if (!CalulationExtensions.FunctionOperators.Contains(formula[operatorIndex]))
				{
					string leftOperand = formula.Substring(start + 1, operatorIndex - start - 1).Trim();
					string rightOperand = formula.Substring(operatorIndex + 1, end - operatorIndex - 1).Trim();
					expression = CalulationExtensions.BuildExpression(target, caseSensitive, parameter, leftOperand, rightOperand, formula[operatorIndex], ref error);
				}
				else
				{
					string leftOperand = "";
					string rightOperand = formula.Substring(operatorIndex + 1, end - operatorIndex - 1).Trim();
					expression = CalulationExtensions.BuildExpression(target, caseSensitive, parameter, leftOperand, rightOperand, formula[operatorIndex], ref error);
				}
				// The key's number is the dictionary's count, so it differs from every stored key.
				int subExpressionIndex = CalulationExtensions.SubExpressions.Count;
				string key = '\u0083'.ToString() + subExpressionIndex.ToString() + '\u0083'.ToString();
				CalulationExtensions.SubExpressions.Add(key, expression);
				string reducedFormula = "";
				if (start >= 0)
				{
					reducedFormula = formula.Substring(0, start + 1);
				}
				reducedFormula += key;
				if (end < formula.Length - 1)
				{
					reducedFormula += formula.Substring(end);
				}
				formula = reducedFormula;
				// Keeps the loop condition true; the next search always scans the rewritten text
				// from its start.
				operatorIndex = 0;
			}
			if (!formula.StartsWith(ExpressionMarker.ToString()) || !formula.EndsWith(ExpressionMarker.ToString()))
			{
				return false;
			}
			// Searches positions 1 to Length-2, so a marker there means more than one key or
			// leftover text.
			return formula.IndexOf(ExpressionMarker, 1, formula.Length - 2) == -1;
		}

		/// <summary>
		/// Resolves both operands, aligns their types for binary operators and maps the operator
		/// character to the matching Expression factory. Any exception from the factories is caught
		/// and reported as ExceptionRaised with its message, leaving the result null.
		/// </summary>
		private static Expression BuildExpression(object target, bool caseSensitive, ParameterExpression parameter, string leftOperand, string rightOperand, char operatorChar, ref ExpressionError error)
		{
			Expression expression = null;
			Expression leftExpression = CalulationExtensions.BuildOperand(target, caseSensitive, parameter, leftOperand, ref error);
			Expression rightExpression = CalulationExtensions.BuildOperand(target, caseSensitive, parameter, rightOperand, ref error);
			if (!CalulationExtensions.FunctionOperators.Contains(operatorChar))
			{
				CalulationExtensions.MatchOperandTypes(ref leftExpression, ref rightExpression, ref error);
			}
			// After an operand or type error no expression is built and null is returned.
			if (error != ExpressionError.None)
			{
				return expression;
			}
			try
			{
				switch (operatorChar)
				{
				case AddOperator:
					expression = Expression.Add(leftExpression, rightExpression);
					break;
				case SubtractOperator:
					expression = Expression.Subtract(leftExpression, rightExpression);
					break;
				case MultiplyOperator:
					expression = Expression.Multiply(leftExpression, rightExpression);
					break;
				case DivideOperator:
					expression = Expression.Divide(leftExpression, rightExpression);
					break;
				case ModuloOperator:
					expression = Expression.Modulo(leftExpression, rightExpression);
					break;
				case PowerOperator:
					expression = Expression.Power(leftExpression, rightExpression);
					break;
				case LessOperator:
					expression = Expression.LessThan(leftExpression, rightExpression);
					break;
				case EqualOperator:
					expression = Expression.Equal(leftExpression, rightExpression);
					break;
				case GreaterOperator:
					expression = Expression.GreaterThan(leftExpression, rightExpression);
					break;
				case GreaterOrEqualOperator:
					expression = Expression.GreaterThanOrEqual(leftExpression, rightExpression);
					break;
				case LessOrEqualOperator:
					expression = Expression.LessThanOrEqual(leftExpression, rightExpression);
					break;
				case NotEqualOperator:
					expression = Expression.NotEqual(leftExpression, rightExpression);
					break;
				case AndOperator:
					// Expression.And and Expression.Or on bool operands are the non-short-circuit
					// forms, so both sides are evaluated.
					expression = Expression.And(leftExpression, rightExpression);
					break;
				case OrOperator:
					expression = Expression.Or(leftExpression, rightExpression);
					break;
				case NotOperator:
					// Not uses only the left operand; the right one is built but ignored.
					expression = Expression.Not(leftExpression);
					break;
				case StringMethodOperator1:
				case StringMethodOperator2:
				case StringMethodOperator3:
				{
					// Looks up the first public string method whose name equals the GetMemberName
					// result and calls it on the left operand with the right operand as its one
					// argument; a non-string left operand throws into the catch below.
					CalulationExtensions.MethodNameMatcher methodMatcher = new CalulationExtensions.MethodNameMatcher();
					methodMatcher.MethodName = CalulationExtensions.GetMemberName(operatorChar);
					if (methodMatcher.MethodName.Length <= 0)
					{
						break;
					}
					MethodInfo methodInfo = typeof(string).GetMethods().Where(new Func<MethodInfo, bool>(methodMatcher.IsNamedMethod)).FirstOrDefault<MethodInfo>();
					Type type = leftExpression.Type;
					if (!(type == typeof(string)))
					{
						throw new InvalidOperationException("");
					}
					expression = Expression.Call(leftExpression, methodInfo, new Expression[]
					{
						rightExpression
					});
					break;
				}
				case DatePartOperator1:
				case DatePartOperator2:
				case DatePartOperator3:
				case DatePartOperator4:
				case DatePartOperator5:
				{
					// Reads the DateTime property named by GetMemberName from the right operand; a
					// nullable DateTime is first unwrapped through the property that
					// IsNullableValueProperty picks, and any other type throws into the catch
					// below.
					CalulationExtensions.PropertyNameMatcher propertyMatcher = new CalulationExtensions.PropertyNameMatcher();
					propertyMatcher.PropertyName = CalulationExtensions.GetMemberName(operatorChar);
					if (propertyMatcher.PropertyName.Length <= 0)
					{
						break;
					}
					PropertyInfo propertyInfo = typeof(DateTime).GetProperties().Where(new Func<PropertyInfo, bool>(propertyMatcher.IsNamedProperty)).FirstOrDefault<PropertyInfo>();
					Type type2 = rightExpression.Type;
					if (type2 == typeof(DateTime))
					{
						expression = Expression.Property(rightExpression, propertyInfo);
					}
					else if (type2 == typeof(DateTime?))
					{
						PropertyInfo valueProperty = typeof(DateTime?).GetProperties().Where(new Func<PropertyInfo, bool>(CalulationExtensions.IsNullableValueProperty)).FirstOrDefault<PropertyInfo>();
						MemberExpression instance = Expression.Property(rightExpression, valueProperty);
						expression = Expression.Property(instance, propertyInfo);
					}
					else
					{
						throw new InvalidOperationException("");
					}
					break;
				}
				default:
					// Reached for any operator character not handled above.
					error = ExpressionError.UnknownOperator;
					break;
				}
			}
			catch (Exception ex)
			{
				error = ExpressionError.ExceptionRaised;
				CalulationExtensions.LastErrorMessage = ex.Message;
			}
			return expression;
		}

		/// <summary>
		/// Returns the operator character itself as a one-character string for each of the eight
		/// string-method and function markers, and an empty string for any other character, in
		/// which case BuildExpression builds nothing.
		/// </summary>
		private static string GetMemberName(char operatorChar)
		{
			string text = string.Empty;
			switch (operatorChar)
			{
			case '\u008A':
				text = '\u008A'.ToString();
				break;
			case '\u008B':
				text = '\u008B'.ToString();
				break;
			case '\u008C':
				text = '\u008C'.ToString();
				break;
			case '\u008D':
				text = '\u008D'.ToString();
				break;
			case '\u008E':
				text = '\u008E'.ToString();
				break;
			case '\u008F':
				text = '\u008F'.ToString();
				break;
			case '\u0090':
				text = '\u0090'.ToString();
				break;
			case '\u0091':
				text = '\u0091'.ToString();
				break;
			}
			return text;
		}

		/// <summary>
		/// Inserts a conversion on one side so both operands share a type. int or float against
		/// double widens to double; otherwise the left side is converted when its TypeConverter
		/// reports it can convert to the right type, else the right side the other way. Numeric
		/// literals are double constants, so an int property compared with 30 becomes
		/// Convert(property, double) against 30.0. No usable converter sets
		/// CannotCompareDifferentTypes; an exception from Expression.Convert sets ExceptionRaised.
		/// </summary>
		private static void MatchOperandTypes(ref Expression left, ref Expression right, ref ExpressionError error)
		{
			if (left.Type == right.Type)
			{
				return;
			}
			if (left.Type == typeof(double) && (right.Type == typeof(int) || right.Type == typeof(float)))
			{
				right = Expression.Convert(right, typeof(double));
				return;
			}
			if (right.Type == typeof(double) && (left.Type == typeof(int) || left.Type == typeof(float)))
			{
				left = Expression.Convert(left, typeof(double));
				return;
			}
			try
			{
				bool incompatible = true;
				TypeConverter converter = TypeDescriptor.GetConverter(left.Type);
				if (converter != null && converter.CanConvertTo(right.Type))
				{
					left = Expression.Convert(left, right.Type);
					incompatible = false;
				}
				else
				{
					converter = TypeDescriptor.GetConverter(right.Type);
					if (converter != null && converter.CanConvertTo(left.Type))
					{
						right = Expression.Convert(right, left.Type);
						incompatible = false;
					}
				}
				if (incompatible)
				{
					error = ExpressionError.CannotCompareDifferentTypes;
				}
			}
			catch (Exception ex)
			{
				error = ExpressionError.ExceptionRaised;
				CalulationExtensions.LastErrorMessage = ex.Message;
			}
		}

		/// <summary>
		/// Resolves one operand in a fixed order: an existing sub-expression key, a property of the
		/// target's type, a double, and finally a string constant with any literal keys replaced by
		/// their stored text.
		/// </summary>
		private static Expression BuildOperand(object target, bool caseSensitive, ParameterExpression parameter, string operand, ref ExpressionError error)
		{
			if (operand.StartsWith(ExpressionMarker.ToString()) && CalulationExtensions.SubExpressions.ContainsKey(operand))
			{
				return CalulationExtensions.SubExpressions[operand];
			}
			Type type = target.GetType();
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(type);
			// When matching is case-insensitive and no exact match exists, the first property
			// whose lowercased name equals the lowercased operand supplies the real name, so name
			// becomes Name.
			if (!caseSensitive && properties[operand] == null)
			{
				string lowerName = operand.ToLower();
				foreach (PropertyDescriptor property in properties)
				{
					if (lowerName == property.Name.ToLower())
					{
						operand = property.Name;
						break;
					}
				}
			}
			if (properties[operand] != null)
			{
				return Expression.PropertyOrField(parameter, operand);
			}
			double number = 0d;
			// double.TryParse uses the current culture, so the decimal separator follows it.
			if (double.TryParse(operand, out number))
			{
				return Expression.Constant(number);
			}
			// Each pair of literal markers encloses one key; the whole key is swapped for its
			// stored text until none remain, so an operand holding key 0 becomes the original
			// quoted text without its quotes.
			int markerStart = operand.IndexOf(StringLiteralMarker);
			while (markerStart > -1)
			{
				int markerEnd = operand.IndexOf(StringLiteralMarker, markerStart + 1);
				string marker = operand.Substring(markerStart, markerEnd - markerStart + 1);
				operand = operand.Replace(marker, CalulationExtensions.StringLiterals[marker]);
				markerStart = operand.IndexOf(StringLiteralMarker);
			}
			return Expression.Constant(operand);
		}

		/// <summary>
		/// Replaces each double-quoted span with a numbered literal key and stores the text between
		/// the quotes under it: Name = "Bob" becomes Name = key0, with key0 mapping to Bob. Quotes
		/// pair in order of appearance, with no escaping. An unmatched opening quote sets
		/// MissingRightQuote and stops, returning only the text before that quote.
		/// </summary>
		private static string ExtractStringLiterals(string formula, ref ExpressionError error)
		{
			error = ExpressionError.None;
			int position = 0;
			int counter = 0;
			// Cleared here too, so literals from an earlier compilation never resolve in this one.
			CalulationExtensions.StringLiterals.Clear();
			StringBuilder builder = new StringBuilder();
			while (position < formula.Length && position > -1)
			{
				int start = position;
				position = formula.IndexOf(QuoteChar, position);
				if (position <= -1)
				{
					builder.Append(formula.Substring(start));
				}
				else
				{
					builder.Append(formula.Substring(start, position - start));
					int end = formula.IndexOf(QuoteChar, position + 1);
					if (end == -1)
					{
						error = ExpressionError.MissingRightQuote;
						break;
					}
					string key = StringLiteralMarker.ToString() + counter.ToString() + StringLiteralMarker.ToString();
					counter++;
					CalulationExtensions.StringLiterals.Add(key, formula.Substring(position + 1, end - position - 1));
					builder.Append(key);
					position = end + 1;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Predicate given to Where when picking the property that unwraps a nullable DateTime.
		/// </summary>
		private static bool IsNullableValueProperty(PropertyInfo property)
		{
			return property.Name == "";
		}

		/// <summary>
		/// Holds a method name so that IsNamedMethod can serve as a Where predicate over reflected
		/// string methods.
		/// </summary>
		private sealed class MethodNameMatcher
		{
			public bool IsNamedMethod(MethodInfo obj)
			{
				return obj.Name == this.MethodName;
			}

			public MethodNameMatcher()
			{
			}

			public string MethodName;
		}

		/// <summary>
		/// Holds a property name so that IsNamedProperty can serve as a Where predicate over
		/// reflected DateTime properties.
		/// </summary>
		private sealed class PropertyNameMatcher
		{
			public bool IsNamedProperty(PropertyInfo obj)
			{
				return obj.Name == this.PropertyName;
			}

			public PropertyNameMatcher()
			{
			}

			public string PropertyName;
		}
	}
}
