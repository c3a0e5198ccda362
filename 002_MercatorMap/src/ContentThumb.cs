/*
 * A Thumb that also carries Content, ContentTemplate and ContentStringFormat, so its template can
 * present arbitrary content while it keeps the Thumb's drag events.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MercatorMap {
	public class ContentThumb : Thumb {
		public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentThumb), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentThumb), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty ContentStringFormatProperty = DependencyProperty.Register("ContentStringFormat", typeof(string), typeof(ContentThumb), new FrameworkPropertyMetadata(null));

		static ContentThumb() {
			// Makes the control look up its default style keyed by its own type instead of
			// Thumb's.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentThumb), new FrameworkPropertyMetadata(typeof(ContentThumb)));
		}

		[Category("Common Properties")]
		public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

		[Category("Common Properties")]
		public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }

		[Category("Common Properties")]
		public string ContentStringFormat { get { return (string)GetValue(ContentStringFormatProperty); } set { SetValue(ContentStringFormatProperty, value); } }
	}
}
