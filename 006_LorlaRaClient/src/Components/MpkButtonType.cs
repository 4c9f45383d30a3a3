/*
 * Six button style variants, from default and primary through link and danger.
 */
namespace LorlaRa.Client.Components
{
    public enum MpkButtonType
    {
        Default,
        Primary,
        Secondary,
        Additional,
        Link,
        Danger,
    }
}
