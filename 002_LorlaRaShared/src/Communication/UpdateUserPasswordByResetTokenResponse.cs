/*
 * Reply to a reset-token password change; it adds no fields to BaseResponse.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class UpdateUserPasswordByResetTokenResponse : BaseResponse
    {
    }
}
