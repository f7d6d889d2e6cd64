using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal class EntityContextException : Exception
{
    /// <summary>
    /// Holds the entity's message text, not an exception.
    /// </summary>
    string _innerException;

    internal EntityContextException()
    {
    }
    internal EntityContextException(string s) : base(s)
    {
    }
#if WELRITEC_ENTITYCONTEXTEXCEPTION_ENTITY_UNUSED // named by nothing built; Entity is declared nowhere and settled by no twin
    internal EntityContextException(string s, Entity z) : base(s)
    {
        // A null entity leaves the context null, which GetEntityContext then returns.
        if (z != null)
        {
            _innerException = z.GetMessage();
        }
    }
#endif
    internal EntityContextException(string s, Exception innerException) : base(s, innerException)
    {
    }
    protected EntityContextException(SerializationInfo serializationInfo, 
			StreamingContext context) : base(serializationInfo, context)
    {
        if (serializationInfo != null)
        {
            this._innerException = serializationInfo.GetString("entityContext");
        }
    }
	internal string GetEntityContext()
    {
        return this._innerException;
    }

    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }
        // The key must match the one read in the serialization constructor, or the context is lost
        // on restore.
        info.AddValue("entityContext", this._innerException);
        base.GetObjectData(info, context);
    }
}
