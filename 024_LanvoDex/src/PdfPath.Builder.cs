/*
 * Builds PDF content-stream text in a StringBuilder through chained calls that each return the
 * builder. Numbers are formatted with the invariant culture, so decimals use a period whatever the
 * thread culture. Drawing methods write the m, l and c path operators and the cm matrix operator.
 * PushState records a graphics-state name on a stack and writes a gs operator, and EndTag writes
 * gs again for the name on top. CreateChain hands the same builder to a ContentStreamChain for
 * writing dictionaries.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

internal class ContentStreamBuilder
	{
		private StringBuilder codeBuilder;

		private Stack<string> restore;

		private CultureInfo ifp;

		public ContentStreamBuilder(StringBuilder codeBuilder)
		{
			this.ifp = new CultureInfo("");
			this.codeBuilder = codeBuilder;
			this.restore = new Stack<string>();
		}

		/// <summary>
		/// Starts from existing text, so later calls append after it.
		/// </summary>
		public ContentStreamBuilder(string code)
			: this(new StringBuilder(code))
		{
		}

		public ContentStreamBuilder()
			: this(new StringBuilder())
		{
		}

		public ContentStreamBuilder Append(string format)
		{
			this.codeBuilder.Append(format);
			return this;
		}

		public ContentStreamBuilder AppendFormat(string format, params object[] args)
		{
			this.codeBuilder.AppendFormat(this.ifp, format, args);
			return this;
		}

		public ContentStreamBuilder AppendNumber(float number)
		{
			this.codeBuilder.Append(number.ToString(this.ifp));
			return this;
		}

		public ContentStreamBuilder AppendReplaced(string name)
		{
			this.Append(name.Replace("/", "/"));
			return this;
		}

		public ContentStreamBuilder AppendEnd()
		{
			this.Append("[");
			return this;
		}

		public ContentStreamBuilder AppendRepeated(int count)
		{
			for (int i = 0; i < count; i++)
			{
				this.Append("f");
			}
			return this;
		}

		public ContentStreamBuilder AppendSeparator()
		{
			this.Append("]");
			return this;
		}

		/// <summary>
		/// With true, "]" is added only when the text doesn't already end in whitespace, so an
		/// empty builder still gets one; with false it is always added.
		/// </summary>
		public ContentStreamBuilder WriteGraphicsState(bool condition)
		{
			if (condition)
			{
				if (!this.EndsWithWhitespace())
				{
					this.AppendSeparator();
				}
			}
			else
			{
				this.AppendSeparator();
			}
			return this;
		}

		private bool EndsWithWhitespace()
		{
			return this.codeBuilder.Length != 0 && char.IsWhiteSpace(this.codeBuilder[this.codeBuilder.Length - 1]);
		}

		public string GetText()
		{
			return this.codeBuilder.ToString();
		}

		public ContentStreamBuilder WriteOperatorWithValue(string format, float number)
		{
			this.WriteGraphicsState(true);
			this.AppendFormat("", new object[]
			{
				format,
				number
			});
			return this;
		}

		public ContentStreamBuilder WriteMatrix(TransformMatrix2 matrix)
		{
			this.WriteGraphicsState(true);
			this.AppendFormat("{0} {1} {2} {3} {4} {5} cm", new object[]
			{
				matrix.algx(),
				matrix.algy(),
				matrix.algz(),
				matrix.alha(),
				matrix.alhb(),
				matrix.alhc()
			});
			return this;
		}

		public ContentStreamBuilder WriteVector3(ArgbColor color)
		{
			this.AppendFormat("{0} {1} {2} d", new object[]
			{
				NumberFormatter2.atfr(color.abhe()),
				NumberFormatter2.atfr(color.abhf()),
				NumberFormatter2.atfr(color.abhg())
			});
			return this;
		}

		public ContentStreamBuilder AppendDelimiter()
		{
			this.Append(" ");
			return this;
		}

		public ContentStreamBuilder EndTag()
		{
			this.RestoreState();
			return this;
		}

		private void PushState(string x)
		{
			this.restore.Push(x);
			this.AppendFormat("{0} gs", new object[]
			{
				x
			});
		}

		private void RestoreState()
		{
			// Peek leaves the entry on the stack, so repeated EndTag calls repeat the same name;
			// on an empty stack, Peek throws InvalidOperationException.
			string arg = this.restore.Peek();
			this.AppendFormat("{0} gs", new object[]
			{
				arg
			});
		}

		public ContentStreamBuilder BeginElement()
		{
			this.PushState("f");
			return this;
		}

		public ContentStreamBuilder BeginNamedElement()
		{
			this.PushState("s");
			return this;
		}

		public ContentStreamChain CreateChain()
		{
			return new ContentStreamChain(this).BeginState();
		}

		public ContentStreamBuilder WritePoint(PointF point)
		{
			// Only the move operator starts with a space; the line and curve operators add no
			// leading separator.
			this.AppendFormat(" {0} {1} m", new object[]
			{
				point.X,
				point.Y
			});
			return this;
		}

		public ContentStreamBuilder WritePointOperator(PointF point)
		{
			this.AppendFormat("{0} {1} l", new object[]
			{
				point.X,
				point.Y
			});
			return this;
		}

		public ContentStreamBuilder WriteCurve(PointF point1, PointF point2, PointF point3, PointF origin, bool ismove)
		{
			// Unless ismove is set, a move to point1 comes first; the c operator then takes point2
			// and point3 as control points and origin as the end point.
			if (!ismove)
			{
				this.WritePoint(point1);
			}
			this.AppendFormat("{0} {1} {2} {3} {4} {5} c", new object[]
			{
				point2.X,
				point2.Y,
				point3.X,
				point3.Y,
				origin.X,
				origin.Y
			});
			return this;
		}

		public override string ToString()
		{
			return this.GetText();
		}
	}
