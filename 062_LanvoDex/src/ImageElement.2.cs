/// <summary>
/// Draws one picture at the top-left corner of its bounds and at their size. It passes the picture
/// data, three flags and the format attributes to the renderer.
/// </summary>
internal class ImageElement : ElementList3 {
    private readonly PictureData picture;
    private readonly bool thirdOption;
    private readonly bool firstOption;
    private readonly FormatAttributes attributes;
    private readonly bool secondOption;
    internal ImageElement(PictureData picture, bool firstOption, bool secondOption, bool thirdOption, FormatAttributes attributes) {
        this.picture = picture;
        this.firstOption = firstOption;
        this.secondOption = secondOption;
        this.attributes = attributes;
        // This writes the picture's ZId into the caller's own FormatAttributes object. Passing the
        // same object to a second ImageElement throws, because the ZId key already exists.
        this.attributes.Add(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId, (object)picture.GetZId());
        this.thirdOption = thirdOption;
    }
    internal override void WriteTo(PageRenderer renderer) {
        renderer.DrawImage(new System.Drawing.PointF(picture.GetBounds().Left, picture.GetBounds().Top), picture.GetBounds().Size, picture.GetData(), firstOption, secondOption, thirdOption, attributes);
    }
}
