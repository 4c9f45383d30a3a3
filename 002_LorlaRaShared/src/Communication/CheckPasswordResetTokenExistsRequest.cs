/*
 * Request asking whether a given password reset token exists.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
	public class CheckPasswordResetTokenExistsRequest : BaseRequest
	{
        public string PasswordResetToken { get; set; }
	}
}
