// Stand-in for the WpfAnimatedGif package (not served): the member the older add-in calls. Not the
// package's code.
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        /// <summary>
        /// Shows the image, without animating it.
        /// </summary>
        public static void SetAnimatedSource(Image obj, ImageSource value)
        {
            obj.Source = value;
        }
    }
}
