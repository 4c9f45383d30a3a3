// PtMapFunctions: a plain (map-less) point picker for PtMapPoints — shows the position and a clickable list of points.
(() => {
    const maps = {};  // { ref, position, list } by element id

    const text = (value) => (value === null || value === undefined ? '' : String(value));
    const showPosition = (map) => {
        const p = map.position;
        map.positionLine.textContent = p ? `${p.lat}, ${p.lng}` : '—';
    };

    window.PtMapFunctions = {
        Init(id, dotnetRef) {
            maps[id] = { ref: dotnetRef, position: null };
        },

        MapCreate(id, lat, lng) {
            const element = document.getElementById(id);
            const map = maps[id];
            if (!element || !map) return;
            element.textContent = '';
            map.positionLine = document.createElement('div');
            map.positionLine.className = 'ptl-map-position';
            map.list = document.createElement('ul');
            map.list.className = 'ptl-map-points';
            element.append(map.positionLine, map.list);
            map.position = lat || lng ? { lat, lng } : null;
            showPosition(map);
        },

        MapClearMarkers(id) {
            const map = maps[id];
            if (map && map.list) map.list.textContent = '';
        },

        // Clicking a point makes it the position and reports it (PtMapOnPointChange).
        MapAddMarker(id, lat, lng, name, info) {
            const map = maps[id];
            if (!map || !map.list) return;
            const item = document.createElement('li');
            item.className = 'ptl-map-point';
            item.textContent = [text(name), text(info)].filter(Boolean).join(' — ');
            item.title = `${lat}, ${lng}`;
            item.addEventListener('click', () => {
                map.position = { lat, lng };
                showPosition(map);
                map.ref.invokeMethodAsync('PtMapOnPointChange', lat, lng).catch(() => {});
            });
            map.list.append(item);
        },

        // There is no map view to move; the requested view is only recorded on the element.
        SetMapView(id, lat, lng, zoom) {
            const element = document.getElementById(id);
            if (element) element.dataset.view = `${lat},${lng},${zoom}`;
        },

        MapSetPosition(id, lat, lng) {
            const map = maps[id];
            if (!map || !map.positionLine) return;
            map.position = { lat, lng };
            showPosition(map);
        },

        // Answers JSON {"Latitude": "..", "Longitude": ".."} (strings, empty when unknown).
        GetGeolocationPosition(notSupportedText, errorText) {
            const answer = (lat, lng, message) => JSON.stringify({ Latitude: text(lat), Longitude: text(lng), Message: message || '' });
            return new Promise((resolve) => {
                if (!navigator.geolocation) {
                    resolve(answer('', '', notSupportedText));
                    return;
                }
                navigator.geolocation.getCurrentPosition(
                    (p) => resolve(answer(p.coords.latitude, p.coords.longitude)),
                    () => resolve(answer('', '', errorText)),
                    { timeout: 15000 });
            });
        },
    };
})();
