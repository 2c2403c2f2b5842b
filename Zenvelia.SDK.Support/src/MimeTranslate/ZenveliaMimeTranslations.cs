/*
 * Holds the text table that ImageTranslation parses into its MIME lookup. Each line pairs a key,
 * usually a MIME type, with an icon category such as image, video, text-code, x-office-document or
 * package-x-generic. Keys such as "database", "web" and "httpd/unix-directory" are looked up the
 * same way. Lookups compare the key string exactly, so "IMAGE/PNG" is not found and falls back to
 * "file".
 */
namespace Zenvelia.SDK.Support.MimeTranslate
{
	/// <summary>
	/// Declares only the static table, which the parser reads directly without creating an
	/// instance. The parser strips leading whitespace and splits each line on any run of
	/// whitespace, so the rows parse alike whether they use tabs, single spaces or wide space
	/// padding. For example, "video/x-f4v                 f4v" becomes the key "video/x-f4v" with
	/// the value "f4v". Lines that are empty after cleanup, such as the blank ones at the start and
	/// end of the string, add no entry.
	/// </summary>
	public class ZenveliaMimeTranslations
	{
		/// <summary>
		/// The first word on a line becomes a dictionary key, so a repeated key would make
		/// Dictionary.Add throw while the table is parsed. Further words are stored after the first
		/// value but are never returned, since lookups read only index 0. The parser treats a # and
		/// everything after it on the line as a comment. The field is public and writable, but it
		/// is read only while the lookup map is empty, so assigning a new string after entries are
		/// loaded changes nothing. A key with no value word would leave an empty list, and looking
		/// that key up would throw.
		/// </summary>
		public static string AllTranslations = @"
	application/coreldraw image
	application/epub+zip text
	application/font-sfnt image
	application/font-woff image
	application/illustrator image
	application/javascript text-code
	application/json text-code
	application/msaccess file
	application/msexcel x-office-spreadsheet
	application/msonenote x-office-document
	application/mspowerpoint x-office-presentation
	application/msword x-office-document
	application/octet-stream file
	application/postscript image
	application/rss+xml application-xml
	application/vnd.android.package-archive package-x-generic
	application/vnd.lotus-wordpro x-office-document
	application/vnd.ms-excel x-office-spreadsheet
	application/vnd.ms-excel.addin.macroEnabled.12 x-office-spreadsheet
	application/vnd.ms-excel.sheet.binary.macroEnabled.12 x-office-spreadsheet
	application/vnd.ms-excel.sheet.macroEnabled.12 x-office-spreadsheet
	application/vnd.ms-excel.template.macroEnabled.12 x-office-spreadsheet
	application/vnd.ms-fontobject image
	application/vnd.ms-powerpoint x-office-presentation
	application/vnd.ms-powerpoint.addin.macroEnabled.12 x-office-presentation
	application/vnd.ms-powerpoint.presentation.macroEnabled.12 x-office-presentation
	application/vnd.ms-powerpoint.slideshow.macroEnabled.12 x-office-presentation
	application/vnd.ms-powerpoint.template.macroEnabled.12 x-office-presentation
	application/vnd.ms-word.document.macroEnabled.12 x-office-document
	application/vnd.ms-word.template.macroEnabled.12 x-office-document
	application/vnd.oasis.opendocument.presentation x-office-presentation
	application/vnd.oasis.opendocument.presentation-template x-office-presentation
	application/vnd.oasis.opendocument.spreadsheet x-office-spreadsheet
	application/vnd.oasis.opendocument.spreadsheet-template x-office-spreadsheet
	application/vnd.oasis.opendocument.text x-office-document
	application/vnd.oasis.opendocument.text-master x-office-document
	application/vnd.oasis.opendocument.text-template x-office-document
	application/vnd.oasis.opendocument.text-web x-office-document
	application/vnd.openxmlformats-officedocument.presentationml.presentation x-office-presentation
	application/vnd.openxmlformats-officedocument.presentationml.slideshow x-office-presentation
	application/vnd.openxmlformats-officedocument.presentationml.template x-office-presentation
	application/vnd.openxmlformats-officedocument.spreadsheetml.sheet x-office-spreadsheet
	application/vnd.openxmlformats-officedocument.spreadsheetml.template x-office-spreadsheet
	application/vnd.openxmlformats-officedocument.wordprocessingml.document x-office-document
	application/vnd.openxmlformats-officedocument.wordprocessingml.template x-office-document
	application/vnd.visio x-office-document
	application/vnd.wordperfect x-office-document
	application/x-7z-compressed package-x-generic
	application/x-bzip2 package-x-generic
	application/x-cbr text
	application/x-compressed package-x-generic
	application/x-dcraw image
    application/pdf application-pdf
	application/x-deb package-x-generic
	application/x-fictionbook+xml text
	application/x-font image
	application/x-gimp image
	application/x-gzip package-x-generic
	application/x-iwork-keynote-sffkey x-office-presentation
	application/x-iwork-numbers-sffnumbers x-office-spreadsheet
	application/x-iwork-pages-sffpages x-office-document
	application/x-mobipocket-ebook text
	application/x-perl text-code
	application/x-photoshop image
	application/x-php text-code
	application/x-rar-compressed package-x-generic
	application/x-tar package-x-generic
	application/x-tex text
	application/xml text-code
	application/yaml text-code
	application/zip package-x-generic
	database file
	httpd/unix-directory dir
	text/css text-code
	text/csv x-office-spreadsheet
	text/html text-code
	text/x-c text-code
	text/x-c++src text-code
	text/x-h text-code
	text/x-java-source text-code
	text/x-python text-code
	text/x-shellscript text-code
	web text-code
image/cgm	image
image/fits	image
image/g3fax	image
image/gif	image
image/ief	image
image/jp2	image
image/jpeg	image
image/jpm	image
image/jpx	image
image/naplps	image
image/png	image
image/prs.btif	image
image/prs.pti	image
image/t38	image
image/tiff	image
image/tiff-fx	image
image/vnd.adobe.photoshop	image
image/vnd.cns.inf2	image
image/vnd.djvu	image
image/vnd.dwg	image
image/vnd.dxf	image
image/vnd.fastbidsheet	image
image/vnd.fpx	image
image/vnd.fst	image
image/vnd.fujixerox.edmics-mmr	image
image/vnd.fujixerox.edmics-rlc	image
image/vnd.globalgraphics.pgb	image
image/vnd.microsoft.icon	image
image/vnd.mix	image
image/vnd.ms-modi	image
image/vnd.net-fpx	image
image/vnd.sealed.png	image
image/vnd.sealedmedia.softseal.gif	image
image/vnd.sealedmedia.softseal.jpg	image
image/vnd.svf	image
image/vnd.wap.wbmp	image
image/vnd.xiff	image
video/3gpp                  video
video/3gpp2                 video
video/h261                  video
video/h263                  video
video/h264                  video
video/jpeg                  video
video/jpm                   video
video/mj2                   video
video/mp4                   video
video/mpeg                  video
video/ogg                   video
video/quicktime                 video
video/vnd.dece.hd               video
video/vnd.dece.mobile               video
video/vnd.dece.pd               video
video/vnd.dece.sd               video
video/vnd.dece.video                video
video/vnd.dvb.file              video
video/vnd.fvt                   video
video/vnd.mpegurl               video
video/vnd.uvvu.mp4              video
video/vnd.vivo                  video
video/webm                  video
video/x-f4v                 f4v
video/x-fli                 video
video/x-flv                 video
video/x-m4v                 video
video/x-matroska                video
video/x-mng                 video
video/x-ms-asf                  video
video/x-ms-vob                  video
video/x-ms-wm                   video
video/x-ms-wmv                  video
video/x-ms-wmx                  video
video/x-ms-wvx                  video
video/x-msvideo                 video
video/x-sgi-movie               video
video/x-smv                 video

";
	}
}
