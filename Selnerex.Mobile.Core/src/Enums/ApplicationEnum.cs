/*
 * Numeric ids of applications in the suite, plus string keys for application functions.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum ApplicationEnum
    {
        Company = 1,
        Meeting = 2,
        ScaffoldIQS = 3,
        OHSAS = 4,
        PPA = 5,
        SafetyTrainings = 6,
        Identity = 7,
        PGPOnline = 8,
        Geyser = 9,
        SpiderMax = 10,
        DataQuick = 11,
        Synergy = 12,
        Admin = 13,
        /// <summary>
        /// Ids are explicit and 14 and 15 have no member, so stored or received numbers must match
        /// these exact values.
        /// </summary>
        DMR = 16,
        Customer = 17
    }

    /// <summary>
    /// A struct holding only string constants rather than an enum, so these keys compare as plain
    /// strings. All of them except View3d follow a colon-separated path.
    /// </summary>
    public struct ApplicationFunctionEnum
    {
        /// <summary>
        /// Nine of the flash send keys end in the lowercase name of a FlashTypeEnum member, for
        /// example send-sla for Sla.
        /// </summary>
        public const string SendFlashes = "selnerex:synergy:flashes:send";
        public const string SendNotification = "selnerex:synergy:planning:notification";
        public const string SendDraft = "selnerex:geyser:dashboard:draft:create";
        public const string View3d = "view-3d";
        public const string SendSla = "selnerex:synergy:flashes:send-sla";
        public const string SendRer = "selnerex:synergy:flashes:send-rer";
        public const string SendFre = "selnerex:synergy:flashes:send-fre";
        public const string SendPre = "selnerex:synergy:flashes:send-pre";
        public const string SendTr = "selnerex:synergy:flashes:send-tr";
        public const string SendRerA = "selnerex:synergy:flashes:send-rera";
        public const string SendGi = "selnerex:synergy:flashes:send-gi";
        public const string SendClo = "selnerex:synergy:flashes:send-cl";
        public const string SendFc = "selnerex:synergy:flashes:send-fc";
        public const string SpidemaxList = "selnerex:customer:spidermax:3d:list";
        public const string PredictivePlan = "selnerex:customer:geyser:dashboard:list";
        public const string GanttControl = "selnerex:customer:synergy:planning:list";
        public const string FlashList = "selnerex:customer:geyser:dashboard:flashes:list";
        public const string WhatsHappening = "selnerex:customer:geyser:whats-happening:list";
        public const string Tracking = "selnerex:customer:synergy:tracking:list";
        public const string Consolidated = "selnerex:customer:synergy:consolidated:list";
        public const string RepairControl = "selnerex:customer:geyser:repair-control:list";
        public const string ShiftMenu = "selnerex:synergy:shifts:list";
        public const string GlobalNotifier = "selnerex:synergy:planning:globalnotifier";
        public const string ProductionControl = "selnerex:synergy:production-control:list";
    }
}
