// LorlaRaNpm: uploads a photo straight to Azure Blob Storage with a SAS URL (answers the HTTP status; 201 = created).
(() => {
    // The File behind an IBrowserFile: Blazor's InputFile keeps picked files on its input element.
    const pickFile = (inputRef, file) => {
        const input = (inputRef && inputRef.element) || inputRef;
        const kept = input && input._blazorFilesById && file && input._blazorFilesById[file.id];
        if (kept && kept.blob) return kept.blob;
        const files = input && input.files ? Array.from(input.files) : [];
        return files.find((f) => file && f.name === file.name && f.size === file.size) || null;
    };

    const putBlob = async (storageUri, sasToken, blobName, body, contentType) => {
        const url = `${storageUri}/${encodeURI(blobName)}?${String(sasToken || '').replace(/^\?/, '')}`;
        const response = await fetch(url, {
            method: 'PUT',
            headers: { 'x-ms-blob-type': 'BlockBlob', 'Content-Type': contentType || 'application/octet-stream' },
            body,
        });
        return response.status;
    };

    window.LorlaRaNpm = {
        AzureStorageFunctionIsEnabled() {
            return true;
        },

        async AzureStorageFunctionsUpload_FileInput(storageUri, sasToken, blobName, inputRef, file) {
            const blob = pickFile(inputRef, file);
            if (!blob) return -1;
            return putBlob(storageUri, sasToken, blobName, blob, blob.type);
        },

        async AzureStorageFunctionsUpload_Stream(storageUri, sasToken, blobName, streamRef) {
            const bytes = await streamRef.arrayBuffer();
            return putBlob(storageUri, sasToken, blobName, new Blob([bytes]));
        },
    };
})();
