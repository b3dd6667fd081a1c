/*
 * Single-instance holder for the character's HUD and menu references: ability icons, resource
 * bars, equipment text, keybind labels, and the magicite inventory slots with their icons, names,
 * levels and sell markers. Awake keeps the first instance in the static Instance property and
 * destroys the GameObject of any later one, so other code reaches these references through
 * Instance.
 */
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;
using R2API;
using MystMod.SkillStates.BaseStates;
using MystMod.Modules;
using RoR2.Skills;
using MystMod.SkillStates.Myst;
using RoR2;
using UnityEngine.Networking;
using EntityStates;
using RoR2.CharacterAI;
using static RoR2.SkillLocator;
using EntityStates.AffixVoid;
using RoR2.ExpansionManagement;

namespace MystMod.SkillStates.Myst
{
    class MystRunComponent : MonoBehaviour
    {
        public static MystRunComponent Instance { get; private set; }
        public MystPassiveManager passiveManager;
        public HUD hud;
        
        public GameObject MystHuD; //Changes the ui that you have... containers, healthbar. etc.
        public ChildLocator childLocator;
        public Image[] abilityIcons;
        public Image magicBar;
        public Image[] limitBars;
        public Text FormchangeText;
        public Image FormchangeBar;
        public Text equipmentCooldown;
        public Text equipmentStock;
        public Image equipmentImage;
        public Text secondaryCooldown;
        public Transform defaultUI;
        public RectTransform HUDrectTransform;
        public RectTransform HUDresourceGauges;
        public Text[] keybinds;
        public Animator hotbarAnimator;

        //Inventory Positioning
        public MystMenuManager menuManager;
        public ChildLocator menuChildLocator;
        public Transform menuTransform;
        public Animator menuAnimator;

        //Inventory UI Stuff
        public RectTransform magiciteCursor;
        public Image[] inventoryMagiciteFrame;
        public Image[] inventoryMagiciteIcon;
        public Text[] inventoryMagiciteName;
        public Text[] inventoryMagiciteLevel;
        public Text[] inventoryMagiciteLVtex;
        public Image[] inventoryMagiciteSell;
        public Image[] inventoryMagiciteSellIcon;

        void Awake()
        {
            // Awake running again on the instance already stored leaves it in place.
            if (Instance != null && Instance != this)
            {
                // Destroys the whole GameObject, not just this component, so everything else on a
                // duplicate goes with it.
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }
    }
}
