/*
 * Holds a list of AdvancePresenterItemModel entries, which starts empty, and a set quantity that
 * starts at one.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorlaRa.Client.Interfaces
{
    public class AdvancePresenterModel
    {
        public List<AdvancePresenterItemModel> Items { get; set; } = new List<AdvancePresenterItemModel>();
        public int SetQuantity { get; set; } = 1;

    }
}
