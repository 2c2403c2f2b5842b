/*
 * Maps a MIME type to an icon category name, using a table parsed once from
 * ZenveliaMimeTranslations.AllTranslations. Types that are not in the table map to "file".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zenvelia.SDK.Support.MimeTranslate
{
	public static class ImageTranslation
	{
		private static readonly Dictionary< string, List< string > > NextMimes =
			new Dictionary< string, List< string > >();

		public static string Get( string mime )
		{
			// Parses the table on the first call. If parsing adds no entries, the map stays empty
			// and parsing runs again on the next call.
			if ( NextMimes.Count == 0 )
			{
				Init();
			}

			if ( !NextMimes.Any( x => x.Key == mime ) )
			{
				return "file";
			}
			else
			{
				// Only the first value after the key is returned, so "video/x-f4v" gives "f4v".
				return NextMimes.First( x => x.Key == mime ).Value[ 0 ];
			}
		}

		private static void Init()
		{
			using ( var sr = new StringReader( ZenveliaMimeTranslations.AllTranslations ) )
			{
				while ( sr.ReadLine() is var nextLine && nextLine != null )
				{
					var result = Regex.Replace( nextLine, @"\s*#.*|^\s*|\s*$/g", "" );
					var rgx = new Regex( "\\s+", RegexOptions.None );
					if ( !string.IsNullOrEmpty( result ) )
					{
						var keys = rgx.Split( result );
						NextMimes.Add( keys.First(),
							keys.Skip( 1 ).ToList() );
					}
				}
			}
		}
	}
}
