/*
 * Holds two scale values, both starting at 1, as a PDF ExtGState resource. Emit writes them as a
 * dictionary through ContentWriter. IsSameAs compares both values.
 */
using LanvoDex.Actions;

/// <summary>
/// Extended graphics state resource holding two scale values.
/// </summary>
internal class ScaledGraphicsState : ResourceObject
{
	private float _scaleX = 1f;
	private float _scaleY = 1f;

	internal ScaledGraphicsState(HostAdapterOwner owner) : base(owner)
	{
	}

	public override void Emit(ContentWriter writer)
	{
		const int key = 1;
		writer.akty(this);
		writer.adlq();
		writer.adlp(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
		// Under PdfA1b compliance, the numeric scales are not written; name pairs take their
		// place.
		if (owner.HostService().aoqk() != LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance.PdfA1b)
		{
			writer.adlm(PdfNamedAction.b("", key), _scaleX);
			writer.adlm(PdfNamedAction.b("", key), _scaleY);
		}
		else
		{
			writer.adlp(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
			writer.adlp(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
		}
		// Ends the dictionary opened by adlq before aktz closes what akty began.
		writer.adlo();
		writer.aktz();
	}

	internal bool IsSameAs(ScaledGraphicsState other)
	{
		if (other == null)
		{
			return false;
		}
		// Floats are compared exactly, so 1f and 1.0000001f differ. NaN never matches, so a state
		// with a NaN scale is not the same even as itself.
		if (ScaleX() != other.ScaleX())
		{
			return false;
		}
		return ScaleY() == other.ScaleY();
	}

	internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.ExtGState;
	}

	internal float ScaleX()
	{
		return _scaleX;
	}

	internal void SetScaleX(float value)
	{
		_scaleX = value;
	}

	internal float ScaleY()
	{
		return _scaleY;
	}

	internal void SetScaleY(float value)
	{
		_scaleY = value;
	}
}
