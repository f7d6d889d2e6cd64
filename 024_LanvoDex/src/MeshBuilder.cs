/*
 * Reads a header from ene, renders one strip odj * odf wide and odg high into a bitmap buffer,
 * then cuts it into odj patches odf wide that GetPatches returns. The reads must follow stream
 * order, starting with ReadFlags.
 */
using LanvoDex.Annotations;

internal partial class MeshBuilder : ImageResource {
    /// <summary>
    /// Returns odj, the patch count that the read method sets.
    /// </summary>
    internal int VertexCount() {
        return odj;
    }

    public MeshBuilder(ContentStream stream) : base(stream) {
        ode = new BitFlags();
        odk = new PackedReader();
    }

    public override void __n5feceb66ffc86f38d952786c() {
        ReadFlags();
        odf = ene.acrn();
        odg = ene.acrn();
        short[] header = new short[4];
        ene.acrf(header);
        odh = odk.sou(header);
        // The same flag is read twice, once as a test against 1 and once as a raw value. Only when
        // it is not 1 are enc.mcw and enc.mdi called first.
        bool flag = ode.GetFlagValue(Pdf3DActivation.b("", 14)) == 1;
        int flagValue = ode.GetFlagValue(Pdf3DActivation.b("", 14));
        if (!flag) {
            enc.mcw(flagValue, (ContentResources)null);
            enc.mdi();
        }
        short[] offsetsX = new short[]
        {
                (short)(-odf),
                -3,
                2,
                -2
            };
        short[] offsetsY = new short[]
        {
                0,
                -1,
                -2,
                -2
            };
        // One patch more than the decoded header value: odh of 2 with odf of 8 gives 3 patches and
        // a buffer 24 wide, cut at x 0, 8 and 16.
        odj = odh + 1;
        BitmapBuffer buffer = new BitmapBuffer(odj * odf, odg, enc, enb, end);
        buffer.xso(0);
        buffer.xso(flag, flagValue, false, false, (BitmapBuffer)null, offsetsX, offsetsY,
            ena.raa() - 7);
        BitmapBuffer[] patches = new BitmapBuffer[odj];
        int offset = 0;
        int index = 0;
        while (index < odj) {
            patches[index] = buffer.xso(offset, 0, odf, odg);
            offset += odf;
            index++;
        }
        odi = patches;
    }

    internal BitmapBuffer[] GetPatches() {
        return odi;
    }

    private void ReadFlags() {
        short flags = ene.acrn();
        ode.setFlags(flags);
    }
}
