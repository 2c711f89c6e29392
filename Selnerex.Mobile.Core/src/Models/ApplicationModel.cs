/*
 * Application record with a numeric id, a name and a version string.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ApplicationModel
    {
        public int ApplicationId { get; set; }
        public string Name { get; set; }
        public string AppVersion { get; set; }
    }
}
