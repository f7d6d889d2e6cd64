/*
 * Adds nothing to ModuleSpec; its constructor only forwards nt, nc and type to the base.
 */
namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.roi
{
    public class MaxShiftSpec:ModuleSpec
    {
        public MaxShiftSpec(int nt,int nc,byte type): base(nt, nc, type)
        {
        }
    }
}
