// PriceTagFunctions: draws a price label (icon picture, promo text, "from" text, price, currency) on a PriceTag canvas.
window.PriceTagFunctions = {
    AddTag(canvasId, imageId, promoText, promoTextColor, fromText, priceFirst, priceSecond, currency) {
        const canvas = document.getElementById(canvasId);
        if (!canvas) return;
        const ratio = window.devicePixelRatio || 1;
        const width = canvas.clientWidth || 120;
        const height = canvas.clientHeight || 120;
        canvas.width = Math.round(width * ratio);
        canvas.height = Math.round(height * ratio);
        const ctx = canvas.getContext('2d');
        ctx.setTransform(ratio, 0, 0, ratio, 0, 0);
        ctx.clearRect(0, 0, width, height);

        // The icon pictures are hidden <img> elements the layout renders once per icon type.
        const icon = document.getElementById(imageId);
        if (icon && icon.complete && icon.naturalWidth) ctx.drawImage(icon, 0, 0, width, height);

        const font = (size, bold) => `${bold ? 'bold ' : ''}${Math.round(size)}px sans-serif`;
        const unit = height / 6;
        ctx.textAlign = 'center';
        ctx.textBaseline = 'middle';

        if (promoText) {
            ctx.fillStyle = promoTextColor || 'white';
            ctx.font = font(unit * 0.8, true);
            ctx.fillText(promoText, width / 2, unit, width * 0.9);
        }
        ctx.fillStyle = '#222';
        if (fromText) {
            ctx.font = font(unit * 0.7);
            ctx.fillText(fromText, width / 2, unit * 2.1, width * 0.9);
        }
        // Whole part large, cents small and raised, currency under them.
        ctx.font = font(unit * 1.8, true);
        const whole = String(priceFirst || '0');
        const wholeWidth = ctx.measureText(whole).width;
        ctx.textAlign = 'right';
        ctx.fillText(whole, width / 2 + wholeWidth / 2, unit * 3.3);
        ctx.textAlign = 'left';
        ctx.font = font(unit * 0.8, true);
        ctx.fillText(String(priceSecond || '00'), width / 2 + wholeWidth / 2 + 2, unit * 2.9);
        if (currency) {
            ctx.textAlign = 'center';
            ctx.font = font(unit * 0.7);
            ctx.fillText(currency, width / 2, unit * 4.6, width * 0.9);
        }
    },

    RemoveTag(canvasId) {
        const canvas = document.getElementById(canvasId);
        if (canvas) canvas.getContext('2d').clearRect(0, 0, canvas.width, canvas.height);
    },
};
