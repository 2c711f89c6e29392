// Stand-in for the identity server (token, userinfo), the company directory API, file storage and
// the device registry of the notification service. All answer plain JSON, except the device
// DELETE, which the app reads through the result wrapper.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Selnerex.Mobile.Server
{
    /// <summary>
    /// Identity, company directory, files and devices.
    /// </summary>
    public static class CompanyRoutes
    {
        public static void Map(Routes r)
        {
            r.Post("/connect/token", Wrap.Plain, Token);
            r.Get("/connect/userinfo", Wrap.Plain, c => new JsonObject
            {
                ["sub"] = c.User.Str("Sub"), ["preferred_username"] = c.User.Str("UserName"), ["name"] = c.User.Str("Name")
            });

            r.Get("/api/Employees/ByIdentityId/{sub:guid}", Wrap.Plain, c => WithAvatar(c, c.Db["Employees"].FirstOrDefault(e => e.Id("IdentityId") == c.R("sub"))));
            r.Get("/api/Companies/Assigned", Wrap.Plain, c => Json.Page(AssignedBranches(c).Select(b => b.Id("CompanyId")).Distinct()
                .Select(id => c.Db.Find("Companies", "CompanyId", id)).Where(co => co != null && co.Matches(c.Q("searchText"), "CompanyName")), c.QInt("pageNumber", 1), c.QInt("pageSize", 0)));
            r.Get("/api/Branches/ByCompanyId/{companyId:guid}/Assigned", Wrap.Plain, c => Json.Page(AssignedBranches(c)
                .Where(b => b.Id("CompanyId") == c.R("companyId") && b.Matches(c.Q("searchText"), "BranchName")), c.QInt("pageNumber", 1), c.QInt("pageSize", 0)));

            r.Get("/api/ApplicationFuntions/ByEmployee/{app:int}", Wrap.Plain, c => Json.Arr(FunctionsOf(c).Where(f => f.Int("ApplicationId") == c.RInt("app"))));
            r.Get("/api/ApplicationFuntions/ByRole/{roleId:int}", Wrap.Plain, c => Json.Arr(c.Db["ApplicationFunctions"].Where(f => Ints(f, "RoleIds").Contains(c.RInt("roleId")))));
            r.Get("/api/ApplicationFuntions/ByEmployee/Product/{productId:guid}", Wrap.Plain, c => Json.Arr(FunctionsOf(c)
                .Where(f => c.R("productId") == Guid.Empty || f.Id("ProductId") == c.R("productId"))));
            r.Get("/api/Applications/{app:int}", Wrap.Plain, c => c.Db["Applications"].FirstOrDefault(a => a.Int("ApplicationId") == c.RInt("app")));

            // Application licences come from a licence server this stand-in does not replace: every
            // licence route refuses, so the app's licence checks stay in force.
            foreach (var licence in new[]
            {
                "/api/Companies/{companyId}/Product/{productId}/ApplicationLicense",
                "/api/Companies/{companyId}/Branch/{branchId}/Product/{productId}/ApplicationLicense",
                "/api/Applications/Product/{productId}/Employee/{employeeId}"
            })
            {
                r.Get(licence, Wrap.Plain, c => c.Refuse(403, "No application licence is granted here."));
            }

            r.Get("/api/Contracts/Project/{projectId:guid}/Assigned", Wrap.Plain, c => Json.Arr(c.Db.Where("Contracts", "ProjectId", c.R("projectId"))
                .Where(ct => ct.Ids("EmployeeIds").Contains(c.UserId))));
            r.Get("/api/EquipmentTypes", Wrap.Plain, c => Json.Page(c.Db["EquipmentTypes"].Where(t => t.Matches(c.Q("searchText"), "EquipmentTypeName")), c.QInt("pageNumber", 1), c.QInt("pageSize", 0)));
            r.Get("/api/PartTypes", Wrap.Plain, c => Json.Page(c.Db["PartTypes"].Where(t => t.Matches(c.Q("searchText"), "PartTypeName")), c.QInt("pageNumber", 1), c.QInt("pageSize", 0)));
            r.Get("/api/Areas/ByCompanyId/{id:guid}", Wrap.Plain, c => Areas(c, "CompanyId"));
            r.Get("/api/Areas/ByBranchId/{id:guid}", Wrap.Plain, c => Areas(c, "BranchId"));
            r.Get("/api/Equipments/EquipmentByBranchAndType", Wrap.Plain, c => Json.Arr(c.Db["Equipments"]
                .Where(e => (c.QId("branchId") == Guid.Empty || e.Id("BranchId") == c.QId("branchId")) && (c.QId("typeId") == Guid.Empty || e.Id("EquipmentTypeId") == c.QId("typeId")))
                .Select(e => Views.Equipment(c, e))));

            r.Get("/api/Projects/ByEmployeeId/{userId:guid}", Wrap.Plain, c => Json.Page(Views.ProjectsOf(c, c.R("userId")), c.QInt("pageNumber", 1), c.QInt("pageSize", 0)));
            r.Get("/api/Projects/ByBranchIdNotPaginated/{branchId:guid}", Wrap.Plain, c => Json.Arr(c.Db.Where("Projects", "BranchId", c.R("branchId"))));
            r.Get("/api/Projects/ActivesUserByBranchId", Wrap.Plain, c => Json.Arr(Views.ProjectsOf(c, c.UserId)
                .Where(p => p.Id("BranchId") == c.QId("branchId") && p.Date("EndDate") >= DateTime.UtcNow)));

            r.Post("/api/Files", Wrap.Plain, c => SaveFile(c, c.Body));
            r.Post("/api/Files/SaveCollection", Wrap.Plain, c => new JsonArray((c.Body as JsonArray ?? new JsonArray()).Select(f => (JsonNode)SaveFile(c, f)).ToArray()));
            // Flash files asked by an asset id are the photos of the flashes on that asset (part or equipment).
            r.Get("/api/Files/GetByEntityEntityId", Wrap.Plain, c => Json.Arr(Views.FilesOf(c, c.QId("entityId"), c.Q("entity"))
                .Concat(!c.Q("entity").Equals("Flash", StringComparison.OrdinalIgnoreCase) ? Enumerable.Empty<JsonObject>() : c.Db["Flashes"]
                    .Where(f => f.Id("PartId") == c.QId("entityId") || f.Id("EquipmentId") == c.QId("entityId")).SelectMany(f => Views.FilesOf(c, f.Id("FlashId"), "Flash")))
                .Where(f => c.QInt("app", 0) == 0 || f.Int("App") == c.QInt("app", 0))
                .Select(f => Views.File(c, f, c.Q("includeData").Equals("true", StringComparison.OrdinalIgnoreCase)))));
            r.Post("/api/Files/GetByEntityIds", Wrap.Plain, c =>
            {
                var ids = (c.Body as JsonArray ?? new JsonArray()).Select(n => Guid.TryParse(n?.ToString(), out var id) ? id : Guid.Empty).ToList();
                return Json.Arr(c.Db["Files"].Where(f => ids.Contains(f.Id("EntityId"))).Select(f => Views.File(c, f)));
            });
            r.Get("/api/Files/{id:guid}/Content", Wrap.Plain, c =>
            {
                var file = c.Db.Find("Files", "FileId", c.R("id"));
                if (file == null)
                {
                    return c.Refuse(404, "No such file.");
                }
                c.Raw = Convert.FromBase64String(file.Str("Data") ?? "");
                c.RawType = file.Str("MimeType") ?? "application/octet-stream";
                return null;
            });

            r.Post("/api/Devices", Wrap.Plain, c =>
            {
                c.Db["Devices"].RemoveAll(d => d.Str("Token") == c.Body.Str("Token"));
                var device = c.Db.Add("Devices", "DeviceId", c.Body);
                device["CreateAt"] = Json.Now();
                Console.WriteLine($"device registered: {device.ToJsonString()}");
                return device;
            });
            r.Delete("/api/Devices", Wrap.Result, c =>
            {
                var removed = c.Db["Devices"].RemoveAll(d => d.Str("Token") == c.Q("token"));
                Console.WriteLine($"device deleted: token {c.Q("token")} ({removed} removed)");
                return removed > 0;
            });
        }

        /// <summary>
        /// The password grant checks the seed's users; the refresh grant spends a refresh token.
        /// Either answers a new token pair, or 400 as an OAuth server does.
        /// </summary>
        private static JsonNode Token(Call c)
        {
            var form = c.Http.Request.HasFormContentType ? c.Http.Request.Form : null;
            var grant = form?["grant_type"].ToString();
            // A missing form or any grant type other than password or refresh_token falls through
            // to null here and is answered as invalid_grant, whereas an OAuth 2.0 token endpoint
            // answers an unknown grant type with unsupported_grant_type.
            var user = grant == "password" ? c.Db.Login(form["username"], form["password"])
                : grant == "refresh_token" ? c.Db.Redeem(form["refresh_token"]) : null;
            return user == null ? c.Refuse(400, "invalid_grant") : c.Db.Issue(user);
        }

        /// <summary>
        /// The employee with AvatarUrl on the content route of their stored avatar file (EmployeePreferences.AvatarId).
        /// </summary>
        private static JsonObject WithAvatar(Call c, JsonObject employee)
        {
            var avatar = c.Db.Find("Files", "FileId", (employee?["EmployeePreferences"]).Id("AvatarId"));
            if (avatar == null)
            {
                return employee;
            }
            var o = Json.Copy(employee).AsObject();
            o["AvatarUrl"] = Views.File(c, avatar, false).Str("Url");
            return o;
        }

        private static System.Collections.Generic.IEnumerable<JsonObject> AssignedBranches(Call c) =>
            c.Db["Branches"].Where(b => c.Employee.Ids("BranchIds").Contains(b.Id("BranchId")));

        private static System.Collections.Generic.IEnumerable<int> Ints(JsonNode o, string key) =>
            (o[key] as JsonArray ?? new JsonArray()).Select(n => int.TryParse(n?.ToString(), out var i) ? i : 0);

        /// <summary>
        /// The functions granted to any of the signed-in employee's roles.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<JsonObject> FunctionsOf(Call c)
        {
            var roles = c.Employee.List("Roles").Select(role => role.Int("RoleId")).ToList();
            return c.Db["ApplicationFunctions"].Where(f => Ints(f, "RoleIds").Any(roles.Contains));
        }

        private static JsonNode Areas(Call c, string key) =>
            Json.Page(c.Db.Where("Areas", key, c.R("id")).Where(a => a.Matches(c.Q("searchText"), "AreaName", "Code")), c.QInt("pageNumber", 1), c.QInt("pageSize", 0));

        /// <summary>
        /// Stores a posted file under a new id; it is fetched back through its Url.
        /// </summary>
        public static JsonObject SaveFile(Call c, JsonNode file)
        {
            var stored = Views.Obj(file);
            stored["FileId"] = Guid.NewGuid().ToString();
            stored["Date"] ??= Json.Now();
            c.Db["Files"].Add(stored);
            return Views.File(c, stored, false);
        }
    }
}
