/*
 * Reply to a user deletion; Status carries the outcome flag.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class DeleteUserResponse : BaseResponse
    {
        public bool Status { get; set; }
    }
}
