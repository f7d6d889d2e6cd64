/*
 * Wraps a core color scale, exposing its criteria as wrapper values and passing condition-count
 * changes straight to the wrapped object.
 */
using MellaRio.Core;
using System.Collections.Generic;
namespace MellaRio {
	public class ColorScale 
	{
		private IColorScale wrapped;

		#region Constructors
		internal ColorScale(IColorScale wrapped)
		{
			this.wrapped = wrapped;
		}
		#endregion

		#region Properties

		internal IColorScale Wrapped
		{
			get { return wrapped; }
		}

		public IList<ColorConditionValue> Criteria
		{
			get
			{
				// A fresh list is built on every read, so adding or removing items here leaves the
				// wrapped scale's criteria unchanged.
				IList<ColorConditionValue> tempList = new List<ColorConditionValue>();
				foreach (IColorConditionValue val in wrapped.Criteria)
				{
					tempList.Add(new ColorConditionValue(val));
				}
				return tempList;
			}
		}
		#endregion

		public void SetConditionCount(int count)
		{
			wrapped.SetConditionCount(count);
		}
	}
}
