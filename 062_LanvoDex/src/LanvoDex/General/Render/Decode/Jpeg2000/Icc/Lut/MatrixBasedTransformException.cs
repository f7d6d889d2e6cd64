using System;
namespace LanvoDex.General.Render.Decode.Jpeg2000.Icc.Lut
{
    /// <summary>
    ///  Thrown when trying to get back a LUT from a colormatrix is not possible. 
    /// </summary>
    [Serializable]
    public class MatrixBasedTransformException : System.Exception
    {
        internal MatrixBasedTransformException(System.String exception)
            : base(exception)
        {
        }

        internal MatrixBasedTransformException()
        {
        }

    }
}
