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
        public static void LoadIMG(string strIMG, Image imgbrush)
        {
            // Any load failure is swallowed, so the control keeps its previous Source and the
            // caller is not told.
            try
            {
                var img = new BitmapImage();
                img.BeginInit();
                // Plain string concatenation, so strIMG must be relative with no leading slash,
                // e.g. "Images/Logo.ico".
                img.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + strIMG, UriKind.RelativeOrAbsolute);
                img.EndInit();
                imgbrush.Stretch = Stretch.Fill;
                imgbrush.Source = img;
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
