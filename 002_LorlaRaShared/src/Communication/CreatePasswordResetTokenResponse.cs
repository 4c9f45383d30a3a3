/*
 * Reply to reset token creation with a success flag; the parameterless constructor leaves
 * IsSuccess false.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
	public class CreatePasswordResetTokenResponse : BaseResponse
	{
		public bool IsSuccess { get; set; }

		public CreatePasswordResetTokenResponse() { }

		public CreatePasswordResetTokenResponse(bool isSuccess)
		{
			IsSuccess = isSuccess;
		}
	}
}
