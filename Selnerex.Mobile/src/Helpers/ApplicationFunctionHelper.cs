/*
 * Loads the signed-in employee's app functions and turns them into Settings flags. Flags links
 * each Settings property name to a setter for that property. LoadApplicationFunctions fetches the
 * functions for Settings.AppId and collects their tags into a set. It then calls every setter with
 * true when its key is in the set and false otherwise. GetApplicationFunction starts that load and
 * returns at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Helpers
{
    /// <summary>
    /// Reads the signed-in employee's functions in this app (Settings.AppId) and sets the Settings flag each
    /// function's Tag names; a flag whose function the employee lacks is set false. A failed read leaves the flags
    /// as they are.
    /// </summary>
    public class ApplicationFunctionHelper : IApplicationFunctionHelper
    {
        /// <summary>
        /// The keys come from nameof, so a function's Tag must exactly match the property name,
        /// case included. A tag with no entry here is ignored. A new flag needs both a Settings
        /// property and an entry in this dictionary.
        /// </summary>
        static readonly Dictionary<string, Action<bool>> Flags = new Dictionary<string, Action<bool>>
        {
            [nameof(Settings.ApplicationFunctionSendFlashes)] = v => Settings.ApplicationFunctionSendFlashes = v,
            [nameof(Settings.ApplicationFunctionSendNotification)] = v => Settings.ApplicationFunctionSendNotification = v,
            [nameof(Settings.ApplicationFunctionSendDraft)] = v => Settings.ApplicationFunctionSendDraft = v,
            [nameof(Settings.ApplicationFunctionView3d)] = v => Settings.ApplicationFunctionView3d = v,
            [nameof(Settings.ApplicationFunctionGlobalNotifier)] = v => Settings.ApplicationFunctionGlobalNotifier = v,
            [nameof(Settings.CanSendRER)] = v => Settings.CanSendRER = v,
            [nameof(Settings.CanSendSLA)] = v => Settings.CanSendSLA = v,
            [nameof(Settings.CanSendPRE)] = v => Settings.CanSendPRE = v,
            [nameof(Settings.CanSendFRE)] = v => Settings.CanSendFRE = v,
            [nameof(Settings.CanSendTR)] = v => Settings.CanSendTR = v,
            [nameof(Settings.CanSendFC)] = v => Settings.CanSendFC = v,
            [nameof(Settings.CanSendGI)] = v => Settings.CanSendGI = v,
            [nameof(Settings.CanSendCLO)] = v => Settings.CanSendCLO = v,
            [nameof(Settings.CanSendRERA)] = v => Settings.CanSendRERA = v,
            [nameof(Settings.IsShiftMenuEnable)] = v => Settings.IsShiftMenuEnable = v,
            [nameof(Settings.IsProductionControlEnable)] = v => Settings.IsProductionControlEnable = v,
            [nameof(Settings.IsOOPPEnable)] = v => Settings.IsOOPPEnable = v,
            [nameof(Settings.IsPPAEnable)] = v => Settings.IsPPAEnable = v,
            [nameof(Settings.IsSafetyTalksEnable)] = v => Settings.IsSafetyTalksEnable = v,
            [nameof(Settings.ApplicationFunctionSpidemaxList)] = v => Settings.ApplicationFunctionSpidemaxList = v,
            [nameof(Settings.ApplicationFunctionPredictivePlan)] = v => Settings.ApplicationFunctionPredictivePlan = v,
            [nameof(Settings.ApplicationFunctionGanttControl)] = v => Settings.ApplicationFunctionGanttControl = v,
            [nameof(Settings.ApplicationFunctionFlashList)] = v => Settings.ApplicationFunctionFlashList = v,
            [nameof(Settings.ApplicationFunctionWhatsHappening)] = v => Settings.ApplicationFunctionWhatsHappening = v,
            [nameof(Settings.ApplicationFunctionTracking)] = v => Settings.ApplicationFunctionTracking = v,
            [nameof(Settings.ApplicationFunctionConsolidated)] = v => Settings.ApplicationFunctionConsolidated = v,
            [nameof(Settings.ApplicationFunctionRepairControl)] = v => Settings.ApplicationFunctionRepairControl = v,
        };

        /// <summary>
        /// Not awaited by its caller (the sign-in): the flags are set once the functions arrive.
        /// </summary>
        public void GetApplicationFunction()
        {
            // The task is discarded; exceptions are caught inside LoadApplicationFunctions, so it
            // does not fault unobserved.
            _ = LoadApplicationFunctions();
        }

        public async Task LoadApplicationFunctions()
        {
            try
            {
                // Only functions of the app identified by Settings.AppId are requested.
                var functions = await Context.ApplicationFunctionService.GetApplicationFunction(Settings.AppId);
                // A null result returns before the loop, so every flag keeps its previous value.
                if (functions == null)
                    return;
                // Null tags are dropped and duplicate tags collapse in the set, so each lookup
                // below is a single membership test.
                var tags = new HashSet<string>(functions.Select(f => f.Tag).Where(t => t != null));
                foreach (var flag in Flags)
                {
                    // Every one of the 27 entries is written on each load. For example, tags
                    // CanSendRER and IsOOPPEnable set those two flags true and the other 25 false,
                    // which also revokes any flag set by an earlier load.
                    flag.Value(tags.Contains(flag.Key));
                }
            }
            catch (Exception ex)
            {
                // An exception is only written to the console. If it comes from the fetch, no flag
                // is changed.
                Console.WriteLine(ex);
            }
        }
    }
}
