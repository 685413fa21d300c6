using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Helpers
{
    /// <summary>
    /// A picked photo; Base64Image is null when the user cancelled.
    /// </summary>
    public class TakePhotoResponse
    {
        public string Base64Image { get; set; }
        public string ContentType { get; set; }
        public ImageSource ImageSource { get; set; }
        public string FullBase64ImageWithType => $"data:{ContentType};base64,{Base64Image}";
    }

    public static class CameraHelper
    {
        /// <summary>
        /// Takes a photo with the camera, or picks one from the gallery. The photo is kept as the
        /// picker gives it: size is not applied here.
        /// </summary>
        public static async Task<TakePhotoResponse> TakePPhotoAsync(int size, bool fromGallery)
        {
            var photo = fromGallery ? await MediaPicker.PickPhotoAsync() : await MediaPicker.CapturePhotoAsync();
            if (photo == null)
            {
                return new TakePhotoResponse();
            }
            var bytes = new MemoryStream();
            using (var stream = await photo.OpenReadAsync())
            {
                await stream.CopyToAsync(bytes);
            }
            var image = bytes.ToArray();
            return new TakePhotoResponse
            {
                Base64Image = Convert.ToBase64String(image),
                ContentType = photo.ContentType,
                ImageSource = ImageSource.FromStream(() => new MemoryStream(image))
            };
        }
    }
}
