/*
 * Wraps a list of View3D items under a lowercase result member.
 */
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class View3DResult
    {
        public List<View3D> result { get; set; }
    }
}
