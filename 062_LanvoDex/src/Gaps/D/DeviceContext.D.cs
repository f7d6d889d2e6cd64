// The EMF device context's text-align setter under the overloaded setter name the EMF+ renderer
// (024 EmfPlusRenderer.3 PlayTextAlign) calls, beside the arc-direction and text-colour overloads.
internal partial class DeviceContext
{
    public void aduk(LanvoDex.Native.TA_TEXT_ALIGN value) { TextAlign = value; }
}
