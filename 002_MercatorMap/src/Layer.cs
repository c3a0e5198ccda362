/*
 * Defines the attached string property "Libelle", defaulting to empty, which any dependency object
 * can carry; the static methods read and write it.
 */
using System.Windows;

namespace MercatorMap
{
	public static class Layer
	{
		public static readonly DependencyProperty LibelleProperty = DependencyProperty.RegisterAttached("Libelle", typeof(string), typeof(Layer), new UIPropertyMetadata(string.Empty));

		public static string GetLibelle(DependencyObject obj)
		{
			return (string)obj.GetValue(LibelleProperty);
		}

		public static void SetLibelle(DependencyObject obj, string value)
		{
			obj.SetValue(LibelleProperty, value);
		}
	}
}
