using System;
using System.Collections;
using System.IO;
using System.Net;
using RenvoNex.Implementation.IO;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

internal interface IMessageOwner
{
    /// <summary>
    /// value is untyped, so the type expected depends on which name is set.
    /// </summary>
    void SetParameter(ParameterNames name, object value);
}

internal interface IAttachable
{
    void AddFolder(string name);

    void RemoveFolder(string name);

    /// <summary>
    /// These are non-generic collections, so each element comes back as object and needs a cast.
    /// </summary>
    ICollection Folders { get; }

    ICollection Messages { get; }

    ICollection Contacts { get; }

    ICollection Tasks { get; }

    IMailAddress CurrentRecipient { get; set; }

    void Save(string path);
}

internal interface AuthMechanism
{
    SaslCredential Start(string host, NetworkCredential credential, object state);

    void Finish(object state);

    string Name { get; }
}

internal interface NodeBase
{
    EntryType Type { get; }

    ulong EntryId { get; }
}

internal interface TextBufferBase : ContainerReference
{
    void Commit();
}

internal interface IMessageSource
{
    string Name { get; }

    string Description { get; }

    string Label { get; }
}

// Named by nothing compiled, and their member types (SaveOptions, IMessageComponent, PropertyStreamBase) are declared in no copy.
#if RENVONEX_UNREFERENCED
internal interface IItemSaver
{
    void Save(SaveOptions options);

    void Load(SaveOptions options);
}
#endif

internal interface IMailAddress
{
    string Address { get; set; }

    string DisplayName { get; set; }
}

#if RENVONEX_UNREFERENCED
internal interface IActionContext : IMessageComponent
{
    PropertyBag2 Properties { get; }

    /// <summary>
    /// The overloads name the target by property, stream or raw tag; offset and length are 64-bit.
    /// </summary>
    void WriteRange(MapiProperty property, long offset, long length);

    void WriteRange(PropertyStreamBase stream, long offset, long length);

    void WriteRange(long tag, long offset, long length);

    void ReadRange(MapiProperty property, long offset, long length);
}
#endif

internal interface IStreamLoader
{
    string FileName { get; set; }

    void Load(Stream stream);
}
