/// <summary>
/// Handler receiving a sender object and FontChangeArgs.
/// </summary>
internal delegate void ValueChangedHandler(object sender, FontChangeArgs e);
