// ScrollBarFunctions: keeps the decorative wave footer at the window bottom when a page is shorter than the window.
(() => {
    let waveId = null;

    const place = () => {
        const wave = waveId && document.getElementById(waveId);
        if (!wave) return;
        const short = document.documentElement.scrollHeight <= window.innerHeight;
        wave.classList.toggle('ptg-wave-fixed', short);
    };

    window.ScrollBarFunctions = {
        ManageWavePositionAdd(dotnetRef, id) {
            waveId = id;
            window.addEventListener('resize', place);
            place();
        },

        ManageWavePosition(id) {
            if (id === waveId) place();
        },

        ManageWavePositionRemove() {
            window.removeEventListener('resize', place);
            waveId = null;
        },

        // Nothing registers show-on-scroll handlers any more; kept so page disposal can call it.
        ManageElementShowOnScrollVisibilityRemove() {},
    };
})();
