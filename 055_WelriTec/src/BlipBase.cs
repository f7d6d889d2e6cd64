using WelriTec.Core.Escher;
using System.Drawing;
using System.IO;

internal abstract class BlipBase : BinaryHelper
{
	public abstract Image LoadImage(Stream stream, int size, bool compressed);

#if WELRITEC_BLIPBASE_SAVEBLIP_UNUSED // named by nothing built; MSOBlipType is declared nowhere and settled by no twin
	internal abstract void SaveBlip(Stream stream, MemoryStream data, MSOBlipType blipType, byte[] header);
#endif
}
