/*
 * Holds the settings for a grid currency editor: upper and lower bounds, circular scrolling, and
 * null handling. Each property reads or writes one key of GridCurrencyEditStyleInfoStore through
 * the base members q9 and a, and the Reset and Is…Set members pass the same key to b and q8.
 * GetDefaultStyle hands the base class the shared Default instance, and CreateStyle builds an
 * instance around a given store or a new one.
 */
using System.Diagnostics;

namespace Spire.Spreadsheet.Grid
{
	internal class GridCurrencyEditStyleInfo : EditStyleInfoBase
	{
		/// <summary>
		/// Created on the first read of Default and reused by every later read.
		/// </summary>
		private static GridCurrencyEditStyleInfo defaultStyle;

		[DebuggerStepThrough]
		public GridCurrencyEditStyleInfo(StyleResolver A_0) : base(A_0, new GridCurrencyEditStyleInfoStore())
		{
		}

		[DebuggerStepThrough]
		public GridCurrencyEditStyleInfo(StyleResolver A_0, GridCurrencyEditStyleInfoStore A_1) : base(A_0, A_1)
		{
		}

		[DebuggerStepThrough]
		public GridCurrencyEditStyleInfo() : base(new GridCurrencyEditStyleInfoStore())
		{
		}

		public static GridCurrencyEditStyleInfo Default
		{
			[DebuggerStepThrough]
			get
			{
				// Built once: the bounds span the full decimal range so Default sets no limit,
				// circular scrolling and the null option are on, and NullValue is null.
				if (GridCurrencyEditStyleInfo.defaultStyle == null)
				{
					GridCurrencyEditStyleInfo.defaultStyle = new GridCurrencyEditStyleInfo();
					GridCurrencyEditStyleInfo.defaultStyle.MaxValue = decimal.MaxValue;
					GridCurrencyEditStyleInfo.defaultStyle.MinValue = decimal.MinValue;
					GridCurrencyEditStyleInfo.defaultStyle.IsScrollingOnCircle = true;
					GridCurrencyEditStyleInfo.defaultStyle.UseNullOption = true;
					GridCurrencyEditStyleInfo.defaultStyle.NullValue = null;
				}
				return GridCurrencyEditStyleInfo.defaultStyle;
			}
		}

		public bool IsScrollingOnCircle
		{
			get
			{
				return (bool)this.q9(GridCurrencyEditStyleInfoStore.c);
			}
			set
			{
				this.a(GridCurrencyEditStyleInfoStore.c, value);
			}
		}

		public void ResetIsScrollingOnCircle()
		{
			this.b(GridCurrencyEditStyleInfoStore.c);
		}

		public bool IsScrollingOnCircleSet()
		{
			return this.q8(GridCurrencyEditStyleInfoStore.c);
		}

		/// <summary>
		/// Makes the same q8 call with key c as IsScrollingOnCircleSet, so the two always agree.
		/// </summary>
		public bool HasIsScrollingOnCircle
		{
			get
			{
				return this.q8(GridCurrencyEditStyleInfoStore.c);
			}
		}

		/// <summary>
		/// UseNullOption and NullValue have no Reset or Set-check members, unlike the other three
		/// settings.
		/// </summary>
		public bool UseNullOption
		{
			get
			{
				return (bool)this.q9(GridCurrencyEditStyleInfoStore.d);
			}
			set
			{
				this.a(GridCurrencyEditStyleInfoStore.d, value);
			}
		}

		/// <summary>
		/// Nullable, so the cast accepts the q9 result whether it is a boxed decimal or null.
		/// </summary>
		public decimal? NullValue
		{
			get
			{
				return (decimal?)this.q9(GridCurrencyEditStyleInfoStore.e);
			}
			set
			{
				this.a(GridCurrencyEditStyleInfoStore.e, value);
			}
		}

		public decimal MaxValue
		{
			get
			{
				return (decimal)this.q9(GridCurrencyEditStyleInfoStore.b);
			}
			set
			{
				this.a(GridCurrencyEditStyleInfoStore.b, value);
			}
		}

		public void ResetMaxValue()
		{
			this.b(GridCurrencyEditStyleInfoStore.b);
		}

		public bool IsMaxValueSet()
		{
			return this.q8(GridCurrencyEditStyleInfoStore.b);
		}

		/// <summary>
		/// Same q8 call with key b as IsMaxValueSet; HasMinValue likewise mirrors IsMinValueSet.
		/// </summary>
		public bool HasMaxValue
		{
			get
			{
				return this.q8(GridCurrencyEditStyleInfoStore.b);
			}
		}

		public decimal MinValue
		{
			get
			{
				return (decimal)this.q9(GridCurrencyEditStyleInfoStore.f);
			}
			set
			{
				this.a(GridCurrencyEditStyleInfoStore.f, value);
			}
		}

		public void ResetMinValue()
		{
			this.b(GridCurrencyEditStyleInfoStore.f);
		}

		public bool IsMinValueSet()
		{
			return this.q8(GridCurrencyEditStyleInfoStore.f);
		}

		public bool HasMinValue
		{
			get
			{
				return this.q8(GridCurrencyEditStyleInfoStore.f);
			}
		}

		/// <summary>
		/// A non-null A_1 becomes the store of the new style, while null makes the one-argument
		/// constructor create a fresh store.
		/// </summary>
		internal static object CreateStyle(StyleResolver A_0, object A_1)
		{
			if (A_1 != null)
			{
				return new GridCurrencyEditStyleInfo(A_0, A_1 as GridCurrencyEditStyleInfoStore);
			}
			return new GridCurrencyEditStyleInfo(A_0);
		}

		protected internal override BordersCopier GetDefaultStyle()
		{
			return GridCurrencyEditStyleInfo.Default;
		}
	}
}
