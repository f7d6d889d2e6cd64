						/// <summary>
						/// True when the value, in pixels, is at least the context's screen width.
						/// </summary>
						class DeviceWidthMinCondition : AltWidthEqualsCondition
{
    public DeviceWidthMinCondition(Token name, Token standardProperty) : base(name, standardProperty)
    {
    }
    
    public override bool Evaluate(MediaContext context)
    {
        return this.Value().ToPixels() >= context.ScreenSize.Width;
    }
}
