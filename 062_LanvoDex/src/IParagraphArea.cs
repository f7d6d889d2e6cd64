// The column slots of a text box that 015 ParagraphLayout.Arrange places a paragraph's lines into (015 PageLayout implements it): advance by the space before, place a line with the line spacing, close with the space after.
internal interface IParagraphArea
{
    void Advance(double amount);

    void Place(ITextSpacing spacing, TransformBase2 transform);

    void SetCurrentHeight(double height);
}
