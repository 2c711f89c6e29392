// Stands in for: the Android head's ISQLite (registered there, absent from the repo): sqlite-net on a file in
// the app's storage.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(Selnerex.Mobile.Host.SQLiteDatabase))]

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// One shared connection to Selnerex.db3 in the data folder.
    /// </summary>
    public class SQLiteDatabase : ISQLite
    {
        static readonly Dictionary<string, SQLiteAsyncConnection> Connections = new Dictionary<string, SQLiteAsyncConnection>();

        public Task<SQLiteAsyncConnection> GetConnectionAsync()
        {
            var path = Path.Combine(HostPlatform.DataDir, "Selnerex.db3");
            lock (Connections)
            {
                if (!Connections.TryGetValue(path, out var connection))
                {
                    Connections[path] = connection = new SQLiteAsyncConnection(path);
                    // sqlite-net keeps its table mappings process-wide and BaseDataClass creates a table only for a
                    // type without one, so a new file in the same process (a fresh install) gets the mapped tables.
                    var database = connection.GetConnection();
                    using (database.Lock())
                    {
                        foreach (var mapping in database.TableMappings.ToList())
                        {
                            database.CreateTable(mapping.MappedType);
                        }
                    }
                }
                return Task.FromResult(connection);
            }
        }

        /// <summary>
        /// The shared connection, with T's table created if it isn't there yet.
        /// </summary>
        public async Task<SQLiteAsyncConnection> GetConnectionAsync<T>() where T : class, new()
        {
            var connection = await GetConnectionAsync();
            await connection.CreateTableAsync<T>();
            return connection;
        }
    }
}
