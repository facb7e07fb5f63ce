/*
 * Opens the platform camera dialog for one JPEG photo with cropping turned off, and returns the
 * photo as a readable stream. It returns null if the user cancels or if any exception is thrown,
 * and exceptions are logged through the MvvmCross logger.
 */
using Cydaria.Cobalt.App.Services.Camera;
using MvvmCross;
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Media.Capture;
using Windows.Storage;

namespace Cydaria.Cobalt.App.Views.UWP.Services
{
    public class CameraService : ICameraService
    {
        public async Task<Stream> TakePhotoAsync()
        {
            try
            {
                // Launch camera capture UI.  
                var cameraCaptureUI = new CameraCaptureUI();
                cameraCaptureUI.PhotoSettings.Format = CameraCaptureUIPhotoFormat.Jpeg;
                cameraCaptureUI.PhotoSettings.AllowCropping = false;
                // The await lasts until the user finishes, and a null file means the dialog closed
                // without a photo.
                StorageFile file = await cameraCaptureUI.CaptureFileAsync(CameraCaptureUIMode.Photo);
                if (file != null)
                {
                    return (await file.OpenAsync(FileAccessMode.Read)).AsStreamForRead();
                }
                return null;
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<MvvmCross.Logging.IMvxLogProvider>().GetLogFor("CameraService").Error(e, "Failed to capture picture: " + e.Message);
                return null;
            }
        }
    }
}
