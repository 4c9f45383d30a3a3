// Editors2Functions: makes editor thumbnails from picked files in a canvas and manages their blob URLs; answers {status, message, exception[, object]}.
(() => {
    // Shape of Interfaces/JavascriptException.cs.
    const failed = (callerName, error) => ({
        status: false,
        message: (error && error.message) || String(error),
        exception: {
            browserurl: location.href,
            browseruseragent: navigator.userAgent,
            callername: callerName,
            exname: (error && error.name) || 'Error',
            exmessage: (error && error.message) || String(error),
            exstack: (error && error.stack) || '',
        },
    });

    // The File behind an IBrowserFile: Blazor's InputFile keeps picked files on its input element.
    const pickFile = (inputRef, file) => {
        const input = (inputRef && inputRef.element) || inputRef;
        const kept = input && input._blazorFilesById && file && input._blazorFilesById[file.id];
        if (kept && kept.blob) return kept.blob;
        const files = input && input.files ? Array.from(input.files) : [];
        return files.find((f) => file && f.name === file.name && f.size === file.size) || null;
    };

    // Decodes a picture (upright, as the browser shows it) into something drawable.
    const decode = async (blob) => {
        if (window.createImageBitmap) {
            try {
                return await createImageBitmap(blob, { imageOrientation: 'from-image' });
            } catch (e) {
                // fall back to an <img> below
            }
        }
        const url = URL.createObjectURL(blob);
        try {
            const image = new Image();
            image.src = url;
            await image.decode();
            return image;
        } finally {
            URL.revokeObjectURL(url);
        }
    };

    // JPEG thumbnail whose longer side is at most maxSize; object is ImageEditorData.
    const thumbnail = async (blob, maxSize, quality) => {
        const picture = await decode(blob);
        const width = picture.naturalWidth || picture.width;
        const height = picture.naturalHeight || picture.height;
        const scale = maxSize > 0 ? Math.min(1, maxSize / Math.max(width, height)) : 1;
        const canvas = document.createElement('canvas');
        canvas.width = Math.max(1, Math.round(width * scale));
        canvas.height = Math.max(1, Math.round(height * scale));
        canvas.getContext('2d').drawImage(picture, 0, 0, canvas.width, canvas.height);
        if (picture.close) picture.close();
        const out = await new Promise((resolve) => canvas.toBlob(resolve, 'image/jpeg', Number(quality) || 0.8));
        if (!out) throw new Error('The thumbnail could not be encoded.');
        return {
            originalWidth: width,
            originalHeight: height,
            thumbnailUrl: URL.createObjectURL(out),
            thumbnailSize: out.size,
        };
    };

    const prepare = async (callerName, inputRef, file, maxSize, quality) => {
        try {
            const blob = pickFile(inputRef, file);
            if (!blob) return { status: false, message: 'The picked file is no longer available.' };
            return { status: true, message: '', object: await thumbnail(blob, maxSize, quality) };
        } catch (error) {
            return failed(callerName, error);
        }
    };

    window.Editors2Functions = {
        PrepareEditorData: (inputRef, file, maxSize, quality) =>
            prepare('Editors2Functions.PrepareEditorData', inputRef, file, maxSize, quality),

        // HEIC/HEIF decode only where the browser itself can (otherwise status false).
        PrepareHeicEditorData: (inputRef, file, maxSize, quality) =>
            prepare('Editors2Functions.PrepareHeicEditorData', inputRef, file, maxSize, quality),

        async ResizeImage(streamRef, maxSize, quality) {
            try {
                const blob = new Blob([await streamRef.arrayBuffer()]);
                return { status: true, message: '', object: await thumbnail(blob, maxSize, quality) };
            } catch (error) {
                return failed('Editors2Functions.ResizeImage', error);
            }
        },

        RemoveBlobObject(url) {
            if (url) URL.revokeObjectURL(url);
        },

        async CheckBlobObject(url) {
            try {
                return (await fetch(url)).ok;
            } catch (e) {
                return false;
            }
        },

        // Downloads a picture and answers a blob URL for it ("" on failure).
        async CreateBlobByLink(link) {
            try {
                const response = await fetch(link);
                return response.ok ? URL.createObjectURL(await response.blob()) : '';
            } catch (e) {
                return '';
            }
        },
    };
})();
