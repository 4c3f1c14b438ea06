/*
 * BGM and SE are serializable pairs of an AudioClip and a volume limited by MyRange to 0 to 1.
 */
using UnityEngine;

#region BGM class
[System.Serializable]
public class BGM
{
        [SerializeField]
        AudioClip clip;
        [MyRange(0f, 1f)]
        public float volume = 1f;

        public AudioClip Clip
        {
            get
            {
                // UnityEngine.Object overloads !=, so a destroyed clip comes back as a plain null.
                return (clip != null) ? clip : null;
            }
        }
}
#endregion

#region SE class
[System.Serializable]
public class SE
    {
        [SerializeField]
        AudioClip clip;
        [MyRange(0f, 1f)]
        public float volume = 1f;

        public AudioClip Clip
        {
            get
            {
                return (clip != null) ? clip : null;
            }
        }
}
#endregion
