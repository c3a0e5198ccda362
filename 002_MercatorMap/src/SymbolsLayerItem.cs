/*
 * A content control that a symbols panel places at its Longitude and Latitude; changing either one
 * re-runs the parent's arrange. It is visible only while ZoomLevel lies within the optional
 * MinZoomLevel and MaxZoomLevel bounds, and is collapsed otherwise. OnApplyTemplate binds
 * ZoomLevel to an ancestor Map's ZoomLevel when one is found, so visibility follows the map's
 * zoom.
 */
using System.Windows;
using System.Windows.Controls;
using WpfUtils;

namespace MercatorMap
{
	public class SymbolsLayerItem : ContentControl
	{
		/// <summary>
		/// AffectsParentArrange is needed because the parent panel's ArrangeOverride, not this
		/// item, turns these coordinates into a screen position.
		/// </summary>
		public static readonly DependencyProperty LongitudeProperty = DependencyProperty.Register("Longitude", typeof(double), typeof(SymbolsLayerItem), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsParentArrange));
		public static readonly DependencyProperty LatitudeProperty = DependencyProperty.Register("Latitude", typeof(double), typeof(SymbolsLayerItem), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsParentArrange));

		/// <summary>
		/// A null bound means no limit, and both bounds are null by default. A change to any of the
		/// three zoom properties recomputes visibility.
		/// </summary>
		public static readonly DependencyProperty MaxZoomLevelProperty = DependencyProperty.Register("MaxZoomLevel", typeof(int?), typeof(SymbolsLayerItem), new UIPropertyMetadata(UpdateVisibilityWhenPropertyChanged));
		public static readonly DependencyProperty MinZoomLevelProperty = DependencyProperty.Register("MinZoomLevel", typeof(int?), typeof(SymbolsLayerItem), new UIPropertyMetadata(UpdateVisibilityWhenPropertyChanged));
		public static readonly DependencyProperty ZoomLevelProperty= DependencyProperty.Register("ZoomLevel", typeof(int), typeof(SymbolsLayerItem), new UIPropertyMetadata(UpdateVisibilityWhenPropertyChanged));

		static SymbolsLayerItem()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SymbolsLayerItem), new FrameworkPropertyMetadata(typeof(SymbolsLayerItem)));
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// When no Map ancestor is returned, ZoomLevel keeps its default of 0 unless it is set
			// directly.
			Map ancestor = WpfUtils.DependencyObjectHelper.TryFindParent<Map>(this);

			if (ancestor != null)
			{
				var binding = new System.Windows.Data.Binding("ZoomLevel");
				binding.Source = ancestor;
				SetBinding(ZoomLevelProperty, binding);
			}
		}

		public double Longitude
		{
			get { return (double)GetValue(LongitudeProperty); }
			set { SetValue(LongitudeProperty, value); }
		}

		public double Latitude
		{
			get { return (double)GetValue(LatitudeProperty); }
			set { SetValue(LatitudeProperty, value); }
		}

		public int? MaxZoomLevel
		{
			get { return (int?)GetValue(MaxZoomLevelProperty); }
			set { SetValue(MaxZoomLevelProperty, value); }
		}

		public int? MinZoomLevel
		{
			get { return (int?)GetValue(MinZoomLevelProperty); }
			set { SetValue(MinZoomLevelProperty, value); }
		}

		public int ZoomLevel
		{
			get { return (int)GetValue(ZoomLevelProperty); }
			set { SetValue(ZoomLevelProperty, value); }
		}

		private static void UpdateVisibilityWhenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var symbolsItem = (SymbolsLayerItem)d;
			symbolsItem.UpdateVisibility();
		}

		/// <summary>
		/// Both bounds are inclusive: with Min 5 and Max 10 the item shows at zooms 5 through 10
		/// and collapses at 4 and 11. Collapsed items take no layout space.
		/// </summary>
		private void UpdateVisibility()
		{
			bool visibility = true;

			if (MaxZoomLevel != null)
			{
				if(ZoomLevel > MaxZoomLevel.Value)
				{
					visibility = false;
				}
			}

			if (MinZoomLevel != null)
			{
				if (ZoomLevel < MinZoomLevel.Value)
				{
					visibility = false;
				}
			}
		
			// This writes Visibility directly, replacing any value set on the item elsewhere.
			Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
