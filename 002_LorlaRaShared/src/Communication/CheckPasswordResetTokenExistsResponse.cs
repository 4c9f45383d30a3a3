/*
 * Reply telling whether the queried reset token exists; Exists stays false unless set.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
	public class CheckPasswordResetTokenExistsResponse : BaseResponse
	{
		public bool Exists { get; set; }

		public CheckPasswordResetTokenExistsResponse() { }
	}
}
