/*
 * Inspection method store with an awaitable bulk insert and a read of the full list.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
        public interface IInspectionMethodSqlService
        {
                Task InsertInspectionMethodsInDbAsync(List<InspectionMethod> list);
                Task<List<InspectionMethod>> GetInspectionMethod();
        }
}
