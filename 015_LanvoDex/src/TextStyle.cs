/*
 * Holds a text label, a weight and an RGB colour, and builds a display string from them. The
 * default is an empty label, weight 0 and black.
 */
using System.Text;

using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TextStyle
{
	public TextStyle()
	{
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			if (label != value)
			{
				label = value;
			}
		}
	}

	public float Weight
	{
		get
		{
			return weight;
		}
		set
		{
			if (weight != value)
			{
				weight = value;
			}
		}
	}

	public PdfRGBColor Color
	{
		get
		{
			return color;
		}
		set
		{
			if (color != value)
			{
				color = value;
			}
		}
	}

	public override string ToString()
	{
		int seed = 18;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(PdfNamedAction.b("", seed));
		stringBuilder.Append(Label);
		stringBuilder.Append(PdfNamedAction.b("", seed));
		stringBuilder.Append(weight);
		stringBuilder.Append(PdfNamedAction.b("", seed));
		stringBuilder.Append(PdfNamedAction.b("", seed));
		stringBuilder.Append(PdfNamedAction.b("", seed));
		// The colour is formatted in the RGB colour space, after the separator strings and the
		// other fields.
		stringBuilder.Append(color.ajlu(PdfColorSpace.RGB, false));
		return stringBuilder.ToString();
	}

	private float weight;

	private PdfRGBColor color = new PdfRGBColor((byte)0, (byte)0, (byte)0);

	private string label = string.Empty;
}
