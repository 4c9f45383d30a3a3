// Cropper2PtFunctions: the editor's cropper wrapper (Cropper2Js.cs) around cropperjs 1.x; every call answers {status, message, exception[, object]}.
(() => {
    const VIEW_MODES = ['NoRestriction', 'Restrict1', 'Restrict2', 'Restrict3'];
    const READY_TIMEOUT_MS = 20000;
    const entries = {};  // { cropper, ref } by img id

    const viewModeOf = (value) => (typeof value === 'number' ? value : Math.max(0, VIEW_MODES.indexOf(value)));

    // Shape of Interfaces/JavascriptException.cs.
    const describe = (callerName, error) => ({
        browserurl: location.href,
        browseruseragent: navigator.userAgent,
        callername: callerName,
        exname: (error && error.name) || 'Error',
        exmessage: (error && error.message) || String(error),
        exstack: (error && error.stack) || '',
    });

    const ok = (object) => (object === undefined ? { status: true, message: '' } : { status: true, message: '', object });
    const failed = (callerName, error) => ({ status: false, message: (error && error.message) || String(error), exception: describe(callerName, error) });

    // Runs action(cropper) for the cropper of uid and wraps the outcome.
    const run = (callerName, uid, action) => {
        const entry = entries[uid];
        if (!entry) return { status: false, message: `No cropper for ${uid}.` };
        try {
            return ok(action(entry.cropper));
        } catch (error) {
            return failed(callerName, error);
        }
    };

    // Finished changes go to CropperOnChangeEvent, drags in progress to CropperOnMoveEvent.
    // The listeners stay on the img and serve any later cropper made on it.
    const listen = (uid, image) => {
        if (image.dataset.ptCrop2Event) return;
        image.dataset.ptCrop2Event = '1';
        let dragging = false;
        const report = (method, data) => {
            const entry = entries[uid];
            if (!entry || !entry.ref) return;
            entry.ref.invokeMethodAsync(method, data).catch((error) =>
                entry.ref.invokeMethodAsync('ExceptionHandle', JSON.stringify(describe(method, error))).catch(() => {}));
        };
        image.addEventListener('cropstart', () => { dragging = true; });
        image.addEventListener('crop', (event) => {
            if (dragging) report('CropperOnMoveEvent', event.detail);
        });
        image.addEventListener('cropend', () => {
            dragging = false;
            const entry = entries[uid];
            if (entry) report('CropperOnChangeEvent', entry.cropper.getData());
        });
    };

    // After a turn the picture's bounding box changes; cropperjs keeps its old place and size, so the
    // picture is fitted into the container again and the crop box laid anew on it (autoCropArea).
    const fitAfterRotate = (c) => {
        const container = c.getContainerData();
        const canvas = c.getCanvasData();
        const scale = Math.min(container.width / canvas.width, container.height / canvas.height);
        const width = canvas.width * scale;
        const height = canvas.height * scale;
        // The crop box bounds where the picture may lie, so it is taken away while the picture moves.
        const cropped = c.cropped;
        if (cropped) c.clear();
        c.setCanvasData({ left: (container.width - width) / 2, top: (container.height - height) / 2, width, height });
        if (cropped) {
            c.crop();
            c.setAspectRatio(c.options.aspectRatio);
        }
    };

    window.Cropper2PtFunctions = {
        // Resolves when the picture is loaded; object is cropperjs getImageData().
        Create(dotnetRef, uid, autoCropArea, viewMode, rotate, scaleX, isBlock) {
            const image = document.getElementById(uid);
            if (!image) return { status: false, message: `No image with id ${uid}.` };
            if (entries[uid]) entries[uid].cropper.destroy();
            return new Promise((resolve) => {
                const timer = setTimeout(() => resolve({ status: false, message: 'The picture did not load in time.' }), READY_TIMEOUT_MS);
                try {
                    const cropper = new Cropper(image, {
                        viewMode: viewModeOf(viewMode),
                        autoCropArea: Number(autoCropArea) || 1,
                        dragMode: 'none',
                        zoomable: false,
                        checkOrientation: false,
                        toggleDragModeOnDblclick: false,
                        background: false,
                        ready() {
                            clearTimeout(timer);
                            try {
                                if (Number(scaleX) === -1) cropper.scaleX(-1);
                                if (rotate) cropper.rotateTo(Number(rotate));
                                if (isBlock) cropper.disable();
                                listen(uid, image);
                                resolve(ok(cropper.getImageData()));
                            } catch (error) {
                                resolve(failed('Cropper2PtFunctions.Create', error));
                            }
                        },
                    });
                    entries[uid] = { cropper, ref: dotnetRef };
                } catch (error) {
                    clearTimeout(timer);
                    resolve(failed('Cropper2PtFunctions.Create', error));
                }
            });
        },

        GetDataAsync: (uid) => run('Cropper2PtFunctions.GetDataAsync', uid, (c) => c.getData()),
        GetImageDataAsync: (uid) => run('Cropper2PtFunctions.GetImageDataAsync', uid, (c) => c.getImageData()),
        Crop: (uid) => run('Cropper2PtFunctions.Crop', uid, (c) => { c.crop(); }),
        Disable: (uid) => run('Cropper2PtFunctions.Disable', uid, (c) => { c.disable(); }),
        Enable: (uid) => run('Cropper2PtFunctions.Enable', uid, (c) => { c.enable(); }),
        Reset: (uid) => run('Cropper2PtFunctions.Reset', uid, (c) => { c.reset(); }),
        // Re-fits the cropper to its container after the layout changed.
        Resize: (uid) => run('Cropper2PtFunctions.Resize', uid, (c) => { c.resize(); }),
        SetAspectRatio: (uid, ratio) => run('Cropper2PtFunctions.SetAspectRatio', uid, (c) => { c.setAspectRatio(Number(ratio)); }),
        // Rotates by degree from the current angle.
        SetCropperRotate: (uid, degree) => run('Cropper2PtFunctions.SetCropperRotate', uid, (c) => { c.rotate(Number(degree)); fitAfterRotate(c); }),
        SetCropperRotateTo: (uid, degree) => run('Cropper2PtFunctions.SetCropperRotateTo', uid, (c) => { c.rotateTo(Number(degree)); fitAfterRotate(c); }),
        SetScaleX: (uid, scaleX) => run('Cropper2PtFunctions.SetScaleX', uid, (c) => { c.scaleX(Number(scaleX)); }),
        SetData: (uid, data) => run('Cropper2PtFunctions.SetData', uid, (c) => { c.setData(data); }),
        // Same-size picture at another URL: the crop box stays.
        ReplaceImage: (uid, url) => run('Cropper2PtFunctions.ReplaceImage', uid, (c) => { c.replace(url, true); }),

        SetCropperEvent(uid) {
            const image = document.getElementById(uid);
            if (!entries[uid] || !image) return { status: false, message: `No cropper for ${uid}.` };
            listen(uid, image);
            return ok();
        },

        Remove(uid) {
            const entry = entries[uid];
            delete entries[uid];
            if (!entry) return ok();
            try {
                entry.cropper.destroy();
                return ok();
            } catch (error) {
                return failed('Cropper2PtFunctions.Remove', error);
            }
        },
    };
})();
