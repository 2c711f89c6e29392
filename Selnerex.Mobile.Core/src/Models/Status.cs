/*
 * Pairs an integer status id with its name.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class Status
    {
        public int StatusId { get; set; }
        public string Name { get; set; }
    }
}
