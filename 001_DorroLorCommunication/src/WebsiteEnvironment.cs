using System.Linq;
using System.Net.Http.Headers;

namespace DorroLor.Communication
{
    /// <summary>
    /// Describes which server instance, slot and beta mode produced a response.
    /// </summary>
    public class WebsiteEnvironment
    {
        /// <summary>
        ///     Web server instance id.
        /// </summary>
        public string InstanceId { get; set; }

        /// <summary>
        ///     Web server computer name.
        /// </summary>
        public string ComputerName { get; set; }

        /// <summary>
        ///     Custom name of the web server deployment slot.
        /// </summary>
        public string CustomSlotName { get; set; }

        /// <summary>
        ///     Indicates whether BETA has been enabled to redirect calls to the BETA environment.
        /// </summary>
        public bool IsBeta { get; set; }

        /// <summary>
        ///     Initialize web environment information from headers.
        /// </summary>
        /// <param name="headers"> Headers </param>
        public void InitializeFromHeaders(HttpHeaders headers)
        {
            // Each property is set only when its header exists, so an absent header leaves the
            // earlier value. Only the first value of each header is used.
            if (headers.TryGetValues("PT-INSTANCE-ID", out var values))
                InstanceId = values.FirstOrDefault();

            if (headers.TryGetValues("PT-COMPUTER-NAME", out values))
                ComputerName = values.FirstOrDefault();

            if (headers.TryGetValues("PT-CUSTOM-SLOT-NAME", out values))
                CustomSlotName = values.FirstOrDefault();

            if (headers.TryGetValues("PT-IS-BETA", out values))
            {
                // A value that fails to parse leaves res false, so "1" or "yes" means not beta.
                // "true" matches in any letter case.
                bool.TryParse(values.FirstOrDefault(), out var res);
                IsBeta = res;
            }
        }
    }
}
