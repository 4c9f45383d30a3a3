/*
 * Modal component whose OnInitialized fills in layout defaults based on Type when the caller
 * leaves ClassContent empty, then optionally adds a horizontal resize style. These defaults are
 * computed once at initialization, so a later change to Type does not recompute them.
 */
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using Microsoft.AspNetCore.Components;

namespace LorlaRa.Client.Components
{
    public partial class MpkModal : MpkModalBase
    {
        [Inject] public SessionService SessionService { get; set; }
        [Parameter] public bool ManagePageScrollBar { get; set; } = true;
        [Parameter] public ModalType Type { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string ClassContent { get; set; } = string.Empty;
        [Parameter] public string StyleContent { get; set; } = string.Empty;
        [Parameter] public string Class { get; set; }
        [Parameter] public string Style { get; set; }
        [Parameter] public bool EnableClickOverModal { get; set; } = true;
        [Parameter] public bool DisplaySmokyOverModal { get; set; } = true;
        [Parameter] public bool DisplayTopBar { get; set; } = true;
        [Parameter] public bool HorizontalResizable { get; set; }

        public enum ModalType
        {
            Full,
            Left,
            Right,
            Center
        }

        protected override void OnInitialized()
        {
            // Left and Right panels share one set of Bootstrap column classes, which narrow the
            // panel as the screen widens.
            if (Type == ModalType.Right || Type == ModalType.Left)
            {
                if (String.IsNullOrEmpty(ClassContent))
                {
                    //Middle screens
                    ClassContent = "col-12 col-md-7 col-xl-6 col-xxl-5";
                }
            }
            else if (Type == ModalType.Center)
            {
                // A Center modal without ClassContent has its width capped at half the container,
                // and this replaces any StyleContent passed in.
                if (String.IsNullOrEmpty(ClassContent))
                {
                    StyleContent = "max-width: 50%;";
                }
            }
            else if (Type == ModalType.Full)
            {
                if (String.IsNullOrEmpty(ClassContent))
                {
                    ClassContent = "col-12";
                }
            }

            if (HorizontalResizable)
            {
                // The resize rule is appended to whatever StyleContent holds at this point. For
                // example, a Center modal with no ClassContent ends up with "max-width: 50%;
                // resize: horizontal; ".
                StyleContent += " resize: horizontal; ";
            }

            base.OnInitialized();
        }
    }
}
