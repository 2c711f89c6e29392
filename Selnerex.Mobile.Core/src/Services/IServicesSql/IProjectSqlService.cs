/*
 * Declares local storage for projects: inserting a list, saving one, reading all as an
 * ObservableCollection, filtering by branch id, and deleting one by id or all at once.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IProjectSqlService
    {
        Task InsertListInDb(List<Project> list);
        Task<int> SaveProject(Project project);
        Task<ObservableCollection<Project>> GetAllProjectQueue();
        Task<List<Project>> GetProjectByBranchId(Guid branchId);

        Task<int> DeleteProject(Guid id);
        Task<int> DeleteAll();
    }
}
