/*
 * Gives a UI element a game tooltip. Awake adds a tooltip provider and an empty, centered text
 * child anchored to the element's bottom-right corner. UpdateTooltip later fills the provider's
 * title, body and title color from language tokens. It must run after Awake, since it reads the
 * provider Awake added.
 */
using RoR2;
using RoR2.UI;
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MystMod.Modules.Components
{
    class TooltipComponent : MonoBehaviour
    {
        public String tooltipName = "Test Name";
        public String tooltipDescription = "Test Description";
        public Color tooltipColor = Color.white;


        void Awake()
        {
            GraphicRaycaster graphicRaycaster = transform.parent.parent.GetComponent<GraphicRaycaster>();


            gameObject.AddComponent<TooltipProvider>();


            GameObject textObject = new GameObject("TimerText");
            RectTransform currenttransform = textObject.AddComponent<RectTransform>();

            HGTextMeshProUGUI textComponent = textObject.AddComponent<HGTextMeshProUGUI>();
            textObject.transform.SetParent(transform);
            textComponent.enableWordWrapping = false;
            textComponent.alignment = TextAlignmentOptions.Center;
            textComponent.fontSize = 5;
            textComponent.faceColor = Color.white;
            textComponent.text = "";
            currenttransform.localPosition = Vector3.zero;
            // Equal min and max anchors at (1,0) pin the text to the parent's bottom-right corner
            // instead of stretching it.
            currenttransform.anchorMin = new Vector2(1f, 0f);
            currenttransform.anchorMax = new Vector2(1f, 0f);
            currenttransform.localScale = Vector3.one;
            currenttransform.sizeDelta = Vector3.one;
            currenttransform.anchoredPosition = Vector3.one;

        }

        public void UpdateTooltip()
        {
            TooltipProvider tooltipProvider = GetComponent<TooltipProvider>();
            // Both fields are language tokens. Language.GetString turns each into text for the
            // current language, so set the fields before calling this.
            tooltipProvider.overrideTitleText = Language.GetString(tooltipName);
            tooltipProvider.overrideBodyText = Language.GetString(tooltipDescription);
            tooltipProvider.titleColor = tooltipColor;
        }

        
    }
}
