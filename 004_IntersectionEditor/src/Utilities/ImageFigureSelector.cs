/*
 * Lets the user pick an image file through a standard open-file dialog and returns its full path
 * paired with a fully decoded BitmapImage, or null when the dialog is cancelled. One shared
 * instance is reachable through Instance(), and the class is also exported for composition under
 * the generic selector interface.
 */
using Microsoft.Win32;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Media.Imaging;

namespace IntersectionEditor.Utilities
{
    [Export(typeof(ISelector<System.Tuple<string, BitmapImage>>))]
    public class ImageFigureSelector : ISelector<System.Tuple<string, BitmapImage>>
    {

        private static readonly ImageFigureSelector imageFigureSelector = new ImageFigureSelector();
        private ImageFigureSelector() { }
        public static ImageFigureSelector Instance()
        {
            return imageFigureSelector;
        }

        public System.Tuple<string, BitmapImage> Select()
        {
            var dialog = new OpenFileDialog
            {
                Filter = "Image files(*.jpg, *.jpeg, *.png, *.gif) | *.jpg; *.jpeg; *.png; *.gif",
                RestoreDirectory = true
            };
            if (dialog.ShowDialog() == true)
            {
                var imageFilePath = dialog.FileName;

                var stream = File.OpenRead(imageFilePath);
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad makes EndInit read and decode the whole stream at once, which is what
                // lets the stream be disposed a few lines later, before the bitmap is ever drawn.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                stream.Dispose();
                return new System.Tuple<string, BitmapImage>(imageFilePath, bitmap);
            }
            else
            {
                return null;
            }
        }
    }
}
