/*
 * Service class with only an empty constructor; it holds no state and exposes no other members.
 */
namespace LorlaRa.Client.Services
{
    public class BrowserBackButtonService1
    {
        public BrowserBackButtonService1()
        {
        }
    }
}
