/*
 * Keeps the run timer paused while a stasis effect lasts. After a five-second start-up it checks
 * every two seconds whether any player-controlled teammate is more than 50 units away. Each such
 * check raises a pulse count and, on the server, spawns a pulse effect; a check with all players
 * near resets the count. At four consecutive out-of-range checks the visual fades over ten seconds
 * and the component removes itself. Until then the server pauses the run stopwatch every tick,
 * start-up included.
 */
using RoR2;
using System;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.Modules.Components
{
    class MystStasisHandler : MonoBehaviour
    {
        /// <summary>
        /// Each Awake overwrites this static, so it refers to the most recently created handler.
        /// </summary>
        public static MystStasisHandler instance;
        GameObject VFX;
        uint SFX;
        static float pulseInterval = 2f;
        float pulsetimer;
        float StartUpTimer = 5f;
        int CurrentPulse = 0;
        void Awake()
        {
            instance = this;
            pulsetimer = pulseInterval;
            VFX = UnityEngine.Object.Instantiate(Assets.MystStasis, transform, false);
            SFX = Util.PlaySound("Misc_Stasis", VFX);
        }

        void OnDestroy()
        {
            AkSoundEngine.StopPlayingID(this.SFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
        }

        void FixedUpdate()
        {
            StartUpTimer -= Time.fixedDeltaTime;
            // Reset to true every tick, so a single distant player in one check is enough to count
            // a pulse.
            bool PlayersWithinRange = true;
            if (StartUpTimer <= 0)
            {
                pulsetimer -= Time.fixedDeltaTime;
                if (pulsetimer <= 0f)
                {
                    pulsetimer = pulseInterval;
                    ReadOnlyCollection<TeamComponent> targets = TeamComponent.GetTeamMembers(TeamIndex.Player);
                    foreach (TeamComponent target in targets)
                    {
                        CharacterBody teamMemberBody = target.gameObject.GetComponent<CharacterBody>();
                        if (teamMemberBody.isPlayerControlled)
                        {
                            if (Vector3.Distance(teamMemberBody.transform.position, this.transform.position) > 50)
                            {
                                PlayersWithinRange = false;
                            }
                        }
                    }
                    if (!PlayersWithinRange)
                    {
                        CurrentPulse++;
                        if (NetworkServer.active)
                        {
                            EffectManager.SpawnEffect(Assets.MystStasisPulse, new EffectData
                            {
                                origin = transform.position,
                                rootObject = gameObject,
                                rotation = transform.rotation,
                                scale = 1f
                            }, true);
                        }
                    }
                    else
                    {
                        CurrentPulse = 0;
                    }
                }
            }
            // Example: with a player staying far away, checks land at about 7, 9, 11 and 13
            // seconds, and the fourth one ends the stasis.
            if (CurrentPulse >= 4)
            {
                // The guard prevents adding a second fade component. A zero duration makes it end
                // emission on its next physics tick.
                if (VFX && !VFX.GetComponent<CustomParticleEnd>())
                {
                    CustomParticleEnd particleEnd = VFX.AddComponent<CustomParticleEnd>();
                    particleEnd.ParticleDuration = 0;
                    particleEnd.ParticleFadeTime = 10;
                }
                Destroy(this);
            }
            else
            {
                if (Run.instance.isServer)
                {
                    Run.instance.SetRunStopwatchPaused(true);
                }
            }
        }
    }
}
