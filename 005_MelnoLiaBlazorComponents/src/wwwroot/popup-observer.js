// PopupObserverFunctions: tells a PopupBase when its Radzen popup is shown or hidden (HandleStyleChange with the css display value).
(() => {
    const observers = {};  // by popup id

    const create = (popupId, dotnetRef, triesLeft) => {
        const popup = document.getElementById(popupId);
        if (!popup) {
            // Radzen may render the popup a moment later.
            if (triesLeft > 0) setTimeout(() => create(popupId, dotnetRef, triesLeft - 1), 200);
            return;
        }
        window.PopupObserverFunctions.RemoveObserver(popupId);
        let last = getComputedStyle(popup).display;
        const observer = new MutationObserver(() => {
            const display = getComputedStyle(popup).display;
            if (display === last) return;
            last = display;
            dotnetRef.invokeMethodAsync('HandleStyleChange', display).catch(() => {});
        });
        observer.observe(popup, { attributes: true, attributeFilter: ['style', 'class'] });
        observers[popupId] = observer;
    };

    window.PopupObserverFunctions = {
        CreateObserver: (popupId, dotnetRef) => create(popupId, dotnetRef, 10),

        RemoveObserver(popupId) {
            if (observers[popupId]) observers[popupId].disconnect();
            delete observers[popupId];
        },
    };
})();
