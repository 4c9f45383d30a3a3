/*
 * Carries the context an editor needs for one order product: shop, sales channel, order, product
 * and version, chosen options, and the resources already used. It also holds a model of the
 * caller's chosen type in Model. It only holds data and computes nothing.
 */
using Microsoft.AspNetCore.Components.Forms;
using LorlaRa.Client.PlatformsBase;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Collections.Generic;

namespace LorlaRa.Client.Interfaces
{
    public class EditorData<TModel> where TModel : class
    {
        public string ShopNumber { get; set; }

        public Guid SalesChannelUId { get; set; }

        public Guid OrderUId { get; set; }
        public DateTime OrderTimestamp { get; set; }

        public Guid ProductId { get; set; }

        public Guid? DownloadLocationUid { get; set; }

        public int ProductVersion { get; set; }

        public Guid? OrderProductUId { get; set; }

        public EditorTypes EditorTypes { get; set; }

        public string OptionCodes { get; set; }

        public string OptionKeywords { get; set; }

        public string OptionNames { get; set; }

        public string ProductName { get; set; }


        /// <summary>
        /// Starts as an empty list, so resources can be added without first creating the
        /// collection.
        /// </summary>
        public List<OrderResource> UsedResources { get; set; } = new List<OrderResource>();


        public TModel Model { get; set; }

        public int? ImageLimit { get; set; }
    }
}
