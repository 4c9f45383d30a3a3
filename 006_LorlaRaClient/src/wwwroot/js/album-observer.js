// AlbumObserverFunctions: calls the photos page's LoadImages while the end-of-list element is on screen.
(() => {
    const observers = {};  // by element id

    const remove = (id) => {
        if (observers[id]) observers[id].disconnect();
        delete observers[id];
    };

    // The element may render a moment after the call, so it is looked for a few times.
    const create = (dotnetRef, id, triesLeft) => {
        const element = document.getElementById(id);
        if (!element) {
            if (triesLeft > 0) setTimeout(() => create(dotnetRef, id, triesLeft - 1), 200);
            return;
        }
        remove(id);
        const observer = new IntersectionObserver(async (records) => {
            if (!records.some((r) => r.isIntersecting)) return;
            observer.unobserve(element);
            try {
                await dotnetRef.invokeMethodAsync('LoadImages');
            } catch (e) {
                dotnetRef.invokeMethodAsync('DebugLog', String(e)).catch(() => {});
            }
            // still watched (not removed meanwhile): look again, the list may still be short
            if (observers[id] === observer && element.isConnected) observer.observe(element);
        }, { rootMargin: '300px' });
        observer.observe(element);
        observers[id] = observer;
    };

    window.AlbumObserverFunctions = {
        Create: (dotnetRef, id) => create(dotnetRef, id, 10),
        Remove: (dotnetRef, id) => remove(id),
    };
})();
