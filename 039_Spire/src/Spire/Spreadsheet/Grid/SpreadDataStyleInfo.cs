/*
 * Base style for cells of the spread data table, giving GridStyleInfo typed access to a
 * SpreadDataTableStyleInfoIdentity and its grid model. Constructors without a store default to a
 * new GridStyleInfoStore. Each requested property value gets its own CachedStyleResolver.
 */
#region Using Directives
		using System.Xml.Serialization;
#endregion

namespace Spire.Spreadsheet.Grid {
	
	internal class SpreadDataStyleInfo : GridStyleInfo
	{
		public SpreadDataStyleInfo( GridStyleInfoStore store ):base( store )
		{
		}
		public SpreadDataStyleInfo(StyleResolverBase model):base(model,new GridStyleInfoStore())	{}
		public SpreadDataStyleInfo(StyleResolverBase model, GridStyleInfoStore store):base(model,store)	{}
		public SpreadDataStyleInfo():base(new GridStyleInfoStore())	{}
		public SpreadDataStyleInfo(SpreadDataStyleInfo source):base(source.CellIdentity != null ? (StyleResolverBase)source.CellIdentity.Model : null,(GridStyleInfoStore)source.Store.Clone())	{}
		
		[System.ComponentModel.Browsable(false),
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		XmlIgnore]
		public SpreadDataTableStyleInfoIdentity CellIdentity
		{
			// The as-cast yields null when Identity is of another type; the setter accepts any
			// identity, including null.
			get	{ return Identity as SpreadDataTableStyleInfoIdentity;  }
			set	{ Identity = value;	}
		}

		public SpreadDataTableModel GridModel
		{
			get
			{
				// Null when no table identity is set, so callers must check before use.
				if (CellIdentity != null)
					return CellIdentity.GridModel;

				return null;
			}
		}

		public override StyleResolver CreateValue( Spire.Windows.Styles.StyleInfoProperty property )
		{
			// A new resolver is built on every call.
			return new CachedStyleResolver( this, property );
		}

		public SpreadDataStyleInfo Clone()
		{
			// Throws if Identity is not a SpreadDataTableStyleInfoIdentity.
			return new SpreadDataStyleInfo((StyleResolverBase)((SpreadDataTableStyleInfoIdentity)Identity).Model,(GridStyleInfoStore)Store.Clone());
		}
	}
}
