using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SymeMex.UI
{
    /// <summary>
    /// Image button of the self-drawn title bar. MainWindow listens to its MouseUp.
    /// </summary>
    public class ButtonControl : UserControl
    {
        private readonly Image image = new Image();

        public ButtonControl()
        {
            // A transparent background makes the whole button clickable, not only the image.
            Background = Brushes.Transparent;
            Content = image;
        }

        /// <summary>
        /// Shows an image from the Resources folder, e.g. "ScreenMax.png".
        /// </summary>
        public void SetImage(string fileName)
        {
            image.Source = new BitmapImage(new Uri("/Resources/" + fileName, UriKind.Relative));
        }
    }
}
