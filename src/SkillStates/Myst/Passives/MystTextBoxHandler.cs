/*
 * Shows timed text above the Myst character. Awake resolves two Text labels through childLocator,
 * and LateUpdate turns the box to face the scene camera. FixedUpdate counts down the display time
 * and blanks both labels once it runs out. SetTextNetworked, called by MystTextBoxSync, writes the
 * same text to both labels and restarts the countdown.
 */
using RoR2;
using UnityEngine;
using UnityEngine.UI;
using MystMod.Modules;
using On;
using EntityStates;
using static RoR2.CharacterModel;
using MonoMod.RuntimeDetour;
using static MonoMod.Cil.RuntimeILReferenceBag.FastDelegateInvokers;
using RoR2.UI.SkinControllers;
using RoR2.HudOverlay;

namespace MystMod.SkillStates.Myst.Passives
{
    public class MystTextBoxHandler : MonoBehaviour
    {
        /// <summary>
        /// This must already be assigned when Awake runs; if it is not, the two labels are never
        /// resolved.
        /// </summary>
        public ChildLocator childLocator;

        private Text MainText;
        private Text SubText;
        private Transform cam; //for adjusting to face the camera
        private void Awake()
        {
            if (childLocator)
            {
                MainText = childLocator.FindChild("MainText").GetComponent<Text>();
                SubText = childLocator.FindChild("SubText").GetComponent<Text>();
            }
            else
            {
                UnityEngine.Debug.LogError("[MystError] Text Box could not be found");
            }
        }

        private void LateUpdate()
        {
            if (cam)
            {
                // Looking toward a point along the camera's forward keeps the box parallel to the
                // view plane, instead of turning it toward the camera's position.
                transform.LookAt(transform.position + cam.forward);
            }
            else
            {
                // No scene camera while a scene loads or on a headless host.
                SceneCamera sceneCamera = FindObjectOfType<SceneCamera>();
                // Until a SceneCamera is found, the search repeats every frame.
                if (sceneCamera) cam = sceneCamera.transform;
            }
        }
        private bool hasText = false;
        private float textDuration = 0f;
        private void FixedUpdate()
        {
            // Text is cleared on the first physics tick after the time drops below zero; for
            // example, a 2-second duration clears after about 2 seconds plus one tick. Without
            // text, the timer keeps decreasing until SetTextNetworked resets it.
            if (hasText && textDuration < 0)
            {
                MainText.text = "";
                SubText.text ="";
                hasText = false;
            }
            else
            {
                textDuration -= Time.fixedDeltaTime;
            }
        }
        public void SetTextNetworked(string text, float duration)
        {
            MainText.text = text;
            SubText.text = text;
            textDuration = duration;
            hasText = true;
        }

    }
}
