// Stand-in for the platform API's activity, flash, planned-asset, favourite, draft, meeting, shift
// and production-control routes. The app reads them through the result wrapper.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace Selnerex.Mobile.Server
{
    /// <summary>
    /// Activities, notifications, lookups, flashes, planned assets, favourites, drafts,
    /// commitments, shifts and production controls.
    /// </summary>
    public static class PlatformRoutes
    {
        public static void Map(Routes r)
        {
            foreach (var (path, set) in new[]
            {
                ("/api/Statuses", "Statuses"), ("/api/Priorities", "Priorities"), ("/api/FlashTypes", "FlashTypes"),
                ("/api/InspectionMethods", "InspectionMethods"), ("/api/ServiceLevelAgreementTypes", "ServiceLevelAgreementTypes"),
                ("/api/ActivityTypes", "ActivityTypes"), ("/api/Units", "Units"), ("/api/ProductionControls/UnionType", "Unions"),
                ("/api/Pipemax/Material", "Materials"), ("/api/ColorModel3D/Type", "ColorModel3DTypes")
            })
            {
                r.Get(path, Wrap.Result, c => Json.Arr(c.Db[set]));
            }

            r.Get("/api/Activities/InitialLevel", Wrap.Result, c => Json.Arr(ActivitiesOf(c).Where(a => a.Id("ParentId") == Guid.Empty).Select(a => Views.Activity(c, a))));
            r.Get("/api/Activities", Wrap.Result, c => Json.Page(ActivitiesOf(c).Select(a => Views.Activity(c, a))
                .Where(a => a.Matches(c.Q("searchText"), "Name", "Tag", "Ot")), c.QInt("page", 1), c.QInt("size", 0)));
            r.Get("/api/Activities/{id:guid}/Children", Wrap.Result, c => Json.Arr(c.Db.Where("Activities", "ParentId", c.R("id"))
                .OrderBy(a => a.Int("Order")).Select(a => Views.Activity(c, a))));
            r.Patch("/api/Activities/{id:guid}", Wrap.Result, c =>
            {
                var activity = c.Db.Find("Activities", "ActivityId", c.R("id"));
                if (activity == null)
                {
                    return c.Refuse(404, "No such activity.");
                }
                Json.Patch(activity, c.Body);
                RollUp(c, activity);
                return Views.Activity(c, activity);
            });
            r.Get("/api/Activities/MiniDashboard", Wrap.Result, MiniDashboard);
            r.Get("/api/Activities/{id:guid}/Notifications", Wrap.Result, c => Json.Page(c.Db.Where("Notifications", "ActivityId", c.R("id"))
                .OrderByDescending(n => n.Date("DateTime")).Select(n => Notification(c, n)), c.QInt("page", 1), c.QInt("size", 0)));
            r.Get("/api/Activities/WhatHappening", Wrap.Result, c => Json.Arr(PlannedAssetsOf(c, c.QId("projectId")).Select(pa => Happening(c, pa, false))));
            r.Post("/api/Notifications/Notify", Wrap.Result, Notify);

            foreach (var kind in Views.FlashKinds)
            {
                r.Post("/api/Flashes/" + kind.Key, Wrap.Result, c => PostFlash(c, kind.Value));
            }
            r.Get("/api/Flashes", Wrap.Result, c => Json.Page(Flashes(c).Select(f => Views.Flash(c, f))
                .Where(f => f.Matches(c.Q("searchText"), "Number", "Title", "Name", "Tag", "ShortName", "Observations")), c.QInt("page", 1), c.QInt("size", 0)));
            r.Get("/api/Flashes/SlaOpenCurrentUser", Wrap.Result, c => Json.Arr(Views.ProjectsOf(c, c.UserId)
                .SelectMany(p => c.Db.Where("Flashes", "ProjectId", p.Id("ProjectId"))).Where(f => f.Int("FlashTypeId") == 2 && Views.IsOpen(c, f)).Select(f => SlaItem(c, f))));
            r.Get("/api/Flashes/RerByPartId/{assetId:guid}", Wrap.Result, c => Json.Copy(c.Db["Flashes"]
                .Where(f => f.Int("FlashTypeId") == 1 && (f.Id("PartId") == c.R("assetId") || f.Id("EquipmentId") == c.R("assetId"))).OrderBy(f => f.Date("Date")).LastOrDefault()));
            r.Get("/api/Flashes/{id:guid}/FlashType/{type:int}", Wrap.Result, c =>
            {
                var flash = c.Db.Find("Flashes", "FlashId", c.R("id"));
                return flash == null || flash.Int("FlashTypeId") != c.RInt("type") ? c.Refuse(404, "No such flash.") : Views.Flash(c, flash);
            });
            r.Get("/api/Flashes/ConsolidateReport", Wrap.Result, c => new JsonObject
            {
                ["Report"] = Convert.ToBase64String(Pdf.Build($"Consolidated report - {c.Db.Find("Projects", "ProjectId", c.QId("projectId"))?.Str("ProjectName")}",
                    Flashes(c).Select(f => Views.Flash(c, f)).Select(f => $"{f.Str("ShortName")} {f.Str("Number")}  {f.Date("Date"):yyyy-MM-dd}  {f.Str("Tag")} {f.Str("PartName")}  {f.Str("Title")}  {(f.Flag("IsOpen") ? "open" : "closed")}")))
            });
            r.Get("/api/Flashes/FlashPdf", Wrap.Result, c =>
            {
                var flash = c.Db.Find("Flashes", "FlashId", c.QId("flashId"));
                if (flash == null)
                {
                    return c.Refuse(404, "No such flash.");
                }
                var f = Views.Flash(c, flash);
                var lines = new[] { "Date", "Tag", "Name", "PartName", "Observations", "Evaluation", "Comments", "Conclusions", "Recommendations", "InspectionProgress" }
                    .Where(k => !string.IsNullOrEmpty(f.Str(k))).Select(k => $"{k}: {f.Str(k)}");
                return new JsonObject
                {
                    ["FileId"] = f.Str("FlashId"), ["Name"] = $"{f.Str("ShortName")}-{f.Str("Number")}.pdf", ["MimeType"] = "application/pdf", ["Entity"] = "Flash",
                    ["EntityId"] = f.Str("FlashId"), ["Data"] = Convert.ToBase64String(Pdf.Build($"{f.Str("ShortName")} {f.Str("Number")} - {f.Str("Title")}", lines))
                };
            });

            r.Post("/api/FavoriteAsset/MarkAssetAsFavorite", Wrap.Result, c =>
            {
                var body = Views.Obj(c.Body);
                body["UserId"] = c.UserId.ToString();
                return Json.Copy(c.Db["FavoriteAssets"].FirstOrDefault(f => f.Id("UserId") == c.UserId && f.Id("AssetId") == body.Id("AssetId") && f.Id("ProjectId") == body.Id("ProjectId"))
                    ?? c.Db.Add("FavoriteAssets", "FavoriteAssetId", body));
            });
            r.Post("/api/FavoriteAsset/{id:guid}/DeleteAssetAsFavorite", Wrap.Result, c => c.Db["FavoriteAssets"].RemoveAll(f => f.Id("FavoriteAssetId") == c.R("id")) > 0);
            r.Post("/api/PlannedAssets/MarkPlannedAssetAsFavorite", Wrap.Result, c =>
            {
                var body = Views.Obj(c.Body);
                body["UserId"] = c.UserId.ToString();
                return Json.Copy(c.Db.Add("FavoriteActivities", "FavoriteActivityId", body));
            });
            r.Post("/api/PlannedAssets/DeleteFavoritePlannedAsset", Wrap.Result, c => c.Db["FavoriteActivities"]
                .RemoveAll(f => f.Id("FavoriteActivityId") == c.Body.Id("FavoriteActivityId") && f.Id("UserId") == c.UserId) > 0);
            r.Post("/api/Draft", Wrap.Result, c =>
            {
                var body = Views.Obj(c.Body);
                body["UserId"] = c.UserId.ToString();
                body.Remove("Files");
                return Json.Copy(c.Db.Add("Drafts", "DraftId", body));
            });

            r.Get("/api/PlannedAssets/{projectId:guid}/PlannedAssetEquipment", Wrap.Result, c => Json.Page(PlannedAssetsOf(c, c.R("projectId"))
                .Select(pa => Views.PlannedAsset(c, pa))
                .Where(pa => pa.Matches(c.Q("searchText"), "Name", "Tag") && (!c.Q("onlyFavorites").Equals("true", StringComparison.OrdinalIgnoreCase) || pa.Flag("FavoritesAsset"))),
                c.QInt("page", 1), c.QInt("size", 0)));
            r.Post("/api/PlannedAssets/WithFavorites", Wrap.Result, c => Json.Page(PlannedAssetsOf(c, c.Body.Id("ProjectId")).Select(pa => Views.PlannedAsset(c, pa)), 1, 0));
            r.Post("/api/PlannedAssets/{id:guid}/Stop", Wrap.Result, c => Stop(c, true));
            r.Post("/api/PlannedAssets/{id:guid}/UnStop", Wrap.Result, c => Stop(c, false));
            r.Get("/api/PlannedAssets/{projectId:guid}/PlannedAssetsLight", Wrap.Result, c => new JsonArray(PlannedAssetsOf(c, c.R("projectId")).Select(pa =>
            {
                var light = Views.PlannedAsset(c, pa);
                light.Remove("Parts");
                light.Remove("Models");
                return (JsonNode)light;
            }).ToArray()));
            r.Get("/api/PlannedAssets/Project/{projectId:guid}/Equipment/{assetId:guid}/AssetOffline", Wrap.Result, c =>
            {
                var pa = PlannedAssetsOf(c, c.R("projectId")).FirstOrDefault(p => p.Id("AssetId") == c.R("assetId"));
                var parts = Views.PartList(c, c.Db.Find("Equipments", "AssetId", c.R("assetId")) ?? Json.Obj(), pa?.Id("PlannedAssetId"));
                foreach (var part in parts)
                {
                    part["ProjectId"] = c.R("projectId").ToString();
                    // A top-level part's parent is the equipment: the device rebuilds the tree from there.
                    part["ParentPartId"] ??= c.R("assetId").ToString();
                }
                return parts;
            });

            r.Get("/api/Meetings/MyCommitments", Wrap.Result, c => Json.Page(c.Db["Commitments"]
                .Where(cm => cm.Id("ResponsibleId") == c.UserId && c.QId("projectId").Is(cm.Id("ProjectId")) && cm.Matches(c.Q("searchText"), "Description", "Note"))
                .OrderBy(cm => cm.Date("DateTime")).Select(cm => Commitment(c, cm)), c.QInt("page", 1), c.QInt("size", 0)));
            r.Get("/api/Meetings/{id:guid}", Wrap.Result, c =>
            {
                var meeting = Views.Obj(c.Db.Find("Meetings", "MeetingId", c.R("id")));
                meeting["Commitments"] = Json.Arr(c.Db.Where("Commitments", "MeetingId", c.R("id")).Select(cm => Commitment(c, cm)));
                return meeting;
            });
            r.Post("/api/Meetings/Commitment/{id:guid}/AddCommitmentNote", Wrap.Result, c =>
            {
                var commitment = c.Db.Find("Commitments", "CommitmentId", c.R("id"));
                if (commitment == null)
                {
                    return c.Refuse(404, "No such commitment.");
                }
                var notes = commitment["Notes"] as JsonArray ?? (JsonArray)(commitment["Notes"] = new JsonArray());
                notes.Add(new JsonObject { ["Note"] = c.Body.Str("Note"), ["DateTime"] = Json.Now(), ["EmployeeId"] = c.UserId.ToString() });
                commitment["Note"] = c.Body.Str("Note");
                if (c.Body?["Progress"] != null)
                {
                    commitment["Progress"] = c.Body.Int("Progress");
                }
                return Commitment(c, commitment);
            });

            r.Get("/api/FlightInformations/ControlWorkGroupShiftsCurrentEmployee", Wrap.Result, MyShift);
            r.Get("/api/FlightInformations/Rer", Wrap.Result, RerControl);

            r.Post("/api/ProductionControls", Wrap.Result, c =>
            {
                var body = Views.Obj(c.Body);
                var files = body["Files"] as JsonArray ?? new JsonArray();
                body.Remove("Files");
                // The app sends no date of its own (a default one): the check is dated when it is stored.
                if (body.Date("Date") == DateTime.MinValue)
                {
                    body["Date"] = Json.Now();
                }
                var stored = c.Db.Add("ProductionControls", "ProductionControlId", body);
                if (!Views.FilesOf(c, stored.Id("ProductionControlId")).Any())
                {
                    foreach (var file in files.OfType<JsonObject>())
                    {
                        file["Entity"] = "ProductionControl";
                        file["EntityId"] = stored.Str("ProductionControlId");
                        CompanyRoutes.SaveFile(c, file);
                    }
                }
                return ProductionControl(c, stored);
            });
            r.Get("/api/ProductionControls", Wrap.Result, c => Json.Arr(c.Db["ProductionControls"]
                .Where(p => c.QId("projectId").Is(p.Id("ProjectId")) && c.QId("companyId").Is(p.Id("CompanyId")) && c.QId("areaId").Is(p.Id("AreaId")))
                .Select(p => ProductionControl(c, p))));
            r.Get("/api/ProductionControls/{id:guid}/Files", Wrap.Result, c => Json.Arr(Views.FilesOf(c, c.R("id")).Select(f => Views.File(c, f))));
        }

        public static IEnumerable<JsonObject> PlannedAssetsOf(Call c, Guid projectId) => c.Db["PlannedAssets"].Where(pa => projectId.Is(pa.Id("ProjectId")));

        private static IEnumerable<JsonObject> ActivitiesOf(Call c) => c.Db["Activities"].Where(a => c.QId("projectId").Is(a.Id("ProjectId")));

        /// <summary>
        /// A parent's progress follows the average of its children, up to the top level.
        /// </summary>
        private static void RollUp(Call c, JsonObject activity)
        {
            for (var parent = c.Db.Find("Activities", "ActivityId", activity.Id("ParentId")); parent != null; parent = c.Db.Find("Activities", "ActivityId", parent.Id("ParentId")))
            {
                parent["Progress"] = Math.Round(c.Db.Where("Activities", "ParentId", parent.Id("ActivityId")).Average(a => a.Num("Progress")), 1);
            }
        }

        /// <summary>
        /// A progress report on an activity: stored, and the activity takes its progress and
        /// status (with start and end times when it starts or reaches 100%).
        /// </summary>
        private static JsonNode Notify(Call c)
        {
            var body = Views.Obj(c.Body);
            if (body.Id("UserId") == Guid.Empty)
            {
                body["UserId"] = c.UserId.ToString();
            }
            // The app leaves DateTime at its default (year 1): the server stamps the report.
            if (!DateTime.TryParse(body.Str("DateTime"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var at) || at.Year < 2)
            {
                body["DateTime"] = Json.Now();
            }
            var notification = c.Db.Add("Notifications", "NotificationId", body);
            var activity = c.Db.Find("Activities", "ActivityId", notification.Id("ActivityId"));
            if (activity != null)
            {
                activity["Progress"] = notification.Num("Progress");
                activity["StatusId"] = notification.Int("StatusId");
                activity["RealStartDateTime"] ??= notification.Str("DateTime");
                if (notification.Num("Progress") >= 100)
                {
                    activity["RealEndDateTime"] = notification.Str("DateTime");
                }
                RollUp(c, activity);
            }
            return new JsonObject
            {
                ["NotificationId"] = notification.Str("NotificationId"), ["SyncId"] = notification.Str("SyncId"),
                ["Activity"] = activity == null ? null : Views.Activity(c, activity)
            };
        }

        private static JsonObject Notification(Call c, JsonNode notification)
        {
            var o = Views.Obj(notification);
            var user = c.Db.Employee(notification.Id("UserId"));
            o["User"] = Json.Copy(user);
            o["UserFullName"] = $"{user?.Str("EmployeeName")} {user?.Str("EmployeeSurname")}".Trim();
            o["Status"] = Views.Status(c, notification.Int("StatusId"));
            o["Activity"] = Json.Copy(c.Db.Find("Activities", "ActivityId", notification.Id("ActivityId")));
            o["HasFile"] = Views.FilesOf(c, notification.Id("NotificationId")).Any();
            return o;
        }

        private static JsonNode MiniDashboard(Call c)
        {
            var activities = ActivitiesOf(c).ToList();
            var top = activities.Where(a => a.Id("ParentId") == Guid.Empty).ToList();
            var rers = c.Db["Flashes"].Where(f => f.Int("FlashTypeId") == 1 && c.QId("projectId").Is(f.Id("ProjectId"))).ToList();
            return new JsonObject
            {
                ["InProgress"] = top.Count == 0 ? 0 : Math.Round(top.Average(a => a.Num("Progress")), 1),
                ["Pending"] = activities.Count(a => a.Num("Progress") == 0),
                ["Released"] = activities.Count(a => a.Num("Progress") >= 100),
                ["Scheduled"] = activities.Count,
                ["RerInformed"] = rers.Count,
                ["RerReleased"] = rers.Count(f => !Views.IsOpen(c, f)),
                ["RerRepaired"] = rers.Count(f => f.Num("InspectionProgress") >= 100)
            };
        }

        /// <summary>
        /// A planned asset's progress line (activities' "what is happening" and the geyser view).
        /// </summary>
        public static JsonObject Happening(Call c, JsonObject pa, bool geyser)
        {
            var equipment = c.Db.Find("Equipments", "AssetId", pa.Id("AssetId")) ?? Json.Obj();
            var type = Json.Copy(c.Db.Find("EquipmentTypes", "EquipmentTypeId", equipment.Id("EquipmentTypeId")));
            var o = new JsonObject
            {
                ["EquipmentId"] = equipment.Str("AssetId"), ["Name"] = equipment.Str("Name"), ["Tag"] = equipment.Str("Tag"),
                ["Area"] = Json.Copy(c.Db.Find("Areas", "AssetId", equipment.Id("AreaId"))), ["AreaId"] = equipment.Str("AreaId") ?? Guid.Empty.ToString(),
                ["Progress"] = pa.Num("Progress"), ["PlannedAsssetId"] = pa.Str("PlannedAssetId"), ["Status"] = Views.Status(c, pa.Int("StatusId"))
            };
            var rer = Views.FlashesOf(c, pa.Id("PlannedAssetId"), 1).Count();
            var sla = Views.FlashesOf(c, pa.Id("PlannedAssetId"), 2).Count();
            if (geyser)
            {
                o["EquipmentType"] = type;
                o["QuantityRer"] = rer;
                o["QuantitySla"] = sla;
                return o;
            }
            o["Family"] = type;
            o["FamilyId"] = equipment.Str("EquipmentTypeId");
            o["CountRer"] = rer;
            o["CountSla"] = sla;
            o["StatusId"] = pa.Int("StatusId");
            // How the planned asset's top activity reports progress (1 percentage, 2 milestone, 3 check).
            var progressType = c.Db.Where("Activities", "PlannedAssetId", pa.Id("PlannedAssetId")).FirstOrDefault(a => a.Id("ParentId") == Guid.Empty)?.Int("ProgressType") ?? 0;
            o["ProgressType"] = progressType < 1 || progressType > 3 ? null
                : new JsonObject { ["ProgressTypeId"] = progressType, ["ProgressName"] = new[] { "Porcentaje", "Hito", "Check" }[progressType - 1] };
            foreach (var key in new[] { "PlannedStartDateTime", "PlannedEndDateTime", "RealStartDateTime", "RealEndDateTime" })
            {
                o[key] = Json.Copy(pa[key]);
            }
            return o;
        }

        /// <summary>
        /// Stores a flash of the given type: its project and equipment come from its planned
        /// asset (or activity), its number follows the last of its type, a closing flash (CL)
        /// closes the one it names, and the project's people hear of it on the hub ("newFlash").
        /// </summary>
        private static JsonNode PostFlash(Call c, int type)
        {
            var body = Views.Obj(c.Body);
            body["FlashTypeId"] = type;
            var activity = c.Db.Find("Activities", "ActivityId", body.Id("ActivityId"));
            var pa = c.Db.Find("PlannedAssets", "PlannedAssetId", body.Id("PlannedAssetId")) ?? c.Db.Find("PlannedAssets", "PlannedAssetId", activity?.Id("PlannedAssetId") ?? Guid.Empty);
            if (pa != null)
            {
                body["PlannedAssetId"] = pa.Str("PlannedAssetId");
                body["EquipmentId"] = pa.Str("AssetId");
            }
            if (body.Id("ProjectId") == Guid.Empty && (pa ?? activity) != null)
            {
                body["ProjectId"] = (pa ?? activity).Str("ProjectId");
            }
            body["EmployeeId"] = c.UserId.ToString();
            body["Date"] = Json.Now();
            body["Number"] = c.Db["Flashes"].Where(f => f.Int("FlashTypeId") == type).Select(f => f.Int("Number")).DefaultIfEmpty(0).Max() + 1;
            var flash = c.Db.Add("Flashes", "FlashId", body);
            var closed = c.Db.Find("Flashes", "FlashId", flash.Id("ClosedFlashId"));
            if (type == 7 && closed != null)
            {
                closed["ClosedAt"] ??= flash.Str("Date");
            }
            var project = c.Db.Find("Projects", "ProjectId", flash.Id("ProjectId"));
            foreach (var employee in project?.Ids("EmployeeIds").Append(c.UserId).Distinct() ?? new[] { c.UserId })
            {
                c.Push("newFlash", new JsonObject { ["EmployeeId"] = employee.ToString(), ["ProjectId"] = flash.Str("ProjectId"), ["Id"] = flash.Str("FlashId") }, new[] { employee });
            }
            return Views.Flash(c, flash);
        }

        /// <summary>
        /// The flashes the query names: project, equipment (or planned asset, or part), a
        /// comma-separated list of types; Guid.Empty and an empty list mean all. Newest first.
        /// </summary>
        private static IEnumerable<JsonObject> Flashes(Call c)
        {
            var types = c.Q("flashTypeId").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(t => int.TryParse(t, out var n) ? n : -1).ToList();
            var equipmentId = c.QId("equipmentId");
            return c.Db["Flashes"].Where(f => c.QId("projectId").Is(f.Id("ProjectId")) && (types.Count == 0 || types.Contains(f.Int("FlashTypeId")))
                    && (equipmentId == Guid.Empty || new[] { f.Id("EquipmentId"), f.Id("PlannedAssetId"), f.Id("PartId") }.Contains(equipmentId)))
                .OrderByDescending(f => f.Date("Date"));
        }

        private static JsonNode SlaItem(Call c, JsonObject flash)
        {
            var f = Views.Flash(c, flash);
            var plannedAsset = c.Db.Find("PlannedAssets", "PlannedAssetId", flash.Id("PlannedAssetId"));
            return new JsonObject
            {
                ["FlashId"] = f.Str("FlashId"), ["Number"] = f.Str("Number"), ["Title"] = f.Str("Title"), ["EquipmentTag"] = f.Str("Tag"),
                ["EquipmentName"] = f.Str("Name"), ["PartName"] = f.Str("PartName"), ["Date"] = f.Str("Date"), ["Observation"] = f.Str("Observations"),
                ["PlannedAssetId"] = f.Str("PlannedAssetId"), ["PartId"] = f.Str("PartId"), ["IsSLA"] = true,
                ["PlannedStartDateTime"] = plannedAsset?.Str("PlannedStartDateTime"), ["PlannedEndDateTime"] = plannedAsset?.Str("PlannedEndDateTime"),
                ["FollowingAndControls"] = new JsonArray(c.Db["Flashes"].Where(fc => fc.Int("FlashTypeId") == 6 && fc.Id("FollowedFlashId") == flash.Id("FlashId")).Select(fc => (JsonNode)new JsonObject
                {
                    ["FlashId"] = fc.Str("FlashId"), ["FollowedFlashId"] = fc.Str("FollowedFlashId"), ["Number"] = fc.Str("Number"), ["Title"] = fc.Str("Title"),
                    ["Observations"] = fc.Str("Observations"), ["CreatedAt"] = fc.Str("Date")
                }).ToArray()),
                ["Attachments"] = Json.Arr(Views.FilesOf(c, flash.Id("FlashId")).Select(file => Views.File(c, file, false)))
            };
        }

        private static JsonNode Stop(Call c, bool stopped)
        {
            var pa = c.Db.Find("PlannedAssets", "PlannedAssetId", c.R("id"));
            if (pa != null)
            {
                pa["Stopped"] = stopped;
                pa["CloseShiftObservation"] = Json.Copy(c.Body?["CloseShiftObservation"]);
            }
            return pa != null;
        }

        private static JsonObject Commitment(Call c, JsonObject commitment)
        {
            var o = Views.Obj(commitment);
            var meeting = c.Db.Find("Meetings", "MeetingId", commitment.Id("MeetingId"));
            o["MeetingItem"] = Json.Copy(meeting?.List("MeetingItems").FirstOrDefault(i => i.Id("MeetingItemId") == commitment.Id("MeetingItemId")));
            o["ServiceProvider"] = Json.Copy(c.Db.Find("Companies", "CompanyId", commitment.Id("ServiceProviderId")));
            return o;
        }

        /// <summary>
        /// The signed-in employee's shift equipment for a project and contract: each with its
        /// planned asset, work shift (today, from its start to its end time) and favourite mark.
        /// </summary>
        private static JsonNode MyShift(Call c)
        {
            var projectId = c.QId("projectId");
            var result = new JsonArray();
            foreach (var shift in c.Db["Shifts"].Where(s => s.Ids("EmployeeIds").Contains(c.UserId) && projectId.Is(s.Id("ProjectId")) && c.QId("contractId").Is(s.Id("ContractId"))))
            {
                TimeSpan.TryParse(shift.Str("StartTime"), CultureInfo.InvariantCulture, out var start);
                TimeSpan.TryParse(shift.Str("EndTime"), CultureInfo.InvariantCulture, out var end);
                var startsAt = DateTime.Today.Add(start).ToString("yyyy-MM-ddTHH:mm:ss");
                var endsAt = DateTime.Today.Add(end < start ? end.Add(TimeSpan.FromDays(1)) : end).ToString("yyyy-MM-ddTHH:mm:ss");
                foreach (var assetId in shift.Ids("AssetIds"))
                {
                    var pa = PlannedAssetsOf(c, shift.Id("ProjectId")).FirstOrDefault(p => p.Id("AssetId") == assetId);
                    var equipment = Views.Equipment(c, c.Db.Find("Equipments", "AssetId", assetId) ?? Json.Obj(), pa?.Id("PlannedAssetId"));
                    var favourite = c.Db["FavoriteActivities"].FirstOrDefault(f => f.Id("AssetId") == assetId && f.Id("UserId") == c.UserId && f.Id("ProjectId") == shift.Id("ProjectId"));
                    equipment["PlannedAssetId"] = pa?.Str("PlannedAssetId") ?? Guid.Empty.ToString();
                    equipment["Progress"] = pa?.Num("Progress") ?? 0;
                    equipment["InitDate"] = startsAt;
                    equipment["WorkShift"] = new JsonObject { ["WorkShiftId"] = shift.Str("ShiftId"), ["WorkShiftName"] = shift.Str("WorkShiftName"), ["StartTime"] = startsAt, ["EndTime"] = endsAt };
                    equipment["FavoriteAssetId"] = favourite?.Str("FavoriteActivityId");
                    equipment["FavoritesAsset"] = favourite != null;
                    result.Add(equipment);
                }
            }
            return result;
        }

        /// <summary>
        /// The RER flashes of an equipment in a project, grouped by component (top-level part),
        /// each with its transmitter, release (the CL that closed it) and follow-ups (FC).
        /// </summary>
        private static JsonNode RerControl(Call c)
        {
            var rers = Flashes(c).Where(f => f.Int("FlashTypeId") == 1).ToList();
            var components = new JsonArray();
            foreach (var group in rers.GroupBy(f => Views.Component(c, f.Id("PartId")) ?? ""))
            {
                var top = Views.EquipmentOf(c, group.First().Id("PartId"))?.List("Parts").FirstOrDefault(p => p.Str("Name") == group.Key);
                components.Add(new JsonObject
                {
                    ["ComponentId"] = top?.Str("PartId") ?? Guid.Empty.ToString(), ["ComponentName"] = group.Key,
                    ["Rers"] = new JsonArray(group.Select(f => (JsonNode)Rer(c, f)).ToArray())
                });
            }
            return new JsonObject { ["Components"] = components };
        }

        private static JsonObject Rer(Call c, JsonObject flash)
        {
            var transmitter = c.Db.Employee(flash.Id("EmployeeId"));
            var release = c.Db["Flashes"].FirstOrDefault(f => f.Id("ClosedFlashId") == flash.Id("FlashId"));
            var releasedBy = c.Db.Employee(release?.Id("EmployeeId") ?? Guid.Empty);
            string Name(JsonNode e) => e == null ? null : $"{e.Str("EmployeeName")} {e.Str("EmployeeSurname")}";
            return new JsonObject
            {
                ["FlashId"] = flash.Str("FlashId"), ["FlashNumber"] = $"RER {flash.Str("Number")}", ["FlashDate"] = flash.Str("Date"),
                ["PartId"] = flash.Str("PartId"), ["PartName"] = Views.Part(c, flash.Id("PartId"))?.Str("Name"),
                ["TransmitterId"] = transmitter?.Str("EmployeeId"), ["TransmitterName"] = Name(transmitter),
                ["TransmitterCompany"] = c.Db.Find("Companies", "CompanyId", transmitter?.Id("CompanyId") ?? Guid.Empty)?.Str("CompanyName"),
                ["Description"] = flash.Str("Title") ?? flash.Str("Observations"), ["Progress"] = flash.Num("InspectionProgress"),
                ["CorrectiveAction"] = flash.Str("Recommendations"), ["IsReleased"] = release != null, ["ReleasedDate"] = release?.Str("Date"),
                ["ReleasedUser"] = release == null ? null : new JsonObject { ["Name"] = Name(releasedBy) }, ["ReleaseObservation"] = release?.Str("Observations"),
                ["Controls"] = new JsonArray(c.Db["Flashes"].Where(f => f.Int("FlashTypeId") == 6 && f.Id("FollowedFlashId") == flash.Id("FlashId"))
                    .Select(f => (JsonNode)new JsonObject { ["Date"] = f.Str("Date"), ["Description"] = f.Str("Observations"), ["ControlEquipmentRerId"] = f.Str("FlashId") }).ToArray())
            };
        }

        private static JsonObject ProductionControl(Call c, JsonObject control)
        {
            var o = Views.Obj(control);
            o["Unit"] = Json.Copy(c.Db["Units"].FirstOrDefault(u => u.Int("UnitId") == control.Int("UnitId")));
            o["UnionType"] = Json.Copy(c.Db.Find("Unions", "UnionTypeId", control.Id("UnionTypeId")));
            o["Material"] = Json.Copy(c.Db.Find("Materials", "MaterialId", control.Id("MaterialId")));
            o["Ambit"] = Json.Copy(c.Db.Find("ActivityTypes", "ActivityTypeId", control.Id("AmbitId")));
            var equipment = c.Db.Find("Equipments", "AssetId", control.Id("EquipmentId"));
            o["Equipment"] = new JsonObject { ["AssetId"] = control.Str("EquipmentId"), ["Name"] = equipment?.Str("Name"), ["Tag"] = equipment?.Str("Tag"),
                ["EquipmentTypeId"] = equipment?.Str("EquipmentTypeId"), ["EquipmentType"] = Json.Copy(c.Db.Find("EquipmentTypes", "EquipmentTypeId", equipment?.Id("EquipmentTypeId") ?? Guid.Empty)) };
            o["Files"] = Json.Arr(Views.FilesOf(c, control.Id("ProductionControlId")).Select(f => Views.File(c, f, false)));
            return o;
        }
    }
}
