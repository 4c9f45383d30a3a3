using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Interfaces;

namespace LorlaRa.Client.Pages.Users.Components;

public partial class UserAccountModal
{
}
