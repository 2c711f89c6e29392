using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// The signed-in employee as the company directory gives it.
    /// </summary>
    public class Employee
    {
        public Guid EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeSurname { get; set; }
        public string AvatarUrl { get; set; }
        public Guid? PositionId { get; set; }
        public Guid? CompanyId { get; set; }
        public EmployeePreferences EmployeePreferences { get; set; }
        public List<Role> Roles { get; set; }
    }

    /// <summary>
    /// The employee's own choices (avatar).
    /// </summary>
    public class EmployeePreferences
    {
        public Guid AvatarId { get; set; }
    }

    /// <summary>
    /// A role of the employee; IsApp marks the roles of this app.
    /// </summary>
    public class Role
    {
        public int RoleId { get; set; }
        public string Name { get; set; }
        public bool IsApp { get; set; }
    }
}
