// InPost parcel-locker picker without InPost's hosted widget: a small form that reports the chosen point (OnInPostMapPointSelect).
(() => {
    // Builds the form inside the element; onSelect gets an InPostGeoWidgetPoint-shaped object or null.
    const buildPicker = (htmlId, onSelect, withCancel) => {
        const host = document.getElementById(htmlId);
        if (!host) return;
        host.textContent = '';
        const form = document.createElement('form');
        form.className = 'ptl-inpost-picker';
        form.innerHTML =
            '<label>Parcel locker code <input name="name" required autocomplete="off" placeholder="e.g. WAW01A"></label>' +
            '<label>Address <input name="line1" autocomplete="off"></label>' +
            '<label>Post code and city <input name="line2" autocomplete="off"></label>' +
            '<div class="ptl-inpost-picker-buttons"><button type="submit">OK</button></div>';
        if (withCancel) {
            const cancel = document.createElement('button');
            cancel.type = 'button';
            cancel.textContent = 'Cancel';
            cancel.addEventListener('click', () => onSelect(null));
            form.lastChild.append(cancel);
        }
        form.addEventListener('submit', (event) => {
            event.preventDefault();
            const value = (field) => form.elements[field].value.trim();
            onSelect({
                name: value('name').toUpperCase(),
                type: ['parcel_locker'],
                address: { line1: value('line1'), line2: value('line2') },
            });
        });
        host.append(form);
    };

    const report = (dotnetRef) => (point) => dotnetRef.invokeMethodAsync('OnInPostMapPointSelect', point).catch(() => {});

    // Used by InPostGeoWidgetDialog (a dialog: Cancel closes it with no point).
    window.inPostGeoWidgetInit = (htmlId, dotnetRef) => buildPicker(htmlId, report(dotnetRef), true);

    window.InPostFunctions = {
        // Used by InPostGeoWidgetModal; the widget token is not needed by this form.
        OnPointSelect(htmlId, dotnetRef, apiToken) {
            buildPicker(htmlId, report(dotnetRef), false);
        },
    };
})();
