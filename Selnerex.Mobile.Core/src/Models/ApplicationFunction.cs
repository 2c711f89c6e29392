/*
 * Describes one application function entry: its route, menu visibility, icon, color, location and
 * order, plus links by Guid to its module and to a parent function. Both links are nullable, so a
 * function can stand with no module or no parent. The trailing comments give alternate names, and
 * the class has no persistence attributes or behavior.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ApplicationFunction
    {
        public Guid ApplicationFunctionId { get; set; }
        public string Title { get; set; }
        public string Tag { get; set; } //functionTag
        public string Route { get; set; }
        public bool InMenu { get; set; }
        public string Icon { get; set; }
        public string Color { get; set; }
        public short Location { get; set; }
        public int Order { get; set; }
        public int ApplicationId { get; set; }
        public Guid? ApplicationFunctionModuleId { get; set; } //systemModuleId
        public Guid? ApplicationFunctionFatherId { get; set; } // systemFunctionParent
        public string GroupName { get; set; }  //FunctionTagGroup
        public ApplicationFunctionModule ApplicationFunctionModule { get; set; } //navigation   
    }
}
