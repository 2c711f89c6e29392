/*
 * Loads the company's application licenses on construction and on each list refresh, and exposes
 * the active ones, each with an icon chosen by application id. GetApplicationLicense clears the
 * list and UserMessage first. It then either sets a message, when there is no company id or no
 * result, or adds each entry whose Status equals the Active enum value. An authorization failure
 * from the service sends the user to the login page. Any other exception is swallowed, leaving
 * whatever had been added before it.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Selnerex.Mobile.Core.ViewModels.Base;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class ApplicationLicenseViewModel : BaseViewModel
    {
        private CompanyApplicationModel _selectCompanyApplications;
        private ObservableRangeCollection<CompanyApplicationModel> _companyApplications;
        private bool _loading;

        public ICommand ListRefreshCommand { get; set; }
        public ApplicationLicenseViewModel()
        {
            ListRefreshCommand = new RelayCommand(OnListRefresh);
            // Every instance overwrites the global Settings.SelnerexId with the all-zero Guid
            // before the license query that passes it.
            Settings.SelnerexId = new System.Guid("00000000-0000-0000-0000-000000000000");
            CompanyApplications = new ObservableRangeCollection<CompanyApplicationModel>();
            // Runs as async void without being awaited, so the list fills after the constructor
            // returns; exceptions are handled inside the method.
            GetApplicationLicense();
        }

        private async void GetApplicationLicense()
        {
            try
            {
                CompanyApplications.Clear();
                UserMessage = string.Empty;
                // When Settings.CompanyId holds the default Guid, the service is not called and
                // only the message is shown.
                if (Settings.CompanyId == new Guid())
                {
                    UserMessage = ResourceContainerService.GetString("ThisUserDoesNotHaveAnAssociatedCompany");
                    return;
                }
                var list = await ApplicationFunctionService.GetApplicationLicense(Settings.CompanyId, Settings.SelnerexId);
                if (list == null || list.Count <= 0)
                {
                    UserMessage = ResourceContainerService.GetString("ItHasNoApplications");
                    return;
                }

                foreach (var cApplicationModel in list)
                {
                    // Entries with any other status are skipped, so a result with no active
                    // entries shows an empty list and no message.
                    if (cApplicationModel.Status == (int)ApplicationCompanyStatusEnum.Active)
                    {
                        // Ids 1 to 13 each map to a fixed icon file, several of them sharing one;
                        // any other id gets the default icon.
                        switch (cApplicationModel.ApplicationId)
                        {

                            case 1:
                                cApplicationModel.Icon = "tres_d_screenshot.svg";
                                break;
                            case 2:
                                cApplicationModel.Icon = "tres_d_screenshot.svg";
                                break;
                            case 3:
                                cApplicationModel.Icon = "tres_d_screenshot.svg";
                                break;
                            case 4:
                                cApplicationModel.Icon = "ic_safety_oopp.svg";
                                break;
                            case 5:
                                cApplicationModel.Icon = "ic_launcher_ppa.png";
                                break;
                            case 6:
                                cApplicationModel.Icon = "ic_safety_signature.svg";
                                break;
                            case 7:
                                cApplicationModel.Icon = "tres_d_screenshot.svg";
                                break;
                            case 8:
                                cApplicationModel.Icon = "pgp_online_icon.svg";
                                break;
                            case 9:
                                cApplicationModel.Icon = "logo_geyser.svg";
                                break;
                            case 10:
                                cApplicationModel.Icon = "logo_spidermax.svg";
                                break;
                            case 11:
                                cApplicationModel.Icon = "logo_quickdata.svg";
                                break;
                            case 12:
                                cApplicationModel.Icon = "logo_synergy.svg";
                                break;
                            case 13:
                                cApplicationModel.Icon = "logo_admin.svg";
                                break;

                            default:
                                cApplicationModel.Icon = "icon_selnerex.png";
                                break;
                        }
                        // Items are added one at a time, so each addition raises its own
                        // collection change.
                        CompanyApplications.Add(cApplicationModel);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
            }
        }


        private void OnListRefresh()
        {
            // Loading is reset before the reload because GetApplicationLicense never sets or
            // clears it.
            Loading = false;
            GetApplicationLicense();
        }


        public CompanyApplicationModel SelectCompanyApplications
        {
            get => _selectCompanyApplications;
            set => Set(ref _selectCompanyApplications, value);
        }

        public ObservableRangeCollection<CompanyApplicationModel> CompanyApplications
        {
            get => _companyApplications;
            set => Set(ref _companyApplications, value);
        }

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }
    }
}
