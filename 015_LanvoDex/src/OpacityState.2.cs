/*
 * Holds fill and stroke opacity for a PDF ExtGState resource and writes it as an object. Write
 * registers the object before emitting any entries. Under PdfA1b compliance, it writes two name
 * entries instead of the two opacity numbers.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;

internal class OpacityState : ContentElement
{
	/// <summary>
	/// Both opacities start at 1, fully opaque, until they are set.
	/// </summary>
	private float fillOpacity = 1f;

	private float strokeOpacity = 1f;

	internal override PdfResourceType ResourceType
	{
		get
		{
			return PdfResourceType.ExtGState;
		}
	}

	internal float FillOpacity
	{
		get
		{
			return fillOpacity;
		}
		set
		{
			fillOpacity = value;
		}
	}

	internal float StrokeOpacity
	{
		get
		{
			return strokeOpacity;
		}
		set
		{
			strokeOpacity = value;
		}
	}

	internal OpacityState(DocumentContext context)
		: base(context)
	{
	}

	public override void Write(PdfObjectWriter writer)
	{
		int num = 8;
		writer.RegisterObject(this);
		writer.WriteEndLine();
		writer.WriteNameValue(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		if (hza.adoh().aafw() != PdfCompliance.PdfA1b)
		{
			writer.WriteRealValue(PdfNamedAction.b("", num), fillOpacity);
			writer.WriteRealValue(PdfNamedAction.b("", num), strokeOpacity);
		}
		else
		{
			writer.WriteNameValue(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			writer.WriteNameValue(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		}
		writer.WriteLineEnd();
		writer.WriteEndMarker();
	}

	internal bool IsEquivalentTo(OpacityState other)
	{
		if (other == null)
		{
			return false;
		}
		// Uses exact float equality, so 0.5f and 0.50001f count as different.
		if (FillOpacity != other.FillOpacity)
		{
			return false;
		}
		return StrokeOpacity == other.StrokeOpacity;
	}
}
