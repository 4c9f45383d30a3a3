/*
 * Lists the terminals of one shop through the shop/Terminal/get-terminals route, passing true and
 * the caller's token to PostAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Services.Api
{
    public class TerminalApiService : BaseApiService
    {
        public TerminalApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// Returns the reply's Terminals, or null when no reply arrives, which callers can tell
        /// apart from an empty list.
        /// </summary>
        public async Task<List<TalreniaTerminalInfo>> GetTerminals(string shopNumber, CancellationToken cancellationToken = default)
        {
            var request = new GetTerminalsRequest()
            {
                ShopNumber = shopNumber
            };

            var response = await PostAsync<GetTerminalsResponse, GetTerminalsRequest>("shop/Terminal/get-terminals", request, true, cancellationToken);

            return response?.Terminals;
        }
    }
}
