// Stand-in for Xam.Plugin.FilePicker (Plugin.FilePicker, Plugin.FilePicker.Abstractions): the file the user picks is set by the host.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    /// <summary>
    /// The host sets NextFilePath to the file the user picks next; with none set, the user cancels
    /// (PickFile gives null). Each pick uses the path up.
    /// </summary>
    public static class CrossFilePicker
    {
        public static string NextFilePath { get; set; }

        public static IFilePicker Current { get; } = new HostFilePicker();

        private class HostFilePicker : IFilePicker
        {
            public Task<FileData> PickFile(string[] allowedTypes = null)
            {
                var path = NextFilePath;
                NextFilePath = null;
                if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
                {
                    return Task.FromResult<FileData>(null);
                }
                return Task.FromResult(new FileData(path, Path.GetFileName(path), System.IO.File.ReadAllBytes(path)));
            }
        }
    }
}

namespace Plugin.FilePicker.Abstractions
{
    /// <summary>
    /// Picks a file from the device.
    /// </summary>
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    /// <summary>
    /// A picked file: its path, name and bytes.
    /// </summary>
    public class FileData
    {
        public FileData(string filePath, string fileName, byte[] dataArray)
        {
            FilePath = filePath;
            FileName = fileName;
            DataArray = dataArray;
        }

        public string FilePath { get; }

        public string FileName { get; }

        public byte[] DataArray { get; }
    }
}
