using System;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// An attachment (photo or document) sent to the file API; rows waiting to be sent are kept
    /// on the device under FileSqlId. Data holds the content in base64.
    /// </summary>
    public class File
    {
        [PrimaryKey]
        public Guid FileSqlId { get; set; }
        public Guid FileId { get; set; }
        public Guid FlashSqlId { get; set; }
        public Guid NotificationSqlId { get; set; }
        public Guid EntityId { get; set; }
        public string Entity { get; set; }
        public int App { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public string Caption { get; set; }
        public DateTime Date { get; set; }
        public string Data { get; set; }
        public string MimeType { get; set; }
        public string Url { get; set; }

        /// <summary>
        /// The raw bytes while the file is being edited on the device; Data carries them to the
        /// server and to the database.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public byte[] BytesImage { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool EditIsVisible { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool IsImage => MimeType != null && MimeType.StartsWith("image", StringComparison.OrdinalIgnoreCase);

        [Ignore]
        [JsonIgnore]
        public bool IsDocument => !IsImage;

        /// <summary>
        /// The content as bytes: Data decoded, or BytesImage when there is no Data.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public byte[] GetCharArray => string.IsNullOrEmpty(Data) ? BytesImage : Convert.FromBase64String(Data);
    }
}
