/*
 * Reply for a DotPay provider test, adding nothing to the shared test response fields.
 */
namespace DorroLor.Communication
{
    public class PaymentProviderDotPayTestResponse : PaymentProviderTestBaseResponse
    {

    }
}
