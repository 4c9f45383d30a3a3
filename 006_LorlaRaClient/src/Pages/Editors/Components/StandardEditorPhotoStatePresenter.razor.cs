/*
 * Renders a compact status strip for one editor item's photo. It shows an optional icon and a
 * localized caption for an upload in progress, a failed or cancelled upload, or a photo already on
 * the server with its print quality and dpi. Rendering is gated by a change hash: ShouldRender
 * calls CheckShouldRender, which uses GetHash to build a string from the item's own hash, the
 * three upload flags and the numeric photo state. A re-render is allowed only when that string
 * differs from the last one seen. GetCurrentQualityText picks a suffix for the outer CSS class so
 * the background can follow quality or failure, and AddIcon emits the icon component for each
 * branch.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Pages.Editors.Components
{
    public class StandardEditorPhotoStatePresenter : ComponentBase
    {
        /// <summary>
        /// Scoped-CSS attribute added to every element this component emits, so rules from its
        /// isolated stylesheet match the hand-built markup.
        /// </summary>
        private const string ScopeAttribute = "b-lfnqrhgmda";

        [Inject] public SessionService SessionService { get; set; }

        /// <summary>
        /// Both localization services are read from the session on every access.
        /// </summary>
        private LngCommonService LngCommon => SessionService.LngCommon;
        private LngService Lng => SessionService.Lng;

        [Parameter] public string Class { get; set; }

        [Parameter] public EditorStandardItem Item { get; set; }

        /// <summary>
        /// False drops the whole icon container from the output.
        /// </summary>
        [Parameter] public bool ShowIcons { get; set; } = true;
        /// <summary>
        /// False leaves out the quality-specific class, so the strip keeps its default background.
        /// </summary>
        [Parameter] public bool AllowChangeBackgroundColor { get; set; } = true;

        /// <summary>
        /// Last string built by GetHash; it is kept between calls, so when Item or Photo is null
        /// GetHash returns this previous value unchanged.
        /// </summary>
        protected string CacheHash { get; set; } = string.Empty;
        /// <summary>
        /// Hash that the last allowed render was based on; it starts empty, so the first check with
        /// a photo present always differs and permits a render.
        /// </summary>
        protected string CompareHash { get; set; } = string.Empty;
        protected bool IsShouldRender { get; set; } = true;


        protected void CheckShouldRender()
        {
            try
            {
                if (Item?.Photo == null)
                {
                    IsShouldRender = false;
                }

                // The comparison settles the result in every case; with a null photo GetHash hands
                // back the cached string, which normally matches CompareHash, so nothing is
                // re-rendered.
                var currentHash = GetHash();
                if (CompareHash != currentHash)
                {
                    CompareHash = currentHash;
                    IsShouldRender = true;
                }
                else
                {
                    IsShouldRender = false;
                }
            }
            catch (Exception e)
            {
                // Failures are logged with this method's name and rethrown, so the render pipeline
                // still sees the exception.
                PtMpkLogger.Create($"Unexpected exception - check should render on mini editor presenter", SessionService, nameof(CheckShouldRender))
                    .Send(null, e, "StandardEditionBaseMiniPresenter.CheckShouldRender", PtLogLevel.Error);
                throw;
            }
        }

        protected string GetHash()
        {
            try
            {
                if (Item?.Photo != null)
                {
                    // The layout is the item hash (or "0" when it yields null), one digit each for
                    // uploading, error and cancelled, then the state's integer value; e.g. item
                    // hash "a7", uploading only and a state value of 3 give "a71003". Photo fields
                    // outside these parts cause no re-render unless Item.GetHash reflects them.
                    CacheHash = Item.GetHash(null) ?? "0";
                    CacheHash += Item.Photo.IsUploading ? "1" : "0";
                    CacheHash += Item.Photo.IsUploadError ? "1" : "0";
                    CacheHash += Item.Photo.IsUploadCancelled ? "1" : "0";
                    CacheHash += ((int)Item.Photo.State).ToString();
                }

                return CacheHash;
            }
            catch (Exception e)
            {
                PtMpkLogger.Create($"Unexpected exception - get hash on mini editor presenter", SessionService, nameof(GetHash))
                    .Send(null, e, "StandardEditionBaseMiniPresenter.GetHash", PtLogLevel.Error);
                throw;
            }
        }


        /// <summary>
        /// Blazor consults this before re-renders but not before the first one; returning false
        /// skips BuildRenderTree when a parameter update leaves the hash unchanged.
        /// </summary>
        protected override bool ShouldRender()
        {
            CheckShouldRender();
            return IsShouldRender;
        }

        private string GetCurrentQualityText()
        {
            try
            {
                // The cases are checked in priority order: an on-server photo reports its quality
                // enum name, an upload error maps to ToLowRes, a cancel maps to Warning, and
                // anything else yields the literal "null". That last case produces the class
                // "ptl-standard-editor-photo-state-presenter-null".
                if (Item?.Photo?.State == OrderResourcePhotoStates.OnServer)
                {
                    return Item.GetCurrentQuality().ToString();
                }

                if (Item?.Photo?.IsUploadError == true)
                {
                    return PhotoDpiQuality.ToLowRes.ToString();
                }

                if (Item?.Photo?.IsUploadCancelled == true)
                {
                    return PhotoDpiQuality.Warning.ToString();
                }

                return "null";
            }
            catch (Exception e)
            {
                PtMpkLogger.Create($"Unexpected error on get current quality text", SessionService, nameof(StandardEditorPhotoStatePresenter) + "." + nameof(GetCurrentQualityText))
                    .SetException(e)
                    .Send();
                throw;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without an item and a photo nothing is emitted, leaving an empty fragment.
            if (Item == null || Item.Photo == null)
            {
                return;
            }

            var photo = Item.Photo;
            var texts = Lng.ShopApp.EditorTileAndPreviewComponents;

            builder.OpenElement(0, "div");
            // The class string always ends with a space; with colour changes turned off, the
            // quality suffix is left out entirely.
            builder.AddAttribute(1, "class", "d-flex flex-row ptl-standard-editor-photo-state-presenter " + (AllowChangeBackgroundColor ? "ptl-standard-editor-photo-state-presenter-" + GetCurrentQualityText() : "") + " ");
            builder.AddAttribute(2, ScopeAttribute);

            if (ShowIcons)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "d-flex align-items-center  ptl-icons");
                builder.AddAttribute(5, ScopeAttribute);

                // Icons appear only while the photo is not on the server. Uploading takes
                // precedence over error, and error over cancelled, in the same order as the
                // caption branches below. An uploading photo in a state not listed gets no icon.
                if (photo.State != OrderResourcePhotoStates.OnServer)
                {
                    if (photo.IsUploading)
                    {
                        if (photo.State == OrderResourcePhotoStates.UploadPrepare)
                        {
                            // Sequence numbers step by three because AddIcon uses sequence, +1 and
                            // +2; e.g. 6 covers 6 to 8 and the next branch starts at 9, so each
                            // call site keeps distinct numbers for Blazor's diffing.
                            AddIcon(builder, 6, PtMaterialIcons.CloudUpload, "ptl-icon");
                        }
                        else if (photo.State == OrderResourcePhotoStates.UploadThumbnail)
                        {
                            AddIcon(builder, 9, PtMaterialIcons.CloudUpload, "ptl-icon ptl-icon-pt");
                        }
                        else if (photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail)
                        {
                            AddIcon(builder, 12, PtMaterialIcons.CloudUpload, "ptl-icon ptl-icon-pt");
                        }
                        else if (photo.State == OrderResourcePhotoStates.UploadServerProcessing || photo.State == OrderResourcePhotoStates.UploadStorage)
                        {
                            // Server processing and storage share the sync icon, though the
                            // caption section gives them separate texts.
                            AddIcon(builder, 15, PtMaterialIcons.Sync, "ptl-icon ptl-icon-pt");
                        }
                    }
                    else if (photo.IsUploadError)
                    {
                        AddIcon(builder, 18, PtMaterialIcons.Error, "ptl-icon ptl-icon-pt");
                    }
                    else if (photo.IsUploadCancelled)
                    {
                        if (photo.State == OrderResourcePhotoStates.FileToBig)
                        {
                            // Both cancel branches emit the same icon and class; only their
                            // sequence numbers differ.
                            AddIcon(builder, 21, PtMaterialIcons.ErrorOutline, "ptl-icon ptl-icon-pt");
                        }
                        else
                        {
                            AddIcon(builder, 24, PtMaterialIcons.ErrorOutline, "ptl-icon ptl-icon-pt");
                        }
                    }
                }

                builder.CloseElement();
            }

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "d-flex flex-row flex-wrap align-items-center ptl-texts");
            builder.AddAttribute(29, ScopeAttribute);

            // A dpi of -1 suppresses the quality caption, so an on-server photo without a known
            // dpi falls through to the flag checks below.
            if (photo.State == OrderResourcePhotoStates.OnServer && Item.GetCurrentDpi() != -1)
            {
                builder.OpenElement(30, "span");
                builder.AddAttribute(31, "class", "ptl-texts-first");
                builder.AddAttribute(32, ScopeAttribute);
                builder.AddContent(33, LngCommon.Enums.PhotoDpiQuality[Item.GetCurrentQuality()]);
                builder.CloseElement();

                builder.OpenElement(34, "span");
                // The dpi figure is hidden below Bootstrap's lg breakpoint, leaving only the
                // quality name on small screens.
                builder.AddAttribute(35, "class", "d-none d-lg-block ptl-texts-dpi");
                builder.AddAttribute(36, ScopeAttribute);
                builder.AddContent(37, $"({Item.GetCurrentDpi()} dpi)");
                builder.CloseElement();
            }
            else if (photo.IsUploading)
            {
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "class", "ptl-texts-first");
                builder.AddAttribute(40, ScopeAttribute);
                // An uploading photo in any state other than these five gets an empty caption
                // span.
                if (photo.State == OrderResourcePhotoStates.UploadPrepare)
                {
                    builder.AddContent(41, texts.Tooltip_State_UploadPrepare);
                }
                else if (photo.State == OrderResourcePhotoStates.UploadThumbnail)
                {
                    builder.AddContent(42, texts.Tooltip_State_UploadThumbnail);
                }
                else if (photo.State == OrderResourcePhotoStates.SuccessUploadThumbnail)
                {
                    builder.AddContent(43, texts.Tooltip_State_SuccessUploadThumbnail);
                }
                else if (photo.State == OrderResourcePhotoStates.UploadStorage)
                {
                    builder.AddContent(44, texts.Tooltip_State_UploadServer);
                }
                else if (photo.State == OrderResourcePhotoStates.UploadServerProcessing)
                {
                    builder.AddContent(45, texts.Tooltip_State_Processing);
                }
                builder.CloseElement();
            }
            else if (photo.IsUploadError)
            {
                builder.OpenElement(46, "span");
                builder.AddAttribute(47, "class", "ptl-texts-first");
                builder.AddAttribute(48, ScopeAttribute);
                builder.AddContent(49, texts.Tooltip_State_Error);
                builder.CloseElement();
            }
            else if (photo.IsUploadCancelled)
            {
                if (photo.State == OrderResourcePhotoStates.FileToBig)
                {
                    builder.OpenElement(50, "span");
                    builder.AddAttribute(51, "class", "ptl-texts-first");
                    builder.AddAttribute(52, ScopeAttribute);
                    builder.AddContent(53, texts.Tooltip_State_FileToBig);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(54, "span");
                    builder.AddAttribute(55, "class", "ptl-texts-first");
                    builder.AddAttribute(56, ScopeAttribute);
                    builder.AddContent(57, texts.Tooltip_State_Cancelled);
                    builder.CloseElement();
                }
            }

            // Closes the texts container, then the outer div opened at the top.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits a PtIcon with Src and Class parameters at sequence, sequence+1 and sequence+2, so
        /// each caller must reserve three consecutive numbers.
        /// </summary>
        private static void AddIcon(RenderTreeBuilder builder, int sequence, PtMaterialIcons icon, string cssClass)
        {
            builder.OpenComponent<PtIcon>(sequence);
            builder.AddComponentParameter(sequence + 1, "Src", icon);
            builder.AddComponentParameter(sequence + 2, "Class", cssClass);
            builder.CloseComponent();
        }
    }
}
