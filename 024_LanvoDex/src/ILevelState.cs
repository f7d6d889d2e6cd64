/*
 * An extension of IMatrixBase that holds a byte level. The level can be read, set, and duplicated
 * through Clone.
 */
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Web;
using System.Web.SessionState;

internal interface ILevelState : IMatrixBase
{
	byte Level();

	void SetLevel(byte level);

	ILevelState Clone();
}
