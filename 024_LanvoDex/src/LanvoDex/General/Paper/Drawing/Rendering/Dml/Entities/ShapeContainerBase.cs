using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Entities
{
	internal abstract class ShapeContainerBase : AxisCollection
	{
		private ArrayList childNodes;

		public abstract AxisCollection GetSource();

		protected abstract ArgbColor ResolveVisit(IThemeResolver resolver);

		public ArgbColor Visit(IThemeResolver resolver, ChartAxis2 axis)
		{
			ArgbColor spr = ResolveVisit(resolver);
			return ApplyTransforms(spr, axis);
		}

		public virtual void AddChild(AxisCollection child)
		{
		}

		[SpecialName]
		public ArrayList GetChildNodes()
		{
			if (childNodes == null)
			{
				childNodes = new ArrayList();
			}
			return childNodes;
		}

		[SpecialName]
		public void SetChildNodes(ArrayList value)
		{
			childNodes = value;
		}

		/// <summary>
		/// Child transforms run in list order, each one taking the previous result. The axis is
		/// applied last, and only when it is not null. With no children and no axis the colour
		/// comes back unchanged.
		/// </summary>
		private ArgbColor ApplyTransforms(ArgbColor color, ChartAxis2 axis)
		{
			foreach (ChartAxis2 item in GetChildNodes())
			{
				color = item.__n5feceb66ffc86f38d952786c(color);
			}
			if (axis != null)
			{
				color = axis.__n5feceb66ffc86f38d952786c(color);
			}
			return color;
		}

		/// <summary>
		/// Despite the name, this copies this container's children into the target. The target's
		/// list is replaced, not appended to.
		/// </summary>
		protected void CopyChildrenFrom(ShapeContainerBase target)
		{
			ArrayList arrayList = new ArrayList(GetChildNodes().Count);
			foreach (ChildElement item in GetChildNodes())
			{
				arrayList.Add(item.__n3e1e967e9b793e908f8eae83());
			}
			target.SetChildNodes(arrayList);
		}
	}
}
