// Stand-in for Stan's Assets' SA_ScreenUtil screen capture. Nothing is rendered, so the shot is a
// blank texture of the screen's size, given to the callback at once.
using System;
using UnityEngine;

namespace SA.Foundation.Utility
{
    public static class SA_ScreenUtil
    {
        public static void TakeScreenshot(Action<Texture2D> callback)
        {
            callback(new Texture2D(Screen.width, Screen.height));
        }
    }
}
