/*
 * Gives each table service a shared SQLite connection, creating the table for T the first time
 * that type is used. Failures return null, so derived services that use the result without
 * checking hit a NullReferenceException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;
using Selnerex.Mobile.Core.Data;

namespace Selnerex.Mobile.Data
{
    public abstract class BaseDataClass<T> where T : new()
    {
        /// <summary>
        /// Fetches the platform's connection through DependencyService and makes sure T's table
        /// exists before handing it out.
        /// </summary>
        public async Task<SQLiteAsyncConnection> GetConnection()
        {
            try
            {
                var connection = await DependencyService.Get<ISQLite>().GetConnectionAsync();
                // TableMappings lists the types already mapped on this connection. Creating the
                // table only when T is absent avoids repeating the create call on every request.
                if (!connection.TableMappings.Any(
                    mapping => mapping.MappedType == typeof(T)))
                {
                    await connection.CreateTableAsync<T>().ConfigureAwait(false);
                }
                return connection;
            }
            catch (Exception)
            {
                // Callers get null rather than an exception when the platform service or table
                // creation fails.
                return null;
            }
        }
    }
}
