/*
 * Holds one patch operation as three string members: op, path and value.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class PatchModel
    {
        public string value { get; set; }
        public string path { get; set; }
        public string op { get; set; }
    }
}
