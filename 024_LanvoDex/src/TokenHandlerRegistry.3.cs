internal static partial class TokenHandlerRegistry {
	/// <summary>
	/// Stores the handler in sja under the key its sjk call returns.
	/// </summary>
	private static void Register(TokenHandlerRegistry.TokenHandler handler) {
		sja.Add(handler.sjk(), handler);
	}
}
