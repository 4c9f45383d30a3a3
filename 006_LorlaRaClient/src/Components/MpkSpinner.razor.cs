/*
 * Spinner component that exposes only parameters: Mode selects the layout, and InfoText,
 * StyleCenter and Style are passed to its markup.
 */
using Microsoft.AspNetCore.Components;

namespace LorlaRa.Client.Components
{
    public partial class MpkSpinner : ComponentBase
    {
        public enum Modes
        {
            Full,
            Center,
            CenterWithText,
            InsideSimple
        }

        [Parameter] public Modes Mode { get; set; }
        [Parameter] public string InfoText { get; set; }
        [Parameter] public string StyleCenter{ get; set; }
        [Parameter] public string Style { get; set; }
    }
}
