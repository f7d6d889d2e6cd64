/*
 * Defines a serializable exception that carries an extra detail string beside its message. The
 * detail comes either from a DetailProvider's ᜇ result at construction or from serialization data.
 * GetObjectData stores it under a name built by ColumnCollection.b, then lets the base exception
 * add its own fields.
 */
using System;
using System.Text;
using WelriTec.Collections;

[System.Serializable]
internal class DetailedException : System.Exception {
    /// <summary>
    /// Stays null unless the provider constructor or the serialization constructor assigns it.
    /// </summary>
    string detail;

    public DetailedException() { }
    public DetailedException(string message) : base(message) { }
    public DetailedException(string message, DetailProvider provider) : base(message) {
        // A null provider leaves the detail null instead of throwing.
        if (provider != null)
            detail=provider.ᜇ();
    }
    public DetailedException(string message, Exception innerException) : base(message, innerException) { }
    protected DetailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        const int
            detailKey=0;

        if (info!=null)
            detail=info.GetString(ColumnCollection.b("", detailKey));
    }
    public string Detail() { return detail; }
    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
        const int
            detailKey=17;

        // A null info throws ArgumentNullException before any value is added.
        if (info==null)
            throw new ArgumentNullException(ColumnCollection.b("", detailKey));
        info.AddValue(ColumnCollection.b("", detailKey), detail);

        // The base call adds the message and inner exception data to the same info.
        base.GetObjectData(info, context);
    }
}
