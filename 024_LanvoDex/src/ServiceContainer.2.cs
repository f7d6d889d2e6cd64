/// <summary>
/// Builds one ContentStore, FormStore, StateHolder and AnnotationStore in its constructor and
/// exposes each one through a read-only property. Every caller holding the same container therefore
/// shares the same four instances for the container's whole life.
/// </summary>
internal class ServiceContainer
{
    private ContentStore contents;

    private FormStore forms;

    private StateHolder holder;

    private AnnotationStore annotations;

    public ServiceContainer(bool enabled)
    {
        contents = new ContentStore();
        forms = new FormStore();
        holder = new StateHolder();
        annotations = new AnnotationStore();
    }

    public ContentStore Contents
    {
        get
        {
            return contents;
        }
    }

    public FormStore Forms
    {
        get
        {
            return forms;
        }
    }

    public StateHolder Holder
    {
        get
        {
            return holder;
        }
    }

    public AnnotationStore Annotations
    {
        get
        {
            return annotations;
        }
    }
}
