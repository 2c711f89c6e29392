/*
 * List created at one time, holding its participant contacts and the Detail rows under it.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class ControlRerListModel
    {
        public DateTime CreateDateTime { get; set; }
        public List<ProjectContactModel> Participants { get; set; }
        public List<Detail> Details { get; set; }
    }
}
