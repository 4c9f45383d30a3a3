/*
 * Request to delete a temporary user by UID; the brand is nullable and may be left unset.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class DeleteUserTempRequest : BaseRequest
    {
        /// <summary>
        /// OPCJONALNE
        /// </summary>
        public MpkBrand? Brand { get; set; }

        public Guid UserUId { get; set; }
    }
}
