/*
 * Builds a 256-entry byte lookup table from the curve 255·(Gain·(i/255)^Gamma + Offset). The table
 * is rebuilt on every Buffer read.
 */
using LanvoDex.Actions;
internal class GammaCurve : IRawData
{
	public float Gamma;
	public byte[] Table;
	public float Gain;
	public float Offset;

	public GammaCurve(float gain,
										float gamma,
										float offset)
	{
		this.Gain = gain;
		this.Gamma = gamma;
		this.Offset = offset;
	}

	public virtual byte[] Buffer
	{
		get
		{
			BuildTable();
			return this.Table;
		}
	}

	private void BuildTable()
	{
		int target;
		this.Table = new byte[256];
		for (int i = 0; i <= 255; i++)
		{
			// Results are clamped to 0–255. For example, with gain 1, gamma 2 and offset 0, entry
			// 128 becomes round(255·0.50196²) = round(64.25) = 64.
			target = (int)System.Math.Round(255 * (this.Gain * System.Math.Pow(i / 255f, this.Gamma) + this.Offset));
			if (target > 255)
				target = 255;
			else if (target < 0)
				target = 0;
			this.Table[i] = (byte)(target & 0xFF);
		}
	}
}
