/*
 * Nestable settings component whose layout values cascade. Each instance resolves its
 * EffectiveLayout from its own parameters plus its cascading Parent's layout, and the root of the
 * Parent chain is expected to be a PtSettingsForm.
 */
using Microsoft.AspNetCore.Components;

namespace MelnoLia.BlazorComponents.Components.Base
{
    public class PtSettingsBase : ComponentBase
    {
        [CascadingParameter]
        public PtSettingsBase Parent { get; set; }
        [Parameter]
        public string InfoClass { get; set; }
        [Parameter]
        public string PropertiesClass { get; set; }
        [Parameter]
        public string PropertiesClassOnSuppressInfo { get; set; }
        [Parameter]
        public string ColsDefaultClass { get; set; }
        [Parameter]
        public bool? RenderInfo { get; set; }
        public EffectiveLayout EffectiveLayout { get; private set; } = new EffectiveLayout();
        /// <summary>
        /// Order matters: own parameters are copied first, replacing the previous render's values,
        /// and then the gaps are filled from the parent. The parent's layout already includes its
        /// own ancestors.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            this.EffectiveLayout.SetValues(this);
            this.EffectiveLayout.SetParentValues(Parent?.EffectiveLayout);
        }

        /// <summary>
        /// Throws InvalidCastException if the root of the Parent chain is not a PtSettingsForm.
        /// </summary>
        public PtSettingsForm GetForm()
        {
            var form = GetForm(Parent);
            return (PtSettingsForm)form;
        }

        private PtSettingsBase GetForm(PtSettingsBase basePtSettings)
        {
            if (basePtSettings == null)
                return this;

            if(basePtSettings.Parent == null)
                return basePtSettings;

            return GetForm(basePtSettings.Parent);
        }

        /// <summary>
        /// The form's SuppressInfo overrides everything; otherwise an unset RenderInfo means
        /// render.
        /// </summary>
        public bool CanRenderInfo()
        {
            if (!GetForm().SuppressInfo)
            {
                if (!this.EffectiveLayout.RenderInfo.HasValue)
                    return true;

                return this.EffectiveLayout.RenderInfo.Value;
            }

            return false;
        }
    }
}
