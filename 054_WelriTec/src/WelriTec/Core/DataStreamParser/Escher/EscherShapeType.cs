// The Office drawing shape types ([MS-ODRAW] MSOSPT) under the names the Escher records use (OfficeArtFSP instance).
namespace WelriTec.Core.DataStreamParser.Escher
{
	internal enum EscherShapeType
	{
		msosptMin = 0,
		msosptNotPrimitive = 0,
		msosptRectangle = 1,
		msosptPictureFrame = 75,
		msosptTextPlainText = 136,
		msosptHostControl = 201,
		msosptTextBox = 202
	}
}
