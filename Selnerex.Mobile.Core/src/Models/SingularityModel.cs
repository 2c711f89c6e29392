/*
 * Models singularities with their discontinuities, images and sketches, plus the small SQLite rows
 * that store status changes, photos and image marks. The same pattern repeats: object members are
 * marked Ignore for SQLite, while matching string members are columns that JSON skips.
 * SingularityModel nests children of its own type, which SQLite does not store.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class SingularityModel
    {
        /// <summary>
        /// The key exists only locally, since JSON leaves it out.
        /// </summary>
        [JsonIgnore, PrimaryKey]
        public Guid SingularitySqlId { get; set; }
        public Guid ProjectId { get; set; }
        public Guid AssetId { get; set; }
        public int? InspectionMethodId { get; set; }
        public bool Inspected { get; set; }

        [Ignore]
        public File FileDiscontinuity { get; set; }

        [Ignore]
        public File FileCroquisAndDiscontinuity { get; set; }


        [Ignore]
        public File FileRealPhotoMarks { get; set; }

        [Ignore]
        public File FileRealPhotoRelease { get; set; }

        /// <summary>
        /// FormatTextImage is a stored string, while FormatTextImageModel is the unstored list of
        /// placement details.
        /// </summary>
        public string FormatTextImage { get; set; }

        [Ignore]
        public List<FormatTextImageDetail> FormatTextImageModel { get; set; }

        [Ignore]
        public List<DiscontinuityTypeModel> Discontinuities { get; set; }

        [JsonIgnore]
        public string DiscontinuitiesText { get; set; }

        [JsonIgnore]
        public string FileDiscontinuityText { get; set; }

        [JsonIgnore]
        public string FileCroquisAndDiscontinuityText { get; set; }

        /// <summary>
        /// Children are skipped by SQLite, so a stored row loads without its subtree.
        /// </summary>
        [Ignore]
        public List<SingularityModel> Childrens { get; set; }

        [Ignore]
        public List<File> Sketsh { get; set; }

    }

    public class FormatTextImageDetail
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double OriginalWidth { get; set; }
        public double OriginalHeight { get; set; }
        public double Scale { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public int DiscontinuityTypeId { get; set; }
        public int Index { get; set; }
        public double LocalX { get; set; }
        public double LocalY { get; set; }
    }

    public class DiscontinuityTypeModel
    {
        public Guid DiscontinuityId { get; set; }
        public int DiscontinuityTypeId { get; set; }
        public int Status { get; set; }
        public string Observation { get; set; }
        public DateTime DateTime { get; set; }
        public User User { get; set; }

        [Ignore]
        public File RealImage { get; set; }

        [JsonIgnore]
        public string RealImageText { get; set; }
    }

    public class SetSingularityStatusModel
    {
        /// <summary>
        /// The local key is hidden from JSON, so the payload carries only the ids, Status and
        /// SingularityIdsString.
        /// </summary>
        [PrimaryKey, AutoIncrement,JsonIgnore]
        public int Id { get; set; }

     
        [Ignore]
        public List<Guid> SingularityIds { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// SingularityIdsString is both stored and sent in JSON, unlike SingularityIds, which
        /// SQLite skips.
        /// </summary>
        public string SingularityIdsString { get; set; }
    }

    public class AddSingularityPhoto
    {
        /// <summary>
        /// Id is local only; File is not stored, and FileString is stored but kept out of JSON.
        /// </summary>
        [PrimaryKey, AutoIncrement,JsonIgnore]
        public int Id { get; set; }
        public Guid ProjectId { get; set; }
        public Guid AssetId { get; set; }
        public int InspectionMethodId { get; set; }
        [Ignore]
        public File File { get; set; }
        [JsonIgnore]
        public string FileString { get; set; }
        /// <summary>
        /// Marks a release photo; stored with the queued row, so the resend posts it as one.
        /// </summary>
        [JsonIgnore]
        public bool IsRelease { get; set; }
    }

    public class SingularityOfflineData
    {
        public string EquipmentName { get; set; }
        public List<SingularityModel> Parts { get; set; }
    }

    public class AddImageMarks
    {
        /// <summary>
        /// Keyed by SingularityId, so the table holds at most one image-marks row per singularity.
        /// </summary>
        [PrimaryKey]
        public Guid SingularityId { get; set; }

        [Ignore]
        public File Image { get; set; }

        [JsonIgnore]
        public string ImageString { get; set; }
    }
}
