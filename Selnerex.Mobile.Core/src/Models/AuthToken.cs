/*
 * Token response whose snake_case property names match the JSON keys directly; expires_in is kept
 * as a string.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class AuthToken
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string token_type { get; set; }
        public string refresh_token { get; set; }
    }
}
