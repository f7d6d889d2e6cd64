/// <summary>
/// Holds the state for one layout pass. It keeps the element list given at construction, the
/// current page, zoom and scale, plus a root element, a mode and enable and lock flags as open
/// fields. LastSection casts the list's entry at iju() - 1 to SectionList, and LastPage reads the
/// entry at iju() - 1 of that section, so an iju() of 3 reads index 2 and an empty list passes -1.
/// Zoom and scale read 0 until set.
/// </summary>
internal class PageLayoutContext    {
    internal LayoutElement root;
    private float scale;
    private ElementList document;
    private FormatVisitorBase page;
    private float zoom;
    internal bool isEnabled;
    internal bool isLocked;
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode;

    internal PageLayoutContext(ElementList document) {
      this.document = document;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal FormatVisitorBase LastPage() {
      return this.LastSection().__n5feceb66ffc86f38d952786c(this.LastSection().iju() - 1);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal SectionList LastSection() {
      return (SectionList) this.document.__n5feceb66ffc86f38d952786c(this.document.iju() - 1);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal FormatVisitorBase Page() {
      return this.page;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetPage(FormatVisitorBase value) {this.page = value;}

    [global::System.Runtime.CompilerServices.SpecialName]
    internal ElementList Document() {
      return this.document;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal float Zoom() {
      return this.zoom;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetZoom(float value) {this.zoom = value;}

    [global::System.Runtime.CompilerServices.SpecialName]
    internal float Scale() {
      return this.scale;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetScale(float value) {this.scale = value;}
  }
