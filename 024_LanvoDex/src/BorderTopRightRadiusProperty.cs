using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The border-top-right-radius property.
/// </summary>
/// <seealso cref="CssPropertyBase2{T}" />
internal class BorderTopRightRadiusProperty : CssPropertyBase2<CssValue2>{
	#region Constructor(s)
	/// <summary>
	/// Creates an instance of BorderTopRightRadiusProperty.
	/// </summary>
	internal BorderTopRightRadiusProperty(CssToken source, IList<CssToken> sourceList) : base(PropertyType.BorderTopRightRadius, source, sourceList){
	}
	/// <summary>
	/// Creates an instance of BorderTopRightRadiusProperty.
	/// </summary>
	internal BorderTopRightRadiusProperty(CssValue2 value) : base(PropertyType.BorderTopRightRadius, value){
	}
	/// <summary>
	/// Prevent any default construction.
	/// </summary>
	private BorderTopRightRadiusProperty(){
	}
	#endregion

#region Methods
	/// <summary>
	/// Creates an empty instance of the property.
	/// </summary>
	/// <returns>The created property.</returns>
	protected override CssPropertyBase2<CssValue2> CreateDefault(){
		// The parameterless constructor is private, so this override is the only way outside code
		// gets an empty instance.
		return new BorderTopRightRadiusProperty();
	}

#region Overrides
	/// <summary>
	/// Creates a value from the given tokens.
	/// </summary>
	/// <param name="sourceList">The sources to bind to the value.</param>
	/// <returns>The created value.</returns>
	internal override CssValue2 CreateValue(IList<CssToken> sourceList){
		// An empty token list is rejected with a parse error instead of producing a value with no
		// tokens behind it.
		if(sourceList.Count == 0){
			throw new CssParseException2("Cannot create value using empty list");
		} else {
			// The whole token list is bound to one value, so multi-token radii stay together.
			return new CssValue2(sourceList);
		}
	}
#endregion
#endregion


#region Helpers
	#region Statics
	/// <summary>
	/// Creates the initial value for this CSS property.
	/// </summary>
	public static BorderTopRightRadiusProperty GetInitial(){
		// The initial value comes from CssValue2.slv(); nothing else here sets it, so changing
		// that call changes what every box falls back to when no radius is given.
		return new BorderTopRightRadiusProperty(CssValue2.slv());
	}
	#endregion
#endregion
}
