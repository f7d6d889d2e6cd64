using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Xml.Serialization;
namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Represents a Data-Aware column designed for unbound data.
	/// </summary>
	internal sealed class SpreadDataUnboundVisibleColumn : SpreadDataVisibleColumn {
		[XmlIgnore]
		internal Func<string, object, object> Evaluator;
		public SpreadDataUnboundVisibleColumn() {
			IsUnbound = true;
			AllowFilter = false;
		}
		public override void CopyFrom(SpreadDataVisibleColumn source) {
			base.CopyFrom(source);
			var other = source as SpreadDataUnboundVisibleColumn;
			if(other != null) {
				Format = other.Format;
				Expression = other.Expression;
				CaseSensitive = other.CaseSensitive;
			}
		}
		/// <summary>
		/// Gets or sets the format string that specifies formatting characteristics that are used to convert the underlying value to its text representation.
		/// For example, this can be used to display a date using a custom format.
		/// </summary>
		[TypeConverter(typeof(SpreadDataFormatConverter)), ]
		public string Format {
			get { return (string)GetValue(FormatProperty); }
			set { SetValue(FormatProperty, value); }
		}
		/// <summary>
		/// Gets or sets the expression that is used to calculate unbound column values.
		/// </summary>
		public string Expression {
			get { return (string)GetValue(ExpressionProperty); }
			set { SetValue(ExpressionProperty, value); }
		}
		/// <summary>
		/// Gets or sets whether the expression is case-sensitive.
		/// </summary>
		public bool CaseSensitive {
			get { return (bool)GetValue(CaseSensitiveProperty); }
			set { SetValue(CaseSensitiveProperty, value); }
		}
		ExpressionError expressionError;
		/// <summary>
		/// Gets any existing error that may have occured during the processing of the unbound expression.
		/// </summary>
		internal ExpressionError Error {
			get { return expressionError; }
		}
		Delegate compiledExpression;
		/// <summary>
		/// Gets the text representation of the error raised during the processing of the unbound expression, if any.
		/// </summary>
		[XmlIgnore]
		public string ErrorString {
			get {
				if(expressionError == ExpressionError.None) return "";
				if(expressionError == ExpressionError.ExceptionRaised) return CalulationExtensions.LastErrorMessage;
				return expressionError.ToString();
			}
		}
		internal object Evaluate(object value) {
			if(compiledExpression != null) return compiledExpression.DynamicInvoke(new object[]{ value });
			compiledExpression = CalulationExtensions.CompileFormula(value, CaseSensitive, Expression, out expressionError);
			if(compiledExpression == null) return null;
			return compiledExpression.DynamicInvoke(new object[]{ value });
		}
		/// <summary>
		/// Identifies the <see cref="SpreadDataUnboundVisibleColumn.Format"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FormatProperty;
		/// <summary>
		/// Identifies the <see cref="SpreadDataUnboundVisibleColumn.Expression"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ExpressionProperty;
		/// <summary>
		/// Identifies the <see cref="SpreadDataUnboundVisibleColumn.CaseSensitive"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CaseSensitiveProperty;
		static SpreadDataUnboundVisibleColumn() {
			FormatProperty = DependencyProperty.Register("Format", typeof(string), typeof(SpreadDataUnboundVisibleColumn), new PropertyMetadata(string.Empty));
			ExpressionProperty = DependencyProperty.Register("Expression", typeof(string), typeof(SpreadDataUnboundVisibleColumn), new PropertyMetadata(string.Empty));
			CaseSensitiveProperty = DependencyProperty.Register("CaseSensitive", typeof(bool), typeof(SpreadDataUnboundVisibleColumn), new PropertyMetadata(true));
		}
	}
}
