/// <summary>
/// A mutable pair made of an e-mail address and its display name.
/// </summary>
internal interface IMailAddress
{
    string Address { get; set; }

    string DisplayName { get; set; }
}
