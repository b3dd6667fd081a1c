/*
 * Plays the Misc_CSS sound when the object starts and stops that same playing instance when it is
 * destroyed.
 */
using RoR2;
using RoR2.Audio;
using UnityEngine;

namespace MystMod.Modules.Components
{
    class MystMenuSound : MonoBehaviour
    {
        uint SoundID;
        void Start()
        {
            SoundID = Util.PlaySound("Misc_CSS", gameObject);
        }
        void OnDestroy()
        {
            AkSoundEngine.StopPlayingID(SoundID);
        }
    }
}
