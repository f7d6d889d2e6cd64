using WelriTec.Core.Escher;
using System.Drawing;
using System.IO;

internal abstract class BlipBase : BinaryHelper
{
	public abstract Image LoadImage(Stream stream, int size, bool compressed);

	internal abstract void SaveBlip(Stream stream, MemoryStream data, MSOBlipType blipType, byte[] header);
}
