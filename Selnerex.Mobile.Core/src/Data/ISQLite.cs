/*
 * Hands out async SQLite connections; the generic overload is constrained to a class type with a
 * parameterless constructor.
 */
using System.Threading.Tasks;

using SQLite;

namespace Selnerex.Mobile.Core.Data
{
	public interface ISQLite
	{
		Task<SQLiteAsyncConnection> GetConnectionAsync();
		Task<SQLiteAsyncConnection> GetConnectionAsync<T>() where T : class, new();


	}
}
