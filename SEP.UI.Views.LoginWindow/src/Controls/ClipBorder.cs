/*
 * A Border that clips its content to a rounded rectangle of its current size. The clip geometry is
 * built once, on first use, with bindings to ActualWidth, ActualHeight and the top-left corner
 * radius, so it follows later resizes without a rebuild. OnPropertyChanged decides whether Clip
 * uses it, and WidthAndHeightToRectConverter turns the two sizes into the geometry's rectangle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace SEP.UI.Views_.LoginWindow.Controls
{
    public class ClipBorder : Border
    {
        private Geometry _clipGeometry;

        public ClipBorder()
        {
            // Setting this raises OnPropertyChanged, so a new border starts with the rounded clip
            // applied.
            ClipToBounds = true;
        }

        private Geometry ClipGeometry
        {
            get { return this._clipGeometry ?? (this._clipGeometry = CreateClipGeometry(this)); }
        }

        private static readonly WidthAndHeightToRectConverter WidthAndHeightToRectConverter =
            new WidthAndHeightToRectConverter();

        private static Geometry CreateClipGeometry(Border border)
        {
            RectangleGeometry geometry = new RectangleGeometry();

            //根据模版的圆角样式绑定
            Binding radiusXyBinding = new Binding
            {
                Source = border,
                Mode = BindingMode.OneWay,
                Path = new PropertyPath("CornerRadius.TopLeft")
            };

            //绑定宽度
            Binding widthBinding = new Binding
            {
                Source = border,
                Path = new PropertyPath("ActualWidth")
            };
            //绑定高度
            Binding heightBinding = new Binding
            {
                Source = border,
                Path = new PropertyPath("ActualHeight")
            };

            MultiBinding rectBinding = new MultiBinding
            {
                Mode = BindingMode.OneWay,
                Converter = WidthAndHeightToRectConverter
            };
            rectBinding.Bindings.Add(widthBinding);
            rectBinding.Bindings.Add(heightBinding);

            //应用绑定
            BindingOperations.SetBinding(geometry, RectangleGeometry.RadiusXProperty, radiusXyBinding);
            // RadiusY, like RadiusX, follows CornerRadius.TopLeft, so all four corners round
            // alike: a CornerRadius of 8,0,0,0 rounds each corner by 8.
            BindingOperations.SetBinding(geometry, RectangleGeometry.RadiusYProperty, radiusXyBinding);
            BindingOperations.SetBinding(geometry, RectangleGeometry.RectProperty, rectBinding);

            return geometry;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == CornerRadiusProperty || e.Property == ClipToBoundsProperty)
            {
                // Clipping is removed only when every radius is zero and ClipToBounds is false;
                // otherwise the shared rounded geometry is applied.
                Clip = IsCornerRadiusEqualsZero(CornerRadius) && !ClipToBounds ? null : ClipGeometry;
            }
        }

        private static bool IsCornerRadiusEqualsZero(CornerRadius cornerRadius)
        {
            // A radius counts as zero when its absolute value is below 1E-08, which avoids an
            // exact double comparison.
            return Math.Abs(cornerRadius.TopLeft) < 1E-08 && Math.Abs(cornerRadius.TopRight) < 1E-08 &&
                   Math.Abs(cornerRadius.BottomLeft) < 1E-08 && Math.Abs(cornerRadius.BottomRight) < 1E-08;
        }
    }

    [ValueConversion(typeof(double), typeof(Rect))]
    public class WidthAndHeightToRectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the width and then the height as doubles, in the MultiBinding's order, and
            // places the rectangle at the origin.
            double width = (double)values[0];
            double height = (double)values[1];

            return new Rect(0, 0, width, height);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Splits a Rect back into width and height; the bindings in ClipBorder are one-way and
            // do not call this.
            Rect rect = (Rect)value;
            return new object[] { rect.Width, rect.Height };
        }
    }
}
