// Stand-in for Unity's legacy Animation component and AnimationClip: clips are kept by name and
// the component remembers which one it plays; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public bool legacy;
    }

    public class Animation : Behaviour
    {
        // Clips by name, as two lists so that Instantiate copies them.
        private readonly List<string> clipNames = new List<string>();
        private readonly List<AnimationClip> clips = new List<AnimationClip>();
        private string playing;

        public bool isPlaying => playing != null;

        public void AddClip(AnimationClip clip, string newName)
        {
            int index = clipNames.IndexOf(newName);
            if (index >= 0)
            {
                clips[index] = clip;
                return;
            }
            clipNames.Add(newName);
            clips.Add(clip);
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }

        // False, and nothing changes, when no clip has that name.
        public bool Play(string animation)
        {
            if (!clipNames.Contains(animation))
            {
                return false;
            }
            playing = animation;
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }
    }
}
