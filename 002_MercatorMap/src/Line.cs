/*
 * A WPF control that converts two geographic endpoints into pixel offsets from the map's center,
 * so its template can draw a segment over a Mercator map. When its template is applied, it finds
 * an enclosing Map and binds its tile size, zoom level and center position to that map. Any change
 * to those three properties or to the four endpoint coordinates recomputes X1, Y1, X2 and Y2.
 * Stroke and StrokeThickness are plain values for the template to use.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Data;
using System.Xaml;
using System.Windows.Controls;
using WpfUtils;

namespace MercatorMap
{
  public class Line : Control
  {
    static Line()
    {
      // Makes WPF look up this control's default style by the Line type, so its visual template
      // comes from a theme style keyed to Line.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(Line), new FrameworkPropertyMetadata(typeof(Line)));
    }
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // Without a Map ancestor, no bindings are made, and tile size, zoom and center keep their
      // defaults or whatever was set directly.
      Map map = DependencyObjectHelper.TryFindParent<Map>(this);
      if (map != null)
      {
        // Because these target properties carry the change callback, each later change on the map
        // flows in through the binding and recomputes the pixel coordinates.
        SetBinding(TileSizeProperty, new Binding("SizeInPixelsAtZoomLevelZero") { Source = map });
        SetBinding(ZoomLevelProperty, new Binding("ZoomLevel") { Source = map });
        SetBinding(CenterPositionProperty, new Binding("CenterPosition") { Source = map });
      }
    }
    public int TileSize
    {
      get { return (int)GetValue(TileSizeProperty); }
      set { SetValue(TileSizeProperty, value); }
    }
    public int ZoomLevel
    {
      get { return (int)GetValue(ZoomLevelProperty); }
      set { SetValue(ZoomLevelProperty, value); }
    }
    public Position CenterPosition
    {
      get { return (Position)GetValue(CenterPositionProperty); }
      set { SetValue(CenterPositionProperty, value); }
    }
    public double Longitude1
    {
      get { return (double)GetValue(Longitude1Property); }
      set { SetValue(Longitude1Property, value); }
    }
    public double Latitude1
    {
      get { return (double)GetValue(Latitude1Property); }
      set { SetValue(Latitude1Property, value); }
    }
    public double Longitude2
    {
      get { return (double)GetValue(Longitude2Property); }
      set { SetValue(Longitude2Property, value); }
    }
    public double Latitude2
    {
      get { return (double)GetValue(Latitude2Property); }
      set { SetValue(Latitude2Property, value); }
    }
    /// <summary>
    /// One callback is shared by all seven input properties. It recomputes both endpoints from the
    /// current values, not only from the property that changed.
    /// </summary>
    private static void UpdatePixelsCoordinatesWhenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      Line line = (Line)d;
      line.UpdatePixelsCoordinates();
    }
    private void UpdatePixelsCoordinates()
    {
      Position position1 = new Position { Longitude = Longitude1, Latitude = Latitude1 };
      Position position2 = new Position { Longitude = Longitude2, Latitude = Latitude2 };
      // The Y difference is taken as center minus point, the reverse of the X order, which flips
      // the vertical sign. For example, a point whose X is 0.1 above the center's, with TileSize
      // 256, gives X1 = 0.1 × ZoomFactor × 256, or 25.6 × ZoomFactor.
      Vector v1 = new Vector(position1.X - CenterPosition.X, CenterPosition.Y - position1.Y) * Map.ZoomFactor(ZoomLevel) * TileSize;
      Vector v2 = new Vector(position2.X - CenterPosition.X, CenterPosition.Y - position2.Y) * Map.ZoomFactor(ZoomLevel) * TileSize;
      // The outputs are written one at a time. They have no change callbacks, so setting them does
      // not trigger another recompute.
      X1 = v1.X;
      Y1 = v1.Y;
      X2 = v2.X;
      Y2 = v2.Y;
    }
    public double X1
    {
      get { return (double)GetValue(X1Property); }
      set { SetValue(X1Property, value); }
    }
    public double Y1
    {
      get { return (double)GetValue(Y1Property); }
      set { SetValue(Y1Property, value); }
    }
    public double X2
    {
      get { return (double)GetValue(X2Property); }
      set { SetValue(X2Property, value); }
    }
    public double Y2
    {
      get { return (double)GetValue(Y2Property); }
      set { SetValue(Y2Property, value); }
    }
    public Brush Stroke
    {
      get { return (Brush)GetValue(StrokeProperty); }
      set { SetValue(StrokeProperty, value); }
    }
    public double StrokeThickness
    {
      get { return (double)GetValue(StrokeThicknessProperty); }
      set { SetValue(StrokeThicknessProperty, value); }
    }
    /// <summary>
    /// A default of 256 lets the coordinates be computed even when no Map binding has supplied a
    /// size.
    /// </summary>
    public static readonly DependencyProperty TileSizeProperty =
        DependencyProperty.Register("TileSize", typeof(int), typeof(Line),
        new UIPropertyMetadata(256, UpdatePixelsCoordinatesWhenPropertyChanged));
    /// <summary>
    /// The metadata has only a callback, so the default is the type's default: zoom level 0 here.
    /// </summary>
    public static readonly DependencyProperty ZoomLevelProperty =
        DependencyProperty.Register("ZoomLevel", typeof(int), typeof(Line),
        new UIPropertyMetadata(UpdatePixelsCoordinatesWhenPropertyChanged));
    public static readonly DependencyProperty CenterPositionProperty =
        DependencyProperty.Register("CenterPosition", typeof(Position), typeof(Line),
        new UIPropertyMetadata(UpdatePixelsCoordinatesWhenPropertyChanged));
    public static readonly DependencyProperty Longitude1Property =
        DependencyProperty.Register("Longitude1", typeof(double), typeof(Line),
        new UIPropertyMetadata(UpdatePixelsCoordinatesWhenPropertyChanged));
    public static readonly DependencyProperty Latitude1Property =
        DependencyProperty.Register("Latitude1", typeof(double), typeof(Line),
        new UIPropertyMetadata(UpdatePixelsCoordinatesWhenPropertyChanged));
    public static readonly DependencyProperty Longitude2Property =
        DependencyProperty.Register("Longitude2", typeof(double), typeof(Line),
        new UIPropertyMetadata(UpdatePixelsCoordinatesWhenPropertyChanged));
    public static readonly DependencyProperty Latitude2Property =
        DependencyProperty.Register("Latitude2", typeof(double), typeof(Line),
        new UIPropertyMetadata(UpdatePixelsCoordinatesWhenPropertyChanged));
    /// <summary>
    /// These output properties are filled by UpdatePixelsCoordinates. A value set on them directly
    /// is overwritten on the next input change.
    /// </summary>
    public static readonly DependencyProperty X1Property =
        DependencyProperty.Register("X1", typeof(double), typeof(Line));
    public static readonly DependencyProperty Y1Property =
        DependencyProperty.Register("Y1", typeof(double), typeof(Line));
    public static readonly DependencyProperty X2Property =
        DependencyProperty.Register("X2", typeof(double), typeof(Line));
    public static readonly DependencyProperty Y2Property =
        DependencyProperty.Register("Y2", typeof(double), typeof(Line));
    public static readonly DependencyProperty StrokeProperty =
        DependencyProperty.Register("Stroke", typeof(Brush), typeof(Line));
    /// <summary>
    /// The default must be the double literal 1.0, because WPF rejects a default value whose type
    /// differs from the registered property type.
    /// </summary>
    public static readonly DependencyProperty StrokeThicknessProperty =
        DependencyProperty.Register("StrokeThickness", typeof(double), typeof(Line), new UIPropertyMetadata(1.0));
  }
}
