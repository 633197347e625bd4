using System;
using System.IO;

namespace Shared.Core.Common
{
    /// <summary>
    /// Collection of common functions
    /// </summary>
    public class CommonFunc
    {
        /// <summary>
        /// Hide ctor
        /// </summary>
        private CommonFunc() { }

        /// <summary>
        /// This gets an absolute url and also checks if the url points to a file If yes, it returns an absolut path
        /// </summary>
        /// <param name="uri">the url/path</param>
        /// <returns>the absolute url/path or a url if not something that looks like a file path</returns>
        public static string GetAbsolutUri(string uri)
        {
            // Null, empty and whitespace input is returned unchanged, without trimming.
            if (string.IsNullOrWhiteSpace(uri))
            {
                return uri;
            }

            // convert to real uri
            string strUri = uri.Trim();
            // Relative strings are resolved against the current working directory.
            if (Uri.IsWellFormedUriString(strUri, UriKind.Relative))
            {
                return Path.GetFullPath(strUri);
            }

            if (Uri.IsWellFormedUriString(strUri, UriKind.RelativeOrAbsolute))
            {
                Uri uriParsed = new Uri(strUri);

                // check if local file
                if (uriParsed.IsFile)
                {
                    return Path.GetFullPath(uriParsed.LocalPath);
                }

                // Other schemes return the parsed, escaped absolute form.
                return uriParsed.AbsoluteUri;
            }

            // cannot convert to absolute -> keep original uri
            return uri;
        }
    }
}
