// The drawing group container (dggContainer) of the .doc drawing record family (EscherContainerBase): holds the drawing group record (dgg) and the picture store (bstoreContainer).
using WelriTec;
using WelriTec.Core.Escher;

internal class DrawingGroup2 : EscherContainerBase
{
	internal DrawingGroup2(Document document)
		: base(MSOFBT.msofbtDggContainer, document)
	{
	}

	internal BlipStoreContainer hnd()
	{
		return FindChildRecord(typeof(BlipStoreContainer)) as BlipStoreContainer;
	}

	internal BlipStoreContainer GetBlipStore()
	{
		return hnd();
	}

	internal DrawingGroupContainer hne()
	{
		return FindChildRecord(typeof(DrawingGroupContainer)) as DrawingGroupContainer;
	}
}
