/// <summary>
/// Holds a ContextInfo and a FontFormat together as two assembly-internal fields.
/// </summary>
internal class ContextHolder
{
	internal ContextInfo context;
	internal FontFormat settings;
}
