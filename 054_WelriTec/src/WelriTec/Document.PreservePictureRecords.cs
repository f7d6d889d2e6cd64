// Written from its callers: the .doc writer's picture flag. ChunkWriter.SavePicture (twin DocumentExporter.4.2
// WritePicture, which names it PreservePictureRecords) writes every picture as a new shape while it is set, instead of
// replacing the blip of the picture's loaded drawing record; no built file sets it, so the loaded records are reused.
namespace WelriTec
{
	public partial class Document
	{
		internal bool PreservePictureRecords { get; set; }
	}
}
