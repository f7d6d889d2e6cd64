/// <summary>
/// XOAUTH2 SASL mechanism that uses the base class's response logic unchanged.
/// </summary>
internal class OAuth2Mechanism : OAuth2MechanismBase, ISaslMechanism
{
	public OAuth2Mechanism()
	{
	}
}
