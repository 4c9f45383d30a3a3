/*
 * Three order modes: standard, shared and re-checkout.
 */
namespace LorlaRa.Client.Services;

public enum OrderMode
{
    Standard,
    Shared,
    ReCheckout
}
