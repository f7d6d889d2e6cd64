/*
 * Marks a content-control property set as a group control via SdtType.Group.
 */
using System.Runtime.CompilerServices;
using WelriTec.Documents;

internal class GroupControlProperties : SdtControlProperties
	{
		[SpecialName]
		internal override SdtType ControlType()
		{
			return SdtType.Group;
		}
	}
