/*
 * Wraps a SolidWorks model view, passing its graphics-update flag straight through.
 */
namespace Melnotro.Designer.Mechatronic.SolidSDK
{
  public class SolidModelView : SolidSDKObject<SolidWorks.Interop.sldworks.ModelView>
  {
    public bool EnableGraphicsUpdate
    {
      get => UnsafeObject.EnableGraphicsUpdate;
      set => UnsafeObject.EnableGraphicsUpdate = value;
    }
  }
}
