/*
 * Holds a list of print item models, initially empty, and a SetQuantity that starts at 1.
 */
using System.Collections.Generic;

namespace LorlaRa.Client.Interfaces
{
    public class PrintsPresenterModel
    {
        public List<PrintsPresenterItemModel> Items { get; set; } = new List<PrintsPresenterItemModel>();

        public int SetQuantity { get; set; } = 1;
    }
}
