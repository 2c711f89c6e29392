/*
 * Two role id sets that share the values 32 to 35 for the same names; Customer is 40 in RoleEnum
 * but 58 in RoleProductionEnum.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum RoleEnum
    {
        Operator = 32,
        Maintainer = 33,
        AreaBoss = 34,
        ServiceProvider = 35,
        Customer = 40
    }

    public enum RoleProductionEnum
    {
        Operator = 32,
        Maintainer = 33,
        AreaBoss = 34,
        ServiceProvider = 35,
        Customer = 58
    }
}
