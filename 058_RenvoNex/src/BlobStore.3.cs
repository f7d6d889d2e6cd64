/*
 * Keeps named byte arrays in a dictionary that starts empty and is handed out through Blobs as the
 * same instance, not a copy.
 */
using System.Collections.Generic;
internal sealed class BlobStore
{
    private System.Collections.Generic.Dictionary<string, byte[]> blobs;
    public System.Collections.Generic.Dictionary<string, byte[]> Blobs
    {
        get
        {
            return blobs;
        }
    }
    public BlobStore()
    {
        blobs = new System.Collections.Generic.Dictionary<string, byte[]>();
    }
}
