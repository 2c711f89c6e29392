/*
 * Equipment type store: delete by Guid or delete all, each returning an int, a list save returning
 * a bool, a full listing as an observable collection, and lookup by Guid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IEquipmentTypeSqlService
    {
        Task<int> DeleteById(Guid id);
        Task<ObservableCollection<EquipmentType>> GetAll();
        Task<bool> SaveList(List<EquipmentType> items);
        Task<int> DeleteAll();
        Task<EquipmentType> GetById(Guid id);
    }
}
