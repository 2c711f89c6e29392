/*
 * Holds a URL and a ProductionControlModel for binding, each stored through the base class's Set
 * helper; nothing is loaded or computed here, so callers must assign both.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.Base;

namespace Selnerex.Mobile.Core.ViewModels.ProductionControl
{
    public class QrViewModel : BaseViewModel
    {
        private string _url;
        private ProductionControlModel _productionControl;

        public QrViewModel()
        {
        }

        public string Url
        {
            get => _url;
            set => Set(ref _url, value);
        }

        public ProductionControlModel ProductionControl
        {
            get => _productionControl;
            set => Set(ref _productionControl, value);
        }
    }
}
