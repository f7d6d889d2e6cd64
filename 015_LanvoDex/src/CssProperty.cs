/*
 * Base for CSS declarations that keeps a property's type, source token, attribute sequence,
 * important and inherited flags and owning ReportDocument, while subclasses supply the value
 * through CreateValue. The definition and the expression are each looked up on first use and
 * cached in a field. Clone and Combine are left to subclasses, which call CopyTo to carry these
 * fields over to the new object. CompareOrder ranks two properties by specificity, then by source
 * origin.
 */
using System;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

abstract class CssProperty : ICssProperty
	{
		private bool isInherited;
		
		private bool isImportant;

		private PropertyType propertyType;

		private Token reader;
		
		private CssPropertyDefinition definition;

		private string propertyName;

		private AttributeSequence values;
		
		/// <summary>
		/// Computed from values on the first call to Expression and kept afterwards; SetValues does
		/// not clear it, so it reflects the values present at that first call.
		/// </summary>
		private PseudoElementNode expression;

		private ReportDocument context;
		
		protected CssProperty()
		{ }

		protected CssProperty(ReportDocument importRule)
		{
			this.context = importRule;
		}

		internal Token Reader()
		{
			return this.reader;
		}

		internal void SetReader(Token value)
		{
			this.reader = value;
		}

		internal virtual void SetValues(AttributeSequence value)
		{
			this.values = value;
		}

		internal AttributeSequence Values()
		{
			return values;
		}
		
		public PropertyType GetPropertyType()
		{
			return this.propertyType;
		}

		protected void SetType(PropertyType value)
		{
			this.propertyType = value;
		}

		public string CssName()
		{
			return this.GetDefinition().GetName();
		}

		CssExpression ICssProperty.__n7902699be42c8a8e46fbbb45()
		{
			return this.CreateValue();
		}
		
		public PseudoElementNode Expression()
		{
			if (PseudoElementNode.IsSameNode(this.expression, null))
			{
				this.expression = AttributeSequence.ComputeSpecificity(values);
			}

			return this.expression;
		}

		public bool IsInherited()
		{
			return this.isInherited;
		}

		protected internal void SetInherited(bool value)
		{
			this.isInherited = value;
		}

		public bool IsApplicable(DomElement entity)
		{
			return CssPropertyDefinition.Lookup(this.GetPropertyType()).GetValues().__nf5ca38f748a1d6eaf726b8a4(entity);
		}

		public bool IsImportant()
		{
			return this.isImportant;
		}

		protected internal void SetImportant(bool value)
		{
			this.isImportant = value;
		}

        /// <summary>
        /// Looked up from the property type once, so a later SetType is not reflected here after
        /// the first call.
        /// </summary>
        private CssPropertyDefinition GetDefinition()
        {
            return definition ?? (definition = CssPropertyDefinition.Lookup(GetPropertyType()));
        }
		
		protected ReportDocument Context()
		{
			return this.context;
		}

		protected abstract CssExpression CreateValue();

		internal abstract CssProperty Clone();

		internal abstract CssProperty Combine(CssProperty value);

		/// <summary>
		/// Writes the name, a colon, an optional marker and the value from CreateValue, which
		/// StringBuilder.Append(object) turns into text through ToString, then a separator chosen
		/// by IsInherited.
		/// </summary>
		public virtual string ToCssString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(CssName());
			sb.Append(": ");
			if (this.IsImportant())
			{
				sb.Append("! ");
			}

			sb.Append(CreateValue());
			if (this.IsInherited())
			{
				sb.Append("; ");
			}
			else
			{
				sb.Append(" ");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Expression is not copied, so the clone recomputes it from values the first time
		/// Expression is called on it.
		/// </summary>
		protected virtual CssProperty CopyTo(CssProperty clone)
		{
			clone.isInherited = this.isInherited;
			clone.isImportant = this.isImportant;
			clone.propertyType = propertyType;
			clone.reader = reader;
			clone.definition = definition;
			clone.propertyName = propertyName;
			clone.values = values;
			clone.context = context;
			return clone;
		}

		/// <summary>
		/// SelectorSpecificity.rcb decides first; only when it returns 0 does the Origin of each
		/// Reader token break the tie, so both properties need a Reader set by then.
		/// </summary>
		internal int CompareOrder(CssProperty otherAbstractCssProperty)
		{
			int comp = SelectorSpecificity.rcb(this, otherAbstractCssProperty);
			
			if (comp == 0)
			{
				comp = Reader().Origin.CompareTo(otherAbstractCssProperty.Reader().Origin);
			}

			return comp;
		}
	}
