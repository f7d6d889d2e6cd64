/*
 * Dispose calls the virtual ReleaseResources with true and then suppresses finalization;
 * subclasses override ReleaseResources to free their resources.
 */
using System;

[Serializable]
internal class DisposableBase : IDisposable
{
    #region IDisposable Members
    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
    #endregion

    #region Protected Methods
    protected virtual void ReleaseResources(bool disposing)
    {
    }
    #endregion
}
