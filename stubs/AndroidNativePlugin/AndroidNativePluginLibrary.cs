// Stand-in for the Android native plugin's toast (waqashaxhmi.AndroidNativePlugin). There is no
// device screen: ShowToast records each toast in Toasts, which a test can read and clear.
using System.Collections.Generic;

namespace waqashaxhmi.AndroidNativePlugin
{
    public class AndroidNativePluginLibrary
    {
        public struct Toast
        {
            public string text;
            public int length;
        }

        private static readonly AndroidNativePluginLibrary instance = new AndroidNativePluginLibrary();

        public static AndroidNativePluginLibrary Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Stand-in hook: every toast shown, oldest first.
        /// </summary>
        public readonly List<Toast> Toasts = new List<Toast>();

        public void ShowToast(string text, int length)
        {
            Toasts.Add(new Toast { text = text, length = length });
        }
    }
}
