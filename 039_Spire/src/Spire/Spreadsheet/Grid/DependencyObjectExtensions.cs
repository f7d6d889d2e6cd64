/*
 * Static helpers walk the WPF element tree up and down. Parent combines visual-tree and
 * logical-tree parents, so the upward walks in IsDescendant and FindParentElementOfType can cross
 * content elements and elements outside the visual tree. The downward searches go depth-first
 * through visual children and then into a Popup's Child, because popup content lives in a separate
 * visual tree. No state is shared between calls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Spire.Spreadsheet.Grid
{
	public static class DependencyObjectExtensions
	{
		/// <summary>
		/// Climbs from node towards the root and returns true once it meets dpo, so node counts as
		/// inside dpo, including when both are the same object.
		/// </summary>
		public static bool IsDescendant(this DependencyObject dpo, DependencyObject node)
		{
			while (node != null)
			{
				if (node == dpo)
				{
					return true;
				}
				FrameworkElement frameworkElement = (FrameworkElement)node;
				// An element whose runtime type is named EditingTooltipAdorner continues at its
				// Popup's parent, or at the placement target when the popup has no parent. Without
				// a Popup, node becomes null and the result is false.
				if (frameworkElement.GetType().Name == "EditingTooltipAdorner")
				{
					Popup popup = frameworkElement.Parent as Popup;
					node = popup;
					if (popup != null)
					{
						node = popup.Parent ?? popup.PlacementTarget;
					}
				}
				else
				{
					node = node.Parent();
				}
			}
			return false;
		}

		public static DependencyObject Parent(this DependencyObject o)
		{
			// Visual and Visual3D use the visual parent and ContentElement uses the content
			// parent. The logical Parent is used when that first lookup gives null.
			DependencyObject visual = (DependencyObject)(o as Visual) ?? (o as Visual3D);
			if (visual == null)
			{
				ContentElement contentElement = o as ContentElement;
				if (contentElement == null)
				{
					return null;
				}
				return ContentOperations.GetParent(contentElement) ?? (contentElement as FrameworkContentElement)?.Parent;
			}
			return VisualTreeHelper.GetParent(visual) ?? (visual as FrameworkElement)?.Parent;
		}

		public static T FindName<T>(this Control control, string name) where T : FrameworkElement
		{
			ControlTemplate template = control.Template;
			if (template == null)
			{
				return null;
			}
			// The name is resolved in the template's namescope, not the control's own. The result
			// is null when there is no template or the found element is not a T.
			return template.FindName(name, control) as T;
		}

		public static T FindElementOfType<T>(this FrameworkElement element) where T : FrameworkElement
		{
			// The element itself is checked before its children, so a match at the root wins.
			T val = element as T;
			if (val != null)
			{
				return val;
			}
			if (element == null)
			{
				return null;
			}
			int childrenCount = VisualTreeHelper.GetChildrenCount(element);
			for (int i = 0; i < childrenCount; i++)
			{
				FrameworkElement val2 = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
				T val3 = val2.FindElementOfType<T>();
				if (val3 != null)
				{
					return val3;
				}
			}
			// Popup content is not a visual child, so it is searched only after all visual
			// children found nothing.
			Popup popup = element as Popup;
			if (popup != null)
			{
				return (popup.Child as FrameworkElement).FindElementOfType<T>();
			}
			return null;
		}

		public static T FindParentElementOfType<T>(this FrameworkElement element) where T : FrameworkElement
		{
			T val = element as T;
			if (val != null)
			{
				return val;
			}
			if (element != null)
			{
				DependencyObject parent = element.Parent();
				// Recursion ends when the parent is null or not a FrameworkElement, because the
				// as-cast then gives null.
				T val2 = (parent as FrameworkElement).FindParentElementOfType<T>();
				return val2 ?? null;
			}
			return null;
		}

		/// <summary>
		/// Lazily yields matches in depth-first pre-order: the element, then each visual child's
		/// subtree, then a Popup child's subtree.
		/// </summary>
		internal static IEnumerable<T> EnumerateDescendants<T>(this FrameworkElement source) where T : class
		{
			T selfMatch = source as T;
			if (selfMatch != null)
			{
				yield return selfMatch;
			}
			if (source != null)
			{
				int childCount = VisualTreeHelper.GetChildrenCount(source);
				for (int childIndex = 0; childIndex < childCount; childIndex++)
				{
					IEnumerable<T> childElements = (VisualTreeHelper.GetChild(source, childIndex) as FrameworkElement).EnumerateDescendants<T>();
					foreach (T childMatch in childElements)
					{
						yield return childMatch;
					}
				}
				Popup popup = source as Popup;
				if (popup != null)
				{
					IEnumerable<T> popupElements = (popup.Child as FrameworkElement).EnumerateDescendants<T>();
					foreach (T currentMatch in popupElements)
					{
						yield return currentMatch;
					}
				}
			}
			yield return null;
		}
	}
}
