/*
 * Requests location, camera and photo or storage permissions through the MAUI Permissions API and
 * explains them with localized alerts. Initialize must run first, because the alerts read texts
 * from the stored SessionService and show them through the stored dialog service. Each request
 * method checks the current status and asks only when it is not granted. It then turns the final
 * status into a boolean or, for photos, a result object whose flags tell the caller which outcome
 * occurred and whether a denial alert was already shown. Exceptions inside these methods end as a
 * negative result instead of propagating.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using System;
using System.Threading.Tasks;

namespace LorlaRa.Client.Helpers
{
    internal static class PermissionHelper
    {
        internal static SessionService SessionService { get; set; }
        internal static MauiDialogService dialogService { get; set; }
        internal static bool IsInitialized { get; set; }

        internal static void Initialize(SessionService ss, MauiDialogService mds)
        {
            // Later calls are ignored, so the first pair of services stays in use.
            if (IsInitialized)
                return;

            SessionService = ss;
            dialogService = mds;
            IsInitialized = true;
        }

        internal static async Task<bool> SetLocationPermission()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                if (status != PermissionStatus.Granted)
                {
                    // On iOS a denied status returns false at once, without another request.
                    if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        return false;
                    }

                    // The rationale alert appears only when the platform reports that one should
                    // be shown.
                    if (Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>())
                    {
                        dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.LocationRequestTitle, SessionService.Lng.MauiApp.WelcomePage.LocationRequestMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                    }

                    // The returned status replaces the checked one and decides the result below.
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }

                // Unknown counts as success here alongside Granted, and every other final status
                // gives false.
                if (status != PermissionStatus.Granted && status != PermissionStatus.Unknown)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Something went wrong
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same flow as SetLocationPermission, applied to the camera permission.
        /// </summary>
        internal static async Task<bool> SetPermissionsToCamera()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                if (status != PermissionStatus.Granted)
                {
                    if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        return false;
                    }

                    if (Permissions.ShouldShowRationale<Permissions.Camera>())
                    {
                        dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.CameraAccessTitle, SessionService.Lng.MauiApp.WelcomePage.CameraAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                    }

                    status = await Permissions.RequestAsync<Permissions.Camera>();
                }

                if (status != PermissionStatus.Granted && status != PermissionStatus.Unknown)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Something went wrong
                return false;
            }

            return true;
        }

        internal static async Task<SetPermissionToPhotosResult> SetPermissionToPhotos()
        {
            // All flags start false, and an exception returns the object with whatever was set
            // before it.
            SetPermissionToPhotosResult result = new SetPermissionToPhotosResult();

            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Photos>();

                if (status != PermissionStatus.Granted)
                {
                    // On iOS a denied status shows the denial alert and sets DriveInfoIgnore, so
                    // the storage phase is skipped.
                    if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.AccessDeniedTitle, SessionService.Lng.MauiApp.WelcomePage.PhotosAccessDeniedMessage, "OK");
                        result.AccessToPhotos = false;
                        result.PhotoInfoShown = true;
                        result.DriveInfoIgnore = true;
                        return result;
                    }

                    if (Permissions.ShouldShowRationale<Permissions.Photos>())
                    {
                        dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.PhotosAccessTitle, SessionService.Lng.MauiApp.WelcomePage.PhotosAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                    }

                    status = await Permissions.RequestAsync<Permissions.Photos>();
                }

                // Limited, meaning partial photo access, counts as access. Unknown leaves
                // AccessToPhotos false but still continues to the storage phase, and any other
                // status shows the denial alert and stops.
                if (status == PermissionStatus.Granted || status == PermissionStatus.Limited)
                    result.AccessToPhotos = true;
                else if (status != PermissionStatus.Unknown)
                {
                    dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.AccessDeniedTitle, SessionService.Lng.MauiApp.WelcomePage.PhotosAccessDeniedMessage, "OK");
                    result.AccessToPhotos = false;
                    result.PhotoInfoShown = true;
                    result.DriveInfoIgnore = true;
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Something went wrong
                return result;
            }

            try
            {
                // Example: Android with major version 13 or higher, or any iOS device, reports
                // drive access without checking StorageRead, while Android 12 goes on to the check
                // below.
                if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version.Major >= 13)
                {
                    result.AccessToDrive = true;
                    return result;
                }
                else if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    result.AccessToDrive = true;
                    return result;
                }

                var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

                if (status != PermissionStatus.Granted)
                {
                    if (Permissions.ShouldShowRationale<Permissions.StorageRead>())
                    {
                        dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.StorageAccessTitle, SessionService.Lng.MauiApp.WelcomePage.StorageAccessMessage.ToSolutionText(AppEnvironment.Brand), "OK");
                    }

                    status = await Permissions.RequestAsync<Permissions.StorageRead>();
                }

                // Unlike the location check, Unknown here gives no drive access, but it shows no
                // alert and does not set DriveInfoShown.
                if (status == PermissionStatus.Granted)
                    result.AccessToDrive = true;
                else if (status != PermissionStatus.Unknown)
                {                    
                    dialogService.DisplayAlert(SessionService.Lng.MauiApp.WelcomePage.AccessDeniedTitle, SessionService.Lng.MauiApp.WelcomePage.StorageAccessDeniedMessage, "OK");

                    result.AccessToDrive = false;
                    // DriveInfoShown is set only on this path, after the storage denial alert.
                    result.DriveInfoShown = true;
                    return result;
                }
                else
                    result.AccessToDrive = false;


            }
            catch (Exception ex)
            {
                // Something went wrong
                return result;
            }

            return result;
        }

        /// <summary>
        /// PhotoInfoShown and DriveInfoShown mark that a denial alert was already displayed.
        /// DriveInfoIgnore marks that the storage phase was not run.
        /// </summary>
        internal class SetPermissionToPhotosResult
        {
            internal bool AccessToPhotos { get; set; }
            internal bool PhotoInfoShown { get; set; }
            internal bool AccessToDrive { get; set; }
            internal bool DriveInfoShown { get; set; }
            internal bool DriveInfoIgnore { get; set; }
        }
    }
}
