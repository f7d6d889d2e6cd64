/*
 * Builds a nested tree of drawing groups. PushGroup and PopGroup move a current group up and down
 * a stack, and Add, AddRectangle and AddPolygon hand shapes to whichever group is current. A
 * separate state stack resolves fills, and an offset shifts points before use. Each push needs a
 * matching pop.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class DrawingGroupBuilder
{
	private readonly sprᡞ stateStack;
	private readonly Stack groupStack;
	private PointF offset;

	internal DrawingGroupBuilder(__n4c53b721deecb154456dac8d group)
	{
		stateStack = new sprᡞ();
		groupStack = new Stack();
		offset = PointF.Empty;
		czq = group;
	}

	/// <summary>
	/// Saves the current group, passes the new group to it, then makes the new group current, so
	/// later Add calls go into it until PopGroup.
	/// </summary>
	internal __n4c53b721deecb154456dac8d PushGroup(__n4c53b721deecb154456dac8d group)
	{
		groupStack.Push(czq);
		czq.ᜁ(group);
		czq = group;
		return czq;
	}

	internal __nc219976f8c8f100676384e58 PushTranslation(PointF translation)
	{
		__nc219976f8c8f100676384e58 group = new __nc219976f8c8f100676384e58();
		group.ᜀ(CreateTranslation(translation));
		this.PushGroup(group);
		return group;
	}

	internal sprᩰ PushCategoryGroup(PsGroupCategory category)
	{
		sprᩰ group = new sprᩰ();
		// The category is attached only when it differs from the enum's default value.
		if (category != default(PsGroupCategory))
		{
			group.ᜀ((object)category);
		}
		this.PushGroup(group);
		return group;
	}

	/// <summary>
	/// Passes 1, 0, 0, 1 followed by the offset, so a translation of (5, 7) gives (1, 0, 0, 1, 5,
	/// 7).
	/// </summary>
	private static sprᱫ CreateTranslation(PointF translation)
	{
		return new sprᱫ(1f, 0f, 0f, 1f, translation.X, translation.Y);
	}

	/// <summary>
	/// Stack.Pop throws InvalidOperationException on an empty stack, so every call must match an
	/// earlier push; the constructor's group is never pushed.
	/// </summary>
	internal void PopGroup()
	{
		czq = (__n4c53b721deecb154456dac8d)groupStack.Pop();
	}

	internal void Add(sprΆ element)
	{
		czq.ᜁ(element);
	}

	internal void AddRectangle(RectangleF rectangle, __n6186a9104b14bf79747888d3 fill)
	{
		__ndb98849e225b8afa678539cf shape = __ndb98849e225b8afa678539cf.ᜂ(rectangle);
		shape.ᜀ(new sprἰ(fill));
		this.Add(shape);
	}

	internal void AddPolygon(PointF[] points, __n6186a9104b14bf79747888d3 fill)
	{
		__ndb98849e225b8afa678539cf shape = __ndb98849e225b8afa678539cf.ᜀ(points, true);
		shape.ᜀ(new sprἰ(fill));
		this.Add(shape);
	}

	internal void PushState(sprᫌ state)
	{
		stateStack.ᜂ(state);
	}

	internal void PopState()
	{
		stateStack.ᜀ();
	}

	internal __n6186a9104b14bf79747888d3 ResolveFill(__n6186a9104b14bf79747888d3 fill)
	{
		return stateStack.ᜃ(fill);
	}

	internal void SetOffset(PointF value)
	{
		offset = value;
	}

	/// <summary>
	/// Adds the offset to each coordinate, so with an offset of (10, 20) the point (1, 2) becomes
	/// (11, 22).
	/// </summary>
	internal PointF Translate(PointF point)
	{
		return new PointF(offset.X + point.X, offset.Y + point.Y);
	}

	internal RectangleF Translate(RectangleF rectangle)
	{
		return new RectangleF(Translate(rectangle.Location), rectangle.Size);
	}

	internal __n4c53b721deecb154456dac8d CurrentGroup
	{
		get { return czq; }
	}
}
