// PrintsPageObserverFunctions: calls the prints page's LoadElements while the watched photo element is on screen (paged loading).
(() => {
    let current = null;  // { observer } — the prints page watches one element at a time

    const stop = () => {
        if (current) current.observer.disconnect();
        current = null;
    };

    // Watches element id; each time it is visible, methodName runs, then the element is
    // looked at again (so loading goes on while it stays visible). Answers false if it is missing.
    const watch = (dotnetRef, id, methodName) => {
        stop();
        const element = document.getElementById(id);
        if (!element) return false;
        const observer = new IntersectionObserver(async (records) => {
            if (!records.some((r) => r.isIntersecting)) return;
            observer.unobserve(element);
            try {
                await dotnetRef.invokeMethodAsync(methodName || 'LoadElements');
            } catch (e) {
                // the page logs its own errors
            }
            if (current && current.observer === observer && element.isConnected) observer.observe(element);
        }, { rootMargin: '200px' });
        observer.observe(element);
        current = { observer };
        return true;
    };

    window.PrintsPageObserverFunctions = {
        Initialize: (dotnetRef, id, methodName) => watch(dotnetRef, id, methodName),
        Update: (dotnetRef, id, methodName) => watch(dotnetRef, id, methodName),
        Create: (dotnetRef, id) => watch(dotnetRef, id, 'LoadElements'),

        Remove() {
            stop();
            return true;
        },
    };
})();
