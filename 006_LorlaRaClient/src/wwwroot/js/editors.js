// EditorsFunctions: the older editor entry points (EditorsJsService); they answer ImageEditorData as a JSON string, "" on failure.
window.EditorsFunctions = {
    async PrepareEditorData2(inputRef, file, maxSize, quality) {
        const result = await window.Editors2Functions.PrepareEditorData(inputRef, file, maxSize, quality);
        return result.status ? JSON.stringify(result.object) : '';
    },

    async PrepareHeicEditorData2(inputRef, file, maxSize, quality) {
        const result = await window.Editors2Functions.PrepareHeicEditorData(inputRef, file, maxSize, quality);
        return result.status ? JSON.stringify(result.object) : '';
    },

    RemoveBlobObject(url) {
        window.Editors2Functions.RemoveBlobObject(url);
    },
};
