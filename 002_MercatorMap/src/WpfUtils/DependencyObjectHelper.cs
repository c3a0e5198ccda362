using System.Windows;
using System.Windows.Media;

namespace WpfUtils
{
	public static class DependencyObjectHelper
	{
		/// <summary>
		/// Nearest ancestor of type T, going up the visual parent, else the logical parent; null
		/// when there is none.
		/// </summary>
		public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
		{
			DependencyObject parent = GetParent(child);

			while (parent != null && !(parent is T))
			{
				parent = GetParent(parent);
			}

			return parent as T;
		}

		private static DependencyObject GetParent(DependencyObject child)
		{
			DependencyObject parent = (child is Visual) ? VisualTreeHelper.GetParent(child) : null;
			return parent ?? LogicalTreeHelper.GetParent(child);
		}
	}
}
