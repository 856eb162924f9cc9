/*
 * Loads an image file from the application folder into a WPF Image control and sets it to
 * stretch-fill.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VideoApp
{
    public class LoadImageInfo
    {
        public static void LoadIMG(string imagePath, Image image)
        {
            // Any load failure is swallowed, so the control keeps its previous Source and the
            // caller is not told.
            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // Plain string concatenation, so imagePath must be relative with no leading slash,
                // e.g. "Images/Logo.ico".
                bitmap.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + imagePath, UriKind.RelativeOrAbsolute);
                bitmap.EndInit();
                image.Stretch = Stretch.Fill;
                image.Source = bitmap;
            }
            catch (Exception)
            {
            }
            finally
            {
                GC.Collect();
            }
        }
    }
}
