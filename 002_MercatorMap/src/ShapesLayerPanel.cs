/*
 * Measures each child with the full available space and places every child at its desired size
 * with its top-left corner at the panel's center, so each child's own coordinates start at the map
 * center.
 */
using System.Windows.Controls;
using System.Windows;

namespace MercatorMap
{
	public class ShapesLayerPanel : Panel
	{
		protected override Size MeasureOverride(Size availableSize)
		{
			foreach (UIElement child in this.InternalChildren)
			{
				child.Measure(availableSize);
			}

			return availableSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Vector centerPixel = (Vector)finalSize / 2.0;

			foreach (UIElement child in this.InternalChildren)
			{
				child.Arrange(new Rect((Point)centerPixel, child.DesiredSize));
			}

			return finalSize;
		}
	}
}
