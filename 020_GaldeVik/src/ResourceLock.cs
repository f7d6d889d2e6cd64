/*
 * Enters a SyncResource on construction and exits it on Dispose, so a using block scopes the hold.
 */
using System;

internal class ResourceLock : IDisposable
{
    private SyncResource resource;

    public ResourceLock(SyncResource resource)
    {
        this.resource = resource;
        this.resource.Enter();
    }

    public void Dispose()
    {
        this.resource.Exit();
    }
}
