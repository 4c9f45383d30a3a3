// ES module loaded by ExampleJsInterop (the Razor class library's sample interop).
export function showPrompt(message) {
    return prompt(message, 'Type anything here');
}
