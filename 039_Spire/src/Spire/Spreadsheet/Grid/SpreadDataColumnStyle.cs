/*
 * Column-level style for the spread data grid, adding a SpreadDataColumnStyleInfoStore and a typed
 * cell-type setting on top of SpreadDataStyleInfo. Constructors without an explicit store create a
 * SpreadDataColumnStyleInfoStore. The copy constructor and Clone both pair a cloned store with the
 * source's model. CellTypeEnum keeps the string CellType and the enum entry in step when set, and
 * reads TextBox when nothing is stored.
 */
#region Using Directives
		using System.Xml.Serialization;
#endregion

namespace Spire.Spreadsheet.Grid {
	internal class SpreadDataColumnStyle : SpreadDataStyleInfo
	{
		public SpreadDataColumnStyle( GridStyleInfoStore store ):base( store )
		{
		}
		public SpreadDataColumnStyle(StyleResolverBase model):base(model,new SpreadDataColumnStyleInfoStore())	{}
		public SpreadDataColumnStyle(StyleResolverBase model, GridStyleInfoStore store):base(model,store)	{}
		public SpreadDataColumnStyle():base(new SpreadDataColumnStyleInfoStore())	{}
		/// <summary>
		/// A source without a table identity gives a null model rather than throwing.
		/// </summary>
		public SpreadDataColumnStyle(SpreadDataColumnStyle source):base(source.CellIdentity != null ? (StyleResolverBase)source.CellIdentity.Model : null,(GridStyleInfoStore)source.Store.Clone())	{}

		#region Properties
		/// <summary>
		/// The cast throws if this style was built with a store that is not a
		/// SpreadDataColumnStyleInfoStore, as the constructors taking a GridStyleInfoStore allow.
		/// </summary>
		public SpreadDataColumnStyleInfoStore Store 
		{ 
			get { return (SpreadDataColumnStyleInfoStore)base.Store; } 
		}
		#endregion

		#region Methods overrides
		public override StyleResolver CreateValue( Spire.Windows.Styles.StyleInfoProperty property )
		{
			return new CachedStyleResolver( this, property );
		}
		#endregion

		public SpreadDataColumnStyle Clone()
		{
			// Unlike the copy constructor, this requires Identity to be a
			// SpreadDataTableStyleInfoIdentity; the direct cast throws otherwise.
			return new SpreadDataColumnStyle((StyleResolverBase)((SpreadDataTableStyleInfoIdentity)Identity).Model,(GridStyleInfoStore)Store.Clone());
		}

		public SpreadDataCellType CellTypeEnum
		{
			get
			{
				if (this.q9(SpreadDataColumnStyleInfoStore.CellTypeEnumProperty)  == null)
					return SpreadDataCellType.TextBox;

				return (SpreadDataCellType)this.q9(SpreadDataColumnStyleInfoStore.CellTypeEnumProperty);
			}
			set
			{
				// The string CellType is written first, so both representations are set by one
				// assignment.
				CellType = value.ToString();
				this.a(SpreadDataColumnStyleInfoStore.CellTypeEnumProperty,value);
			}
		}
		public void ClearCellType()
		{
			this.b(SpreadDataColumnStyleInfoStore.CellTypeEnumProperty);
		}
		public bool HasCellTypeEnum
		{
			get
			{
				return this.q8(SpreadDataColumnStyleInfoStore.CellTypeEnumProperty);
			}
		}

		private bool HasLocalCellTypeEnum()
		{
			return this.q8(SpreadDataColumnStyleInfoStore.CellTypeEnumProperty);
		}
	}
}
