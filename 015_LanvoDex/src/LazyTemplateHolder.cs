internal class LazyTemplateHolder
{
    private ResourceContainer template;
    private ContentItem content;
    private bool enabled;

    public ContentItem Content
    {
        get
        {
            if (this.content is null)
            {
                this.content = new ContentItem();
            }

            return this.content;
        }
        set
        {
            this.content = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.enabled = value;
        }
    }

    public ResourceContainer Template
    {
        get
        {
            if (this.template is null)
            {
                this.template = new ResourceContainer();
            }

            return this.template;
        }
        set
        {
            this.template = value;
        }
    }

    public sprΩ Render(RenderTarget target, System.Drawing.RectangleF bounds, RenderMode mode)
    {
        RendererContext rendererContext = new RendererContext(target.ᜃ(), mode);
        RenderPass renderPass = new RenderPass(rendererContext);
        renderPass.ᜀ(this.Template, bounds);
        return renderPass.ᜃ();
    }
}
