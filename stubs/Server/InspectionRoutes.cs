// Stand-in for the platform API's inspection-plan, TML point, remaining-life, 3D model and
// singularity routes. The app reads them through the result wrapper, except the Views3D GET and
// DELETE and the singularity POST, which it reads plain.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace Selnerex.Mobile.Server
{
    /// <summary>
    /// Inspection plans (methods, TML points and their measurements), remaining life, 3D models,
    /// colour models, saved 3D views, sketches and singularities.
    /// </summary>
    public static class InspectionRoutes
    {
        /// <summary>
        /// Route prefix of the four plan routes below (ForApp, DetailForApp, DetailTreeForApp,
        /// Dashboard); PlannedAsset reads its projectId and equipmentId segments.
        /// </summary>
        private const string Plan = "/api/InspectionPlans/Project/{projectId:guid}/Equipment/{equipmentId:guid}";

        /// <summary>
        /// Registers every route on r: each handler turns a Call into a JSON node, and the Wrap
        /// argument chooses, per route, whether that node goes out in the result wrapper or plain.
        /// </summary>
        public static void Map(Routes r)
        {
            // Methods of one asset: AssetId must equal the assetId query value, while the
            // projectId query value is matched through Is; Method expands each one with its
            // inspection method, drafts and point counts.
            r.Get("/api/PlannedAssetMethod/ByAssetIdProjectId", Wrap.Result, c => Json.Arr(c.Db["PlannedAssetMethods"]
                .Where(m => m.Id("AssetId") == c.QId("assetId") && c.QId("projectId").Is(m.Id("ProjectId"))).Select(m => Method(c, m))));
            r.Get("/api/InspectionPlans/PlannedAssetMethod/{id:guid}", Wrap.Result, c =>
            {
                // Detail needs the stored method itself, so an unknown id answers 404 before any
                // cells or headers are built.
                var m = c.Db.Find("PlannedAssetMethods", "PlannedAssetMethodId", c.R("id"));
                return m == null ? c.Refuse(404, "No such planned asset method.") : Detail(c, m);
            });
            r.Post("/api/InspectionPlans/PlannedAssetMethod/{id:guid}/AddObservation", Wrap.Result, c =>
            {
                var body = Views.Obj(c.Body);
                // These three fields are set after the body is taken, so values the app sent under
                // the same names give way to the route id, the caller and the current time.
                body["PlannedAssetMethodId"] = c.R("id").ToString();
                body["EmployeeId"] = c.UserId.ToString();
                body["DateTime"] = Json.Now();
                return Json.Copy(c.Db.Add("Observations", "PlannedAssetMethodObservationId", body));
            });
            r.Get("/api/InspectionPlans/PlannedAssetMethod/{id:guid}/Attachments", Wrap.Result, c =>
            {
                var m = c.Db.Find("PlannedAssetMethods", "PlannedAssetMethodId", c.R("id"));
                // Files may belong to the method or to any of its drafts, so the owner list holds
                // every matching draft id plus the route id; an unknown method has no drafts and
                // leaves only the route id.
                var owners = Drafts(c, m).Select(d => d.Id("DraftId")).Append(c.R("id")).ToList();
                return Json.Arr(c.Db["Files"].Where(f => owners.Contains(f.Id("EntityId"))).Select(f => Views.File(c, f, false)));
            });
            r.Post("/api/InspectionPlans/SetMeasurementEquipmentParameterPlannedTml", Wrap.Result, c =>
            {
                // The PlannedTml sits inside a method record, so the matching one is looked up
                // across all methods by PlannedTmlId.
                var tml = c.Db["PlannedAssetMethods"].Select(m => m["PlannedTml"] as JsonObject).FirstOrDefault(t => t != null && t.Id("PlannedTmlId") == c.Body.Id("PlannedTmlId"));
                // Only body fields whose names start with Measurement or Transducer are copied; a
                // missing body gives an empty list, and the answer is false when no PlannedTml
                // matched.
                foreach (var field in c.Body?.AsObject().Where(f => f.Key.StartsWith("Measurement") || f.Key.StartsWith("Transducer")).ToList() ?? new())
                {
                    if (tml != null)
                    {
                        tml[field.Key] = Json.Copy(field.Value);
                    }
                }
                return tml != null;
            });
            // Measure finds or creates the point's event in its method's project; this callback
            // then writes the value, the no-access and baseline flags and the responsible ids from
            // the body.
            r.Post("/api/InspectionPlans/SetTmlPointValue/{id:guid}", Wrap.Result, c => Measure(c, e =>
            {
                e["Value"] = c.Body.Num("Value");
                e["NoAccess"] = c.Body.Flag("IsNoAcces");
                e["IsBaseline"] = c.Body.Flag("IsBaseline");
                e["ResponsibleIds"] = Json.Copy(c.Body?["ResponsibleIds"]);
            }));
            r.Patch("/api/InspectionPlans/TmlPoint/{id:guid}", Wrap.Result, c => Measure(c, e =>
            {
                // The app patches "/Value" and "/PointStatus" (a TmlPointStatus name or number).
                Json.Patch(e, c.Body);
                // PointStatus is not kept on the event: it becomes NoAccess, true for "3" or
                // "NoAccess" (ignoring letter case) and false for any other status such as "2";
                // without a patched status, NoAccess keeps its value.
                var status = e.Str("PointStatus");
                e.Remove("PointStatus");
                if (status != null)
                {
                    e["NoAccess"] = status == "3" || status.Equals("NoAccess", StringComparison.OrdinalIgnoreCase);
                }
            }));

            // One object per method of the planned asset: Cells hold the current values in the
            // method's project, PreviousMeasurements the latest value from another project for the
            // points that have one; a method without PlannedTml gets no points and a null
            // PlannedTml.
            r.Get("/api/PlannedAssets/Project/{projectId:guid}/Equipment/{equipmentId:guid}/AssetMethodOffline", Wrap.Result, c => new JsonArray(MethodsOf(c, PlannedAsset(c)).Select(m =>
            {
                var detail = Detail(c, m);
                var points = m["PlannedTml"] == null ? new List<JsonObject>() : PointsOf(c, m).ToList();
                return (JsonNode)new JsonObject
                {
                    ["PlannedAssetMethodId"] = m.Str("PlannedAssetMethodId"), ["AssetId"] = m.Str("AssetId"), ["ProjectId"] = m.Str("ProjectId"), ["IsPlanned"] = m.Flag("IsPlanned"),
                    ["InspectionMethod"] = Views.Method(c, m.Int("InspectionMethodId")),
                    ["Cells"] = new JsonArray(points.Select(p => (JsonNode)TmlPoint(p, EventIn(c, p, m.Id("ProjectId")), m)).ToArray()),
                    ["PreviousMeasurements"] = new JsonArray(points.Select(p => (p, e: Previous(c, p, m))).Where(x => x.e != null).Select(x => (JsonNode)TmlPoint(x.p, x.e, m)).ToArray()),
                    ["ColHeaders"] = Json.Copy(detail["ColHeaders"]), ["RowHeaders"] = Json.Copy(detail["RowHeaders"]), ["Coverage"] = Json.Copy(m["Coverage"]), ["Drafts"] = Json.Copy(detail["Drafts"]),
                    ["PlannedTml"] = m["PlannedTml"] == null ? null : new JsonObject { ["rows"] = m["PlannedTml"].Int("Rows"), ["cols"] = m["PlannedTml"].Int("Cols"), ["plannedTmlId"] = m["PlannedTml"].Str("PlannedTmlId") }
                };
            }).ToArray()));
            r.Get(Plan + "/ForApp", Wrap.Result, c =>
            {
                var pa = PlannedAsset(c);
                if (pa == null)
                {
                    return c.Refuse(404, "No such planned asset.");
                }
                // The plan's figures (InspectionPlanMobile), counted from its methods and flashes.
                var methods = MethodsOf(c, pa).ToList();
                var accomplished = methods.Count(m => Accomplished(c, m));
                // Pending is whatever is not accomplished: 5 methods with 3 accomplished give
                // Programmed 5, Accomplished 3, Pending 2. RerNumber and SlaNumber count the
                // planned asset's flashes of types 1 and 2.
                return new JsonObject
                {
                    ["PlannedAssetId"] = pa.Str("PlannedAssetId"), ["Programmed"] = methods.Count, ["Accomplished"] = accomplished, ["Pending"] = methods.Count - accomplished,
                    ["RerNumber"] = Views.FlashesOf(c, pa.Id("PlannedAssetId"), 1).Count(), ["SlaNumber"] = Views.FlashesOf(c, pa.Id("PlannedAssetId"), 2).Count(),
                    ["Stopped"] = pa.Flag("Stopped"), ["CloseShiftObservation"] = Json.Copy(pa["CloseShiftObservation"] as JsonArray) ?? new JsonArray()
                };
            });
            // One ShiftDetail per method in the order MethodsOf yields them; an unknown planned
            // asset gives an empty array.
            r.Get(Plan + "/DetailForApp", Wrap.Result, c => Json.Arr(MethodsOf(c, PlannedAsset(c)).Select(m => ShiftDetail(c, m))));
            r.Get(Plan + "/DetailTreeForApp", Wrap.Result, c =>
            {
                var pa = PlannedAsset(c);
                // A missing equipment becomes an empty object, so TreeNode still gets a root to
                // build on.
                var equipment = c.Db.Find("Equipments", "AssetId", c.R("equipmentId")) ?? Json.Obj();
                // The root is keyed by AssetId and has no parent; TreeNode switches to PartId for
                // every node below it.
                return new JsonArray(TreeNode(c, pa, equipment, "AssetId", null, MethodsOf(c, pa).ToList()));
            });
            r.Get(Plan + "/Dashboard", Wrap.Result, Dashboard);
            // Only methods with a PlannedTml have points to show; Visor gets no simulation, so the
            // values are the current ones in each method's project.
            r.Get("/api/InspectionPlans/Project/{projectId:guid}/Asset/{equipmentId:guid}/TmlPoint3D", Wrap.Result, c =>
                new JsonArray(MethodsOf(c, PlannedAsset(c)).Where(m => m["PlannedTml"] != null).Select(m => (JsonNode)Visor(c, m, null)).ToArray()));
            r.Get("/api/InspectionPlans/Project/{projectId:guid}/WhatHappening", Wrap.Result, c => Json.Arr(PlatformRoutes.PlannedAssetsOf(c, c.R("projectId"))
                .Select(pa => PlatformRoutes.Happening(c, pa, true))));

            r.Get("/api/Models3D/{id:guid}", Wrap.Result, c => Views.Models(c, c.R("id")));
            r.Get("/api/Models3D/Equipment/{id:guid}", Wrap.Result, c =>
            {
                var equipment = c.Db.Find("Equipments", "AssetId", c.R("id"));
                return equipment == null ? c.Refuse(404, "No such equipment.") : Views.Equipment(c, equipment);
            });
            // The equipment-only route passes Guid.Empty as the project, and the plain asset route
            // passes type 0, which ColorModels treats as any type.
            r.Get("/api/ColorModel3D/Equipment/{assetId:guid}/Type/{type:int}", Wrap.Result, c => ColorModels(c, Guid.Empty, c.RInt("type")));
            r.Get("/api/ColorModel3D/Project/{projectId:guid}/Asset/{assetId:guid}/type/{type:int}", Wrap.Result, c => ColorModels(c, c.R("projectId"), c.RInt("type")));
            r.Get("/api/ColorModel3D/Asset/{assetId:guid}", Wrap.Result, c => ColorModels(c, Guid.Empty, 0));
            // Saved views are stored with camelCase keys (projectId, assetId, order) and are
            // listed by their order value.
            r.Get("/api/Views3D/Project/{projectId:guid}/Asset/{assetId:guid}", Wrap.Result, c => Json.Arr(c.Db["Views3D"]
                .Where(v => v.Id("projectId") == c.R("projectId") && v.Id("assetId") == c.R("assetId")).OrderBy(v => v.Int("order"))));
            r.Post("/api/Views3D", Wrap.Result, c => Json.Copy(c.Db.Add("Views3D", "view3dId", c.Body)));
            r.Delete("/api/Views3D/{id:guid}", Wrap.Plain, c =>
            {
                var view = c.Db.Find("Views3D", "view3dId", c.R("id"));
                c.Db["Views3D"].Remove(view);
                return view;
            });

            r.Get("/api/Sketchs/Asset/{assetId:guid}", Wrap.Result, c => new JsonArray(Sketches(c, c.R("assetId")).ToArray()));
            // With create false, a read stores nothing; when no singularity matches, Singularity
            // builds an empty one from the route and query values.
            r.Get("/api/Singularities/Asset/{assetId:guid}/Project/{projectId:guid}", Wrap.Result, c =>
                Singularity(c, FindSingularity(c, c.R("assetId"), c.R("projectId"), c.QInt("inspectionMethodId", 0), false)));
            r.Post("/api/Singularities", Wrap.Plain, CreateSingularity);
            r.Post("/api/Singularities/SetStatus", Wrap.Result, c =>
            {
                // SingularityIds holds discontinuity ids: every mark carrying one of them, in any
                // singularity, gets the body's Status, and the answer tells whether any matched.
                var ids = c.Body.Ids("SingularityIds").ToList();
                var marks = c.Db["Singularities"].SelectMany(s => s.List("Discontinuities")).Where(d => ids.Contains(d.Id("DiscontinuityId"))).ToList();
                marks.ForEach(d => d["Status"] = c.Body.Int("Status"));
                return marks.Count > 0;
            });
            // Both photo routes share AddPhoto and differ only in the field the stored file goes
            // to.
            r.Post("/api/Singularities/AddRealPhotoMarks", Wrap.Result, c => AddPhoto(c, "FileRealPhotoMarks"));
            r.Post("/api/Singularities/AddRealPhotoRelease", Wrap.Result, c => AddPhoto(c, "FileRealPhotoRelease"));
            r.Post("/api/Singularities/AddImageMarks", Wrap.Result, c =>
            {
                // The body's SingularityId is compared with DiscontinuityId, so this route targets
                // one mark, not a whole singularity.
                var mark = c.Db["Singularities"].SelectMany(s => s.List("Discontinuities")).FirstOrDefault(d => d.Id("DiscontinuityId") == c.Body.Id("SingularityId"));
                if (mark != null)
                {
                    // The image is stored as a file owned by the mark, under the Discontinuity
                    // entity.
                    mark["RealImage"] = StoreFile(c, c.Body?["Image"], "Discontinuity", mark.Id("DiscontinuityId"));
                }
                return mark != null;
            });
            r.Get("/api/Singularities/Equipment/{assetId:guid}/Project/{projectId:guid}/OfflineData", Wrap.Result, c =>
            {
                var equipment = c.Db.Find("Equipments", "AssetId", c.R("assetId")) ?? Json.Obj();
                // The equipment's own id comes first, then its parts' ids, so the equipment's
                // singularities come before those of its parts in Parts.
                var assets = Views.Parts(equipment).Select(p => p.Part.Id("PartId")).Prepend(c.R("assetId")).ToList();
                return new JsonObject
                {
                    ["EquipmentName"] = equipment.Str("Name"),
                    ["Parts"] = new JsonArray(assets.SelectMany(a => c.Db["Singularities"].Where(s => s.Id("AssetId") == a && s.Id("ProjectId") == c.R("projectId")))
                        .Select(s => (JsonNode)Singularity(c, s)).ToArray())
                };
            });

            r.Get("/api/RemainingLife/TmlPoint/{id:guid}", Wrap.Result, PointLife);
            r.Get("/api/RemainingLife/TmlPoint/{id:guid}/MeasurementEvent", Wrap.Result, c => Projects(c, Events(c, c.R("id"))));
            // All measurement events of every TML point on the equipment feed Projects, which
            // keeps each project once, ordered by InitDate.
            r.Get("/api/RemainingLife/Equipment/{id:guid}/MeasurementEvent", Wrap.Result, c => Projects(c, c.Db["TmlPoints"]
                .Where(p => p.Id("EquipmentId") == c.R("id")).SelectMany(p => Events(c, p.Id("TmlPointId")))));
            r.Get("/api/RemainingLife/MonthTmlPoint", Wrap.Result, MonthLife);
            r.Post("/api/RemainingLife/RemainingLife3dPoints", Wrap.Result, c =>
            {
                var equipmentId = c.Body.Id("AssetId");
                // The body names a project and an equipment; when no planned asset matches,
                // MethodsOf gets null and Points is an empty array.
                var pa = PlatformRoutes.PlannedAssetsOf(c, c.Body.Id("ProjectId")).FirstOrDefault(p => p.Id("AssetId") == equipmentId);
                return new JsonObject
                {
                    ["Points"] = new JsonArray(MethodsOf(c, pa).Where(m => m["PlannedTml"] != null).Select(m => (JsonNode)Visor(c, m, c.Body)).ToArray()),
                    ["ProjectInit"] = Json.Copy(c.Db.Find("Projects", "ProjectId", c.Body.Id("ProjectIdInit"))),
                    ["ProjectEnd"] = Json.Copy(c.Db.Find("Projects", "ProjectId", c.Body.Id("ProjectIdEnd")))
                };
            });
            r.Post("/api/RemainingLife/RemainingLife3dPointReport", Wrap.Result, c =>
            {
                // Ids without a stored point are skipped; each found point gives one line such as
                // "P1 (3,2): last 9.4 mm, TCL 0.05 mm/month, cut " followed by year and month,
                // with "-" for a missing figure and nothing after "cut" when Life gives no date.
                var lines = c.Body.Ids("TmlPointIds").Select(id => c.Db.Find("TmlPoints", "TmlPointId", id)).Where(p => p != null).Select(p =>
                {
                    var life = Life(c, p, Guid.Empty, Guid.Empty);
                    return $"{p.Str("Name")} ({p.Str("Col")},{p.Str("Row")}): last {Num(life.Last)} mm, TCL {Num(life.Tcl)} mm/month, cut {life.Cut:yyyy-MM}";
                });
                // The PDF passes through Views.Obj and CompanyRoutes.SaveFile as a base64 Data
                // field, like a file the app uploads; the route answers what SaveFile returns.
                var report = Views.Obj(new JsonObject
                {
                    ["Name"] = "remaining-life.pdf", ["MimeType"] = "application/pdf", ["Entity"] = "Report", ["App"] = 8,
                    ["Data"] = Convert.ToBase64String(Pdf.Build("Remaining life of TML points", lines))
                });
                return CompanyRoutes.SaveFile(c, report);
            });
        }

        /// <summary>
        /// Corrosion rates are in mm a month (as the app labels them, "mm/month").
        /// </summary>
        private const double DaysAMonth = 365.25 / 12;

        /// <summary>
        /// Invariant culture with up to two decimals: 9.456 gives "9.46", 9.5 gives "9.5", null
        /// gives "-".
        /// </summary>
        private static string Num(double? v) => v?.ToString("0.##", CultureInfo.InvariantCulture) ?? "-";

        /// <summary>
        /// The first planned asset of the route's project whose AssetId equals the route's
        /// equipmentId, or null when there is none.
        /// </summary>
        private static JsonObject PlannedAsset(Call c) =>
            PlatformRoutes.PlannedAssetsOf(c, c.R("projectId")).FirstOrDefault(pa => pa.Id("AssetId") == c.R("equipmentId"));

        /// <summary>
        /// A null planned asset gives an empty sequence, so the routes that skip the 404 check
        /// answer empty lists.
        /// </summary>
        private static IEnumerable<JsonObject> MethodsOf(Call c, JsonNode pa) =>
            pa == null ? Enumerable.Empty<JsonObject>() : c.Db.Where("PlannedAssetMethods", "PlannedAssetId", pa.Id("PlannedAssetId"));

        /// <summary>
        /// Drafts sent for a method: same planned asset and inspection method, on its asset (or on
        /// no part).
        /// </summary>
        private static IEnumerable<JsonObject> Drafts(Call c, JsonNode m) => m == null ? Enumerable.Empty<JsonObject>() : c.Db["Drafts"].Where(d =>
            d.Id("PlannedAssetId") == m.Id("PlannedAssetId") && d.Int("InspectionMethodId") == m.Int("InspectionMethodId") && (d.Id("PartId") == m.Id("AssetId") || d.Id("PartId") == Guid.Empty));

        /// <summary>
        /// Points of the method's PlannedTml, ordered by Row and then Col; this order sets the
        /// index Visor gives each point. Most callers check for a PlannedTml first, and Visor's
        /// callers pass only methods that have one.
        /// </summary>
        private static IEnumerable<JsonObject> PointsOf(Call c, JsonNode m) =>
            c.Db.Where("TmlPoints", "PlannedTmlId", m["PlannedTml"].Id("PlannedTmlId")).OrderBy(p => p.Int("Row")).ThenBy(p => p.Int("Col"));

        /// <summary>
        /// A point's measurements, oldest first.
        /// </summary>
        private static List<JsonObject> Events(Call c, Guid pointId) => c.Db.Where("MeasurementEvents", "TmlPointId", pointId).OrderBy(e => e.Date("Date")).ToList();

        /// <summary>
        /// Events come oldest first, so this is the latest measurement of the point in the given
        /// project, or null when there is none.
        /// </summary>
        private static JsonObject EventIn(Call c, JsonNode point, Guid projectId) => Events(c, point.Id("TmlPointId")).LastOrDefault(e => e.Id("ProjectId") == projectId);

        /// <summary>
        /// Nominals of the first method whose PlannedTml id equals the point's; null when no method
        /// is found.
        /// </summary>
        private static JsonNode Nominals(Call c, JsonNode point) =>
            c.Db["PlannedAssetMethods"].FirstOrDefault(m => m["PlannedTml"].Id("PlannedTmlId") == point.Id("PlannedTmlId"))?["Nominals"];

        /// <summary>
        /// Red at or below the minimum, amber at or below the alert, green above; grey unmeasured.
        /// </summary>
        private static string Colour(JsonNode nominals, double? value) =>
            value == null ? "#9E9E9E" : value <= nominals.Num("Min") ? "#E53935" : value <= nominals.Num("Alert") ? "#FFB300" : "#43A047";

        /// <summary>
        /// 1 when the point has no event in the project, 3 when that event is flagged NoAccess,
        /// otherwise 2.
        /// </summary>
        private static int PointStatus(JsonNode e) => e == null ? 1 : e.Flag("NoAccess") ? 3 : 2;

        /// <summary>
        /// The thickness to use, or null when there is no event, the point was not accessible or no
        /// value was written; Colour shows null as grey, and Life leaves such events out.
        /// </summary>
        private static double? Value(JsonNode e) => e == null || e.Flag("NoAccess") || e["Value"] == null ? null : e.Num("Value");

        /// <summary>
        /// A grid cell as the method detail lists it: Value is invariant text (9.5 gives "9.5" in
        /// any culture), and the method id goes under PlannedAssetMethodDetailId.
        /// </summary>
        private static JsonObject Cell(Call c, JsonNode point, JsonNode e, Guid methodId) => new JsonObject
        {
            ["Col"] = point.Int("Col"), ["Row"] = point.Int("Row"), ["Value"] = Value(e)?.ToString(CultureInfo.InvariantCulture),
            ["TmlPointId"] = point.Str("TmlPointId"), ["PlannedTmlId"] = point.Str("PlannedTmlId"), ["PlannedAssetMethodDetailId"] = methodId.ToString(),
            ["PointStatus"] = PointStatus(e), ["X3d"] = point.Num("X3d"), ["Y3d"] = point.Num("Y3d"), ["Z3d"] = point.Num("Z3d"), ["Type"] = "TML",
            ["Observation"] = e.Str("Observation"), ["YearMeasurement"] = e.Str("Date")
        };

        /// <summary>
        /// Records a measurement of a TML point in its method's project (one per project), and
        /// sends the point to hub clients ("measurementTmlPoint"); answers the point's cell.
        /// </summary>
        private static JsonNode Measure(Call c, Action<JsonObject> change)
        {
            var point = c.Db.Find("TmlPoints", "TmlPointId", c.R("id"));
            // The point's method is the first whose PlannedTml id matches; without one there is no
            // project to file the measurement in, so such a point answers 404 as well.
            var method = point == null ? null : c.Db["PlannedAssetMethods"].FirstOrDefault(m => m["PlannedTml"].Id("PlannedTmlId") == point.Id("PlannedTmlId"));
            if (method == null)
            {
                return c.Refuse(404, "No such TML point.");
            }
            // At most one event per point and project is written here: the latest one in the
            // method's project is reused, otherwise a new one is added.
            var e = EventIn(c, point, method.Id("ProjectId")) ?? c.Db.Add("MeasurementEvents", "MeasurementEventId", new JsonObject
            {
                ["TmlPointId"] = point.Str("TmlPointId"), ["ProjectId"] = method.Str("ProjectId")
            });
            // Date and employee are set after the callback, so a patch or body can't overwrite
            // them.
            change(e);
            e["Date"] = Json.Now();
            e["EmployeeId"] = c.UserId.ToString();
            // The hub message is built after the change, so its value, status and colour are the
            // new ones.
            var message = TmlPoint(point, e, method);
            // The viewer (View3dPage.OnUpdatePoint) reads the point's grid place, value and colour as text.
            message["Point"] = new JsonObject
            {
                ["TmlPointId"] = point.Str("TmlPointId"), ["PlannedTmlId"] = point.Str("PlannedTmlId"), ["AssetId"] = point.Str("AssetId"),
                ["Col"] = point.Int("Col").ToString(), ["Row"] = point.Int("Row").ToString(), ["Value"] = Value(e)?.ToString(CultureInfo.InvariantCulture), ["Color"] = message.Str("color"),
                ["X3d"] = point.Num("X3d"), ["Y3d"] = point.Num("Y3d"), ["Z3d"] = point.Num("Z3d"), ["YearMeasurement"] = e.Str("Date")
            };
            c.Push("measurementTmlPoint", message);
            // The app's reply is the grid cell, not the hub message.
            return Cell(c, point, e, method.Id("PlannedAssetMethodId"));
        }

        /// <summary>
        /// A point and its measurement as the app's TMLPoint (the hub message and offline data).
        /// </summary>
        private static JsonObject TmlPoint(JsonNode point, JsonNode e, JsonNode method) => new JsonObject
        {
            ["tmlPointId"] = point.Str("TmlPointId"), ["col"] = point.Int("Col"), ["row"] = point.Int("Row"), ["value"] = Value(e), ["pointStatus"] = PointStatus(e),
            ["x3d"] = point.Num("X3d"), ["y3d"] = point.Num("Y3d"), ["z3d"] = point.Num("Z3d"), ["assetId"] = point.Str("AssetId"),
            ["color"] = Colour(method["Nominals"], Value(e)), ["yearMeasurement"] = e.Str("Date"), ["ProjectId"] = method.Str("ProjectId"), ["EquipmentId"] = point.Str("EquipmentId")
        };

        /// <summary>
        /// The latest measurement of the point made in a project other than the method's, or null;
        /// it feeds PreviousMeasurements.
        /// </summary>
        private static JsonObject Previous(Call c, JsonNode point, JsonNode m) => Events(c, point.Id("TmlPointId")).LastOrDefault(e => e.Id("ProjectId") != m.Id("ProjectId"));

        /// <summary>
        /// The method through Views.Obj, plus its inspection method, drafts and point counts; a
        /// method without PlannedTml counts 0 points.
        /// </summary>
        private static JsonObject Method(Call c, JsonObject m)
        {
            var o = Views.Obj(m);
            var points = m["PlannedTml"] == null ? new List<JsonObject>() : PointsOf(c, m).ToList();
            o["InspectionMethod"] = Views.Method(c, m.Int("InspectionMethodId"));
            o["Drafts"] = Json.Arr(Drafts(c, m));
            o["PointPlanned"] = points.Count;
            // Status 2 and status 3 both count, so a no-access point counts as measured: 12
            // points, of which 10 have values and 1 is no access, give PointMeasured 11.
            o["PointMeasured"] = points.Count(p => PointStatus(EventIn(c, p, m.Id("ProjectId"))) != 1);
            return o;
        }

        /// <summary>
        /// A method is accomplished when a draft was sent for it or, with TML points, when all
        /// of them were measured.
        /// </summary>
        private static bool Accomplished(Call c, JsonObject m)
        {
            var method = Method(c, m);
            // With 12 points and PointMeasured 12 the method is done; a method with PointPlanned 0
            // is done only through a draft.
            return Drafts(c, m).Any() || (method.Int("PointPlanned") > 0 && method.Int("PointPlanned") == method.Int("PointMeasured"));
        }

        private static JsonObject Detail(Call c, JsonObject m)
        {
            // tml may be null; Cells and PreviousMeasurements are then empty and PlannedTml is
            // null.
            var tml = m["PlannedTml"];
            var points = tml == null ? new List<JsonObject>() : PointsOf(c, m).ToList();
            // Only points that have a measurement in another project take part in
            // PreviousMeasurements.
            var previous = points.Select(p => (p, e: Previous(c, p, m))).Where(x => x.e != null);
            var tmlOut = Views.Obj(tml);
            tmlOut["PlannedAssetMethodId"] = m.Str("PlannedAssetMethodId");
            var nominals = Views.Obj(m["Nominals"]);
            // The nominals carry the method id under PlannedAssetMethodDetailId, the same name
            // Cell uses for it.
            nominals["PlannedAssetMethodDetailId"] = m.Str("PlannedAssetMethodId");
            return new JsonObject
            {
                ["Cells"] = new JsonArray(points.Select(p => (JsonNode)Cell(c, p, EventIn(c, p, m.Id("ProjectId")), m.Id("PlannedAssetMethodId"))).ToArray()),
                ["PreviousMeasurements"] = new JsonArray(previous.Select(x => (JsonNode)Cell(c, x.p, x.e, m.Id("PlannedAssetMethodId"))).ToArray()),
                ["ColHeaders"] = new JsonArray(Enumerable.Range(1, tml.Int("Cols")).Select(i => (JsonNode)new JsonObject
                {
                    // Header ids come from Derive on the method id, with n equal to the column
                    // position, so the same method always gets the same ids; column titles are the
                    // numbers "1", "2" and so on.
                    ["PlannedTmlColHeaderId"] = Derive(m.Id("PlannedAssetMethodId"), i), ["PlannedAssetMethodId"] = m.Str("PlannedAssetMethodId"), ["ColHeaderPosition"] = i, ["ColHeaderTitle"] = i.ToString()
                }).ToArray()),
                ["RowHeaders"] = new JsonArray(Enumerable.Range(1, tml.Int("Rows")).Select(i => (JsonNode)new JsonObject
                {
                    // Rows use n = 100 + position for their ids, so row 1 uses n 101; their titles
                    // are letters, row 1 "A", row 3 "C".
                    ["PlannedTmlRowHeaderId"] = Derive(m.Id("PlannedAssetMethodId"), 100 + i), ["PlannedAssetMethodId"] = m.Str("PlannedAssetMethodId"), ["RowHeaderPosition"] = i, ["RowHeaderTitle"] = ((char)('A' + i - 1)).ToString()
                }).ToArray()),
                ["Sketchs"] = new JsonArray(Sketches(c, m.Id("AssetId")).Select(s => Json.Copy(s["File"])).ToArray()),
                ["Nominals"] = nominals, ["Coverage"] = Json.Copy(m["Coverage"]), ["PlannedTml"] = tml == null ? null : tmlOut,
                ["Asset"] = new JsonObject { ["AssetId"] = m.Str("AssetId"), ["AssetType"] = Views.Part(c, m.Id("AssetId")) == null ? "Equipment" : "Part" },
                ["Drafts"] = Json.Arr(Drafts(c, m).Select(d => DraftOut(c, d))), ["InspectionMethod"] = Views.Method(c, m.Int("InspectionMethodId"))
            };
        }

        /// <summary>
        /// A sent draft with the files sent for it.
        /// </summary>
        private static JsonObject DraftOut(Call c, JsonObject draft)
        {
            var o = Views.Obj(draft);
            o["Files"] = Json.Arr(Views.FilesOf(c, draft.Id("DraftId")).Select(f => Views.File(c, f)));
            return o;
        }

        /// <summary>
        /// Keeps the first 24 characters of the id (four groups and the hyphen after them) and
        /// appends n as 12 hex digits, so the result is GUID-shaped: n 101 ends in "000000000065",
        /// n 3 in "000000000003".
        /// </summary>
        private static string Derive(Guid id, int n) => id.ToString().Substring(0, 24) + n.ToString("x12");

        private static JsonNode ShiftDetail(Call c, JsonObject m)
        {
            // The method's AssetId may name a part or the equipment itself: PartName is the part's
            // name when Views.Part finds one, else the name of the equipment Views.EquipmentOf
            // gives.
            var part = Views.Part(c, m.Id("AssetId"));
            return new JsonObject
            {
                ["PlannedAssetMethodId"] = m.Str("PlannedAssetMethodId"), ["PlannedAssetId"] = m.Str("PlannedAssetId"), ["AssetId"] = m.Str("AssetId"),
                ["InspectionMethod"] = Views.Method(c, m.Int("InspectionMethodId")), ["DraftInViewMode"] = Json.Copy(Drafts(c, m).LastOrDefault()),
                ["Coverage"] = Json.Copy(m["Coverage"]), ["PartName"] = part?.Str("Name") ?? Views.EquipmentOf(c, m.Id("AssetId"))?.Str("Name"),
                ["Component"] = Views.Component(c, m.Id("AssetId")), ["IsAccomplished"] = Accomplished(c, m)
            };
        }

        /// <summary>
        /// The equipment as a tree of itself and its parts, each with the methods planned on it.
        /// </summary>
        private static JsonObject TreeNode(Call c, JsonNode pa, JsonObject asset, string idKey, Guid? parentId, List<JsonObject> methods)
        {
            // idKey is AssetId for the equipment and PartId below it: the equipment's children
            // come from Parts, a part's from Children, and each method appears under the node
            // whose id its AssetId names.
            var id = asset.Id(idKey);
            return new JsonObject
            {
                ["PlannedAssetId"] = pa?.Str("PlannedAssetId"), ["AssetId"] = id.ToString(), ["ParentAssetId"] = parentId?.ToString(), ["Name"] = asset.Str("Name"),
                ["Code"] = asset.Str("Code") ?? asset.Str("Tag"), ["Order"] = asset.Int("Order"),
                ["Methods"] = new JsonArray(methods.Where(m => m.Id("AssetId") == id).Select(m => (JsonNode)new JsonObject
                {
                    ["InspectionMethod"] = Views.Method(c, m.Int("InspectionMethodId")), ["Coverage"] = Json.Copy(m["Coverage"]), ["IsAccomplished"] = Accomplished(c, m)
                }).ToArray()),
                ["Childrens"] = new JsonArray(asset.List(idKey == "AssetId" ? "Parts" : "Children").Select(p => (JsonNode)TreeNode(c, pa, p, "PartId", id, methods)).ToArray())
            };
        }

        /// <summary>
        /// The predictive control plan of a planned asset: progress, closed RER/SLA shares, TML
        /// points and methods (END) planned and done, and a line per part.
        /// </summary>
        private static JsonNode Dashboard(Call c)
        {
            var pa = PlannedAsset(c);
            if (pa == null)
            {
                return c.Refuse(404, "No such planned asset.");
            }
            // Each method is expanded once, with its counts (Method) and its done flag
            // (Accomplished), and then reused for the totals and the per-part lines.
            var methods = MethodsOf(c, pa).Select(m => (m, o: Method(c, m), done: Accomplished(c, m))).ToList();
            var activities = c.Db.Where("Activities", "PlannedAssetId", pa.Id("PlannedAssetId")).ToList();
            double Share(int type)
            {
                var flashes = Views.FlashesOf(c, pa.Id("PlannedAssetId"), type).ToList();
                // Percent of the planned asset's flashes of one type that Views.IsOpen reports as
                // not open, to one decimal: 3 of 4 gives 75, 1 of 3 gives 33.3, and no flashes
                // give 0.
                return flashes.Count == 0 ? 0 : Math.Round(100.0 * flashes.Count(f => !Views.IsOpen(c, f)) / flashes.Count, 1);
            }
            var equipment = c.Db.Find("Equipments", "AssetId", pa.Id("AssetId")) ?? Json.Obj();
            // One line per entry of Views.Parts; a part's parent is its parent part, or the
            // equipment when it has none.
            var planned = Views.Parts(equipment).Select(p =>
            {
                var partId = p.Part.Id("PartId");
                var own = methods.Where(x => x.m.Id("AssetId") == partId).ToList();
                // These counts match flashes by type and PartId across the whole Flashes table;
                // types 1, 2, 7 and 8 feed AmountRer, AmountSla, AmountCl and AmountRera.
                int Count(int type) => c.Db["Flashes"].Count(f => f.Int("FlashTypeId") == type && f.Id("PartId") == partId);
                return (JsonNode)new JsonObject
                {
                    // PercentageAdvance is the share of the part's own methods that are
                    // accomplished, to one decimal: 2 of 3 gives 66.7. PreDate is the date of the
                    // last type-4 flash in table order.
                    ["PlannedAssetId"] = pa.Str("PlannedAssetId"), ["AssetId"] = partId.ToString(), ["PartName"] = p.Part.Str("Name"), ["PartCode"] = p.Part.Int("Order"),
                    ["ParentAssetId"] = (p.Parent?.Id("PartId") ?? equipment.Id("AssetId")).ToString(), ["Order"] = p.Part.Int("Order"),
                    ["AmountRer"] = Count(1), ["AmountSla"] = Count(2), ["AmountCl"] = Count(7), ["AmountRera"] = Count(8),
                    ["PercentageAdvance"] = own.Count == 0 ? 0 : Math.Round(100.0 * own.Count(x => x.done) / own.Count, 1),
                    ["PreDate"] = c.Db["Flashes"].Where(f => f.Int("FlashTypeId") == 4 && f.Id("PartId") == partId).Select(f => f.Str("Date")).LastOrDefault(),
                    ["Methods"] = new JsonArray(own.Select(x => Advance(Views.Method(c, x.m.Int("InspectionMethodId")), x.o, x.done)).ToArray())
                };
            });
            // PercentageAdvance is the planned asset's stored Progress, an activity counts as
            // closed at Progress 100 or above, and the point and END totals add up the per-method
            // figures.
            return new JsonObject
            {
                ["Status"] = Views.Status(c, pa.Int("StatusId")), ["PercentageAdvance"] = pa.Num("Progress"),
                ["PercentageCloseRer"] = Share(1), ["PercentageCloseSla"] = Share(2),
                ["AmountActivity"] = activities.Count, ["AmountActivityClose"] = activities.Count(a => a.Num("Progress") >= 100),
                ["NumberOfPointPlanned"] = methods.Sum(x => x.o.Int("PointPlanned")), ["NumberOfPointMeasured"] = methods.Sum(x => x.o.Int("PointMeasured")),
                ["NumberEndPlanned"] = methods.Count, ["NumberEndClose"] = methods.Count(x => x.done),
                ["Planned"] = new JsonArray(planned.ToArray())
            };
        }

        /// <summary>
        /// A method of the plan with its own advance: TML points measured of planned, else done of one.
        /// </summary>
        private static JsonNode Advance(JsonNode method, JsonObject planned, bool done)
        {
            // Methods with a PlannedTml show measured of planned, e.g. "10/12"; any other method
            // counts as one unit, "1/1" when accomplished, else "0/1".
            method["AdvanceString"] = planned["PlannedTml"] != null ? $"{planned.Int("PointMeasured")}/{planned.Int("PointPlanned")}" : done ? "1/1" : "0/1";
            return method;
        }

        /// <summary>
        /// The TML points of a method for the 3D viewer: positions, colours and values; with a
        /// simulation (RemainingLife3dPointModel) the values are projected Month months ahead
        /// at the long (WithTcl) or short term corrosion rate.
        /// </summary>
        private static JsonObject Visor(Call c, JsonObject m, JsonNode simulation)
        {
            var values = new JsonArray();
            var positions = new JsonArray();
            var colours = new JsonArray();
            var sizes = new JsonArray();
            // i follows PointsOf's row-then-column order, so values[i] belongs to positions 3i to
            // 3i+2, colours[i] and sizes[i].
            foreach (var (p, i) in PointsOf(c, m).Select((p, i) => (p, i)))
            {
                var value = Value(EventIn(c, p, m.Id("ProjectId")));
                if (simulation != null)
                {
                    var life = Life(c, p, simulation.Id("ProjectIdInit"), simulation.Id("ProjectIdEnd"));
                    var rate = simulation.Flag("WithTcl") ? life.Tcl : life.Tcc;
                    // The projection starts from Life's last value between the two projects,
                    // subtracts rate times Month and, with WithFs, the nominal Fs; a null rate
                    // counts as no loss. Last 9.4, Tcl 0.05, Month 12, WithFs with Fs 0.5: 9.4 -
                    // 0.6 - 0.5 = 8.3. No last value gives null, shown grey.
                    value = life.Last == null ? null : life.Last - (rate ?? 0) * simulation.Num("Month") - (simulation.Flag("WithFs") ? m["Nominals"].Num("Fs") : 0);
                }
                var colour = Colour(m["Nominals"], value);
                positions.Add(p.Num("X3d"));
                positions.Add(p.Num("Y3d"));
                positions.Add(p.Num("Z3d"));
                colours.Add(colour);
                sizes.Add(1);
                // Per index, values holds the point's ids, grid place, name, colour and its value
                // rounded to two decimals.
                values.Add(new JsonObject
                {
                    ["index"] = i, ["value"] = value == null ? null : Math.Round(value.Value, 2), ["assetId"] = p.Str("AssetId"), ["tmlPointId"] = p.Str("TmlPointId"),
                    ["col"] = p.Int("Col"), ["row"] = p.Int("Row"), ["Name"] = p.Str("Name"), ["PlannedTmlId"] = p.Str("PlannedTmlId"), ["Color"] = colour
                });
            }
            // matrix and plannedTml come from the method's PlannedTml; callers pass only methods
            // that have one.
            return new JsonObject
            {
                ["positions"] = positions, ["color"] = colours, ["size"] = sizes, ["values"] = values, ["matrix"] = m["PlannedTml"].Str("Matrix"),
                ["plannedTml"] = new JsonObject { ["rows"] = m["PlannedTml"].Int("Rows"), ["cols"] = m["PlannedTml"].Int("Cols"), ["plannedTmlId"] = m["PlannedTml"].Str("PlannedTmlId") }
            };
        }

        private static JsonNode ColorModels(Call c, Guid projectId, int type)
        {
            // Models of the route's assetId; the project is matched through Is, and type 0 keeps
            // every type, otherwise colorModel3dTypeId must equal it.
            return Json.Arr(c.Db["ColorModels3D"].Where(cm => cm.Id("assetId") == c.R("assetId") && projectId.Is(cm.Id("projectId")) && (type == 0 || cm.Int("colorModel3dTypeId") == type))
                .Select(cm =>
                {
                    var o = Views.Obj(cm);
                    // Each model gets its type record and that type's name (null when the type is
                    // unknown), and equipmentId repeats assetId.
                    var modelType = c.Db["ColorModel3DTypes"].FirstOrDefault(t => t.Int("colorModel3dTypeId") == cm.Int("colorModel3dTypeId"));
                    o["colorModel3DType"] = Json.Copy(modelType);
                    o["name"] = modelType?.Str("name");
                    o["equipmentId"] = cm.Str("assetId");
                    return o;
                }));
        }

        /// <summary>
        /// Sketches of one asset, each with its stored file through Views.File, or a null File when
        /// its FileId matches no file.
        /// </summary>
        private static IEnumerable<JsonNode> Sketches(Call c, Guid assetId) => c.Db.Where("Sketches", "AssetId", assetId).Select(s =>
        {
            var o = Views.Obj(s);
            var file = c.Db.Find("Files", "FileId", s.Id("FileId"));
            o["File"] = file == null ? null : Views.File(c, file);
            return (JsonNode)o;
        });

        private static JsonObject FindSingularity(Call c, Guid assetId, Guid projectId, int methodId, bool create)
        {
            // A singularity is identified by asset, project and inspection method together; with
            // create, an empty one (no discontinuities) is added when none matches, otherwise null
            // comes back.
            var found = c.Db["Singularities"].FirstOrDefault(s => s.Id("AssetId") == assetId && s.Id("ProjectId") == projectId && s.Int("InspectionMethodId") == methodId);
            return found ?? (create ? c.Db.Add("Singularities", "SingularitySqlId", new JsonObject
            {
                ["AssetId"] = assetId.ToString(), ["ProjectId"] = projectId.ToString(), ["InspectionMethodId"] = methodId, ["Discontinuities"] = new JsonArray()
            }) : null);
        }

        /// <summary>
        /// A singularity as the app reads it (an empty one when none was sent yet), with the
        /// asset's sketches.
        /// </summary>
        private static JsonNode Singularity(Call c, JsonObject singularity)
        {
            // A null singularity becomes an unsaved one with the route's assetId and projectId and
            // the inspectionMethodId query value, 0 if absent.
            var o = Views.Obj(singularity ?? new JsonObject
            {
                ["AssetId"] = c.R("assetId").ToString(), ["ProjectId"] = c.R("projectId").ToString(), ["InspectionMethodId"] = c.QInt("inspectionMethodId", 0), ["Discontinuities"] = new JsonArray()
            });
            // Sketch files of the singularity's asset go under Sketsh on every answer, stored or
            // not.
            o["Sketsh"] = new JsonArray(Sketches(c, o.Id("AssetId")).Select(s => Json.Copy(s["File"])).ToArray());
            return o;
        }

        private static JsonObject StoreFile(Call c, JsonNode file, string entity, Guid entityId)
        {
            // A missing file stores nothing and yields null, which callers write into the target
            // field.
            if (file == null)
            {
                return null;
            }
            var o = Views.Obj(file);
            // An Entity set by the sender is kept; EntityId is always the given owner.
            o["Entity"] ??= entity;
            o["EntityId"] = entityId.ToString();
            var stored = CompanyRoutes.SaveFile(c, o);
            // The body's Data is put back on what SaveFile returned, so the answer carries the
            // file's content along with the stored record.
            stored["Data"] = o.Str("Data");
            return stored;
        }

        /// <summary>
        /// Stores the sketch marks sent for an asset, project and method (replacing earlier ones):
        /// its images become files, each mark gets an id, a date, a status and its author.
        /// </summary>
        private static JsonNode CreateSingularity(Call c)
        {
            var body = Views.Obj(c.Body);
            // Looked up first, with create true, so a first post adds the record the marks and
            // fields below are written into.
            var stored = FindSingularity(c, body.Id("AssetId"), body.Id("ProjectId"), body.Int("InspectionMethodId"), true);
            foreach (var key in new[] { "FileDiscontinuity", "FileCroquisAndDiscontinuity" })
            {
                // The two sketch images become files owned by the asset, and the body fields then
                // hold the stored records (null when absent).
                body[key] = StoreFile(c, body[key], "Discontinuity", body.Id("AssetId"));
            }
            // One author for every mark: the caller's id and the employee's name and surname
            // joined by a space.
            var author = new JsonObject { ["UserId"] = c.UserId.ToString(), ["Name"] = $"{c.Employee.Str("EmployeeName")} {c.Employee.Str("EmployeeSurname")}" };
            foreach (var mark in body.List("Discontinuities"))
            {
                // A mark keeps the DiscontinuityId it was sent with and gets a new one otherwise;
                // this is set before RealImage is stored, so that file is owned by the mark's id.
                mark["DiscontinuityId"] = mark.Id("DiscontinuityId") == Guid.Empty ? Guid.NewGuid().ToString() : mark.Str("DiscontinuityId");
                mark["DateTime"] = Json.Now();
                // Status 0 or absent becomes 1, and any other sent status is kept; the date is
                // reset on every post.
                mark["Status"] = mark.Int("Status") == 0 ? 1 : mark.Int("Status");
                mark["User"] = Json.Copy(author);
                mark["RealImage"] = StoreFile(c, mark["RealImage"], "Discontinuity", mark.Id("DiscontinuityId"));
            }
            // Body fields overwrite stored ones, except SingularitySqlId, names ending in Text and
            // null values, so Discontinuities is replaced by the sent list whenever one is sent.
            foreach (var field in body.Where(f => f.Key != "SingularitySqlId" && !f.Key.EndsWith("Text") && f.Value != null).ToList())
            {
                stored[field.Key] = Json.Copy(field.Value);
            }
            // Fills SingularitySqlId only when the stored record has none.
            stored["SingularitySqlId"] ??= Guid.NewGuid().ToString();
            return Singularity(c, stored);
        }

        private static JsonNode AddPhoto(Call c, string key)
        {
            // As with CreateSingularity, a photo for an unknown asset, project and method adds the
            // singularity first.
            var singularity = FindSingularity(c, c.Body.Id("AssetId"), c.Body.Id("ProjectId"), c.Body.Int("InspectionMethodId"), true);
            singularity[key] = StoreFile(c, c.Body?["File"], "Discontinuity", c.Body.Id("AssetId"));
            // False when the body had no File; the field is then set to null.
            return singularity[key] != null;
        }

        /// <summary>
        /// Each project of the events appears once, ids with no stored project are skipped, and the
        /// earliest InitDate comes first.
        /// </summary>
        private static JsonNode Projects(Call c, IEnumerable<JsonObject> events) =>
            Json.Arr(events.Select(e => e.Id("ProjectId")).Distinct().Select(id => c.Db.Find("Projects", "ProjectId", id)).Where(p => p != null).OrderBy(p => p.Date("InitDate")));

        /// <summary>
        /// A point's wall loss between two measurements: the long-term rate (TCL, mm/month) from
        /// the first (or projectInit's) to the last (or projectEnd's) and the short-term rate
        /// (TCC) over the last two up to it; the date the minimum is reached at TCL.
        /// </summary>
        private static (double? Last, double? Tcl, double? Tcc, DateTime? LastDate, JsonObject From, JsonObject Prev, DateTime? Cut) Life(Call c, JsonNode point, Guid projectInit, Guid projectEnd)
        {
            // Only events with a usable value count, oldest first, so no-access and empty
            // measurements are left out of every rate.
            var events = Events(c, point.Id("TmlPointId")).Where(e => Value(e) != null).ToList();
            // end is the latest event whose project projectEnd matches through Is; from is the
            // earliest one matched by projectInit.
            var end = events.LastOrDefault(e => projectEnd.Is(e.Id("ProjectId")));
            var from = events.FirstOrDefault(e => projectInit.Is(e.Id("ProjectId")));
            // prev is the latest event dated before end, whatever its project; with no end there
            // is no prev.
            var prev = end == null ? null : events.LastOrDefault(e => e.Date("Date") < end.Date("Date"));
            // Loss per month from a to end: (value(a) - value(end)) divided by the months between
            // them, with 30.4375 days a month and at least one day's worth as the divisor. 10.0,
            // then 9.4 a year later (365.25 days, 12 months), gives 0.05. No a, no end, or a being
            // end gives null.
            double? Rate(JsonObject a) => a == null || end == null || a == end ? null : (Value(a) - Value(end)) / Math.Max((end.Date("Date") - a.Date("Date")).TotalDays / DaysAMonth, 1.0 / DaysAMonth);
            var tcl = Rate(from);
            var min = Nominals(c, point).Num("Min");
            // Only a positive TCL gives a cut: end's date plus, in days, the months the margin
            // above Min lasts. End 9.4, Min 8, TCL 0.05: 1.4 / 0.05 = 28 months, 852.25 days.
            DateTime? cut = tcl > 0 ? (DateTime?)end.Date("Date").AddDays((Value(end).Value - min) / tcl.Value * DaysAMonth) : null;
            // Rate(prev) is the TCC; From and Prev are returned so callers can show the dates each
            // rate spans.
            return (Value(end), tcl, Rate(prev), end?.Date("Date"), from, prev, cut);
        }

        private static JsonNode PointLife(Call c)
        {
            var point = c.Db.Find("TmlPoints", "TmlPointId", c.R("id"));
            if (point == null)
            {
                return c.Refuse(404, "No such TML point.");
            }
            var nominals = Nominals(c, point);
            var life = Life(c, point, Guid.Empty, Guid.Empty);
            var fs = nominals.Num("Fs");
            double? previous = null;
            DateTime? previousDate = null;
            var real = new JsonArray();
            // Each measured event becomes a row with its value, the value less Fs, the colours of
            // both against the nominals, and the change since the previous row.
            foreach (var e in Events(c, point.Id("TmlPointId")).Where(e => Value(e) != null))
            {
                var value = Value(e).Value;
                // DeltaMonth counts 30.44-day months, truncated: 91 days give 2 (2.99). Lost is
                // the drop since the previous row, so 9.8 then 9.5 gives 0.3; both are null on the
                // first row.
                real.Add(new JsonObject
                {
                    ["Date"] = e.Str("Date"), ["Value"] = value, ["ValueFs"] = Math.Round(value - fs, 2), ["ColorMin"] = Colour(nominals, value), ["ColorMinWithFs"] = Colour(nominals, value - fs),
                    ["DeltaMonth"] = previousDate == null ? null : (int?)((e.Date("Date") - previousDate.Value).TotalDays / 30.44), ["Lost"] = previous == null ? null : (double?)Math.Round(previous.Value - value, 2)
                });
                previous = value;
                previousDate = e.Date("Date");
            }
            // A rate as an object, rounded to three decimals, with the date it starts from and
            // life's last date; a null rate gives null.
            JsonObject Rate(double? v, JsonObject from) => v == null ? null : new JsonObject { ["Value"] = Math.Round(v.Value, 3), ["InitDate"] = from?.Str("Date"), ["EndDate"] = life.LastDate };
            return new JsonObject
            {
                ["TmlPointId"] = point.Str("TmlPointId"), ["Nominal"] = nominals.Num("Nominal"), ["Base"] = nominals.Num("Base"), ["Alert"] = nominals.Num("Alert"), ["Min"] = nominals.Num("Min"),
                ["Fs"] = fs, ["MinWithFs"] = nominals.Num("Min") + fs, ["Real"] = real, ["TCC"] = Rate(life.Tcc, life.Prev), ["TCL"] = Rate(life.Tcl, life.From),
                ["Projects"] = Projects(c, Events(c, point.Id("TmlPointId")))
            };
        }

        /// <summary>
        /// Remaining life of a point between two projects' measurements: the short and long-term
        /// rates, the dates the minimum (and minimum plus safety margin) is reached, and the
        /// projected thickness month by month (extraMonth months, or until both cuts).
        /// </summary>
        private static JsonNode MonthLife(Call c)
        {
            // This route takes its point and both projects from the query string, not the path.
            var point = c.Db.Find("TmlPoints", "TmlPointId", c.QId("tmlPointId"));
            if (point == null)
            {
                return c.Refuse(404, "No such TML point.");
            }
            var nominals = Nominals(c, point);
            var (min, fs) = (nominals.Num("Min"), nominals.Num("Fs"));
            var life = Life(c, point, c.QId("projectIdInit"), c.QId("projectIdEnd"));
            // Cut date for a limit: the last date plus (Last - limit) / rate months, in days; null
            // when the rate is not positive or there is no value. It is called with Min and with
            // Min + Fs.
            string Cut(double? rate, double limit) => rate > 0 && life.Last != null ? life.LastDate.Value.AddDays((life.Last.Value - limit) / rate.Value * DaysAMonth).ToString("o") : null;
            // Without a positive extraMonth, the count is the months until Min at the slower of
            // the two rates, rounded up and capped at 240: Last 9.4, Min 8, rates 0.1 and 0.05 use
            // 0.05 and give 28. A rate at or below 0.001 is raised to 0.001, so a thickening point
            // gives 1400, capped to 240; with neither rate the count is 1; a point already under
            // Min gives a negative count.
            var months = c.QInt("extraMonth", 0) > 0 ? c.QInt("extraMonth", 0)
                : life.Last == null ? 0 : (int)Math.Min(240, Math.Ceiling((life.Last.Value - min) / Math.Max(Math.Min(life.Tcc ?? double.MaxValue, life.Tcl ?? double.MaxValue), 0.001)));
            var periods = new JsonArray();
            // Periods run from 0 to months inclusive, so months 28 gives 29 entries; there are
            // none when there is no last value or the count is negative.
            for (var i = 0; life.Last != null && i <= months; i++)
            {
                // Both projections start from the last value and drop linearly, a null rate
                // counting as no loss: Last 9.4 at TCC 0.1 gives 8.4 in period 10.
                var tcc = Math.Round(life.Last.Value - (life.Tcc ?? 0) * i, 2);
                var tcl = Math.Round(life.Last.Value - (life.Tcl ?? 0) * i, 2);
                periods.Add(new JsonObject
                {
                    ["Period"] = i, ["Date"] = life.LastDate.Value.AddMonths(i).ToString("o"), ["TccValue"] = tcc, ["TclValue"] = tcl, ["TccPnValue"] = 0, ["TclPnValue"] = 0,
                    ["TccValueFs"] = Math.Round(tcc - fs, 2), ["TclValueFs"] = Math.Round(tcl - fs, 2), ["TccPnValueFs"] = 0, ["TclPnValueFs"] = 0,
                    ["TccValueColorMin"] = Colour(nominals, tcc), ["TccValueColorMinWithFs"] = Colour(nominals, tcc - fs),
                    ["TclValueColorMin"] = Colour(nominals, tcl), ["TclValueColorMinWithFs"] = Colour(nominals, tcl - fs)
                });
            }
            // Tcc and Tcl go out unrounded, and each gets a cut date at Min and another at Min +
            // Fs.
            return new JsonObject
            {
                ["Tcc"] = life.Tcc, ["DateTccCut"] = Cut(life.Tcc, min), ["DateTccFsCut"] = Cut(life.Tcc, min + fs),
                ["Tcl"] = life.Tcl, ["DateTclCut"] = Cut(life.Tcl, min), ["DateTclFsCut"] = Cut(life.Tcl, min + fs),
                ["MinASME"] = min, ["Fs"] = fs, ["Periods"] = periods
            };
        }
    }
}
