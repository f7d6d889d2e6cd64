/*
 * Ties a synthesis wavelet filter to int sample data: it reports the int data type and sends the
 * object-typed lpf and hpf calls on to abstract int[] versions that subclasses implement.
 */
namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.wavelet.synthesis
{
    public abstract class SynWTFilterInt : SynWTFilter
    {
        /// <summary>
        /// Matches the casts below: arrays given to the object overloads must be int[].
        /// </summary>
        public override int DataType
        {
            get { return DataBlk.TYPE_INT; }
        }

        public abstract void synthetize_lpf(int[] lowSig, int lowOff, int lowLen,
            int lowStep, int[] highSig, int highOff, int highLen, int highStep,
            int[] outSig, int outOff, int outStep);

        public abstract void synthetize_hpf(int[] lowSig, int lowOff, int lowLen,
            int lowStep, int[] highSig, int highOff, int highLen, int highStep,
            int[] outSig, int outOff, int outStep);

        /// <summary>
        /// Casts each buffer and forwards every offset, length and step unchanged; an array of
        /// another type makes the cast throw InvalidCastException.
        /// </summary>
        public override void synthetize_lpf(object lowSig, int lowOff, int lowLen, int lowStep, object highSig,
            int highOff, int highLen, int highStep, object outSig, int outOff, int outStep)
        {
            synthetize_lpf((int[]) lowSig, lowOff, lowLen, lowStep, (int[]) highSig, highOff, highLen, highStep,
                (int[]) outSig, outOff, outStep);
        }

        /// <summary>
        /// Same casting pass-through as the lpf overload above, for the hpf call.
        /// </summary>
        public override void synthetize_hpf(object lowSig, int lowOff, int lowLen, int lowStep, object highSig,
            int highOff, int highLen, int highStep, object outSig, int outOff, int outStep)
        {
            synthetize_hpf((int[]) lowSig, lowOff, lowLen, lowStep, (int[]) highSig, highOff, highLen, highStep,
                (int[]) outSig, outOff, outStep);
        }
    }
}
