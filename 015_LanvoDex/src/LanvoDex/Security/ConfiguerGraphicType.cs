/*
 * Selects what a signature appearance shows: nothing, picture, text, or combinations.
 */
namespace LanvoDex.Security
{
	public enum ConfiguerGraphicType
	{
		No,
		Picture,
		Text,
		PictureSignInformation,
		TextSignInformation,
		SignInformationPicture
	}
}
