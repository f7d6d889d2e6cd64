/// <summary>
/// Stores a width, height and depth, exposed through public getters and setters and through sprᤣ's
/// explicit members: ᜀ returns width, ᜂ returns height and ᜁ returns depth. MaxWith raises each
/// dimension to the larger of its own value and another sprᤣ's. Reset sets all three to zero, so
/// one instance can be cleared and then grown over many items to hold their largest extents.
/// </summary>
internal class Dimensions3D : sprᤣ {
    private double width;
    private double height;
    private double depth;

    public Dimensions3D() {
        return;
    }

    public Dimensions3D(double width, double height, double depth) {
        this.SetWidth(width);
        this.SetHeight(height);
        this.SetDepth(depth);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetWidth() {
        return this.width;
    }

    double sprᤣ.ᜀ() {
        return this.GetWidth();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWidth(double value) {
        this.width = value;
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetDepth() {
        return this.depth;
    }

    double sprᤣ.ᜁ() {
        return this.GetDepth();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDepth(double value) {
        this.depth = value;
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetHeight() {
        return this.height;
    }

    double sprᤣ.ᜂ() {
        return this.GetHeight();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeight(double value) {
        this.height = value;
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetCombinedSize() {
        // Depth is left out. For example, width 3, height 4 and depth 5 give 7.
        return (this.width + this.height);
    }

    public void MaxWith(sprᤣ other) {
        // A null argument leaves all three values unchanged.
        if (other == null) {
            return;
        }
        // Width is paired with ᜀ, height with ᜂ and depth with ᜁ, matching this class's own
        // explicit implementations.
        this.SetWidth(System.Math.Max(this.width, other.ᜀ()));
        this.SetHeight(System.Math.Max(this.height, other.ᜂ()));
        this.SetDepth(System.Math.Max(this.depth, other.ᜁ()));
        return;
    }

    public void Reset() {
        this.SetWidth(0);
        this.SetHeight(0);
        this.SetDepth(0);
        return;
    }
}
