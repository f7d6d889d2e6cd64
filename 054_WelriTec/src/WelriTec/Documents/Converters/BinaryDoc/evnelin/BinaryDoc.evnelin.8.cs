/*
 * Wraps an Escher group-shape container (msofbtSpgrContainer) whose GroupShape accessor returns
 * the first child's ShapeAtom when that child is a PictureShape3, and null otherwise.
 */
using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Utilities;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal class GroupShapeContainer
		: GroupShape2
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal EscherShapeProperties GroupShape()
		{
			// The as cast turns any other child type into null instead of throwing.
			PictureShape3 firstShape = Children()[0] as PictureShape3;
			if (firstShape != null)
			{
				return firstShape.ShapeAtom;
			}
			return null;
		}
		internal GroupShapeContainer(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtSpgrContainer,document)
		{
		}
	}
}
