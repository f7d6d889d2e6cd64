/*
 * Wraps an ILayerState, either given or newly built as a ViewLayerState for a layer type, and
 * forwards every property read to it. Each setter stores the value on the wrapped state before
 * calling osx with a value that PdfNamedAction.b builds from a per-property number. Anchor and
 * Offset have no setters. Clone2 clones the wrapped state and wraps the copy in a new proxy.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class LayerStateProxy : ProxyBase, ILayerState {
	public LayerStateProxy(LayerType layerType)
		: base(new ViewLayerState(layerType)) {
	}

	public LayerStateProxy(ILayerState layer)
		: base(layer) {
	}

	public double LineWidth {
		get {
			return Target.LineWidth;
		}
		set {
			Target.LineWidth = value;
			osx(PdfNamedAction.b("", 2));
		}
	}

	public double FontSize {
		get {
			return Target.FontSize;
		}
		set {
			Target.FontSize = value;
			// FontSize, Transform and Opacity all pass the same number, 10.
			osx(PdfNamedAction.b("", 10));
		}
	}

	public double Leading {
		get {
			return Target.Leading;
		}
		set {
			Target.Leading = value;
			osx(PdfNamedAction.b("", 6));
		}
	}

	public TransformState Transform {
		get {
			return Target.Transform;
		}
		set {
			Target.Transform = value;
			osx(PdfNamedAction.b("", 10));
		}
	}

	public double Opacity {
		get {
			return Target.Opacity;
		}
		set {
			Target.Opacity = value;
			osx(PdfNamedAction.b("", 10));
		}
	}

	public TextRenderingMode Rotation {
		get {
			return Target.Rotation;
		}
		set {
			Target.Rotation = value;
			osx(PdfNamedAction.b("", 15));
		}
	}

	public double Skew {
		get {
			return Target.Skew;
		}
		set {
			Target.Skew = value;
			osx(PdfNamedAction.b("", 18));
		}
	}

	public double Tilt {
		get {
			return Target.Tilt;
		}
		set {
			Target.Tilt = value;
			osx(PdfNamedAction.b("", 1));
		}
	}

	public Style2 Anchor {
		get {
			return Target.Anchor;
		}
	}

	public Style2 Offset {
		get {
			return Target.Offset;
		}
	}

	public object Tag {
		get {
			return Target.Tag;
		}
		set {
			Target.Tag = value;
			osx(PdfNamedAction.b("", 19));
		}
	}

	/// <summary>
	/// Casts osw's result on each access; an object that is not an ILayerState makes the cast throw
	/// InvalidCastException.
	/// </summary>
	private ILayerState Target {
		get {
			return (ILayerState)osw();
		}
	}

	public override object Clone2() {
		ILayerState layer = (ILayerState)Target.Clone();
		return new LayerStateProxy(layer);
	}
}
