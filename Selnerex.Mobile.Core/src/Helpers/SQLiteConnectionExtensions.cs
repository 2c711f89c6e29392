using SQLite;
using System;
using System.Collections;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Helpers
{
    /// <summary>
    /// Extensiones para <see cref="SQLiteConnection"/>
    /// </summary>
    public static class SQLiteConnectionExtensions
    {
        /// <summary>
        /// Realiza una operación de InsertOrReplace sobre el <see cref="IEnumerable"/> de datos definido en <paramref name="objects"/>
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="objects"></param>
        /// <param name="runInTransaction"></param>
        /// <returns>El número de registros afectados</returns>
        public static int InsertOrReplaceAll(this SQLiteConnection connection, IEnumerable objects, bool runInTransaction = true)
        {
            // Any exception, whether null elements, an unmapped type or a constraint failure, is
            // swallowed and reported as 0 rows.
            try
            {
                var count = 0;
                // A null sequence is treated like an empty one: nothing is written and 0 is
                // returned.
                if (objects is null)
                {
                    return count;
                }

                if (runInTransaction)
                {
                    // In a transaction a failure rolls back every row, so the 0 returned in the
                    // catch matches the database.
                    connection.RunInTransaction(() =>
                    {
                        foreach (var obj in objects)
                        {
                            // The table is taken from each object's runtime type, so one sequence
                            // can mix rows of several tables.
                            count += connection.Insert(obj, "OR REPLACE", Orm.GetType(obj));
                        }
                    });
                    return count;
                }

                // Without a transaction, rows before a failure stay written, yet 0 is still
                // returned.
                foreach (var obj in objects)
                {
                    count += connection.Insert(obj, "OR REPLACE", Orm.GetType(obj));
                }
                return count;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Realiza una operación asíncrona de InsertOrReplace sobre el <see cref="IEnumerable"/> de datos definido en <paramref name="objects"/>
        /// </summary>
        /// <param name="asyncConnection"></param>
        /// <param name="objects"></param>
        /// <param name="runInTransaction"></param>
        /// <returns></returns>
        public static async Task<int> InsertOrReplaceAllAsync(this SQLiteAsyncConnection asyncConnection, IEnumerable objects, bool runInTransaction = true)
        {
            try
            {
                var count = 0;
                if (objects is null)
                {
                    return count;
                }

                if (runInTransaction)
                {
                    // The body runs on a synchronous connection, so the rows go through the
                    // blocking Insert inside one transaction.
                    await asyncConnection.RunInTransactionAsync(nonAsyncConnection =>
                    {
                        foreach (var obj in objects)
                        {
                            count += nonAsyncConnection.Insert(obj, "OR REPLACE", Orm.GetType(obj));
                        }
                    });
                    return count;
                }

                // Each row is awaited and committed on its own; a failure partway leaves earlier
                // rows saved and returns 0.
                foreach (var obj in objects)
                {
                    count += await asyncConnection.InsertAsync(obj, "OR REPLACE", Orm.GetType(obj));
                }
                return count;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
