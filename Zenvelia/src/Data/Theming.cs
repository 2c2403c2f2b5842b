using System.Drawing;
using System.Windows.Forms;

namespace Zenvelia.Data
{
    /// <summary>
    /// Colours derived from the server's theme colour, as "#rrggbb".
    /// </summary>
    public class Theming
    {
        public string CalculateButtonColor(string hex)
        {
            return ToHex(ControlPaint.Light(ColorTranslator.FromHtml(hex)));
        }

        /// <summary>
        /// Black on a light colour, white on a dark one.
        /// </summary>
        public string CalculateTextColor(string hex)
        {
            var color = ColorTranslator.FromHtml(hex);
            return (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255 > 0.5 ? "#000000" : "#ffffff";
        }

        private static string ToHex(Color color)
        {
            return $"#{color.R:x2}{color.G:x2}{color.B:x2}";
        }
    }
}
