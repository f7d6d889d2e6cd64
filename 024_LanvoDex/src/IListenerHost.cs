/*
 * Lets callers add and remove spr4542 listeners on an implementing object.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using LanvoDex.Native;

internal interface IListenerHost {
	[SpecialName]
	void AddListener(spr4542 listener);

	[SpecialName]
	void RemoveListener(spr4542 listener);
}
