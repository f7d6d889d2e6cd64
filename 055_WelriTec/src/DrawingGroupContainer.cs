/*
 * A msofbtDggContainer record whose two properties look up a child through base.ᜀ by type; the as
 * cast yields null when nothing of that type comes back.
 */
using WelriTec;
using WelriTec.Core.Escher;

internal class DrawingGroupContainer : ContainerRecord
{
	internal DrawingGroupContainer(Document document) : base(MSOFBT.msofbtDggContainer, document)
	{
	}

	internal BlipStoreContainer BlipStore
	{
		get
		{
			return base.ᜀ(typeof(BlipStoreContainer)) as BlipStoreContainer;
		}
	}

	internal DrawingGroupRecord Options
	{
		get
		{
			return base.ᜀ(typeof(DrawingGroupRecord)) as DrawingGroupRecord;
		}
	}
}
