using System.Windows;
using System.Windows.Controls;

namespace WpfUtils
{
	/// <summary>
	/// Takes the size of its first child and places every child centred on the panel centre.
	/// </summary>
	public class CenteredOnFirstItemPanel : Panel
	{
		protected override Size MeasureOverride(Size availableSize)
		{
			foreach (UIElement child in this.InternalChildren)
			{
				child.Measure(availableSize);
			}

			return (this.InternalChildren.Count > 0) ? this.InternalChildren[0].DesiredSize : new Size();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Vector centerPixel = (Vector)finalSize / 2.0;

			foreach (UIElement child in this.InternalChildren)
			{
				child.Arrange(new Rect((Point)(centerPixel - (Vector)child.DesiredSize / 2.0), child.DesiredSize));
			}

			return finalSize;
		}
	}
}
