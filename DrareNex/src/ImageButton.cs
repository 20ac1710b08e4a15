/*
 * Shows one of two image paths as the button's content. Both dependency properties and the pressed
 * state call UpdateImage, which picks a path and loads it into the single Image that serves as
 * Content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DrareNex
{
    /// <summary>
    /// A button that shows the image at NormalImage, and the one at PressedImage while pressed.
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register(
            "NormalImage", typeof(string), typeof(ImageButton), new PropertyMetadata(null, (d, e) => ((ImageButton)d).UpdateImage()));

        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register(
            "PressedImage", typeof(string), typeof(ImageButton), new PropertyMetadata(null, (d, e) => ((ImageButton)d).UpdateImage()));

        /// <summary>
        /// Stretch None shows the bitmap at its own size; the same Image object is kept and only
        /// its Source changes.
        /// </summary>
        private readonly Image _image = new Image { Stretch = System.Windows.Media.Stretch.None };

        public ImageButton()
        {
            Content = _image;
        }

        public string NormalImage
        {
            get { return (string)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        public string PressedImage
        {
            get { return (string)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }

        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            UpdateImage();
        }

        private void UpdateImage()
        {
            // The pressed image is used only while pressed and only when it is set, so a button
            // without PressedImage keeps its normal image when pressed.
            var path = IsPressed && !string.IsNullOrEmpty(PressedImage) ? PressedImage : NormalImage;
            // A null or empty path clears the picture; a path without a scheme is taken as a
            // relative URI.
            _image.Source = string.IsNullOrEmpty(path) ? null : new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }
    }
}
