// Stand-in for Stan's Assets' Android media picker. There is no device gallery: Show answers a
// cancelled pick, unless a test has put an image in NextPickedImage, which the next Show hands
// over (as the picked item's thumbnail) and clears.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.Android.Gallery
{
    public enum AN_MediaType
    {
        Image,
    }

    public class AN_Media
    {
        public Texture2D Thumbnail;

        public AN_Media(Texture2D thumbnail)
        {
            Thumbnail = thumbnail;
        }
    }

    public class AN_GalleryPickResult : SA_Result
    {
        public List<AN_Media> Media = new List<AN_Media>();

        public AN_GalleryPickResult(List<AN_Media> media)
        {
            Media = media;
        }

        public AN_GalleryPickResult(SA_Error error) : base(error)
        {
        }
    }

    public class AN_MediaPicker
    {
        /// <summary>
        /// Stand-in hook: the image the user picks on the next Show (null: the pick is cancelled).
        /// </summary>
        public static Texture2D NextPickedImage;

        public AN_MediaType[] Types;
        public bool AllowMultiSelect;
        public int MaxSize;

        public AN_MediaPicker(params AN_MediaType[] types)
        {
            Types = types;
        }

        public void Show(Action<AN_GalleryPickResult> callback)
        {
            Texture2D picked = NextPickedImage;
            NextPickedImage = null;
            if (picked == null)
            {
                callback(new AN_GalleryPickResult(new SA_Error(0, "Pick cancelled")));
                return;
            }
            callback(new AN_GalleryPickResult(new List<AN_Media> { new AN_Media(picked) }));
        }
    }
}
