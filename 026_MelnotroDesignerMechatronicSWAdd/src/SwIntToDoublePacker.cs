/*
 * Reinterprets a double's eight bytes as two 32-bit ints and back through overlapping fields, so
 * Pack and Unpack copy bits rather than convert numbers.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Explicit)]
    internal struct SwIntToDoublePacker
    {
        [FieldOffset(0)]
        private readonly int mint1;

        [FieldOffset(4)]
        private readonly int mint2;

        [FieldOffset(0)]
        private readonly double mdouble;

        private SwIntToDoublePacker(double value)
        {
            // Writing mdouble last overwrites both zeroed ints with the double's bytes.
            this.mint1 = 0;
            this.mint2 = 0;
            this.mdouble = value;
        }

        private SwIntToDoublePacker(int value1, int value2)
        {
            // The double is zeroed first; writing it after the ints would erase them.
            this.mdouble = 0;
            this.mint1 = value1;
            this.mint2 = value2;
        }

        public static void Unpack(double dataIn, out int dataOut1, out int dataOut2)
        {
            var that = new SwIntToDoublePacker(dataIn);
            dataOut1 = that.mint1;
            dataOut2 = that.mint2;
        }

        public static void Pack(int dataIn1, int dataIn2, out double dataOut)
        {
            var that = new SwIntToDoublePacker(dataIn1, dataIn2);
            dataOut = that.mdouble;
        }
    }
}
