/*
 * Response to a PIN check: a success flag plus a nested record with the matched user's id, name,
 * email, two permission flags and stored PIN hash.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication;

public class CheckPinResponse : BaseResponse
{
    public class PinUserInfo
    {
        public Guid UserId { get; set; }
        public string UserFirstName{get;set;}
        public string UserLastName{get;set;}
        public string UserEmail {get;set;}

        public bool StatusPermission { get; set; }
        public bool InstallerPermission { get; set; }
        public string PinHash{ get; set; }
    }
    public bool Success { get; set; }
    public PinUserInfo UserInfo { get; set; }
}
