// BrandFunctions: marks the page with the shop's brand (body data-brand) so css can follow it.
window.BrandFunctions = {
    SetBrand(brand) {
        if (brand) document.body.dataset.brand = String(brand).toLowerCase();
        else delete document.body.dataset.brand;
    },
};
