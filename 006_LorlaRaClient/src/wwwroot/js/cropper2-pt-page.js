// Cropper2PtPageFunctions: asks an editor page to refit its croppers (JsCallerRefreshAllCroppers) after the window is resized.
(() => {
    const pages = {};  // { ref, onResize } by page id

    window.Cropper2PtPageFunctions = {
        Init(dotnetRef, uid) {
            window.Cropper2PtPageFunctions.Remove(uid);
            let timer = null;
            const onResize = () => {
                clearTimeout(timer);
                timer = setTimeout(() => dotnetRef.invokeMethodAsync('JsCallerRefreshAllCroppers').catch(() => {}), 250);
            };
            window.addEventListener('resize', onResize);
            window.addEventListener('orientationchange', onResize);
            pages[uid] = { onResize };
        },

        Remove(uid) {
            const page = pages[uid];
            if (!page) return;
            window.removeEventListener('resize', page.onResize);
            window.removeEventListener('orientationchange', page.onResize);
            delete pages[uid];
        },
    };
})();
