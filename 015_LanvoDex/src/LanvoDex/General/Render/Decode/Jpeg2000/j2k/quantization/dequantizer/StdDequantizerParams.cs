namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.quantization.dequantizer
{
	/// <summary> This class contains the parameters for the standard dequantization in
	/// the JPEG 2000 framwork. It contains the quantization exponent for each
	/// subband (exp) and the normalized dynamic range (nStep).
	/// 
	/// </summary>
	public class StdDequantizerParams:DequantizerParams
	{
		/// <summary> The quantization exponents for each subband as defined in the main
		/// or tile header (if any). [fr][sb]
		/// </summary>
		public int[][] exp;
		
		/// <summary> The normalized dynamic range for each subband as defines in tables
		/// E-1 and E-2 on page 218 and 219 of the JPEG 2000 FCD
		/// (15444-1:2000). The values are the normalized dynamic range (to
		/// allow the computation of a mid-point bias for quantized
		/// wavelet coefficients). [fr][sb]
		/// </summary>
		public float[][] nStep;

	    /// <summary>
        /// Gets the type of the dequantizer: scalar expounded, scalar derived.
        /// </summary>
        override  public int DequantizerType
        {
            get
            {
                return QuantizationType_Fields.Q_TYPE_SCALAR_DZ;
            }
        }
    }
}
