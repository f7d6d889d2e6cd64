/*
 * A source that also implements IRasterSink is wrapped in GlyphLayoutRun and any other in
 * PlainWrapper. Since null fails the is test, null gets PlainWrapper.
 */
using System.Runtime.CompilerServices;

internal class ObjectWrapperFactory : WrapperFactoryBase {
    public WrappedObject __n5feceb66ffc86f38d952786c(IRasterBase source) {
        if (source is IRasterSink) {
            return new GlyphLayoutRun(source);
        }
        return new PlainWrapper(source);
    }

}
