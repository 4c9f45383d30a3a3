// LorlaRaFunctions: history, modal, scroll, blob-URL and small DOM helpers the app calls by name.
(() => {
    const byId = (id) => (id ? document.getElementById(String(id)) : null);
    const currentUrl = () => location.pathname + location.search;
    const withPosId = (posId) => Object.assign({}, history.state, { posId: posId || '' });

    let navigationRef = null;     // NavigationService reference given by CatchBackButtonAction
    let openModals = [];          // ids of MpkModals currently open
    const consentRefs = {};       // ConsentComponent references by their id
    let footerWatched = false;

    // Guesses the picture type from its first bytes; the type is only a hint for the browser.
    const sniffType = (bytes) => {
        if (bytes[0] === 0x89 && bytes[1] === 0x50) return 'image/png';
        if (bytes[0] === 0xff && bytes[1] === 0xd8) return 'image/jpeg';
        if (bytes[0] === 0x47 && bytes[1] === 0x49) return 'image/gif';
        if (bytes[8] === 0x57 && bytes[9] === 0x45) return 'image/webp';
        return '';
    };

    // Scales the holder of a rotated preview so that a quarter turn still fits its box.
    const rotateScaler = (rootId, containerClass, ratioClass, holderClass, rotate) => {
        const root = byId(rootId);
        if (!root) return;
        const find = (cls) => {
            const name = String(cls || '').trim();
            return root.classList.contains(name) ? root : root.querySelector('.' + name);
        };
        const container = find(containerClass);
        const ratio = find(ratioClass);
        const holder = find(holderClass);
        if (!container || !ratio || !holder) return;
        const quarterTurn = Math.abs(Number(rotate) || 0) % 180 === 90;
        const w = ratio.offsetWidth;
        const h = ratio.offsetHeight;
        holder.style.transform = quarterTurn && w && h ? `scale(${Math.min(w / h, h / w)})` : '';
    };

    window.LorlaRaFunctions = {
        // Puts the host page back to its plain state (no brand, page scroll on, no open modals).
        ResetIndexCss() {
            delete document.body.dataset.brand;
            document.body.style.overflow = '';
            openModals = [];
        },

        // Reports browser back/forward to NavigationService.PopStateEvent.
        CatchBackButtonAction(dotnetRef) {
            if (!navigationRef) {
                window.addEventListener('popstate', (event) => {
                    const posId = (event.state && event.state.posId) || '';
                    if (navigationRef) navigationRef.invokeMethodAsync('PopStateEvent', location.pathname, posId, 'popstate');
                });
            }
            navigationRef = dotnetRef;
        },

        // Goes back; the promise settles once the browser has moved (popstate), so a HistoryPushState
        // the caller makes next builds on the entry gone back to (e.g. closing one modal, opening another).
        HistoryGo(step) {
            return new Promise((resolve) => {
                let done = false;
                const finish = () => {
                    if (done) return;
                    done = true;
                    window.removeEventListener('popstate', finish);
                    resolve();
                };
                window.addEventListener('popstate', finish);
                setTimeout(finish, 1000);
                history.go(step);
            });
        },

        // Adds a history entry: the current path with postfix appended (e.g. "/AddFrom").
        HistoryPushState(debugInfo, postfix, posId) {
            const url = location.pathname.replace(/\/$/, '') + (postfix || '') + location.search;
            history.pushState(withPosId(posId), '', url);
            if (navigationRef) navigationRef.invokeMethodAsync('AddHistoryEntry', currentUrl(), posId, debugInfo || '');
        },

        // Replaces the current entry with the current path plus postfix, tagged with posId.
        HistoryReplaceState(debugInfo, postfix, posId) {
            const url = location.pathname.replace(/\/$/, '') + (postfix || '') + location.search;
            history.replaceState(withPosId(posId), '', url);
            if (navigationRef) navigationRef.invokeMethodAsync('ReplaceHistoryEntry', currentUrl(), posId, debugInfo || '');
        },

        // Tags the current entry with posId so a later popstate can be matched to it.
        HistorySetState(debugInfo, posId) {
            history.replaceState(withPosId(posId), '', location.href);
            if (navigationRef) navigationRef.invokeMethodAsync('HistorySetState', currentUrl(), posId, debugInfo || '');
        },

        // While any MpkModal is open the page under it does not scroll.
        MpkModalOpen(bodyId, id) {
            const body = byId(bodyId) || document.body;
            if (!openModals.includes(String(id))) openModals.push(String(id));
            body.style.overflow = 'hidden';
        },

        MpkModalClose(bodyId, id) {
            const body = byId(bodyId) || document.body;
            if (id === 'nonSet') openModals.pop();
            else openModals = openModals.filter((m) => m !== String(id));
            if (openModals.length === 0) body.style.overflow = '';
        },

        ScrollEnabled(bodyId) {
            openModals = [];
            (byId(bodyId) || document.body).style.overflow = '';
        },

        IsMobileDevice() {
            const ua = navigator.userAgent || '';
            return /Android|iPhone|iPad|iPod|Mobile/i.test(ua) || (/Macintosh/.test(ua) && navigator.maxTouchPoints > 1);
        },

        // Publishes the visible footer height as --ptg-footer-height (css keeps scroll targets clear of it).
        ManagePtgFooter() {
            const update = () => {
                const footers = Array.from(document.querySelectorAll('.ptg-footer')).filter((f) => f.offsetParent);
                const height = footers.reduce((max, f) => Math.max(max, f.offsetHeight), 0);
                document.body.style.setProperty('--ptg-footer-height', height + 'px');
            };
            update();
            if (!footerWatched) {
                footerWatched = true;
                window.addEventListener('resize', update);
            }
        },

        ScrollToElementId(id) {
            const element = byId(id);
            if (element) element.scrollIntoView({ behavior: 'smooth', block: 'start' });
        },

        ScrollToFirstElementClass(className) {
            const element = document.getElementsByClassName(className)[0];
            if (element) element.scrollIntoView({ behavior: 'smooth', block: 'center' });
        },

        // Id of the first item (by class) inside the container that is on screen, or "".
        GetFirstMiniPresenterDisplayedId(containerId, itemClass) {
            const container = byId(containerId);
            if (!container) return '';
            const items = Array.from(container.getElementsByClassName(itemClass));
            const shown = items.find((item) => {
                const rect = item.getBoundingClientRect();
                return item.id && rect.height > 0 && rect.bottom > 0 && rect.top < window.innerHeight;
            });
            return shown ? shown.id : '';
        },

        ScrollToMiniPresenterDisplayedId(containerId, id) {
            const element = byId(id);
            if (element) element.scrollIntoView({ block: 'start' });
        },

        // Lets the user drag the manage-all sheet down to close it (calls OnModalManageAllHideJs).
        PrintsPageSetDraggableElement(id, dotnetRef) {
            const element = byId(id);
            if (!element || element.dataset.ptDraggable) return;
            element.dataset.ptDraggable = '1';
            let startY = null;
            let shift = 0;
            element.addEventListener('pointerdown', (e) => { startY = e.clientY; shift = 0; });
            element.addEventListener('pointermove', (e) => {
                if (startY === null) return;
                shift = Math.max(0, e.clientY - startY);
                if (shift > 10) element.style.transform = `translateY(${shift}px)`;
            });
            const end = () => {
                if (startY === null) return;
                startY = null;
                element.style.transform = '';
                if (shift > 100) dotnetRef.invokeMethodAsync('OnModalManageAllHideJs');
            };
            element.addEventListener('pointerup', end);
            element.addEventListener('pointercancel', end);
            element.addEventListener('pointerleave', end);
        },

        // Mouse drag scrolls the strip sideways.
        InjectHorizontalScrollOnGrab(uid) {
            const strip = byId(uid);
            if (!strip || strip.dataset.ptGrab) return;
            strip.dataset.ptGrab = '1';
            let start = null;
            strip.addEventListener('mousedown', (e) => { start = { x: e.pageX, left: strip.scrollLeft }; });
            strip.addEventListener('mousemove', (e) => {
                if (start) strip.scrollLeft = start.left - (e.pageX - start.x);
            });
            window.addEventListener('mouseup', () => { start = null; });
        },

        HorizontalScrollOnGrabScrollToElementIfNotVisible(uid, elementId) {
            const strip = byId(uid);
            const item = byId(elementId);
            if (!strip || !item) return;
            const stripRect = strip.getBoundingClientRect();
            const itemRect = item.getBoundingClientRect();
            const offset = itemRect.left - stripRect.left;
            if (offset < 0 || offset + itemRect.width > stripRect.width) {
                strip.scrollTo({ left: strip.scrollLeft + offset - (stripRect.width - itemRect.width) / 2, behavior: 'smooth' });
            }
        },

        ImageFullFrameRotateScaler(uid, containerClass, ratioClass, holderClass, rotate) {
            rotateScaler(uid, containerClass, ratioClass, holderClass, rotate);
        },

        // Called with the same five values, possibly packed into one array.
        ImageNoCropRotateScaler(...args) {
            const values = args.length === 1 && Array.isArray(args[0]) ? args[0] : args;
            rotateScaler(...values);
        },

        // A click that ends a crop-box drag does not reach the item's own click handlers.
        CropperStopPropagation(uid) {
            const root = byId(uid);
            if (!root || root.dataset.ptCropStop) return;
            root.dataset.ptCropStop = '1';
            let moved = false;
            root.addEventListener('cropstart', () => { moved = false; });
            root.addEventListener('cropmove', () => { moved = true; });
            const swallow = (e) => {
                if (moved) e.stopPropagation();
                if (e.type === 'click') moved = false;
            };
            root.addEventListener('click', swallow, true);
            root.addEventListener('dblclick', swallow, true);
        },

        HtmlDomElementExists(uid) {
            return !!byId(uid);
        },

        // Blob URL for a picture sent as base64 (no data: prefix).
        GetUrlFromBase64(base64) {
            const binary = atob(base64);
            const bytes = new Uint8Array(binary.length);
            for (let i = 0; i < binary.length; i++) bytes[i] = binary.charCodeAt(i);
            return URL.createObjectURL(new Blob([bytes], { type: sniffType(bytes) }));
        },

        // Blob URL for a picture sent as a DotNetStreamReference.
        async GetUrl(streamRef) {
            const bytes = new Uint8Array(await streamRef.arrayBuffer());
            return URL.createObjectURL(new Blob([bytes], { type: sniffType(bytes) }));
        },

        // Uploads go through .NET (FileApiService); the script path stays off.
        BasicHttpPostIsEnabled() {
            return false;
        },

        // POSTs the JSON with the client's signature token; answers the response text, throws on error.
        async BasicHttpPost(endpoint, signatureToken, json) {
            const response = await fetch(endpoint, {
                method: 'POST',
                headers: { 'Content-Type': 'application/json', Token: signatureToken || '' },
                body: json,
            });
            const text = await response.text();
            if (!response.ok) throw new Error(`SERVER ERROR. Status: ${response.status} ${text}`);
            return text;
        },

        // Answers {status, message, code, latitude, longitude} (BrowserHelperService.JsGeolocationResult).
        GetGeolocationPosition() {
            return new Promise((resolve) => {
                if (!navigator.geolocation) {
                    resolve({ status: false, message: 'Geolocation is not supported.', code: 'NOT_SUPPORTED' });
                    return;
                }
                navigator.geolocation.getCurrentPosition(
                    (p) => resolve({ status: true, message: '', code: null, latitude: p.coords.latitude, longitude: p.coords.longitude }),
                    (e) => resolve({ status: false, message: e.message, code: String(e.code) }),
                    { timeout: 15000 });
            });
        },

        // Consent texts contain links whose onclick calls ConsentComponentCaller with the component id.
        ConsentComponentInit(dotnetRef, refId) {
            consentRefs[refId] = dotnetRef;
        },

        ConsentComponentCaller(refId, methodName, parameter) {
            const ref = consentRefs[refId];
            if (ref) ref.invokeMethodAsync(methodName, parameter);
        },

        ConsentComponentRemove(refId) {
            delete consentRefs[refId];
        },
    };
})();
