// Stand-in for the backends' read models: how a stored record goes out, joined with the records
// it refers to, in the shape the app's models read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Selnerex.Mobile.Server
{
    /// <summary>
    /// Builds the outgoing copies of stored records (the stored ones stay as they are).
    /// </summary>
    public static class Views
    {
        public static readonly Dictionary<string, int> FlashKinds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["Rer"] = 1, ["Sla"] = 2, ["Tr"] = 3, ["Pre"] = 4, ["Fre"] = 5, ["Fc"] = 6, ["Cl"] = 7, ["Rera"] = 8, ["Gi"] = 9
        };

        public static JsonObject Obj(JsonNode node) => Json.Copy(node) as JsonObject ?? Json.Obj();

        public static JsonNode Status(Call c, int id) => Json.Copy(c.Db["Statuses"].FirstOrDefault(s => s.Int("StatusId") == id));

        public static JsonNode Method(Call c, int id) => Json.Copy(c.Db["InspectionMethods"].FirstOrDefault(m => m.Int("InspectionMethodId") == id));

        /// <summary>
        /// Projects the user works on (listed in their EmployeeIds).
        /// </summary>
        public static IEnumerable<JsonObject> ProjectsOf(Call c, Guid employeeId) => c.Db["Projects"].Where(p => p.Ids("EmployeeIds").Contains(employeeId));

        /// <summary>
        /// A file as the app reads it: Url on this server's content route, Data only when asked.
        /// </summary>
        public static JsonObject File(Call c, JsonNode file, bool withData = true)
        {
            var o = Obj(file);
            o["Url"] = $"{c.BaseUrl}/api/Files/{o.Id("FileId")}/Content";
            if (!withData)
            {
                o.Remove("Data");
            }
            return o;
        }

        public static IEnumerable<JsonObject> FilesOf(Call c, Guid entityId, string entity = null) =>
            c.Db["Files"].Where(f => f.Id("EntityId") == entityId && (entity == null || string.Equals(f.Str("Entity"), entity, StringComparison.OrdinalIgnoreCase)));

        public static JsonArray Models(Call c, Guid assetId) => new JsonArray(FilesOf(c, assetId, "Model3D").Select(f => (JsonNode)File(c, f, false)).ToArray());

        /// <summary>
        /// Every part of a part tree (root[key] and their Children), each with its parent (null at the top).
        /// </summary>
        public static IEnumerable<(JsonObject Part, JsonObject Parent)> Parts(JsonNode root, string key = "Parts")
        {
            var stack = new Stack<(JsonObject, JsonObject)>(root.List(key).Reverse().Select(p => (p, (JsonObject)null)));
            while (stack.Count > 0)
            {
                var (part, parent) = stack.Pop();
                yield return (part, parent);
                foreach (var child in part.List("Children").Reverse())
                {
                    stack.Push((child, part));
                }
            }
        }

        /// <summary>
        /// The equipment whose id is assetId or that holds a part with that id.
        /// </summary>
        public static JsonObject EquipmentOf(Call c, Guid assetId) =>
            c.Db["Equipments"].FirstOrDefault(e => e.Id("AssetId") == assetId || Parts(e).Any(p => p.Part.Id("PartId") == assetId));

        public static JsonObject Part(Call c, Guid partId) => c.Db["Equipments"].SelectMany(e => Parts(e)).Select(p => p.Part).FirstOrDefault(p => p.Id("PartId") == partId);

        /// <summary>
        /// The name of the part's top-level part (its component), or the part's own at the top.
        /// </summary>
        public static string Component(Call c, Guid partId)
        {
            var equipment = EquipmentOf(c, partId);
            var top = equipment?.List("Parts").FirstOrDefault(t => t.Id("PartId") == partId || Parts(t, "Children").Any(p => p.Part.Id("PartId") == partId));
            return top?.Str("Name") ?? equipment?.Str("Name");
        }

        private static JsonObject PartOut(Call c, JsonObject part, Guid equipmentId, Guid? plannedAssetId)
        {
            var o = Obj(part);
            o["AssetId"] = o.Str("PartId");
            o["EquipmentId"] = equipmentId.ToString();
            o["RootAssetId"] = equipmentId.ToString();
            o["PlannedAssetId"] = plannedAssetId?.ToString() ?? Guid.Empty.ToString();
            o["Models"] = Models(c, part.Id("PartId"));
            o["HasPart"] = part.List("Children").Any();
            o["Children"] = new JsonArray(part.List("Children").Select(ch => (JsonNode)PartOut(c, ch, equipmentId, plannedAssetId)).ToArray());
            return o;
        }

        public static JsonArray PartTree(Call c, JsonNode equipment, Guid? plannedAssetId = null) =>
            new JsonArray(equipment.List("Parts").Select(p => (JsonNode)PartOut(c, p, equipment.Id("AssetId"), plannedAssetId)).ToArray());

        public static JsonArray PartList(Call c, JsonNode equipment, Guid? plannedAssetId = null) =>
            new JsonArray(Parts(equipment).Select(p => (JsonNode)PartOut(c, p.Part, equipment.Id("AssetId"), plannedAssetId)).ToArray());

        /// <summary>
        /// An equipment (asset) with its type, part tree and 3D models.
        /// </summary>
        public static JsonObject Equipment(Call c, JsonNode equipment, Guid? plannedAssetId = null)
        {
            var o = Obj(equipment);
            var id = equipment.Id("AssetId");
            o["EquipmentId"] = id.ToString();
            o["EquipmentType"] = Json.Copy(c.Db.Find("EquipmentTypes", "EquipmentTypeId", equipment.Id("EquipmentTypeId")));
            o["Area"] = Json.Copy(c.Db.Find("Areas", "AssetId", equipment.Id("AreaId")));
            o["Parts"] = PartTree(c, equipment, plannedAssetId);
            o["HasPart"] = equipment.List("Parts").Any();
            o["Models"] = Models(c, id);
            o["HasModel"] = FilesOf(c, id, "Model3D").Any();
            return o;
        }

        /// <summary>
        /// A planned asset joined with its equipment: the fields of both PlannedAsset and
        /// Equipment, since one route serves both; the user's favourite mark included.
        /// </summary>
        public static JsonObject PlannedAsset(Call c, JsonNode plannedAsset)
        {
            var equipment = c.Db.Find("Equipments", "AssetId", plannedAsset.Id("AssetId")) ?? Json.Obj();
            var o = Equipment(c, equipment, plannedAsset.Id("PlannedAssetId"));
            foreach (var field in plannedAsset.AsObject())
            {
                o[field.Key] = Json.Copy(field.Value);
            }
            o["AssetName"] = equipment.Str("Name");
            o["Status"] = Status(c, plannedAsset.Int("StatusId"));
            o["Equipment"] = new JsonObject { ["AssetId"] = equipment.Str("AssetId"), ["Name"] = equipment.Str("Name"), ["Tag"] = equipment.Str("Tag") };
            var favourite = c.Db["FavoriteAssets"].FirstOrDefault(f => f.Id("UserId") == c.UserId && f.Id("AssetId") == plannedAsset.Id("AssetId") && f.Id("ProjectId") == plannedAsset.Id("ProjectId"));
            o["FavoritesAssetId"] = favourite?.Str("FavoriteAssetId");
            o["FavoriteAssetId"] = favourite?.Str("FavoriteAssetId");
            o["FavoritesAsset"] = favourite != null;
            return o;
        }

        public static IEnumerable<JsonObject> FlashesOf(Call c, Guid plannedAssetId, int type) =>
            c.Db["Flashes"].Where(f => f.Id("PlannedAssetId") == plannedAssetId && f.Int("FlashTypeId") == type);

        /// <summary>
        /// A flash is open until a closing flash (CL) names it or it has a ClosedAt.
        /// </summary>
        public static bool IsOpen(Call c, JsonNode flash) =>
            flash["ClosedAt"] == null && !c.Db["Flashes"].Any(f => f.Id("ClosedFlashId") == flash.Id("FlashId"));

        /// <summary>
        /// An activity with its status, type, area, family, child flag, the user's favourite
        /// mark and its planned asset's open RER/SLA and PRE counts.
        /// </summary>
        public static JsonObject Activity(Call c, JsonNode activity)
        {
            var o = Obj(activity);
            var id = activity.Id("ActivityId");
            var paId = activity.Id("PlannedAssetId");
            o["HasChildren"] = c.Db["Activities"].Any(a => a.Id("ParentId") == id);
            o["Status"] = Status(c, activity.Int("StatusId"));
            var type = c.Db.Find("ActivityTypes", "ActivityTypeId", activity.Id("ActivityTypeId"));
            o["ActivityType"] = Json.Copy(type);
            o["ActivityTypeString"] = type?.Str("Name");
            o["Area"] = Json.Copy(c.Db.Find("Areas", "AssetId", activity.Id("AreaId")));
            o["Family"] = Json.Copy(c.Db.Find("EquipmentTypes", "EquipmentTypeId", activity.Id("FamilyId")));
            o["ServiceProvider"] = Json.Copy(c.Db.Find("Companies", "CompanyId", activity.Id("ServiceProviderId")));
            var favourite = c.Db["FavoriteActivities"].FirstOrDefault(f => f.Id("ActivityId") == id && f.Id("UserId") == c.UserId);
            o["FavoriteId"] = favourite?.Str("FavoriteActivityId");
            o["REROpen"] = FlashesOf(c, paId, 1).Count(f => IsOpen(c, f));
            o["SLAOpen"] = FlashesOf(c, paId, 2).Count(f => IsOpen(c, f));
            o["Pre"] = FlashesOf(c, paId, 4).Count();
            return o;
        }

        /// <summary>
        /// A flash with the FlashItem fields the lists read (type, short name, colour, equipment,
        /// state, sender).
        /// </summary>
        public static JsonObject Flash(Call c, JsonNode flash)
        {
            var o = Obj(flash);
            var type = c.Db["FlashTypes"].FirstOrDefault(t => t.Int("FlashTypeId") == flash.Int("FlashTypeId"));
            var equipment = c.Db.Find("Equipments", "AssetId", flash.Id("EquipmentId"));
            o["FlashType"] = flash.Int("FlashTypeId");
            o["ShortName"] = type?.Str("Abbreviation");
            o["FlashTypeColor"] = type?.Str("Color");
            o["Name"] = equipment?.Str("Name");
            o["Tag"] = equipment?.Str("Tag");
            o["PartName"] = Part(c, flash.Id("PartId"))?.Str("Name");
            o["Color"] = type?.Str("Color");
            o["CreatedAt"] = flash.Str("Date");
            o["IsOpen"] = IsOpen(c, flash);
            o["FlashState"] = IsOpen(c, flash) ? "Open" : "Closed";
            var sender = c.Db.Employee(flash.Id("EmployeeId"));
            var sentBy = $"{sender.Str("EmployeeName")} {sender.Str("EmployeeSurname")}".Trim();
            o["SentBy"] = new JsonObject { ["Name"] = sentBy, ["FullName"] = sentBy };
            return o;
        }
    }
}
