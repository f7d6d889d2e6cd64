internal static partial class TokenHandlerRegistry { private static void RegisterHandler(TokenHandler handler) { svv.Add(handler.valbemex(), handler); } }
