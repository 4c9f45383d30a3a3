// CropperPtFunctions: the first cropper wrapper (CropperJs.cs) around cropperjs 1.x, one cropper per img id.
(() => {
    const VIEW_MODES = ['NoRestriction', 'Restrict1', 'Restrict2', 'Restrict3'];
    const refs = {};      // .NET CropperJs references by img id
    const croppers = {};  // Cropper instances by img id

    const viewModeOf = (value) => (typeof value === 'number' ? value : Math.max(0, VIEW_MODES.indexOf(value)));
    const get = (uid) => croppers[uid] || null;

    window.CropperPtFunctions = {
        Init(dotnetRef, uid) {
            refs[uid] = dotnetRef;
        },

        // Resolves once the picture is loaded and the cropper is ready.
        Create(uid, autoCropArea, viewMode, rotate, isBlock) {
            const image = document.getElementById(uid);
            if (!image) return Promise.reject(new Error(`No image with id ${uid}.`));
            if (croppers[uid]) croppers[uid].destroy();
            return new Promise((resolve, reject) => {
                const timer = setTimeout(() => reject(new Error('The picture did not load in time.')), 20000);
                croppers[uid] = new Cropper(image, {
                    viewMode: viewModeOf(viewMode),
                    autoCropArea: Number(autoCropArea) || 1,
                    dragMode: 'none',
                    zoomable: false,
                    checkOrientation: false,
                    toggleDragModeOnDblclick: false,
                    background: false,
                    ready() {
                        clearTimeout(timer);
                        if (rotate) this.cropper.rotateTo(Number(rotate));
                        if (isBlock) this.cropper.disable();
                        resolve(true);
                    },
                });
            });
        },

        GetImageDataAsync(uid) {
            const cropper = get(uid);
            return cropper ? cropper.getImageData() : {};
        },

        GetDataAsync(uid) {
            const cropper = get(uid);
            return cropper ? cropper.getData() : {};
        },

        Crop(uid) {
            const cropper = get(uid);
            if (cropper) cropper.crop();
        },

        // Every finished change goes to CropperJs.CropperEvent(data, imageData); the listener
        // stays on the img and serves any later cropper made on it.
        SetCropperEvent(uid) {
            const image = document.getElementById(uid);
            if (!image || image.dataset.ptCropEvent) return;
            image.dataset.ptCropEvent = '1';
            image.addEventListener('cropend', () => {
                const cropper = get(uid);
                if (cropper && refs[uid]) refs[uid].invokeMethodAsync('CropperEvent', cropper.getData(), cropper.getImageData());
            });
        },

        Remove(uid) {
            const cropper = get(uid);
            if (cropper) cropper.destroy();
            delete croppers[uid];
            delete refs[uid];
        },

        SetAspectRatio(uid, ratio) {
            const cropper = get(uid);
            if (cropper) cropper.setAspectRatio(Number(ratio));
        },

        SetData(uid, data) {
            const cropper = get(uid);
            if (cropper) cropper.setData(data);
        },

        // The stored rotation is absolute.
        SetCropperRotate(uid, degree) {
            const cropper = get(uid);
            if (cropper) cropper.rotateTo(Number(degree));
        },

        // Same-size picture at another URL: the crop box stays.
        ReplaceImage(uid, url) {
            const cropper = get(uid);
            if (cropper) cropper.replace(url, true);
        },
    };
})();
