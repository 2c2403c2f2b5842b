using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.UI
{
    /// <summary>
    /// Turns the theming logo into a WinForms image. The logo is a local file (file://) until
    /// theming is licensed, then a path on the server.
    /// </summary>
    public class LogoConverter
    {
        /// <summary>
        /// icon: the header logo (LogoIcon) instead of the full logo (Logo).
        /// </summary>
        public async Task<Image> GenericLogoControlWinForms(bool icon)
        {
            var location = icon ? ZenveliaSettingsCache.Instance.LogoIcon : ZenveliaSettingsCache.Instance.Logo;

            byte[] data;
            if (location.StartsWith("file://"))
                data = File.ReadAllBytes(location.Substring("file://".Length));
            else
                data = await HttpManager.Instance.GetByteArrayAsync(location);

            var text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (text.StartsWith("<"))
            {
                var document = new XmlDocument();
                document.LoadXml(text);
                return new SvgConverter().CreateBitmap(document);
            }

            // The stream must live as long as an image read from it, so a copy is returned.
            using (var stream = new MemoryStream(data))
            using (var image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }
    }
}
