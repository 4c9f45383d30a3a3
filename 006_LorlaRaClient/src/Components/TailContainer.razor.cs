/*
 * Builds a card-like block by hand in BuildRenderTree: an outer div around a bordered inner
 * container, which holds an optional action bar, the main child content area, an optional footer
 * and an optional availability presenter, followed by an optional line of bottom text outside the
 * inner container. Each piece appears only when its parameter is set: a callback with a delegate,
 * a non-blank string, a non-null fragment or a true flag. One content click, taken from
 * OnContentAction, is attached to the child area, the footer, the availability presenter and the
 * bottom text, so clicking any of them raises the same action. Icon tooltips come from
 * GeTooltipOptions with localized text read through the injected SessionService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using Radzen;
using static System.Net.Mime.MediaTypeNames;
using System.Drawing;
using System.Net.NetworkInformation;


namespace LorlaRa.Client.Components
{
    /// <summary>
    /// Writes its markup directly through a RenderTreeBuilder, so the render output is built
    /// entirely by BuildRenderTree.
    /// </summary>
    public class TailContainer : ComponentBase
    {
        // SERVICES

        [Inject]
        public SessionService SessionService { get; set; }

        /// <summary>
        /// Read from SessionService on every access, so each render uses whatever language texts
        /// the session holds at that moment.
        /// </summary>
        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;
        /// <summary>
        /// Used only by ShowUsageTooltip to open the usage tooltip beside the badge.
        /// </summary>
        [Inject]
        protected TooltipService TooltipService { get; set; }

        // PARAMETERS

        [Parameter]
        public string Class { get; set; }

        /// <summary>
        /// Applied to the outermost div; Class is appended after the fixed "d-flex flex-column "
        /// classes, and a null Class adds nothing because string concatenation treats null as
        /// empty.
        /// </summary>
        [Parameter]
        public string Style { get; set; }

        /// <summary>
        /// Appended to the class list of the inner bordered container, after its fixed layout
        /// classes.
        /// </summary>
        [Parameter]
        public string ClassContainer { get; set; }

        [Parameter]
        public string StyleContainer { get; set; }

        /// <summary>
        /// A URL string, not a callback: when non-blank it renders an anchor around the download
        /// icon, and it also counts toward showing the action bar.
        /// </summary>
        [Parameter]
        public string OnDownloadLink { get; set; }

        /// <summary>
        /// Becomes the anchor's download attribute; when blank the attribute is set to an empty
        /// string, which leaves the browser to choose the file name.
        /// </summary>
        [Parameter]
        public string DownloadFileName { get; set; }

        /// <summary>
        /// Like the other EventCallback parameters below, the matching icon is rendered only when a
        /// delegate is bound, and HasDelegate is what isAnyActionIcon checks.
        /// </summary>
        [Parameter]
        public EventCallback OnEnterClick { get; set; }

        [Parameter]
        public EventCallback OnEditClick { get; set; }

        [Parameter]
        public EventCallback OnDeleteClick { get; set; }

        [Parameter]
        public EventCallback OnReplaceClick { get; set; }

        [Parameter]
        public EventCallback OnAddClick { get; set; }

        [Parameter]
        public EventCallback OnBackClick { get; set; }

        /// <summary>
        /// Shown as the item list of a MenuButton with a vertical-dots icon at the end of the
        /// action bar.
        /// </summary>
        [Parameter]
        public RenderFragment MenuButtonItemsContent { get; set; }

        /// <summary>
        /// Adds a lock icon with no click handler to the action bar, and on its own is enough to
        /// make the action bar appear.
        /// </summary>
        [Parameter]
        public bool IconLockTop { get; set; } = false;

        /// <summary>
        /// Only takes effect inside the bottom text row, so it shows nothing unless TextBottom is
        /// non-blank.
        /// </summary>
        [Parameter]
        public bool IconLockBottom { get; set; } = false;

        /// <summary>
        /// True when at least one action-bar item will render; it also adds the border-top class to
        /// the child area. UsageCount is not part of it, so with UsageCount = 3 and no callbacks,
        /// link, menu or top lock, neither the bar nor the badge is drawn.
        /// </summary>
        private bool isAnyActionIcon
        {
            get
            {
                return !string.IsNullOrWhiteSpace(OnDownloadLink) ||
                        OnEditClick.HasDelegate ||
                        OnAddClick.HasDelegate ||
                        OnDeleteClick.HasDelegate ||
                        OnReplaceClick.HasDelegate ||
                        OnBackClick.HasDelegate ||
                        OnEnterClick.HasDelegate ||
                        MenuButtonItemsContent != null ||
                        IconLockTop;
            }
        }

        // child content bar

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Appended last to the child area's generated class list, after the state classes.
        /// </summary>
        [Parameter]
        public string ClassChildContent { get; set; }

        [Parameter]
        public string StyleChildContent { get; set; }

        /// <summary>
        /// Rendered only when it is non-null and VisibleFooterContent is true; when hidden it also
        /// stops adding the child area's bottom border, unless Availability is set.
        /// </summary>
        [Parameter]
        public RenderFragment FooterContent { get; set; }

        [Parameter]
        public bool VisibleFooterContent { get; set; } = true;

        [Parameter]
        public string ClassFooterContent { get; set; }

        [Parameter]
        public string StyleFooterContent { get; set; }

        /// <summary>
        /// Changes only the delete icon's CSS class; the icon still carries OnDeleteClick.
        /// </summary>
        [Parameter]
        public bool IsEnabledDelete { get; set; } = true;

        /// <summary>
        /// When non-null, an AvailabilityPresenter is rendered under the footer and the child area
        /// gets a bottom border.
        /// </summary>
        [Parameter]
        public Availability Availability { get; set; }

        /// <summary>
        /// When non-blank, shown in a row below the inner container, together with the optional
        /// bottom lock icon.
        /// </summary>
        [Parameter]
        public string TextBottom { get; set; }


        /// <summary>
        /// Toda a tail pode ser um action
        /// </summary>
        [Parameter]
        public ContentAction OnContentAction { get; set; }


        /// <summary>
        /// Icons que aparecem na lateral direita e são accionáveis
        /// </summary>
        [Parameter]
        public List<ContentAction> OnContentActions { get; set; } = new List<ContentAction>();

        /// <summary>
        /// Pairs a callback with an optional icon; OnContentAction uses it for the whole content
        /// area and OnContentActions for the icons on the right side.
        /// </summary>
        public class ContentAction
        {
            /// <summary>
            /// For OnContentAction this is attached to the child area, footer, availability
            /// presenter and bottom text; for list entries it is attached only to that entry's
            /// icon.
            /// </summary>
            public EventCallback OnClick { get; set; }

            /// <summary>
            /// List entries without an icon are skipped entirely, so their OnClick is never
            /// rendered; the OnContentAction icon is drawn without an OnClick of its own.
            /// </summary>
            public PtMaterialIcons? Icon { get; set; }
        }


        /// <summary>
        /// Se for preenchido é mostrado o número de usos que existe.
        /// </summary>
        [Parameter]
        public int? UsageCount { get; set; }


        /// <summary>
        /// Given the TooltipService and rendered as tooltip content when the mouse enters the usage
        /// badge.
        /// </summary>
        [Parameter]
        public RenderFragment<TooltipService> UsageTooltipRender { get; set; }


        // EVENTS

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        // METHODS

        private TooltipOptions GeTooltipOptions(string text)
        {
            // All action-bar and lock tooltips share this shape: shown to the right and kept for
            // AppEnvironment.TooltipDefaultTime.
            return new TooltipOptions { Duration = AppEnvironment.TooltipDefaultTime, Position = TooltipPosition.Right, Text = text };
        }

        /// <summary>
        /// Called by the badge's MouseEnter with the element to anchor to; without
        /// UsageTooltipRender nothing opens.
        /// </summary>
        private void ShowUsageTooltip(ElementReference args)
        {
            if (UsageTooltipRender != null)
            {
                TooltipService.Open(args, UsageTooltipRender, new TooltipOptions { Position = TooltipPosition.Right, Duration = null });
            }
        }

        // RENDER

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Needs both a non-null OnContentAction and a bound delegate; a ContentAction with
            // only an Icon does not count as clickable.
            bool hasContentClick = OnContentAction != null && OnContentAction.OnClick.HasDelegate;
            // The default EventCallback has no delegate, and invoking it does nothing, so the
            // onclick handlers below can always be attached and stay inert when there is no
            // content action.
            EventCallback contentClick = hasContentClick ? OnContentAction.OnClick : default(EventCallback);
            // True for any non-empty list, even if no entry has an icon; one icon-less entry still
            // renders an empty actions box and adds the have-icon class.
            bool hasContentIcon = OnContentActions.Count > 0 || (OnContentAction != null && OnContentAction.Icon.HasValue);
            bool showFooter = FooterContent != null && VisibleFooterContent;

            // Each builder call uses its own fixed sequence number so the renderer can match
            // frames between renders; new calls need unused numbers, and the numbers must not be
            // reused or reordered.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column " + Class);
            builder.AddAttribute(2, "style", Style);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-column  ptl-tail-container  " + ClassContainer);
            builder.AddAttribute(6, "style", StyleContainer);

            // The whole action bar, including the usage badge, is skipped when no action item is
            // present.
            if (isAnyActionIcon)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "d-flex flex-row align-items-center");

                if (UsageCount.HasValue)
                {
                    // The badge style marks unused items: a count of 0 uses BadgeStyle.Light, and
                    // any other count, such as 5, uses BadgeStyle.Secondary.
                    builder.OpenComponent<Radzen.Blazor.RadzenBadge>(11);
                    builder.AddComponentParameter(12, "Style", "padding-right: 20px;\r\n                                        padding-left: 20px;\r\n                                        text-align: center;\r\n                                        vertical-align: middle;\r\n                                        height: auto;\r\n                                        margin-left: 10px;");
                    builder.AddComponentParameter(13, "class", "ptg-text-breakword");
                    builder.AddComponentParameter(14, "Text", $"{UsageCount.Value}");
                    builder.AddComponentParameter(15, "BadgeStyle", UsageCount.Value == 0 ? BadgeStyle.Light : BadgeStyle.Secondary);
                    builder.AddComponentParameter(16, "IsPill", true);
                    // The explicit Action<ElementReference> cast chooses the typed Factory.Create
                    // overload, so the badge passes its element to ShowUsageTooltip.
                    builder.AddComponentParameter(17, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, (Action<ElementReference>)ShowUsageTooltip));
                    builder.CloseComponent();
                }

                // flex-fill with justify-content-end pushes the icons to the right, after the
                // badge; they appear in code order: enter, edit, download, delete, replace, add,
                // back, menu, lock.
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "d-flex flex-row flex-fill justify-content-end ptl-tail-container-action-bar");

                if (OnEnterClick.HasDelegate)
                {
                    builder.OpenComponent<PtIcon>(21);
                    builder.AddComponentParameter(22, "Src", PtMaterialIcons.Login);
                    // Re-wraps the parent's callback with this component as receiver, which is the
                    // same pattern each clickable icon below uses.
                    builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, OnEnterClick));
                    builder.AddComponentParameter(24, "Class", "ptl-icon");
                    builder.AddComponentParameter(25, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Enter));
                    builder.CloseComponent();
                }

                if (OnEditClick.HasDelegate)
                {
                    builder.OpenComponent<PtIcon>(26);
                    builder.AddComponentParameter(27, "Src", PtMaterialIcons.Edit);
                    builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, OnEditClick));
                    builder.AddComponentParameter(29, "Class", "ptl-icon");
                    builder.AddComponentParameter(30, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Edit));
                    builder.CloseComponent();
                }

                if (!string.IsNullOrWhiteSpace(OnDownloadLink))
                {
                    // The download icon has no OnClick; the click is handled by this anchor, which
                    // opens the link in a new tab with the download attribute set.
                    builder.OpenElement(31, "a");
                    builder.AddAttribute(32, "href", OnDownloadLink);
                    builder.AddAttribute(33, "download", !string.IsNullOrWhiteSpace(DownloadFileName) ? DownloadFileName : "");
                    builder.AddAttribute(34, "target", "_blank");
                    builder.OpenComponent<PtIcon>(36);
                    builder.AddComponentParameter(37, "Src", PtMaterialIcons.Download);
                    builder.AddComponentParameter(38, "Class", "ptl-icon");
                    builder.AddComponentParameter(39, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Download));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                if (OnDeleteClick.HasDelegate)
                {
                    builder.OpenComponent<PtIcon>(40);
                    builder.AddComponentParameter(41, "Src", PtMaterialIcons.Delete);
                    builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create(this, OnDeleteClick));
                    // With IsEnabledDelete false only the extra ptl-icon-disabled class is added.
                    builder.AddComponentParameter(43, "Class", IsEnabledDelete ? "ptl-icon" : "ptl-icon ptl-icon-disabled");
                    builder.AddComponentParameter(44, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Delete));
                    builder.CloseComponent();
                }

                if (OnReplaceClick.HasDelegate)
                {
                    builder.OpenComponent<PtIcon>(45);
                    builder.AddComponentParameter(46, "Src", PtMaterialIcons.SwapHoriz);
                    builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, OnReplaceClick));
                    builder.AddComponentParameter(48, "Class", "ptl-icon");
                    builder.AddComponentParameter(49, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Replace));
                    builder.CloseComponent();
                }

                if (OnAddClick.HasDelegate)
                {
                    builder.OpenComponent<PtIcon>(50);
                    builder.AddComponentParameter(51, "Src", PtMaterialIcons.Add);
                    builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, OnAddClick));
                    builder.AddComponentParameter(53, "Class", "ptl-icon");
                    builder.AddComponentParameter(54, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Add));
                    builder.CloseComponent();
                }

                if (OnBackClick.HasDelegate)
                {
                    builder.OpenComponent<PtIcon>(55);
                    builder.AddComponentParameter(56, "Src", PtMaterialIcons.ArrowBack);
                    builder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, OnBackClick));
                    builder.AddComponentParameter(58, "Class", "ptl-icon");
                    builder.AddComponentParameter(59, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Back));
                    builder.CloseComponent();
                }

                if (MenuButtonItemsContent != null)
                {
                    builder.OpenElement(60, "div");
                    builder.AddAttribute(61, "class", "ptl-icon");
                    builder.OpenComponent<MenuButton>(63);
                    // Casts to the nullable types the MenuButton parameters are declared with, so
                    // the values are assigned to those typed parameters.
                    builder.AddComponentParameter(64, "IconPt", (PtMaterialIcons?)PtMaterialIcons.MoreVert);
                    builder.AddComponentParameter(65, "BootstrapStyle", (ButtonStyle?)ButtonStyle.Light);
                    builder.AddComponentParameter(66, "StyleButton", "background-color: transparent !important;");
                    builder.AddComponentParameter(67, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Menu));
                    // Wraps the caller's fragment in a new RenderFragment so it can be passed as
                    // the menu's ChildContent.
                    builder.AddComponentParameter(68, "ChildContent", (RenderFragment)(menuBuilder => menuBuilder.AddContent(69, MenuButtonItemsContent)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                if (IconLockTop)
                {
                    builder.OpenComponent<PtIcon>(70);
                    builder.AddComponentParameter(71, "Src", PtMaterialIcons.Lock);
                    builder.AddComponentParameter(72, "Class", "ptl-icon");
                    builder.AddComponentParameter(73, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Lock));
                    builder.CloseComponent();
                }

                // Closes the right-aligned icon row and then the action bar row opened before the
                // badge.
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(74, "div");
            // Joins the state classes in order. For example, with a footer shown, no action bar,
            // no icons and a content click set, it yields ptl-tail-container-child plus
            // border-bottom and have-action, followed by ClassChildContent.
            builder.AddAttribute(75, "class", string.Concat(
                "d-flex flex-column ptl-tail-container-child \r\n        ",
                isAnyActionIcon ? " ptl-tail-container-child-border-top " : "",
                " \r\n        ",
                showFooter || Availability != null ? " ptl-tail-container-child-border-bottom " : "",
                " \r\n        ",
                hasContentIcon ? " ptl-tail-container-child-have-icon " : "",
                " \r\n        ",
                hasContentClick ? " ptl-tail-container-child-have-action " : "",
                "\r\n        ",
                ClassChildContent));
            builder.AddAttribute(76, "style", StyleChildContent);
            // Attached even without a content action; contentClick is then the empty default
            // callback and the click does nothing.
            builder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, contentClick));

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "ptl-child-content");
            builder.AddContent(82, ChildContent);
            builder.CloseElement();

            // A side column of icons, built from the OnContentAction icon first and then each list
            // entry that has an icon.
            if (hasContentIcon)
            {
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "ptl-actions");
                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", "d-flex flex-row align-items-center justify-content-center");
                builder.AddAttribute(88, "style", "width: 100%; height: 100%;");

                if (OnContentAction != null && OnContentAction.Icon.HasValue)
                {
                    builder.OpenElement(90, "div");
                    builder.AddAttribute(91, "class", "ptl-icon-box");
                    builder.OpenComponent<PtIcon>(93);
                    builder.AddComponentParameter(94, "Src", OnContentAction.Icon.Value);
                    builder.AddComponentParameter(95, "Class", "ptl-icon");
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // Each list entry with an icon gets its own box and its own OnClick; the Where
                // filter drops entries whose Icon is null.
                foreach (var action in OnContentActions.Where(x => x.Icon.HasValue))
                {
                    builder.OpenElement(96, "div");
                    builder.AddAttribute(97, "class", "ptl-icon-box");
                    builder.OpenComponent<PtIcon>(99);
                    builder.AddComponentParameter(100, "Src", action.Icon.Value);
                    builder.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create(this, action.OnClick));
                    builder.AddComponentParameter(102, "Class", "ptl-icon");
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the child area; the footer and the availability presenter follow it inside
            // the inner container.
            builder.CloseElement();

            // The footer gets the same contentClick as the child area, so clicking it raises
            // OnContentAction too.
            if (showFooter)
            {
                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", ClassFooterContent + " ptl-tail-container-footer");
                builder.AddAttribute(105, "style", StyleFooterContent);
                builder.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, contentClick));
                builder.AddContent(108, FooterContent);
                builder.CloseElement();
            }

            // The presenter gets the shared footer class and the same content click.
            if (Availability != null)
            {
                builder.OpenComponent<AvailabilityPresenter>(109);
                builder.AddComponentParameter(110, "Availability", Availability);
                builder.AddComponentParameter(111, "Class", "ptl-tail-container-footer ");
                builder.AddComponentParameter(112, "OnClick", EventCallback.Factory.Create(this, contentClick));
                builder.CloseComponent();
            }

            // Closes the inner bordered container, so the bottom text row sits outside its border.
            builder.CloseElement();

            if (!string.IsNullOrWhiteSpace(TextBottom))
            {
                builder.OpenElement(113, "div");
                // The pointer class is added only when a content click exists, although the
                // onclick handler is always attached.
                builder.AddAttribute(114, "class", "d-flex flex-row align-items-center ptl-tail-container-bottom " + (hasContentClick ? "ptg-other-onhover-pointer" : ""));
                builder.AddAttribute(115, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, contentClick));

                // Uses ptl-icon-lock rather than ptl-icon, giving it a different style from the
                // top lock.
                if (IconLockBottom)
                {
                    builder.OpenComponent<PtIcon>(117);
                    builder.AddComponentParameter(118, "Src", PtMaterialIcons.Lock);
                    builder.AddComponentParameter(119, "Class", "ptl-icon-lock");
                    builder.AddComponentParameter(120, "Tooltip", GeTooltipOptions(Lng.ComponentsApp.TailContainer.IconText_Lock));
                    builder.CloseComponent();
                }

                builder.OpenElement(121, "span");
                builder.AddAttribute(122, "class", "ptl-text");
                builder.AddContent(124, TextBottom);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the outermost div opened at the start of the render.
            builder.CloseElement();
        }
    }
}
