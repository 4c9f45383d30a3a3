/*
 * Role and account-type enums. SuperAdmin is 4 in UserRole, 2 in UserRoleDisplay and 3 in
 * PtUserRole, so roles must map by name, not number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public enum UserRole
    {
        ShopManager = 00,
        AccountOwner = 1,
        AccountManager = 2,
        ShopAssistant = 3,
        SuperAdmin = 4,
    }

    public enum UserRoleDisplay
    {
        Owner = 00,
        User = 1,
        SuperAdmin = 2,
    }

    public enum PtUserRole
    {
        User = 0,
        Administrator = 1,
        Owner = 2,
        SuperAdmin = 3,
    }

    public enum AccountType
    {
        Customer = 0,
        Dealer = 1,
        MelnoLia = 2,
    }
}
