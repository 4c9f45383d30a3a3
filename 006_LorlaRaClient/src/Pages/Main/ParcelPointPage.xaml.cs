/*
 * Shows a web view in a modal page and reports the outcome of a parcel point selection through
 * OnSelectFinish. The view model's CheckNavigatingLink classifies each navigation the web view
 * attempts. Error, Cancel and Success block the navigation, raise false or true, and pop the
 * modal. Ignore lets the navigation continue. The close button and the back button raise false and
 * pop.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using LorlaRa.Client.ViewModels.Main;

namespace LorlaRa.Client.Pages.Main;

public partial class ParcelPointPage : ContentPage
{
    public ParcelPointPage(ParcelPointViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
    private void Button_OnClicked(object sender, EventArgs e)
    {
        OnSelectFinish?.Invoke(false);
        Navigation.PopModalAsync();
    }
    
    public ParcelPointViewModel? ViewModel => (ParcelPointViewModel)BindingContext;

    public delegate void PaymentFinish(bool success);
    public event PaymentFinish? OnSelectFinish;
    
    private async void ParcelPointWebView_OnNavigating(object? sender, WebNavigatingEventArgs e)
    {
        // Awaiting the check here means e.Cancel is set after an await, once the handler has
        // already yielded.
        switch (await ViewModel.CheckNavigatingLink(e.Url))
        {
            case ParcelPointViewModel.CheckResult.Error:
            case ParcelPointViewModel.CheckResult.Cancel:
                e.Cancel = true;
                OnSelectFinish?.Invoke(false);
                await Navigation.PopModalAsync();
                break;
            case ParcelPointViewModel.CheckResult.Success:
                e.Cancel = true;
                OnSelectFinish?.Invoke(true);
                await Navigation.PopModalAsync();
                break;
            case ParcelPointViewModel.CheckResult.Ignore:
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override bool OnBackButtonPressed()
    {
        OnSelectFinish?.Invoke(false);
        Navigation.PopModalAsync();
        // Returning true stops the default back handling, so the page is dismissed only by the pop
        // above.
        return true;
    }

    private void ParcelPointPage_OnLoaded(object? sender, EventArgs e)
    {
        ParcelPointWebView.Focus();
    }
}
