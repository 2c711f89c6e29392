/*
 * Declares storing sketch files under a planned asset method id and reading them back by that same
 * id.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ISketchSqlService
    {
        Task InsertSketchesInDb(List<Models.File> sketches, Guid plannedAssetMethodId);

        Task<List<Models.File>> SelectSketchesFromDb(Guid plannedAssetMethodId);
    }
}
