/*
 * Holds the resolved layout settings of one settings component. Its own values are loaded first,
 * then any that are still unset are taken from the parent's resolved layout, so values cascade
 * down a nesting chain. Strings count as unset when null or empty; RenderInfo counts as unset only
 * when null.
 */
namespace MelnoLia.BlazorComponents.Components.Base
{
    public class EffectiveLayout
    {
        public string InfoClass { get; private set; }

        public string PropertiesClass { get; private set; }

        public string PropertiesClassOnSuppressInfo { get; set; }
        
        public string ColsDefaultClass { get; set; }
        
        public bool? RenderInfo { get; private set; }

        /// <summary>
        /// Partial update: only arguments passed as non-null overwrite the current values, so
        /// SetValues(renderInfo: false) leaves every class string untouched.
        /// </summary>
        public void SetValues
            (
                string infoClass = null,
                string propertiesClass = null,
                string propertiesClassOnSuppressInfo = null,
                string colsDefaultClass = null,
                bool? renderInfo = null
            )
        {
            if (infoClass != null) InfoClass = infoClass;
            if (propertiesClass != null) PropertiesClass = propertiesClass;
            if (propertiesClassOnSuppressInfo != null) PropertiesClassOnSuppressInfo = propertiesClassOnSuppressInfo;
            if (colsDefaultClass != null) ColsDefaultClass = colsDefaultClass;
            if (renderInfo.HasValue) RenderInfo = renderInfo;
        }

        /// <summary>
        /// Full copy of the component's parameters, nulls included, so values set by an earlier
        /// call are cleared. SetParentValues must run after this to fill the gaps.
        /// </summary>
        public void SetValues(PtSettingsBase current)
        {
            this.InfoClass = current.InfoClass;
            this.PropertiesClass = current.PropertiesClass;
            this.PropertiesClassOnSuppressInfo = current.PropertiesClassOnSuppressInfo;
            this.ColsDefaultClass = current.ColsDefaultClass;
            this.RenderInfo = current.RenderInfo;
        }

        /// <summary>
        /// Fills each unset field from the parent and never overrides a value already present; a
        /// null parent leaves everything as is. Example: own InfoClass "" with parent "col-4" gives
        /// "col-4", but own "col-6" stays "col-6".
        /// </summary>
        public void SetParentValues(EffectiveLayout parent)
        {
            if (parent == null) return;

            if (string.IsNullOrEmpty(this.InfoClass))
            {
                if (!string.IsNullOrEmpty(parent?.InfoClass))
                {
                    this.InfoClass = parent?.InfoClass;
                }
            }

            if (string.IsNullOrEmpty(this.PropertiesClass))
            {
                if (!string.IsNullOrEmpty(parent?.PropertiesClass))
                {
                    this.PropertiesClass = parent?.PropertiesClass;
                }
            }

            if (string.IsNullOrEmpty(this.PropertiesClassOnSuppressInfo))
            {
                if (!string.IsNullOrEmpty(parent?.PropertiesClassOnSuppressInfo))
                {
                    this.PropertiesClassOnSuppressInfo = parent?.PropertiesClassOnSuppressInfo;
                }
            }

            if (string.IsNullOrEmpty(this.ColsDefaultClass))
            {
                if (!string.IsNullOrEmpty(parent?.ColsDefaultClass))
                {
                    this.ColsDefaultClass = parent?.ColsDefaultClass;
                }
            }

            // Unlike the strings, an explicit false is kept here; only a null RenderInfo takes the
            // parent's value.
            if (!this.RenderInfo.HasValue && parent != null)
            {
                if (parent.RenderInfo.HasValue)
                {
                    this.RenderInfo = parent.RenderInfo;
                }
            }
        }
    }
}
