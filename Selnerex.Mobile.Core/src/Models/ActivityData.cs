/*
 * Wrapper for a payload whose Activities property holds a list of activities.
 */
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class ActivityData
    {
        public List<Activity> Activities { get; set; }
    }
}
