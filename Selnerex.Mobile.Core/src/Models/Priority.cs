/*
 * Pairs an int priority id with its name.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class Priority
    {
        public int PriorityId { get; set; }
        public string PriorityName { get; set; }
    }
}
