/*
 * Generic CSS property whose value is a CssExpression of type T0, either passed in directly or
 * parsed from a token list by the subclass's ParseValue. The token-list constructors set the type
 * and reader before ParseExpression runs, because that method builds its DeclarationTokens from
 * Reader(). Clone asks the subclass's CreateInstance for a blank object, then copies the value and
 * the base fields onto it.
 */
using System;
using System.Collections.Generic;

abstract partial class CssPropertyValue<T0> : CssProperty, ICssProperty
		where T0 : CssExpression
	{
		private T0 value;

		internal abstract T0 ParseValue(IList<Token> located);
		
		protected abstract CssPropertyValue<T0> CreateInstance();
		
		protected CssPropertyValue()
		{ }

		protected CssPropertyValue(ReportDocument importRule)
			: base(importRule)
		{
		}

		internal CssPropertyValue(LanvoDex.General.Paper.Css.Model.PropertyType type, Token location, IList<Token> expression)
			: this(type, location, expression, null)
		{ }

		internal CssPropertyValue(LanvoDex.General.Paper.Css.Model.PropertyType type, Token location, IList<Token> expression, ReportDocument importRule)
			: base(importRule)
		{
			SetType(type);
			SetReader(location);
			ParseExpression(expression);
		}

		internal CssPropertyValue(LanvoDex.General.Paper.Css.Model.PropertyType type, T0 value)
			: this(type, value, null)
		{ }

		internal CssPropertyValue(LanvoDex.General.Paper.Css.Model.PropertyType type, T0 value, ReportDocument importRule)
			: base(importRule)
		{
			SetType(type);
			this.value = value;
		}

		internal CssPropertyValue(LanvoDex.General.Paper.Css.Model.PropertyType type, Token location, T0 value)
			: this(type, location, value, null)
		{ }

		internal CssPropertyValue(LanvoDex.General.Paper.Css.Model.PropertyType type, Token location, T0 value, ReportDocument importRule)
			: base(importRule)
		{
			SetType(type);
			SetReader(location);
			this.value = value;
		}
		
		public T0 Value()
		{
			return this.value;
		}

		protected void SetValue(T0 value)
		{
			this.value = value;
		}

        /// <summary>
        /// DeclarationTokens validates the list first. A simple declaration only sets the two flags
        /// and leaves value null; otherwise ParseValue produces the value, unless the important
        /// flag is already set.
        /// </summary>
        private void ParseExpression(IList<Token> located)
        {
            DeclarationTokens reader = new DeclarationTokens(Reader(), located);
            reader.Validate();

            if (reader.IsSimple())
            {
                SetInherited(reader.IsImportant());
                SetImportant(reader.IsInherit());
            }
            else if (!this.IsImportant())
            {
                this.value = ParseValue(located);
            }
        }

		internal override CssProperty Clone()
		{
			CssPropertyValue<T0> clone = CreateInstance();
			clone.SetValue(value);
			this.CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// Keeps every field of this property and takes only the value from the other one; the cast
		/// throws InvalidCastException if the other property has a different value type.
		/// </summary>
		internal override CssProperty Combine(CssProperty value)
		{
			CssPropertyValue<T0> clone = (CssPropertyValue<T0>)Clone();
			clone.SetValue(((CssPropertyValue<T0>)value).Value());
			return clone;
		}

		protected override CssExpression CreateValue()
		{
			return this.Value();
		}
	}
