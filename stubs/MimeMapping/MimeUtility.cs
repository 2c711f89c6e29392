// Stand-in for MimeMapping (MimeMapping.MimeUtility): hands on to the served MimeTypesMap package.
using HeyRed.Mime;

namespace MimeMapping
{
    /// <summary>
    /// The MIME type of a file, by its name's extension.
    /// </summary>
    public static class MimeUtility
    {
        private const string UnknownMimeType = "application/octet-stream";

        public static string GetMimeMapping(string file)
        {
            return string.IsNullOrEmpty(file) ? UnknownMimeType : MimeTypesMap.GetMimeType(file);
        }
    }
}
