/// <summary>
/// Lets an implementer be attached to, and later detached from, an Attachable target.
/// </summary>
interface IAttachable
{
	void Attach(Attachable target);

	void Detach(Attachable target);
}
