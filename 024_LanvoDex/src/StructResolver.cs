internal class StructResolver<T> : IValueParser<T> where T : struct {
  public override bool __n5feceb66ffc86f38d952786c(CssToken2 token, out T value) {
    EnumFormatter<T> formatter = CssFactory.xhj<T>();
    return formatter.__n3fdba35f04dc8c462986c992(token, out value);
  }

  public override T __n5feceb66ffc86f38d952786c(CssToken2 token) {
    T value;
    if (!__n5feceb66ffc86f38d952786c(token, out value)) {
      throw new CssSyntaxException(token);
    }
    return value;
  }
}
