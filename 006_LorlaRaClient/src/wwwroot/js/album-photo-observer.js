// AlbumPhotoObserverFunctions: calls a photo tile's LoadImage once it comes on screen (the tile then calls Remove).
(() => {
    const observers = {};  // by element id

    window.AlbumPhotoObserverFunctions = {
        Create(dotnetRef, id) {
            const element = document.getElementById(id);
            if (!element) return;
            window.AlbumPhotoObserverFunctions.Remove(id);
            const observer = new IntersectionObserver((records) => {
                if (!records.some((r) => r.isIntersecting)) return;
                observer.disconnect();
                dotnetRef.invokeMethodAsync('LoadImage').catch((e) => dotnetRef.invokeMethodAsync('Test', String(e)).catch(() => {}));
            }, { rootMargin: '200px' });
            observer.observe(element);
            observers[id] = observer;
        },

        Remove(id) {
            if (observers[id]) observers[id].disconnect();
            delete observers[id];
        },
    };
})();
