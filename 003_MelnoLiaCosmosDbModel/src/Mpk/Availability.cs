/*
 * Decides whether an item may be shown for a given platform, channel, both, or neither. Every
 * IsAvailable overload first rejects an invisible item unless ignoreVisible is set, and rejects
 * any item flagged ImportError. The channel overloads then require the channel to be in Channels
 * unless Channels is null, which allows every channel. The platform overloads finish by reading
 * the matching IsFor flag. Each flag is left out of the JSON while it holds its default, and the
 * property initializers restore those defaults when a field is missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class Availability
    {
        public enum Platform
        {
            Web,
            Mobile,
            Desktop,
            Kiosk,
            All,
        };
        /// <summary>
        /// Control visibility in general 
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(true)]
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Is Available OR INVISIBLE for WEBAPP platform
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(true)]
        public bool IsForWeb { get; set; } = true;
        /// <summary>
        /// Is Available OR INVISIBLE for MOBILE platforms
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(true)]
        public bool IsForMobiles { get; set; } = true;
        /// <summary>
        /// Is Available OR INVISIBLE for DESKTOP platform
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(true)]
        public bool IsForDesktop { get; set; } = true;
        /// <summary>
        /// Is Available OR INVISIBLE for KIOSK platform
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(true)]
        public bool IsForKiosk { get; set; } = true;

        /// <summary>
        /// Set when an error occurred while data was imported from MPK to this solution
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(false)]
        public bool ImportError { get; set; }


        /// <summary>
        /// Channels where shop offer is visible
        /// </summary> 
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public List<Guid> Channels { get; set; }



        /// <summary>
        /// In this overload Platform.All falls to the default arm and returns false; only the
        /// platform-only overload treats All as any platform.
        /// </summary>
        public bool IsAvailable(Guid currentChannel, Platform currentPlatform, bool ignoreVisible = false)
        {
            if (!Visible && !ignoreVisible)
                return false;

            if (ImportError)
                return false;

            // A null Channels list means no channel restriction, while an empty list rejects every
            // channel.
            if (Channels != null && !Channels.Contains(currentChannel))
                return false;

            return currentPlatform switch
            {
                Platform.Web => IsForWeb,
                Platform.Mobile => IsForMobiles,
                Platform.Desktop => IsForDesktop,
                Platform.Kiosk => IsForKiosk,
                _ => false
            };
        }

        /// <summary>
        /// Platform.All succeeds when at least one of the four IsFor flags is true.
        /// </summary>
        public bool IsAvailable(Platform currentPlatform, bool ignoreVisible = false)
        {
            if (!Visible && !ignoreVisible)
                return false;

            if (ImportError)
                return false;

            return currentPlatform switch
            {
                Platform.Web => IsForWeb,
                Platform.Mobile => IsForMobiles,
                Platform.Desktop => IsForDesktop,
                Platform.Kiosk => IsForKiosk,
                Platform.All => IsForWeb || IsForMobiles || IsForDesktop || IsForKiosk,
                _ => false
            };
        }

        /// <summary>
        /// Ignores the platform flags, so an item switched off on every platform still passes here
        /// if it is visible, not flagged and in the channel.
        /// </summary>
        public bool IsAvailable(Guid currentChannel, bool ignoreVisible = false)
        {
            if (!Visible && !ignoreVisible)
                return false;

            if (ImportError)
                return false;

            if (Channels != null && !Channels.Contains(currentChannel))
                return false;

            return true;
        }

        /// <summary>
        /// Checks only Visible and ImportError.
        /// </summary>
        public bool IsAvailable(bool ignoreVisible = false)
        {
            if (!Visible && !ignoreVisible)
                return false;

            if (ImportError)
                return false;


            return true;
        }
    }
}
