using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BleedProperty : PropertyBase<PropertyValue> {

		internal BleedProperty (CssTerm init, IList<CssTerm> values) : base (PropertyType.Bleed, init, values){
		}

		internal BleedProperty (PropertyValue value) : base (PropertyType.Bleed, value){
		}
		private BleedProperty() : base(){
		}

		internal override PropertyValue ComputeValue (IList<CssTerm> values)
		{
			var bleed = new ComponentValueReader (Init(), values);
			// The bleed is taken as a single used width from the given terms.
			return new PropertyValue (bleed.GetUsedWidth());
		}

		/// <summary>
		/// Returns an empty instance through the private constructor.
		/// </summary>
		protected override PropertyBase<PropertyValue> CreateInstance ()
		{
			return new BleedProperty ();
		}

		public static BleedProperty CreateDefault ()
		{
			// Default bleed is six points, matching the specification's default for the bleed
			// property.
			return new BleedProperty (new PropertyValue (CssTerm.Default(), new CssLength2(6f, CssUnitType.Pt)));
		}
	}
