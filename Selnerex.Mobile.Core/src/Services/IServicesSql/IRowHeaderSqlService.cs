/*
 * Declares storing and reading row headers keyed by a planned asset method id, while the delete
 * takes no key and reports a bool.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IRowHeaderSqlService
    {
        Task InsertRowHeadersInDb(List<RowHeader> rowHeaders, Guid plannedAssetMethodId);

        Task<bool> DeleteRowHeadersFromDb();

        Task<List<RowHeader>> SelectRowHeadersFromDb(Guid plannedAssetMethodId);
    }
}
