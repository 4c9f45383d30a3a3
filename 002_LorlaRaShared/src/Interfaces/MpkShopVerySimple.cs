namespace LorlaRa.Shared.Interfaces;
// Popisuje insalovanou shop v mpk aplikaci
public class MpkShopVerySimple
{
    // shop number (e.g. PTSK8888)
    public string Number { get; set; }

    // name of shop (localized)
    public string Name { get; set; }
}
