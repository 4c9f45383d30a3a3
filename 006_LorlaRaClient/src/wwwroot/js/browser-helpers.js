// Global browser helpers called by name from BrowserHelperService and UserOrdersModal.

window.getBrowserLanguage = () => navigator.language || '';

window.getBrowserLanguages = () =>
    (navigator.languages && navigator.languages.length ? Array.from(navigator.languages) : [navigator.language]).filter(Boolean);

window.setDocumentLanguage = (language) => {
    if (language) document.documentElement.lang = language;
};

window.getUserAgent = () => navigator.userAgent;

// Changes the address shown without a navigation (the app keeps its own history list).
window.changeUrl = (url) => history.replaceState(history.state, '', url);

window.getCurrentURL = () => location.href;

window.redirect = (url) => { location.href = url; };

window.browserGoBack = () => history.back();

window.browserGoBackSteps = (steps) => history.go(steps);

// A page cannot erase browser history; this only settles the current entry in place, so the
// app's own history list (NavigationService) stays in step with the browser.
window.deleteBrowserHistory = () => history.replaceState(history.state, '', location.href);
