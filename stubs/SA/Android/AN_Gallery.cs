// Stand-in for Stan's Assets' Android gallery saving (AN_Gallery). There is no device gallery:
// SaveImageToGallery writes the image as a PNG file under Application.persistentDataPath/Gallery
// and answers its path, or a failed result when the image is missing or cannot be written.
using System;
using System.IO;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.Android.Gallery
{
    public class AN_GallerySaveResult : SA_Result
    {
        public string Path;

        public AN_GallerySaveResult(string path)
        {
            Path = path;
        }

        public AN_GallerySaveResult(SA_Error error) : base(error)
        {
        }
    }

    public static class AN_Gallery
    {
        public static void SaveImageToGallery(Texture2D image, string fileName, Action<AN_GallerySaveResult> callback)
        {
            AN_GallerySaveResult result;
            if (image == null)
            {
                result = new AN_GallerySaveResult(new SA_Error(1, "No image to save"));
            }
            else
            {
                try
                {
                    string folder = System.IO.Path.Combine(Application.persistentDataPath, "Gallery");
                    Directory.CreateDirectory(folder);
                    string path = System.IO.Path.Combine(folder, fileName + ".png");
                    File.WriteAllBytes(path, image.EncodeToPNG());
                    result = new AN_GallerySaveResult(path);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    result = new AN_GallerySaveResult(new SA_Error(2, e.Message));
                }
            }
            callback(result);
        }
    }
}
