/*
 * Turns conversion contexts into converted objects. The converter is looked up in
 * ConversionRegistry by the context's object type; any failure is logged with a description of the
 * context and then rethrown. ConvertTyped builds a context and ConvertReference resolves one, and
 * both then go through ConvertContext. CopyInto and CreateEmptyNode handle only the array object
 * type. The logger is fetched from ServiceLocator once, when the converter is constructed.
 */
using System;
using LanvoDex.Actions;

internal class ObjectConverter : IObjectConverter
{
    private IErrorLogger logger;

    public ObjectConverter()
    {
        logger = ServiceLocator.Instance.Store.Logger;
    }

    public ConvertedObject ConvertWithOptions(ConversionContext context, BinaryDataReader reader)
    {
        ObjectConversion conversion;
        ConvertedObject result;
        // The key picks the message template from PdfNamedAction.b;
        // ConversionDiagnostics.Describe(context) fills its placeholder.
        int key = 15;
        try
        {
            conversion = ConversionRegistry.Instance.Converters.Get(context.ObjectType);
            // This overload also passes the reader along to the converter.
            result = conversion.Convert(context, reader);
        }
        catch (Exception ex)
        {
            logger.LogError(string.Format(PdfNamedAction.b("", key), (object)ConversionDiagnostics.Describe(context)), ex);
            // A bare throw keeps the original stack trace, so callers still get the exception
            // after it has been logged.
            throw;
        }
        return result;
    }

    public ConvertedObject ConvertContext(ConversionContext context)
    {
        ObjectConversion conversion;
        ConvertedObject result;
        // Uses a different message key from ConvertWithOptions, so the two paths log different
        // templates.
        int key = 0;
        try
        {
            conversion = ConversionRegistry.Instance.Converters.Get(context.ObjectType);
            result = conversion.Convert(context);
        }
        catch (Exception ex)
        {
            logger.LogError(string.Format(PdfNamedAction.b("", key), (object)ConversionDiagnostics.Describe(context)), ex);
            throw;
        }
        return result;
    }

    public ConvertedObject ConvertTyped(NamedEntry2 type, ContentSource source)
    {
        // The source is wrapped in a ContextState and paired with the type, so this path ends in
        // the same lookup and logging as ConvertContext.
        ContextState state = new ContextState(source);
        ConversionContext context = new ConversionContext(type, state);
        return ConvertContext(context);
    }

    public ConvertedObject CreateEmptyNode(NamedEntry2 type)
    {
        // The check compares object references, so only the ObjectTypes.Array instance itself
        // matches. Any other type throws NotSupportedException.
        if ((object)type == (object)ObjectTypes.Array)
        {
            return new ArrayObject();
        }
        throw new NotSupportedException();
    }

    public ConvertedObject CopyInto(NamedEntry2 type, ConvertedObject original, ConversionCheck check)
    {
        byte[] data;
        uint first, second;

        if ((object)type != (object)ObjectTypes.Array)
        {
            throw new NotSupportedException();
        }

        ArrayObject result = new ArrayObject();
        // When the check is disabled, or the original is not an ArrayObject, the caller gets an
        // empty array instead of a copy.
        if (!check.IsEnabled)
        {
            return result;
        }
        if (!(original is ArrayObject))
        {
            return result;
        }

        ArrayObject source = (ArrayObject)original;
        // The header is taken through Clone() rather than by assigning the source's header object.
        result.SetHeader(source.Content.Header.Clone());

        if (source.Content.OpenAction != null)
        {
            // The part must be attached before its Data is set, because result.Content.OpenAction
            // is read right after the Attach call. Only the exported byte data is copied.
            result.Content.Attach(new OpenActionSpec(result.Content));
            source.Content.OpenAction.Export(out data, out first, out second);
            result.Content.OpenAction.Data = data;
        }

        if (source.Content.Extension != null)
        {
            result.Content.Attach(new ExtensionSpec(result.Content));
            source.Content.Extension.Export(out data, out first, out second);
            result.Content.Extension.Data = data;
        }

        if (source.Content.Node != null)
        {
            // Extension and Node follow the same pattern: attach a new part bound to
            // result.Content, then copy in the exported bytes.
            result.Content.Attach(new NodeWrapper(result.Content));
            source.Content.Node.Export(out data, out first, out second);
            result.Content.Node.Data = data;
        }

        if (source.Content.Properties != null)
        {
            // The six option values are copied one by one, and only when the source has
            // Properties.
            result.Content.Properties.Option1 = source.Content.Properties.Option1;
            result.Content.Properties.Option2 = source.Content.Properties.Option2;
            result.Content.Properties.Option3 = source.Content.Properties.Option3;
            result.Content.Properties.Option4 = source.Content.Properties.Option4;
            result.Content.Properties.Option5 = source.Content.Properties.Option5;
            result.Content.Properties.Option6 = source.Content.Properties.Option6;
        }

        return result;
    }

    public ConvertedObject ConvertReference(ObjectReference reference)
    {
        ConversionContext context = ConversionRegistry.Instance.References.Resolve(reference);
        // When the reference cannot be resolved to a context, the method returns null rather than
        // throwing.
        if (context != null)
        {
            return ConvertContext(context);
        }
        return null;
    }
}
