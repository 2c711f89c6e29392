using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.ProductionControl
{
    /// <summary>
    /// The production controls recorded in one area of the project. A new one opens the form to
    /// fill; a listed one opens read only, and its QR label can be printed.
    /// </summary>
    public class ProductionControlListViewModel : BaseViewModel
    {
        private ObservableCollection<ProductionControlModel> _productionControls;
        private bool _isRefreshing;
        private bool _loading;
        private ProductionControlViewModel _opened;

        public Area Area { get; }

        public string Title => Area?.AreaName;

        public ObservableCollection<ProductionControlModel> ProductionControls
        {
            get => _productionControls;
            set => Set(ref _productionControls, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public ICommand RefreshCommand { get; }
        public ICommand AddCommand { get; }
        public ICommand OpenCommand { get; }
        public ICommand QrCommand { get; }

        public ProductionControlListViewModel(Area area)
        {
            Area = area;
            ProductionControls = new ObservableCollection<ProductionControlModel>();
            RefreshCommand = new RelayCommand(async () => await LoadData());
            AddCommand = new RelayCommand(async () => await Open(null));
            OpenCommand = new RelayCommand<ProductionControlModel>(async p => await Open(p));
            QrCommand = new RelayCommand<ProductionControlModel>(async p =>
            {
                if (p == null)
                    return;
                var qr = new QrViewModel { ProductionControl = p, Url = p.ProductionControlId.ToString() };
                await NavigationService.NavigateToWithParam(AppPages.QrPage, qr);
            });
        }

        /// <summary>
        /// Back on the list: the check that was open stops answering the flash pages' back
        /// message ("GoBackInFlash", which its view model listens to while it lives), and the list
        /// reloads.
        /// </summary>
        public void Appearing()
        {
            if (_opened != null)
                MessengerService.Unsubscribe<string>(_opened, "GoBackInFlash");
            _opened = null;
            RefreshCommand.Execute(null);
        }

        public async Task LoadData()
        {
            // Pulling the list down sets IsRefreshing before the command runs, so the guard is
            // a flag of its own.
            if (_loading || Area == null)
                return;

            try
            {
                _loading = IsRefreshing = true;
                var list = await ProductionControlService.GetProductionControls(Settings.ProjectSelected, Settings.CompanyId, Area.AssetId);
                if (list != null)
                    ProductionControls = new ObservableCollection<ProductionControlModel>(list.OrderByDescending(p => p.Date));
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                _loading = IsRefreshing = false;
            }
        }

        /// <summary>
        /// The form of one production control, on its own view model: empty and editable for a
        /// new one, filled from the record and read only (with its files) for a listed one.
        /// </summary>
        private async Task Open(ProductionControlModel p)
        {
            var vm = new ProductionControlViewModel
            {
                AreaSelected = Area,
                EditIsVisible = p == null,
                OnlyRead = p != null,
                PageTitle = p == null ? Area?.AreaName : p.Title
            };
            if (p != null)
            {
                vm.SetProductionControlInfo(p);
                _ = vm.GetFiles(p);
            }
            _opened = vm;
            await NavigationService.NavigateToWithParam(AppPages.ProductionControl, vm);
        }
    }
}
