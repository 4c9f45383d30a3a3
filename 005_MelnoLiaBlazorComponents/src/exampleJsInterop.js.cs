using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

// This class provides an example of how JavaScript functionality can be wrapped
// in a .NET class for easy consumption. The associated JavaScript module is
// loaded on demand when first needed.
//
// This class can be registered as scoped DI service and then injected into Blazor
// components for use.

namespace MelnoLia.BlazorComponents
{
    public class ExampleJsInterop : IAsyncDisposable
    {
        /// <summary>
        /// The import runs once, on first use; every later call awaits the same task and reuses the
        /// loaded module.
        /// </summary>
        private readonly Lazy<Task<IJSObjectReference>> moduleTask;

        public ExampleJsInterop(IJSRuntime jsRuntime)
        {
            moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>(
                "import", "./_content/MelnoLia.BlazorComponents/exampleJsInterop.js").AsTask());
        }

        public async ValueTask<string> Prompt(string message)
        {
            var module = await moduleTask.Value;
            return await module.InvokeAsync<string>("showPrompt", message);
        }

        public async ValueTask DisposeAsync()
        {
            // Skipping unused instances avoids loading the module only to dispose it.
            if (moduleTask.IsValueCreated)
            {
                var module = await moduleTask.Value;
                await module.DisposeAsync();
            }
        }
    }
}
