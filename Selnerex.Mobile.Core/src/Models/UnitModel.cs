/*
 * Unit row keyed by the integer UnitId that ProductionControlModel.UnitId refers to.
 */
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class UnitModel
    {
        [PrimaryKey]
        public int UnitId
        {
            get;
            set;
        }

        public string UnitName
        {
            get;
            set;
        }
    }
}
