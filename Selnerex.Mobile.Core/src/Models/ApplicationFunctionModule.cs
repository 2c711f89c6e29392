/*
 * Module node in a tree. FunctionSystemModuleParentId points to the parent module,
 * ApplicationFunctionModules holds child modules, and FunctionSystems holds the functions that
 * belong to this module.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class ApplicationFunctionModule
    {
        public Guid ApplicationFunctionModuleId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string LoadChildren { get; set; }
        public Guid? FunctionSystemModuleParentId { get; set; }
        public int ApplicationId { get; set; }

        public ICollection<ApplicationFunction> FunctionSystems { get; set; }
        public ICollection<ApplicationFunctionModule> ApplicationFunctionModules { get; set; }
    }
}
