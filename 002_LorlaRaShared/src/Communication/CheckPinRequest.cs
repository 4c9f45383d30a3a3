/*
 * Request that submits a PIN hash together with an integer counter.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication;

public class CheckPinRequest : BaseRequest
{
    public string PinHash { get; set; }
    public int Counter { get; set; }
}
