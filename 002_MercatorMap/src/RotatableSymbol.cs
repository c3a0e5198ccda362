/*
 * A content control whose template supplies a thumb and an origin panel; shift-dragging the thumb
 * rotates Heading, in degrees, around the panel's center. OnApplyTemplate hooks the drag events
 * only when both parts are found. DragStarted records the start point, its bearing from the panel
 * center and the current Heading. Each DragDelta works out the pointer's new bearing and adds the
 * swept angle to the stored heading, normalized to [0, 360). Heading binds two-way by default, so
 * rotation reaches bound sources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using WpfUtils;

namespace MercatorMap
{
	[TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
	[TemplatePart(Name = "PART_OriginPanel", Type = typeof(CenteredOnFirstItemPanel))]
	public class RotatableSymbol : ContentControl
	{
		public static readonly DependencyProperty RotateEnabledProperty = DependencyProperty.Register("RotateEnabled", typeof(bool), typeof(RotatableSymbol), new FrameworkPropertyMetadata(true));
		public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register("Heading", typeof(double), typeof(RotatableSymbol), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty ThumbContentProperty = DependencyProperty.Register("ThumbContent", typeof(object), typeof(RotatableSymbol), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty ThumbContentTemplateProperty = DependencyProperty.Register("ThumbContentTemplate", typeof(DataTemplate), typeof(RotatableSymbol), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty ThumbContentStringFormatProperty = DependencyProperty.Register("ThumbContentStringFormat", typeof(string), typeof(RotatableSymbol), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Both template parts are set in OnApplyTemplate; the drag handlers rely on both being
		/// present.
		/// </summary>
		private Thumb thumb;
		private CenteredOnFirstItemPanel originPanel;

		static RotatableSymbol()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RotatableSymbol), new FrameworkPropertyMetadata(typeof(RotatableSymbol)));
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			thumb = GetTemplateChild("PART_Thumb") as Thumb;
			originPanel = GetTemplateChild("PART_OriginPanel") as CenteredOnFirstItemPanel;

			if (thumb != null && originPanel != null)
			{
				thumb.DragStarted += Thumb_DragStarted;
				thumb.DragDelta += Thumb_DragDelta;
			}
		}

		[System.ComponentModel.Category("Common Properties")]
		public bool RotateEnabled
		{
			get { return (bool)GetValue(RotateEnabledProperty); }
			set { SetValue(RotateEnabledProperty, value); }
		}

		[System.ComponentModel.Category("Common Properties")]
		public double Heading
		{
			get { return (double)GetValue(HeadingProperty); }
			set { SetValue(HeadingProperty, value); }
		}



		[System.ComponentModel.Category("Common Properties")]
		public object ThumbContent
		{
			get { return GetValue(ThumbContentProperty); }
			set { SetValue(ThumbContentProperty, value); }
		}

		[System.ComponentModel.Category("Common Properties")]
		public DataTemplate ThumbContentTemplate
		{
			get { return (DataTemplate)GetValue(ThumbContentTemplateProperty); }
			set { SetValue(ThumbContentTemplateProperty, value); }
		}

		[System.ComponentModel.Category("Common Properties")]
		public string ThumbContentStringFormat
		{
			get { return (string)GetValue(ThumbContentStringFormatProperty); }
			set { SetValue(ThumbContentStringFormatProperty, value); }
		}

		/// <summary>
		/// These three fields hold the state captured when a drag starts; every DragDelta measures
		/// against them rather than against the previous delta.
		/// </summary>
		Point startThumbPoint; //in thumb's coordinates
		double headingToStartOriginPoint; //in degrees
		double startEquipmentHeading;
		private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			// Rotation needs Shift held when the drag begins; otherwise the drag is cancelled at
			// once. Shift is not checked again during the drag.
			if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
			{
				thumb.CancelDrag();
				return;
			}

			startThumbPoint = new Point(e.HorizontalOffset, e.VerticalOffset);

			GeneralTransform transform = thumb.TransformToAncestor(originPanel);
			Point originPanelPoint;

			// If the start point can't be mapped into the panel, the drag is abandoned, so
			// DragDelta never runs with stale start values.
			if (!transform.TryTransform(startThumbPoint, out originPanelPoint))
			{
				thumb.CancelDrag();
				return;
			}

			Vector originPanelCenter = new Vector(originPanel.ActualWidth, originPanel.ActualHeight);
			// Makes the point relative to the panel's center, the pivot for all bearings.
			originPanelPoint -= originPanelCenter / 2.0;
			// atan2(x, −y) gives 0° straight up and increases clockwise: (10, 0) is 90°, (0, 10)
			// is 180° and (−10, 0) is −90°.
			headingToStartOriginPoint = Math.Atan2(originPanelPoint.X, -originPanelPoint.Y) * 180.0 / Math.PI;

			startEquipmentHeading = Heading;
		}

		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// The change is added to the drag's start point, so it is treated as the total
			// movement since the drag began.
			Point thumbPoint = startThumbPoint + new Vector(e.HorizontalChange, e.VerticalChange);

			GeneralTransform transform = thumb.TransformToAncestor(originPanel);
			Point originPanelPoint;

			if (!transform.TryTransform(thumbPoint, out originPanelPoint))
			{
				return;
			}

			Vector originPanelCenter = new Vector(originPanel.ActualWidth, originPanel.ActualHeight);
			originPanelPoint -= originPanelCenter / 2.0;
			double headingToOriginPanelPoint = Math.Atan2(originPanelPoint.X, -originPanelPoint.Y) * 180.0 / Math.PI;

			// Example: a heading of 350 at the start and a pointer that swept from 0° to 20° gives
			// 370, which the next steps turn into 10.
			double result = startEquipmentHeading + headingToOriginPanelPoint - headingToStartOriginPoint;

			result %= 360.0;

			// C#'s % keeps the sign of the dividend, so -30 stays -30 and becomes 330 here.
			if (result < 0.0)
			{
				result += 360.0;
			}

			Heading = result;
		}
	}
}
