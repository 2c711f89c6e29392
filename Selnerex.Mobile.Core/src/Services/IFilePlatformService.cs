using System.IO;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    /// <summary>
    /// Writes files to platform folders.
    /// </summary>
    public interface IFilePlatformService
    {
        /// <summary>
        /// Save the file in a platform specific directory
        /// </summary>
        /// <param name="_name">the name of the file</param>
        /// <param name="_data">the data to store</param>
        /// <returns>Task</returns>
        Task SaveFileText(string _name, string _data);

        /// <summary>
        /// Save image in a platform specific directory
        /// </summary>
        /// <param name="name">the name of the file</param>
        /// <param name="data">the data to store</param>
        /// <returns>Task</returns>
        Task SavePicture(string name, byte[] data);

        /// <summary>
        /// Save the document in a platform specific directory and open it
        /// </summary>
        /// <param name="name">the name of the file</param>
        /// <param name="data">the data to store</param>
        /// <returns>Task</returns>
        Task SaveDocumentAndOpen(string name, MemoryStream data);
    }
}
