/*
 * Radzen validator whose result comes from a caller-supplied ValidationFunc, with rules for
 * whether the checked component's value or null is passed to it; it hides itself when no Text is
 * given.
 */
using Microsoft.AspNetCore.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;
using Radzen.Blazor;
using System;
using System.Linq;

namespace MelnoLia.BlazorComponents.Components
{
    /// <summary>
    /// Radzen custom validator (which allows to enter our own validation logic)
    /// </summary>
    public class PtRadzenCustomValidator : ValidatorBase
    {
        [Parameter]
        public override string Text { get; set; }

        [Parameter]
        public Func<object, bool> ValidationFunc { get; set; }

        [Parameter]
        public bool AllowNullValidation { get; set; }

        /// <summary>
        /// With no Component name, ValidationFunc gets null. Otherwise it gets the component's
        /// value when one exists or AllowNullValidation is set. An empty component whose base type
        /// is generic over ResourceLink gets null instead, and any other empty component fails
        /// without the function being called.
        /// </summary>
        protected override bool Validate(IRadzenFormComponent component)
        {
            if (!string.IsNullOrEmpty(Component))
            {
                if (component.HasValue || AllowNullValidation)
                {
                    return ValidationFunc(component.GetValue());
                }
                else
                {
                    var componentType = component.GetType();
                    var t = componentType.BaseType;
                    if (t != null && t.IsGenericType && t.GenericTypeArguments.Contains(typeof(ResourceLink)))
                    {
                        return ValidationFunc(null);
                    }
                }
            }
            else
            {
                return ValidationFunc(null);
            }
            return false;
        }


        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // A blank Text hides the validator's message.
            if (string.IsNullOrWhiteSpace(Text))
            {
                Visible = false;
            }
        }
    }
}
