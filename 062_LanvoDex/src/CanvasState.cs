/*
 * Holds the drawing state for metafile playback: a world transform, a clip region and a list of
 * saved states, and it gathers output into a container. Clip operations turn rectangles, stored
 * paths or stored regions into a Region, map it through the transform's combined matrix and merge
 * it into the clip. AddElement nests each element under the current combined matrix and clip.
 * SaveState and BeginContainer store a memento by index, and RestoreState and EndContainer put it
 * back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CanvasState
{
    private readonly oy canvas;
    internal readonly SizeF desiredSize;
    private sprឧ container;
    private WorldTransform transform;
    private ClipRegion clip;
    private readonly sprᝯ savedStates = new sprᝯ();

    public CanvasState(oy canvas, SizeF desiredSize)
    {
        this.canvas = canvas;
        this.desiredSize = desiredSize;
        transform = new WorldTransform();
        clip = new ClipRegion(canvas.ᜀ().ᜎ());
        InitializeContainer(sprᭅ.ថ);
    }

    /// <summary>
    /// Gets the requested output size.
    /// </summary>
    public SizeF DesiredSize
    {
        get { return desiredSize; }
    }

    /// <summary>
    /// Gets the current world transform.
    /// </summary>
    public WorldTransform Transform
    {
        get { return transform; }
    }

    /// <summary>
    /// Gets the root container, scaled from the page box to the requested size
    /// and shifted so that the page box starts at the origin.
    /// </summary>
    public sprឧ RootContainer
    {
        get
        {
            // Example: a 600x800 page box at (50,100) drawn at 300x400 gives scales of 0.5. The
            // translation is prepended, so a point is first moved by (-50,-100) and then halved,
            // which sends the corner (50,100) to (0,0).
            var pageBox = canvas.ᜀ().ᜎ();
            var scaleX = desiredSize.Width / pageBox.Width;
            var scaleY = desiredSize.Height / pageBox.Height;
            container.ᜀ(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
            container.ᜀ().ᜀ(-pageBox.X, -pageBox.Y, MatrixOrder.Prepend);
            container.ᜀ(sprḖ.ᜂ(pageBox));

            return container;
        }
    }

    /// <summary>
    /// Replaces the container with a fresh one, so earlier additions are no longer in what
    /// RootContainer returns.
    /// </summary>
    public void ResetContainer(sprᭅ rotation)
    {
        InitializeContainer(rotation);
    }

    private void InitializeContainer(sprᭅ rotation)
    {
        container = new sprឧ();
        // With the default rotation value the container stays empty; any other value adds a first
        // item built from the page box and that rotation.
        if (sprᭅ.ᜁ(rotation, sprᭅ.ថ))
        {
            return;
        }
        var page = canvas.ᜀ();
        var box = page.ᜎ();
        var mx = sprḖ.ᜂ(box);
        mx.ᜀ(new spr៩(rotation));
        container.ᜁ(mx);
    }

    /// <summary>
    /// Resets the clipping region.
    /// </summary>
    public void ResetClip()
    {
        clip.ResetRegion();
    }

    /// <summary>
    /// Combines the clipping region with the specified rectangle.
    /// </summary>
    public void SetClip(RectangleF rectangle, CombineMode mode)
    {
        CombineClip(new Region(rectangle), mode);
    }

    /// <summary>
    /// Combines the clipping region with the stored path.
    /// </summary>
    public void ClipToPath(int pathIndex, CombineMode mode)
    {
        var path = (sprḖ)canvas.ᜃ().ᜀ(pathIndex);
        // An index that yields no stored object leaves the clip unchanged.
        if (path == null)
        {
            return;
        }

        var pathGraphics = new sprṪ();
        path.ᜀ(pathGraphics);
        GraphicsPath graphicsPath = pathGraphics.ᜀ();
        float m11 = transform.Transform.ᜐ();
        float m12 = transform.Transform.lvq();
        float m21 = transform.Transform.lvr();
        float m22 = transform.Transform.ᜌ();
        var rotation = new Matrix();
        var center = new PointF(desiredSize.Width / 2f, desiredSize.Height / 2f);

        // Only these two exact quarter-turn matrices are recognised, giving a 90- or 270-degree
        // turn about the centre of the desired size, such as (100,50) for 200x100. Any other
        // transform leaves the path unturned.
        if (m11 == 0f && m12 == 1f && m21 == -1f && m22 == 0f)
        {
            rotation.RotateAt(90f, center);
        }
        if (m11 == 0f && m12 == -1f && m21 == 1f && m22 == 0f)
        {
            rotation.RotateAt(270f, center);
        }

        graphicsPath.Transform(rotation);
        CombineClip(new Region(pathGraphics.ᜀ()), mode);
        graphicsPath.Dispose();
        rotation.Dispose();
    }

    public void ClipToRegion(int regionIndex, CombineMode mode)
    {
        var region = (Region)canvas.ᜃ().ᜀ(regionIndex);

        if (region == null)
        {
            return;
        }
        // The stored region is cloned because CombineClip transforms and merges it in place.
        CombineClip(region.Clone(), mode);
    }

    private void CombineClip(Region region, CombineMode mode)
    {
        // Every clip source passes through the combined matrix here, so clips merged under
        // different transforms land in one space.
        region.Transform(sprᾌ.ᜁ(Transform.CombinedMatrix));
        clip.Combine(region, mode);
    }

    public void TranslateClip(SizeF size)
    {
        var offset = Transform.CombinedMatrix.ᜀ(new PointF(size.Width, size.Height));
        clip.TranslateRegion(new SizeF(offset.X, offset.Y));
    }

    public void AddElement(sprᯩ element)
    {
        if (element == null)
        {
            return;
        }
        // The clip group is the outer wrapper, so the clip, which is already mapped by the
        // combined matrix, does not sit under the transform group a second time.
        var clipGroup = new sprឧ();
        clipGroup.ᜀ(clip.ᜅ());
        var group = new sprឧ();
        group.ᜀ(transform.CombinedMatrix.ᜎ());
        group.ᜁ(element);
        clipGroup.ᜁ(group);
        container.ᜁ(clipGroup);
    }

    public void AddGroup(sprឧ group)
    {
        if (group == null)
        {
            return;
        }
        container.ᜁ(group);
    }

    public void SaveState(int stateIndex)
    {
        var memento = CreateMemento(stateIndex);

        savedStates.ᜀ(memento);
    }

    public void RestoreState(int stateIndex)
    {
        // An index that was never saved leaves the clip and the transform as they are.
        var memento = savedStates.ᜀ(stateIndex);

        if (memento != null)
        {
            ApplyMemento(memento);
        }
    }

    public void BeginContainer(int stateIndex)
    {
        var memento = CreateMemento(stateIndex);

        savedStates.ᜀ(memento);
    }

    public void BeginContainer(RectangleF viewport, RectangleF frame, int stateIndex)
    {
        var memento = CreateMemento(stateIndex);
        savedStates.ᜀ(memento);
    }

    public void EndContainer(int stateIndex)
    {
        var memento = savedStates.ᜀ(stateIndex);

        if (memento == null)
        {
            return;
        }
        ApplyMemento(memento);
    }

    private fx CreateMemento(int stateIndex)
    {
        return new fx(clip, transform, stateIndex);
    }

    private void ApplyMemento(fx memento)
    {
        clip = memento.ᜀ();
        transform = memento.ᜁ();
    }
}
