using System;

using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetProductRequest : BaseRequest
    {
        /// <summary>
        /// isNativleyKeyed - bo ta api nie odczytuje z DB 
        /// </summary>
        [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
        public string ShopNumber { get; set; }
        /// <summary>
        /// Version and Id together identify the product version requested.
        /// </summary>
        public int Version { get; set; }
        public Guid Id { get; set; }
    }
    public class GetProductResponse : BaseResponse
    {
        public MpkProduct Product { get; set; }
        /// <summary>
        /// filled only if request.setting info about minimal price from 30 days on. Product's version must be > 1.0.0.0
        /// </summary>
        public decimal? MinimalPriceFrom30Days { get; set; }

        public GetProductResponse()
        {
        }

        public GetProductResponse(MpkProduct p)
        {
            Product = p;
        }
    }
}
