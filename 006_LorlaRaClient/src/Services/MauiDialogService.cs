/*
 * Implements IMauiDialogService by showing alert and confirm dialogs on the current MAUI
 * application's main page.
 */
using LorlaRa.Client.Interfaces;
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;

namespace LorlaRa.Client.Services
{
    internal class MauiDialogService : IMauiDialogService
    {
        /// <summary>
        /// Being async void, this cannot be awaited, so callers continue before the alert closes.
        /// </summary>
        public async void DisplayAlert(string title, string message, string ok)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, ok);
        }

        public async Task<bool> DisplayConfirm(string title, string message, string accept, string cancel)
        {
            // MAUI's DisplayAlert returns true when the accept button is pressed and false for
            // cancel.
            return await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
        }
    }
}
