namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.quantization.dequantizer
{
	/// <summary> Base class of all dequantizer parameter classes.
	/// 
	/// </summary>
	public abstract class DequantizerParams
	{
		abstract public int DequantizerType { get;}
	}
}
