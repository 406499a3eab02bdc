// Stand-in for the NativeGallery plugin (pick an image from the device gallery, load it as a
// texture). There is no device gallery: the pick answers at once with the path a test has put in
// NextPickedPath (then cleared), or with null (cancelled). LoadImageAtPath reads an image file.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission
    {
        Denied = 0,
        Granted = 1,
    }

    public delegate void MediaPickCallback(string path);

    /// <summary>
    /// Stand-in hook: the file the user picks next (null: the pick is cancelled).
    /// </summary>
    public static string NextPickedPath;

    /// <summary>
    /// Stand-in hook: the permission the user gives; without Granted nothing is picked.
    /// </summary>
    public static Permission PermissionAnswer = Permission.Granted;

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        if (PermissionAnswer != Permission.Granted)
        {
            return PermissionAnswer;
        }
        string path = NextPickedPath;
        NextPickedPath = null;
        callback(path);
        return Permission.Granted;
    }

    /// <summary>
    /// The image in the file as a texture, or null when the file is missing or not an image.
    /// The size and texture options are not applied.
    /// </summary>
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true,
        bool generateMipmaps = true, bool linear = false)
    {
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(imagePath)))
        {
            return null;
        }
        return texture;
    }
}
