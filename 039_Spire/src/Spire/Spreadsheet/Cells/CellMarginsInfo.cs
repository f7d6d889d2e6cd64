/*
 * Holds the four margins of a cell (left, top, right, bottom) as separate entries in a property
 * store handled by the EditStyleInfoBase base, so each side can be set, cleared or checked for an
 * explicit value on its own. Instances come from plain numbers, a WPF Thickness, or Create with a
 * resolver and an optional existing store. Shared Default (1 on every side) and Empty (0 on every
 * side) instances are built on first access, and GetDefaultValue returns Default. ToThickness and
 * AddMargins turn the values into a WPF Thickness.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Spire.Windows.Styles;
namespace Spire.Spreadsheet.Cells
{
	internal class CellMarginsInfo : EditStyleInfoBase, IDisposable
	{
		private static CellMarginsInfo defaultMargins;

		private static CellMarginsInfo emptyMargins;

		/// <summary>
		/// Builds an instance with a fresh store when store is null and otherwise reuses the given
		/// store, so values already held in it carry over. A store of another type reaches the base
		/// as null.
		/// </summary>
		public static object Create(StyleResolver owner, object store)
		{
			return (store == null) ? new CellMarginsInfo(owner) : new CellMarginsInfo(owner, store as CellMarginsInfoStore);
		}

		public CellMarginsInfo(double left, double top, double right, double bottom)
			: base(new CellMarginsInfoStore())
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
		}

		public CellMarginsInfo(Thickness thickness)
			: base(new CellMarginsInfoStore())
		{
			Left = thickness.Left;
			Right = thickness.Right;
			Top = thickness.Top;
			Bottom = thickness.Bottom;
		}

		public CellMarginsInfo()
			: base(new CellMarginsInfoStore())
		{
		}

		/// <summary>
		/// Applies one value to all four sides, so new CellMarginsInfo(2) gives 2, 2, 2, 2.
		/// </summary>
		public CellMarginsInfo(double allmargins)
			: this(allmargins, allmargins, allmargins, allmargins)
		{
		}

		public CellMarginsInfo(StyleResolver owner)
			: base(owner, new CellMarginsInfoStore())
		{
		}

		public CellMarginsInfo(StyleResolver owner, CellMarginsInfoStore cellMarginsInfoStore)
			: base(owner, cellMarginsInfoStore)
		{
		}

		public Thickness ToThickness()
		{
			// Thickness takes its arguments in the order left, top, right, bottom, not the order
			// the setters run in the constructors.
			return new Thickness(Left, Top, Right, Bottom);
		}

		/// <summary>
		/// Sums the two instances side by side, so Default plus margins of 2, 0, 2, 0 gives a
		/// Thickness of 3, 1, 3, 1. Neither instance is changed.
		/// </summary>
		public Thickness AddMargins(CellMarginsInfo margin)
		{
			return new Thickness(Left + margin.Left, Top + margin.Top, Right + margin.Right, Bottom + margin.Bottom);
		}

		public override IStyleModifier ApplyModifier(BordersCopier si, StyleInfoProperty descriptor)
		{
			// The new instance gets a clone of this store, so later changes to either instance's
			// values do not reach the other.
			return new CellMarginsInfo(si.GetStyleInfo(descriptor), (CellMarginsInfoStore)GetStore().Clone());
		}

		public static CellMarginsInfo Default
		{
			get
			{
				// Default and Empty are created only on first access and then shared; Dispose sets
				// both to null, so the next access builds a new one.
				if (defaultMargins == null)
				{
					defaultMargins = new CellMarginsInfo(1.0, 1.0, 1.0, 1.0);
				}
				return defaultMargins;
			}
		}

		public static CellMarginsInfo Empty
		{
			get
			{
				if (emptyMargins == null)
				{
					emptyMargins = new CellMarginsInfo(0.0, 0.0, 0.0, 0.0);
				}
				return emptyMargins;
			}
		}

		protected internal override BordersCopier GetDefaultValue()
		{
			return Default;
		}

		[Description("Gets/Sets the top margin")]
		public double Top
		{
			get
			{
				// The stored value is cast straight to double.
				return (double)GetPropertyValue(CellMarginsInfoStore.TopProperty);
			}
			set
			{
				SetPropertyValue(CellMarginsInfoStore.TopProperty, value);
			}
		}

		/// <summary>
		/// Removes the explicit value, after which HasTop reports false.
		/// </summary>
		public void ClearTop()
		{
			ResetPropertyValue(CellMarginsInfoStore.TopProperty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTop()
		{
			return ContainsPropertyValue(CellMarginsInfoStore.TopProperty);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool HasTop
		{
			get
			{
				return ContainsPropertyValue(CellMarginsInfoStore.TopProperty);
			}
		}

		[NotifyParentProperty(true)]
		[Description("Gets/Sets the left margin")]
		public double Left
		{
			get
			{
				return (double)GetPropertyValue(CellMarginsInfoStore.LeftProperty);
			}
			set
			{
				SetPropertyValue(CellMarginsInfoStore.LeftProperty, value);
			}
		}

		public void ClearLeft()
		{
			ResetPropertyValue(CellMarginsInfoStore.LeftProperty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeLeft()
		{
			return ContainsPropertyValue(CellMarginsInfoStore.LeftProperty);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool HasLeft
		{
			get
			{
				return ContainsPropertyValue(CellMarginsInfoStore.LeftProperty);
			}
		}

		[NotifyParentProperty(true)]
		[Description("Gets/Sets the bottom margin")]
		public double Bottom
		{
			get
			{
				return (double)GetPropertyValue(CellMarginsInfoStore.BottomProperty);
			}
			set
			{
				SetPropertyValue(CellMarginsInfoStore.BottomProperty, value);
			}
		}

		public void ClearBottom()
		{
			ResetPropertyValue(CellMarginsInfoStore.BottomProperty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeBottom()
		{
			return ContainsPropertyValue(CellMarginsInfoStore.BottomProperty);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool HasBottom
		{
			get
			{
				return ContainsPropertyValue(CellMarginsInfoStore.BottomProperty);
			}
		}

		[Description("Gets/Sets the right margin")]
		[NotifyParentProperty(true)]
		public double Right
		{
			get
			{
				return (double)GetPropertyValue(CellMarginsInfoStore.RightProperty);
			}
			set
			{
				SetPropertyValue(CellMarginsInfoStore.RightProperty, value);
			}
		}

		public void ClearRight()
		{
			ResetPropertyValue(CellMarginsInfoStore.RightProperty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeRight()
		{
			return ContainsPropertyValue(CellMarginsInfoStore.RightProperty);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool HasRight
		{
			get
			{
				return ContainsPropertyValue(CellMarginsInfoStore.RightProperty);
			}
		}

		/// <summary>
		/// Clears the shared Default and Empty fields for every instance, not just this one, and
		/// then disposes this instance's owner info and store.
		/// </summary>
		void IDisposable.Dispose()
		{
			emptyMargins = null;
			defaultMargins = null;
			propertyCache = null;
			GetOwnerInfo().Dispose();
			GetStore().Dispose();
		}
	}
}
