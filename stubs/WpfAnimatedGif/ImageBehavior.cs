// Stand-in for the WpfAnimatedGif package (not served): the member the older add-in calls. Not the
// package's code.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        /// <summary>
        /// Shows the image; an image of several frames (an animated GIF) is played over and over,
        /// a tenth of a second a frame.
        /// </summary>
        public static void SetAnimatedSource(Image obj, ImageSource value)
        {
            obj.BeginAnimation(Image.SourceProperty, null);
            obj.Source = value;
            var uri = (value as BitmapImage)?.UriSource;
            if (uri == null)
            {
                return;
            }
            var frames = BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames;
            if (frames.Count < 2)
            {
                return;
            }
            var animation = new ObjectAnimationUsingKeyFrames
            {
                Duration = TimeSpan.FromMilliseconds(100 * frames.Count),
                RepeatBehavior = RepeatBehavior.Forever
            };
            for (int i = 0; i < frames.Count; i++)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frames[i], KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(100 * i))));
            }
            obj.BeginAnimation(Image.SourceProperty, animation);
        }
    }
}
