
// Web-service proxy data class: the response an asynchronous proxy call hands to its completed event, missing from
// the library's generated proxy; FindCompletedEventArgs.GetResult() (RenvoNex.4.2.cs) casts results[0] to it. The call that returns it is in no
// compiled file and no member of it is read, so it has none (which schema response it is, no copy says).
internal class FindResult
{
}
