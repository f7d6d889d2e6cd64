/*
 * Extends XpsWriterBase so that every font part name and loaded part name produced by the base
 * class is also recorded in a current stream entry, and so that Flush turns the collected
 * resources and cached parts into entries of _form. CreateIndexedStream must run before
 * GetPartName or LoadPart, because _js is assigned only there. Each later CreateIndexedStream call
 * starts a new entry, which then receives all names recorded after it.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class PageAppearance : XpsWriterBase
{
    #region 成员变量

    readonly ArchiveFile _form;
    ArchiveEntry _js;
    PageState _events;

    #endregion

    #region 属性

    internal ArchiveFile Entries
    {
        get { return _form; }
    }

    internal ArchiveEntry ContentStream
    {
        get { return _js; }
    }

    internal PageState ResourceMap
    {
        get { return _events; }
        set { _events = value; }
    }

    #endregion

    internal override string GetPartName(FontDescriptor font)
    {
        string name = base.GetPartName(font);
        // The base-class name is returned unchanged; the extra step adds it to the alye()
        // collection of the entry from the latest CreateIndexedStream call.
        _js.alye().Add(PdfNamedAction.b("", 15), name, false);
        return name;
    }

    internal override CachedPart LoadPart(byte[] content, RectangleInsets option)
    {
        CachedPart part = base.LoadPart(content, option);
        _js.alye().Add(PdfNamedAction.b("", 19), part.Name, false);
        return part;
    }

    internal override void Flush()
    {
        foreach (DictionaryEntry item in Elements)
        {
            // Each Elements key must be a string and each value a ResolverBase, or the casts throw
            // InvalidCastException before anything is added.
            _form.GetEntries().Add(ResourceDecoder.LoadResource((ResolverBase)item.Value, (string)item.Key));
        }

        // Every cached part becomes one attachment entry, after all resource entries have been
        // added.
        foreach (CachedPart file in EntryTable.Values)
        {
            ArchiveEntry attachment = CreateAttachment(file);

            _form.GetEntries().Add(attachment);
        }
    }

    internal void CreateIndexedStream(int index)
    {
        ArchiveEntry javaScriptAction =
            new ArchiveEntry(
                string.Format(PdfNamedAction.b("īȳΪԫتްଲⰹ༸ḷપ༾Ỽ়఺Ḿੀʿʻ჋ÍڍԒ࿔ᗖʘỚМଞ㸠䴢ᔤ஦੨પឬല൮ó޹မọˉ་Ọऍ॑ઓՕܗԙഛாᄝ䰟ᴡợ¥ࣧݩ", 14), index),
                PdfNamedAction.b("īȳΪԫتްଲⰹ༸ḷપ༾Ỽ়఺Ḿੀʿʻ჋Íڍ࿎ᖐԖݘநഄๆഈᔊᄌఎᄎ᠐㰒摔", 14));
        _form.GetEntries().Add(javaScriptAction);
        // The entry is added to _form before it becomes current, so it stays listed even after a
        // later call replaces _js.
        _js = javaScriptAction;
    }

    static ArchiveEntry CreateAttachment(CachedPart file)
    {
        // The content type comes from the detected format of the bytes, not from the part name,
        // and the whole content is copied into the entry's alyc() stream.
        FileFormat format = ImageFileHelper.DetectFileFormat(file.Content);

        var fileSpecification = new ArchiveEntry(file.Name, GetMimeType(format));
        fileSpecification.alyc().Write(file.Content, 0, file.Content.Length);

        return fileSpecification;
    }

    static string GetMimeType(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Jpeg:
                return PdfNamedAction.b("īȳΪԫتްଲⰹ༸ḷપ༾Ỽ়఺ḾϱЫהԐॺ", 8);
            case FileFormat.Png:
                return PdfNamedAction.b("īȳΪԫتްଲⰹ༸ḷપ༾Ỽ়఺ḾϱЫהԐﰺ", 8);
            case FileFormat.Tiff:
                return PdfNamedAction.b("īȳΪԫتްଲⰹ༸ḷપ༾Ỽ়఺ḾϱЫהԐौञॴ޸ϩ૫", 8);
        }

        // Only JPEG, PNG and TIFF map to a content type; any other detected format ends here with
        // InvalidOperationException.
        throw new InvalidOperationException(PdfNamedAction.b("īȳΪԫتްଲⰹ༸ḷપ༾Ỽ়఺ḾϱЫהԐिігԴέҵşϯȵ", 8));
    }
}
