/*
 * Holds the standard dequantizer's parameters, two jagged arrays named exp (ints) and nStep
 * (floats), and always reports its type as the scalar dead-zone quantization constant.
 */
using LanvoDex.General.Render.Decode.Jpeg2000.j2k.image;

namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.quantization.dequantizer
{
    public abstract class DequantizerParams
    {
        public abstract int DequantizerType { get; }
    }

    public class StdDequantizerParams : DequantizerParams
    {
        public int[][] exp;

        public float[][] nStep;

        public override int DequantizerType
        {
            get
            {
                return QuantizationType_Fields.Q_TYPE_SCALAR_DZ;
            }
        }
    }
}
