/// <summary>
/// Extends spr6244 with a single method that returns an spr5282 content value.
/// </summary>
internal interface IContentSource : spr6244 {
    spr5282 GetContent();
}
