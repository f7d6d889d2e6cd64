/*
 * Exposes @page rule properties read from an ItemRef. Fit, fit-position, marks, bleed and size
 * each come from GetPropertyAs with a per-property default. The first, left and right pseudo pages
 * wrap new StyleContext instances over the same ItemRef. Margin boxes come from a MarginBoxMap
 * built once from the dictionary passed to the constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class PageRule : StyleContext {

	/// <summary>
	/// Kept so the pseudo-page getters can build new contexts over the same properties the base
	/// context uses.
	/// </summary>
	private ItemRef _properties;
	private MarginBoxMap _marginProperties;

	internal PageRule(ItemRef properties, Dictionary<MarginBox, ItemRef> marginProperties) : base(properties) {
		_properties = properties;
		// Wrapped once at construction, so MarginBoxes returns this same map on every call.
		_marginProperties = new MarginBoxMap(marginProperties);
	}

	#region Properties
	public Fit Fit {
		get {
			return GetPropertyAs<FitProperty>(PropertyType.Fit, FitProperty.CreateDefault()).Header().Value;
		}
	}

	public FitPositionValue FitPosition {
		get {
			return GetPropertyAs<FitPositionProperty>(PropertyType.FitPosition, FitPositionProperty.FromDefault()).Header();
		}
	}

	public Marks Marks {
		get {
			return GetPropertyAs<MarksValue>(PropertyType.Marks, MarksValue.Default()).Header().Value;
		}
	}

	public LengthValue Bleed {
		get {
			return GetPropertyAs<BleedProperty>(PropertyType.Bleed, BleedProperty.CreateDefaultBleed()).Header().PlainLength;
		}
	}

	/// <summary>
	/// :first page pseudo-element
	/// </summary>
	public MarginProperties FirstPage {
		get {
			// Each access builds a new context and wrapper; nothing is cached between calls.
			return new RuleSetWithMargin(new StyleContext(_properties, new CssPseudoNode(PseudoElementType.First)));
		}
	}

	/// <summary>
	/// :left page pseudo-element
	/// </summary>
	public MarginProperties LeftPage {
		get {
			return new RuleSetWithMargin(new StyleContext(_properties, new CssPseudoNode(PseudoElementType.Left)));
		}
	}

	/// <summary>
	/// :right page pseudo-element
	/// </summary>
	public MarginProperties RightPage {
		get {
			return new RuleSetWithMargin(
				new StyleContext(_properties, new CssPseudoNode(PseudoElementType.Right)));
		}
	}

	public MarginBoxMap MarginBoxes {
		get {
			return _marginProperties;
		}
	}

	public PageSizeValue Size {
		get {
			return GetPropertyAs<SizeProperty>(PropertyType.Size, SizeProperty.CreateDefault()).Header();
		}
	}
	#endregion
}
