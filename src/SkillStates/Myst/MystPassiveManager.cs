/*
 * Runs on the character body and keeps its magic, limit and formchange resources, builds the
 * spell, limit and finisher slot lists from the equipped magicites, and drives the custom HUD and
 * magicite menu. Start loads saved magicites and limit from a component on the master, and
 * OnDestroy writes them back, so the next body on that master starts from them. FixedUpdate first
 * finishes a delayed HUD hookup, then ticks mana recharge, the formchange timer, the secondary
 * cooldown, the equipment display and the forced camera. Server-side Networked methods only build
 * and send MystNetworkComponent messages to clients. For limit and magic the message carries the
 * new total, which GrantLimit and GrantMagic take as given.
 */
using UnityEngine; //Provides almost everything Unity
using System.Collections.Generic; //Allows the use of System.Collection.Generic.List
using RoR2;
using RoR2.UI;
using System.Linq;
using HG;
using BepInEx;
using System;
using UnityEngine.Networking;
using UnityEngine.UI;
using MystMod.Modules;
using MystMod.Modules.Components;
using EntityStates;
using R2API.Networking;
using R2API.Networking.Interfaces;
using MystMod.SkillStates.Myst.Networking;
using MystMod.SkillStates.Myst.Passives;
using RoR2.Skills;
using Rewired;
using MystMod.SkillStates.Myst;
using UnityEngine.Rendering;
using static UnityEngine.UI.CanvasScaler;

namespace MystMod.SkillStates.Myst
{
    public class MystPassiveManager : MonoBehaviour
    {
        //SETUP
        public RoR2.UI.HUD hud;
        private ChildLocator childLocator;
        private GameObject MystHuD;
        private Image[] abilityIcons;
        /// <summary>
        /// Sized for eight hotbar slots. HuDSetup adds one TooltipComponent per ability icon into
        /// it, and SetIconsMagic and SetIconsLimit index it across the eight-entry slot lists, so
        /// the HUD must supply exactly eight icons.
        /// </summary>
        private TooltipComponent[] abilityTooltips = new TooltipComponent[8];
        private Image magicBar;
        private Image[] limitBars;
        private Text FormchangeText;
        private Image FormchangeBar;
        private Text[] keybinds;
        private Text equipmentCooldown;
        private Text equipmentStock;
        private Image equipmentImage;
        private TooltipComponent equipmentTooltip;
        private Text secondaryCooldown;
        private Animator animator;
        private Transform defaultUI;
        private RectTransform HUDrectTransform;
        private MystMenuManager menuManager;
        private ChildLocator menuChildLocator;
        private Transform menuTransform;
        private Animator menuAnimator;
        private MagiciteDefs magiciteDefs;
        public ObtainedMagicite[] equippedMagicites;
        /// <summary>
        /// Room for 100 magicites. Start swaps this array for the one held by the master component,
        /// and Synthesize scans indexes 0 to 99 for a free slot.
        /// </summary>
        public ObtainedMagicite[] inventoryMagicites = new ObtainedMagicite[100];
        public SpellDef[] spellList;
        public SpellDef[] limitList;
        public SpellDef[] finisherList;
        /// <summary>
        /// AddSupport builds full names from this prefix, such as prefix + "MULTI_NAME", and
        /// matches them against support magicite names.
        /// </summary>
        const string prefix = "VALRODOR_MYST_MAGICITE_";
        public RoR2.CharacterBody characterBody;
        private Animator characterAnimator;
        private SkillLocator skillLocator;
        private MystMasterComponent masterComponent;
        public IInteractable interactable;
        public EntityStateMachine skillStateMachine;
        public MystTextBoxHandler textBoxHandler;
        public ForcedCamera cinematicCam;
        private Sprite shownEquipmentIcon;


        //MAGIC
        public float magicMAX = 100f;
        /// <summary>
        /// Current mana. Start replaces the default 100 with the stock-based magicMAX, and
        /// MagicBarHandler clamps it at zero.
        /// </summary>
        public float magicRN = 100f;
        /// <summary>
        /// True while mana refills from empty. ResourceCost refuses any positive magic cost until
        /// MagicRechargeMethod brings mana back to full.
        /// </summary>
        public bool magicRecharge = false;
        /// <summary>
        /// Base seconds for a full refill, scaled by the utility skill's cooldownScale in
        /// MagicRechargeMethod.
        /// </summary>
        float magicRechargeTime = 20f;

        //LIMIT
        float limitMAX = 300f;
        /// <summary>
        /// Raw limit points. LimitBarHandler derives limitNo from them as the count of full
        /// 100-point bars, and ResourceCost checks limitNo but subtracts from limitRN.
        /// </summary>
        float limitRN = 0f;
        int limitNo = 0;
        static Color LimitFullColor = new Color(1f, 0.8f, 0f);
        static Color LimitChargeColor = new Color(0.6f, 0.45f, 0f);
        
        //FORMCHANGE
        public bool isInFormchange = false;
        /// <summary>
        /// Both values are in seconds. EnterFormchange sets the maximum to the form's duration, and
        /// FormchangeFixedUpdate counts the remaining time down.
        /// </summary>
        float formchangeMAX = 100f;
        float formchangeRN = 0f;
        /// <summary>
        /// Kept from EnterFormchange so that ExitFormchange can remove the same buff, destroy the
        /// same particles and unset the same skill overrides.
        /// </summary>
        private BuffDef FormchangeBuff;
        private GameObject[] FormchangeParticles;
        private SkillDef FormSkillPrimary = null;
        private SkillDef FormSkillSecondary = null;
        private SkillDef FormSkillUtility = null;
        private SkillDef FormSkillSpecial = null;

        //MISC GAMEPLAY
        public bool isAuthority = false;
        public bool isBlocking = false;
        public bool isParrying = false;
        public bool hasParried = false;
        public bool isReflecting = false;
        public bool isLimitBreaking = false;
        /// <summary>
        /// The last count of locked equip slots applied to the menu. SetUpAccessorySlots compares
        /// against it so that cursor shifting only runs when the count changes.
        /// </summary>
        int numberOfMissingSlots = 8;
        /// <summary>
        /// Seconds of forced camera left. It is set from outside and counted down by
        /// CinematicCamera.
        /// </summary>
        public float cameraTime = 0f;


        //Hud stuff
        private bool HUDelay = true;
        private float HUDtime = 0.5f;
        /// <summary>
        /// Set once an equipment icon has been shown, so that the clearing branch in
        /// HuDEquipmentAndCooldown runs a single time after the equipment is gone.
        /// </summary>
        private bool equipSlotRemoveCheck = false;
        /// <summary>
        /// The secondary cooldown is kept here rather than on the skill. SecondaryActivate starts
        /// it, SecondaryTimer counts it down, and secondaryOffCD limits the stock refill to once
        /// per cooldown.
        /// </summary>
        private float secondaryCooldownTimer;
        private bool secondaryOffCD = true;


        //KKA STUFF
        public static bool isKKAInstalled = false;


        /// <summary>
        /// Caches the body references that Start and later methods use. The body must have a skill
        /// locator and a model whose transform carries an Animator.
        /// </summary>
        void Awake()
        {
            characterBody = GetComponent<CharacterBody>();
            skillLocator = characterBody.skillLocator;
            interactable = gameObject.AddComponent<DummyPingableInteraction>();
            characterAnimator = characterBody.modelLocator.modelTransform.GetComponent<Animator>();
        }


        //Start is called before the first frame update
        void Start()
        {
            // HUDtime only drops by one fixed step here. Unless that step is 0.5 seconds or longer
            // the hookup stays pending, and FixedUpdate finishes it later.
            HuDSetup();
            ChildLocator cL = characterBody.modelLocator.modelTransform.GetComponent<ChildLocator>();
            // The model must have a child named TextBox that carries a MystTextBoxHandler.
            textBoxHandler = cL.FindChild("TextBox").GetComponent<MystTextBoxHandler>();
            masterComponent = characterBody.master.GetComponent<MystMasterComponent>();

            // Magicite and limit state is kept on the master rather than the body. A component is
            // added if the master has none, and Initialize then receives this body.
            if (masterComponent == null) { masterComponent = characterBody.master.gameObject.AddComponent<MystMasterComponent>(); }
            masterComponent.Initialize(this.characterBody);

            // WildMagicRandomSpellcast pushes its spell state into this state machine.
            skillStateMachine = skillLocator.secondary.stateMachine;

            // Loads the saved magicites and limit. OnDestroy writes these four fields back.
            this.equippedMagicites = this.masterComponent.equippedMagicites;
            this.inventoryMagicites = this.masterComponent.inventoryMagicites;
            this.limitRN = this.masterComponent.limitRN;
            this.limitNo = this.masterComponent.limitNo;

            // Max mana grows with each skill's stock count: 45, plus 5 per primary stock, 10 per
            // secondary, 25 per utility and 15 per special. With one stock each this is 45 + 5 +
            // 10 + 25 + 15 = 100, and a second utility stock makes it 125.
            this.magicMAX = (45 + (skillLocator.primary.maxStock * 5) + (skillLocator.secondary.maxStock * 10) + (skillLocator.utility.maxStock * 25) + (skillLocator.special.maxStock * 15));
            this.magicRN = this.magicMAX;
            // isAuthority is still false here, so MagicBarHandler only checks for zero mana and
            // touches no HUD image.
            MagicBarHandler();
            // Gives all three lists eight SpellDef entries, so none of them is null before
            // EquipMagicite first runs.
            ClearSpellsAndLimits();

        }

        // Update is called once per Object per frame
        void FixedUpdate()
        {

            // Runs the delayed HUD hookup until it completes. The remaining steps run every fixed
            // step, and those that touch the HUD check isAuthority themselves.
            if (HUDelay) { HuDSetup(); }
            MagicRechargeMethod();
            FormchangeFixedUpdate();
            SecondaryTimer();
            HuDEquipmentAndCooldown();
            CinematicCamera();

            // Runs last, so its HUD scale choice takes precedence over the swap made in HuDSetup.
            if (isKKAInstalled) { KKAupdate(); }
        }

        void OnDestroy()
        {
            // Saves state to the master, so the next body on this master starts with the same
            // magicites and limit.
            masterComponent.equippedMagicites = equippedMagicites;
            masterComponent.inventoryMagicites = inventoryMagicites;
            masterComponent.limitNo = limitNo;
            masterComponent.limitRN = limitRN;

            // Puts the default UI back and hides the custom HUD. These transforms are only
            // assigned on the authority body.
            if (isAuthority)
            {
                this.defaultUI.localScale = Vector2.one;
                this.HUDrectTransform.localScale = Vector2.zero;
            }
        }

        /// <summary>
        /// Writes a new magicite, taken from catalog entry magiciteNumber, into the first inventory
        /// slot whose type is None. The scan stops at index 99, so if no empty slot turns up before
        /// then, index 99 is written. Every slot scanned must hold a magicite for the type check.
        /// </summary>
        public void Synthesize(int magiciteNumber)
        {
            int i = 0;
            var m = this.inventoryMagicites[i];
            while (m.magicite.type != Magicite.MagiciteType.None && i < 99)
            {
                i++;
                m = this.inventoryMagicites[i];
            }

            this.inventoryMagicites[i] = new ObtainedMagicite()
            {
                magicite = MagiciteDefs.magicites[magiciteNumber],
            };
            this.inventoryMagicites[i].SetUpMagicite();

            // menuManager is assigned only in HuDSetup when isAuthority holds. It redraws colours
            // and marks slot i as unread.
            this.menuManager.SetMagiciteColours();
            this.menuManager.SetMagiciteUnread(i);
        }

        /// <summary>
        /// Plays the synthesis arm animation and effect on every copy of the body, but only the
        /// server takes the items. index selects the recipe: 1 clears the equipment slot, 2 takes 3
        /// dust, 3 pays two white items, 4 to 6 take 5 dust and 7 takes 10 dust. Any other value
        /// posts a chat message and takes nothing.
        /// </summary>
        public void RemoveIngredients(int index) //index is magicite synthesised into
        {
            //animation
            int LayerIndex = this.characterAnimator.GetLayerIndex("RightArm, Override");
            this.characterAnimator.PlayInFixedTime("MenuSynthesis", LayerIndex, 0f);
            // transmit is false, so the effect is spawned only locally on each machine that runs
            // this.
            EffectManager.SpawnEffect(Assets.MystSynthesis, new EffectData
            {
                origin = this.characterBody.footPosition,
                rotation = characterBody.characterDirection.targetTransform.rotation,
            }, false);

            if (this.characterBody.isServer)
            {
                switch (index)
                {
                    default:
                        Chat.AddMessage("Bruh, this message shouldn't be able to show up, tell ValroDor to fix this");
                        break;
                    case 1:
                        //library 2 materials!! (used to unequip equipment)
                        this.characterBody.master.inventory.SetEquipmentIndex(RoR2.EquipmentIndex.None);
                        break;
                    case 2:
                        //library 1 materials! (3 dust)
                        this.characterBody.master.inventory.RemoveItem(MagiciteDust.itemDef, 3);
                        break;
                    case 3:
                        //mortar 1 materials! (2 white items)
                        CostTypeCatalog.GetCostTypeDef(RoR2.CostTypeIndex.WhiteItem).PayCost(2, this.characterBody.GetComponent<Interactor>(), this.gameObject, new Xoroshiro128Plus(RoR2.Run.instance.treasureRng.nextUlong), RoR2.ItemIndex.None);
                        break;
                    case 4:
                    case 5:
                    case 6:
                        //library 3 materials! (5 dust)
                        this.characterBody.master.inventory.RemoveItem(MagiciteDust.itemDef, 5);
                        break;
                    case 7:
                        //library 4 materials! (10 dust)
                        this.characterBody.master.inventory.RemoveItem(MagiciteDust.itemDef, 10);
                        break;

                }
            }
        }

        /// <summary>
        /// Uses the same arm animation as synthesis, with the desynthesis effect. The dust itself
        /// is only given on the server.
        /// </summary>
        public void GainMagiciteDust(int amount)
        {
            //animation
            int LayerIndex = this.characterAnimator.GetLayerIndex("RightArm, Override");
            this.characterAnimator.PlayInFixedTime("MenuSynthesis", LayerIndex, 0f);
            EffectManager.SpawnEffect(Assets.MystDesynthesis, new EffectData
            {
                origin = this.characterBody.footPosition,
                rotation = characterBody.characterDirection.targetTransform.rotation,
            }, false);

            if (this.characterBody.isServer)
            {
                this.characterBody.master.inventory.GiveItem(MagiciteDust.itemDef, amount);
            }
        }

        /// <summary>
        /// Rebuilds the three slot lists from scratch. It clears them, places each spell, limit and
        /// finisher in equipped order, applies supports, then fills empty spell and limit slots
        /// with EmptySlot. Any type outside the handled cases posts an error to chat and is
        /// skipped.
        /// </summary>
        public void EquipMagicite()
        {
            this.ClearSpellsAndLimits();
            foreach (var em in equippedMagicites)
            {
                switch (em.magicite.type)
                {
                    default:
                        Chat.AddMessage("Magicite Error");
                        break;
                    case Magicite.MagiciteType.Spell:
                        this.AddSpell(em);
                        break;
                    case Magicite.MagiciteType.Limit:
                        this.AddLimit(em);
                        break;
                    case Magicite.MagiciteType.Finisher:
                        this.AddFinisher(em);
                        break;
                    case Magicite.MagiciteType.Support:
                        //support magicites are added in AddSupport - done later to allow for support magicites to work with magicites coming later in the list (mostly to allow finishers coming later to work)
                        break;
                    case Magicite.MagiciteType.None:
                        break;
                }
            }

            this.AddSupport();

            this.FillSpellsAndLimits();
        }

        /// <summary>
        /// A null Skillstate marks an empty slot. The Add methods look for it, and
        /// FillSpellsAndLimits replaces it with EmptySlot.
        /// </summary>
        private void ClearSpellsAndLimits()
        {
            this.spellList = new SpellDef[] //bad way to do this but idk
            {
                new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef()
            };
            this.limitList = new SpellDef[]
            {
                new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef()
            };
            this.finisherList = new SpellDef[]
            {
                new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef(),new SpellDef()
            };
        }

        /// <summary>
        /// Only spell and limit slots are filled; empty finisher slots keep a null Skillstate.
        /// </summary>
        private void FillSpellsAndLimits()
        {
            foreach (var s in this.spellList)
            {
                if (s.Skillstate == null)
                {
                    s.Skillstate = new EmptySlot();
                }
            }
            foreach (var l in this.limitList)
            {
                if (l.Skillstate == null)
                {
                    l.Skillstate = new EmptySlot();
                }
            }

        }

        /// <summary>
        /// The first pass checks whether any slot already runs the same skill class. If one does,
        /// the magicite is ignored, so a second copy of a spell adds nothing and only the first
        /// copy's level counts. Otherwise the second pass fills the first empty slot, reusing the
        /// flag to stop after one placement. If all eight slots are taken, the magicite is dropped.
        /// </summary>
        private void AddSpell(ObtainedMagicite m)
        {
            bool hasThisSpellAlready = false;

            foreach (var s in this.spellList)
            {
                if (s.Skillstate != null && s.Skillstate.GetType() == m.magicite.Skillstate.GetType())
                {
                    hasThisSpellAlready = true;
                }
            }

            if (!hasThisSpellAlready)
            {
                foreach (var s in this.spellList)
                {
                    if (!hasThisSpellAlready && s.Skillstate == null)
                    {
                        hasThisSpellAlready = true;
                        s.icon = m.magicite.icon;
                        s.name = m.magicite.name;
                        s.description = m.magicite.description;
                        s.color = m.magicite.color;
                        s.Skillstate = (BaseMagiciteSkill)Activator.CreateInstance(m.magicite.Skillstate.GetType());//u need to create a new instance of this to not have support magicites affect multiple magicites of the same type
                        // clearModifiers resets support bonuses before AddSupport adds them, and
                        // the level comes from the equipped copy's levelRN.
                        s.Skillstate.clearModifiers();
                        s.Skillstate.Level = m.levelRN;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same two-pass rule as AddSpell, against limitList: one slot per skill class,
        /// the first empty slot wins, and extra copies or overflow are dropped.
        /// </summary>
        private void AddLimit(ObtainedMagicite m)
        {
            bool hasThisLimitAlready = false;

            foreach (var l in this.limitList)
            {
                if (l.Skillstate != null && l.Skillstate.GetType() == m.magicite.Skillstate.GetType())
                {
                    hasThisLimitAlready = true;
                }
            }

            if (!hasThisLimitAlready)
            {
                foreach (var l in this.limitList)
                {
                    if (!hasThisLimitAlready && l.Skillstate == null)
                    {
                        hasThisLimitAlready = true;
                        l.icon = m.magicite.icon;
                        l.name = m.magicite.name;
                        l.description = m.magicite.description;
                        l.color = m.magicite.color;
                        l.Skillstate = (BaseMagiciteSkill)Activator.CreateInstance(m.magicite.Skillstate.GetType());
                        l.Skillstate.clearModifiers();
                        l.Skillstate.Level = m.levelRN;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same two-pass rule as AddSpell, against finisherList.
        /// </summary>
        private void AddFinisher(ObtainedMagicite m)
        {
            bool hasThisFinisherAlready = false;

            foreach (var f in this.finisherList)
            {
                if (f.Skillstate != null && f.Skillstate.GetType() == m.magicite.Skillstate.GetType())
                {
                    hasThisFinisherAlready = true;
                }
            }

            if (!hasThisFinisherAlready)
            {
                foreach (var f in this.finisherList)
                {
                    if (!hasThisFinisherAlready && f.Skillstate == null)
                    {
                        hasThisFinisherAlready = true;
                        f.icon = m.magicite.icon;
                        f.name = m.magicite.name;
                        f.description = m.magicite.description;
                        f.color = m.magicite.color;
                        f.Skillstate = (BaseMagiciteSkill)Activator.CreateInstance(m.magicite.Skillstate.GetType());
                        f.Skillstate.clearModifiers();
                        f.Skillstate.Level = m.levelRN;
                    }
                }
            }

        }

        /// <summary>
        /// Reads equippedMagicites as 16 slots in pairs (0,1), (2,3) and so on, and a support
        /// modifies its partner: even i uses i+1, odd i uses i-1, so a support in slot 5 targets
        /// slot 4. The partner's type picks the list, and the slot running the partner's skill
        /// class gets the bonus. The support's name picks which modifier rises by its levelRN.
        /// </summary>
        private void AddSupport()
        {
            for (int i = 0; i < 16; i++)
            {
                ObtainedMagicite m = this.equippedMagicites[i];
                BaseMagiciteSkill affectedSkill = null;
                if (m.magicite.type == Magicite.MagiciteType.Support)
                {
                    
                    // add is +1 for even indexes and -1 for odd ones, so the partner index stays
                    // within 0 to 15: slot 0 pairs with 1, and slot 15 with 14.
                    int add = (i % 2) == 0 ? 1 : -1;
                    var m2 = this.equippedMagicites[(i + add)].magicite;

                    affectedSkill = m2.Skillstate;

                    SpellDef[] l = null;
                    switch (m2.type)
                    {
                        default:
                            Chat.AddMessage("Support Magicite Error 2");
                            break;
                        case Magicite.MagiciteType.Spell:
                            l = this.spellList;
                            break;
                        case Magicite.MagiciteType.Limit:
                            l = this.limitList;
                            break;
                        case Magicite.MagiciteType.Finisher:
                            l = this.finisherList;
                            break;
                        case Magicite.MagiciteType.Support:
                            break;
                        case Magicite.MagiciteType.None:
                            break;
                    }

                    // Matching is by skill class, which is unique within a list because the Add
                    // methods skip duplicates, so at most one slot per list gets the bonus. If the
                    // partner is a copy that was not placed, the placed copy of that class still
                    // gets it.
                    if (affectedSkill != null)
                    {
                        foreach (var s in l)
                        {
                            if (s.Skillstate != null && s.Skillstate.GetType() == affectedSkill.GetType())
                            {
                                // Bonuses stack: two MULTI supports of level 2 and 3 paired with
                                // spells of the same class give that slot MagMulti 5. The MASS
                                // name matches but changes nothing, and unknown names post an
                                // error.
                                switch (m.magicite.name)
                                {
                                    default:
                                        Chat.AddMessage("Support Magicite Error 1");
                                        break;
                                    case prefix + "ALL_NAME":
                                        s.Skillstate.MagAll = s.Skillstate.MagAll + m.levelRN;
                                        break;
                                    case prefix + "MULTI_NAME":
                                        s.Skillstate.MagMulti = s.Skillstate.MagMulti + m.levelRN;
                                        break;
                                    case prefix + "MPTURBO_NAME":
                                        s.Skillstate.MagTurbo = s.Skillstate.MagTurbo + m.levelRN;
                                        break;
                                    case prefix + "MPTHRIFT_NAME":
                                        s.Skillstate.MagThrift = s.Skillstate.MagThrift + m.levelRN;
                                        break;
                                    case prefix + "USEONCAST_NAME":
                                        s.Skillstate.MagUse = s.Skillstate.MagUse + m.levelRN;
                                        break;
                                    case prefix + "KILLONCAST_NAME":
                                        s.Skillstate.MagKill = s.Skillstate.MagKill + m.levelRN;
                                        break;
                                    case prefix + "HEALTHSYPHON_NAME":
                                        s.Skillstate.MagHsyphon = s.Skillstate.MagHsyphon + m.levelRN;
                                        break;
                                    case prefix + "LIMITSYPHON_NAME":
                                        s.Skillstate.MagLsyphon = s.Skillstate.MagLsyphon + m.levelRN;
                                        break;
                                    case prefix + "MASS_NAME":

                                        break;
                                }


                            }
                        }
                    }
                    
                }
            }


            
        }

        /// <summary>
        /// Sorts the whole inventory array through the master component, then refreshes menu
        /// colours. Every unread mark is cleared, because those marks are set by slot index, as in
        /// Synthesize.
        /// </summary>
        public void SortInventoryMagicites()
        {
            this.masterComponent.SortObtainedMagicites(this.inventoryMagicites, 0, this.inventoryMagicites.Length - 1);
            
            this.menuManager.SetMagiciteColours();
            this.menuManager.SetAllMagiciteRead();
        }




        /// <summary>
        /// Only the server sends. The message carries the master's netId to identify it, plus the
        /// raw experience amount.
        /// </summary>
        public void GrantNetworkedMagiciteEXP(float amount)
        {
            if (this.characterBody.isServer)
            {
                new MystNetworkComponent
                {
                    networkMasterID = this.characterBody.master.netId,
                    magiciteEXP = amount,

                }.Send(NetworkDestination.Clients);
            }

        }

        /// <summary>
        /// Gives the amount to each equipped magicite. Whenever grantEXP returns true the lists are
        /// fully rebuilt to pick up levelRN values, so several magicites returning true in one call
        /// cause several rebuilds.
        /// </summary>
        public void GrantMagiciteEXP(float amount)
        {
            foreach (var m in equippedMagicites)
            {
                if (m.grantEXP(amount)) { this.EquipMagicite(); }
            }
        }


        /// <summary>
        /// Raises the event system's cursor opener count and refreshes character values and
        /// magicite colours as the menu opens.
        /// </summary>
        public void OpenMagiciteMenu()
        {
            if (this.isAuthority)
            {
                this.menuAnimator.SetBool("MenuOpen", true);
                MPEventSystemManager.combinedEventSystem.cursorOpenerCount += 1;
                this.menuManager.updateCharacterValues();
                this.menuManager.SetMagiciteColours();

            }
        }

        public void CloseMagiciteMenu()
        {
            if (this.isAuthority)
            {
                this.menuAnimator.SetBool("MenuOpen", false);
            }
        }

        public void OpenMagiciteInfoPanel()
        {
            if (this.isAuthority)
            {
                this.menuAnimator.SetBool("InfoOpen", true);
                // Besides setting the bool, plays the CSopen state directly on animator layer 1.
                this.menuAnimator.Play("CSopen", 1);

            }
        }

        public void CloseMagiciteInfoPanel()
        {
            if (this.isAuthority)
            {
                this.menuAnimator.SetBool("InfoOpen", false);
            }
        }

        /// <summary>
        /// Checks and pays a cast's cost. A positive magic cost fails during recharge, with the
        /// out-of-mana sound, and a limit cost in whole bars fails when fewer full bars are held.
        /// Mana is not compared with the cost: with 40 mana a cost of 50 passes and leaves -10,
        /// which MagicBarHandler clamps to 0 before starting recharge. A limit cost of 2 removes
        /// 200 points.
        /// </summary>
        public bool ResourceCost(float magic, int limit)
        {
            if (magic > 0 & this.magicRecharge)
            {
                RoR2.Util.PlaySound("Magic_OutOfMana", this.gameObject);
                return false;
            }
            else if (this.limitNo < limit)
            {
                return false;
            }
            else
            {
                // A negative cost (a free wild magic spell) refunds mana, up to magicMAX.
                this.magicRN = Mathf.Min(this.magicRN - magic, this.magicMAX);
                this.limitRN -= limit * 100;
                
                this.MagicBarHandler();
                this.LimitBarHandler();
                return true;
            }
        }


        /// <summary>
        /// Server only. Under the FormchangeBerserk buff it sends minus (formchangeRN + 3 × limit),
        /// clamped between minus formchangeMAX and 0: with 10 seconds left, a grant of 5 and a
        /// maximum of 30, it sends -25. Otherwise it sends the new total limitRN + limit, unless
        /// LimitLock is on and bypassLock is false, in which case nothing is sent.
        /// </summary>
        public void GrantNetworkedLimit(float limit, bool bypassLock = false)
        {
            if (!this.characterBody.isServer)
            {
                return;
            }
            if (this.characterBody.HasBuff(Buffs.FormchangeBerserk))
            {
                new MystNetworkComponent
                {
                    networkMasterID = this.characterBody.master.netId,
                    Limit = Mathf.Clamp(((this.formchangeRN + (limit*3)) * -1f), this.formchangeMAX * -1f, 0f)

                }.Send(NetworkDestination.Clients);
            }
            else if (bypassLock || !this.characterBody.HasBuff(Buffs.LimitLock)) //formchange - berserk :)
            {
                new MystNetworkComponent
                {
                    networkMasterID = this.characterBody.master.netId,
                    Limit = limitRN + limit

                }.Send(NetworkDestination.Clients);
            }            
        }

        /// <summary>
        /// Takes an absolute total rather than an amount to add, and ignores it while a limit break
        /// is running. LimitBarHandler then clamps it to 300.
        /// </summary>
        public void GrantLimit(float limit)
        {
            if (!this.isLimitBreaking)
            {
                this.limitRN = limit;
                this.LimitBarHandler();
            }          
        }

        /// <summary>
        /// Server only. It adds to the server's copy of mana, caps the result at magicMAX and sends
        /// that total with the server's recharge flag; with 70 mana, a grant of 50 and a max of
        /// 100, it sends 100.
        /// </summary>
        public void GrantNetworkedMagic(float mana)
        {

            if (this.characterBody.isServer)
            {
                var m = Mathf.Min(this.magicRN + mana, this.magicMAX);

                new MystNetworkComponent
                {
                    networkMasterID = this.characterBody.master.netId,
                    Magic = m,
                    MagicRecharge = this.magicRecharge,

                }.Send(NetworkDestination.Clients);

            }
            
        }

        /// <summary>
        /// Sets mana and the recharge flag as given. While recharging, the bar is not redrawn here,
        /// because MagicRechargeMethod redraws it every fixed step.
        /// </summary>
        public void GrantMagic(float mana, bool isInRecharge)
        {
            this.magicRecharge = isInRecharge;
            this.magicRN = mana;
            if (!this.magicRecharge)
            {
                this.MagicBarHandler();
            }
        }

        /// <summary>
        /// The remainder is taken before the clamp. 250 gives limitNo 2 and bars of full, full and
        /// half, while 320 is clamped to 300 and shows three full bars. A limitNo outside 0 to 3,
        /// such as -1 from a limitRN of -50, reaches the default branch, posts a chat message and
        /// leaves the bars unchanged.
        /// </summary>
        public void LimitBarHandler()
        {
            var limitRemainder = this.limitRN % 100;
            this.limitRN = Mathf.Min(this.limitRN, this.limitMAX);
            this.limitNo = Mathf.FloorToInt(this.limitRN / 100);

            if (this.isAuthority)
            {
                
                switch (this.limitNo)
                {

                    default: Chat.AddMessage("Limit Broke"); break;
                    case 0:
                        this.limitBars[0].fillAmount = Mathf.Clamp(limitRemainder / 100, 0f, 1f);
                        this.limitBars[1].fillAmount = 0;
                        this.limitBars[2].fillAmount = 0;
                        break;
                    case 1:
                        this.limitBars[0].fillAmount = 1;
                        this.limitBars[1].fillAmount = Mathf.Clamp(limitRemainder / 100, 0f, 1f);
                        this.limitBars[2].fillAmount = 0;
                        break;
                    case 2:
                        this.limitBars[0].fillAmount = 1;
                        this.limitBars[1].fillAmount = 1;
                        this.limitBars[2].fillAmount = Mathf.Clamp(limitRemainder / 100, 0f, 1f);
                        break;
                    case 3:
                        this.limitBars[0].fillAmount = 1;
                        this.limitBars[1].fillAmount = 1;
                        this.limitBars[2].fillAmount = 1;
                        break;

                }
                
                // Full bars take the configured bar colour, and the partial and empty ones take
                // the charge colour.
                switch (this.limitNo)
                {
                    default: Chat.AddMessage("Limit Broke"); break;
                    case 0:
                        this.limitBars[0].color = Config.LimitChargeColour.Value;
                        this.limitBars[1].color = Config.LimitChargeColour.Value;
                        this.limitBars[2].color = Config.LimitChargeColour.Value;
                        break;
                    case 1:
                        this.limitBars[0].color = Config.LimitBarColour.Value;
                        this.limitBars[1].color = Config.LimitChargeColour.Value;
                        this.limitBars[2].color = Config.LimitChargeColour.Value;
                        break;
                    case 2:
                        this.limitBars[0].color = Config.LimitBarColour.Value;
                        this.limitBars[1].color = Config.LimitBarColour.Value;
                        this.limitBars[2].color = Config.LimitChargeColour.Value;
                        break;
                    case 3:
                        this.limitBars[0].color = Config.LimitBarColour.Value;
                        this.limitBars[1].color = Config.LimitBarColour.Value;
                        this.limitBars[2].color = Config.LimitBarColour.Value;
                        break;
                }

            }
        }

        /// <summary>
        /// Recharge begins here whenever mana reaches zero or below: mana is clamped to 0 and the
        /// bar switches to the recharge colour. The fill is mana over magicMAX, so 30 of 120 shows
        /// 0.25.
        /// </summary>
        public void MagicBarHandler()
        {
            if (this.magicRN <= 0) //magic equals 0
            {
                this.magicRecharge = true;
                this.magicRN = 0f;

                if (this.isAuthority)
                {
                    this.magicBar.color = Config.MagicRechargeColour.Value;
                }
                
            }

            if (this.isAuthority)
            {
                this.magicBar.fillAmount = Mathf.Clamp(this.magicRN / this.magicMAX, 0f, 1f);
            }
        }

        /// <summary>
        /// Refills at magicMAX / (20 × utility cooldownScale) per second. A max of 100 at scale 1
        /// gives 5 per second, full in 20 seconds, and scale 0.5 gives 10 per second, full in 10
        /// seconds. Inside FixedUpdate, Time.deltaTime is the fixed step.
        /// </summary>
        private void MagicRechargeMethod()
        {
            if (this.magicRecharge)
            {
                this.magicRN = Mathf.Clamp(this.magicRN += (this.magicMAX / (magicRechargeTime * this.skillLocator.utility.cooldownScale)) * Time.deltaTime, 0, this.magicMAX);

                if (this.isAuthority)
                {
                    this.magicBar.fillAmount = Mathf.Clamp(this.magicRN / this.magicMAX, 0f, 1f);
                }

                // At full, the recharge flag clears and the bar goes back to its normal colour, so
                // positive costs are allowed again.
                if (this.magicRN >= this.magicMAX)
                {
                    this.magicRecharge = false;
                    this.magicRN = this.magicMAX;

                    if (this.isAuthority)
                    {
                        this.magicBar.color = Config.MagicBarColour.Value;
                    }

                }
            }
        }

        /// <summary>
        /// Shows the four base skills, with icons and tooltips read from the skill locator's
        /// current skills, so the override skills appear during a formchange. Every tooltip is
        /// greyed, but only slots 0 to 3 get new sprites and text.
        /// </summary>
        public void SetIconsDefault()
        {
            if (this.isAuthority)
            {
                this.animator.SetBool("MagicMenu", false);
                this.animator.SetBool("LimitMenu", false);

                foreach (var t in this.abilityTooltips)
                {
                    t.tooltipColor = Color.grey;
                }
                this.abilityIcons[0].sprite = this.skillLocator.primary.icon;
                this.abilityTooltips[0].tooltipName = this.skillLocator.primary.skillNameToken;
                this.abilityTooltips[0].tooltipDescription = this.skillLocator.primary.skillDescriptionToken;
                this.abilityTooltips[0].UpdateTooltip();

                this.abilityIcons[1].sprite = this.skillLocator.secondary.icon;
                this.abilityTooltips[1].tooltipName = this.skillLocator.secondary.skillNameToken;
                this.abilityTooltips[1].tooltipDescription = this.skillLocator.secondary.skillDescriptionToken;
                this.abilityTooltips[1].UpdateTooltip();

                this.abilityIcons[2].sprite = this.skillLocator.utility.icon;
                this.abilityTooltips[2].tooltipName = this.skillLocator.utility.skillNameToken;
                this.abilityTooltips[2].tooltipDescription = this.skillLocator.utility.skillDescriptionToken;
                this.abilityTooltips[2].UpdateTooltip();

                this.abilityIcons[3].sprite = this.skillLocator.special.icon;
                this.abilityTooltips[3].tooltipName = this.skillLocator.special.skillNameToken;
                this.abilityTooltips[3].tooltipDescription = this.skillLocator.special.skillDescriptionToken;
                this.abilityTooltips[3].UpdateTooltip();

                KeybindSetup();
            }
        }

        /// <summary>
        /// Switches the hotbar to the magic layout and shows each of the eight spell slots with
        /// blue tooltips, using the icon, name and description that AddSpell copied in.
        /// </summary>
        public void SetIconsMagic()
        {
            if (this.isAuthority)
            {
                this.animator.SetBool("MagicMenu", true);
                this.animator.SetBool("LimitMenu", false);



                for (int i = 0; i < this.spellList.Length; i++)
                {
                    if (spellList[i] != null)
                    {
                        this.abilityIcons[i].sprite = spellList[i].icon;
                    }
                    else
                    {
                        this.abilityIcons[i].sprite = Assets.mainAssetBundle.LoadAsset<Sprite>("texMainSkin");
                    }
                    
                    this.abilityTooltips[i].tooltipName = spellList[i].name;
                    this.abilityTooltips[i].tooltipDescription = spellList[i].description;
                    this.abilityTooltips[i].tooltipColor = Color.blue;

                    this.abilityTooltips[i].UpdateTooltip();
                }

                KeybindSetup();
            }

        }

        /// <summary>
        /// Does the same as SetIconsMagic for the eight limit slots, with the limit layout and red
        /// tooltips.
        /// </summary>
        public void SetIconsLimit()
        {
            if (this.isAuthority)
            {
                this.animator.SetBool("MagicMenu", false);
                this.animator.SetBool("LimitMenu", true);

                for (int i = 0; i < this.limitList.Length; i++)
                {
                    if (limitList[i] != null)
                    {
                        this.abilityIcons[i].sprite = limitList[i].icon;
                    }
                    else
                    {
                        this.abilityIcons[i].sprite = Assets.mainAssetBundle.LoadAsset<Sprite>("texMainSkin");
                    }

                    this.abilityTooltips[i].tooltipName = limitList[i].name;
                    this.abilityTooltips[i].tooltipDescription = limitList[i].description;
                    this.abilityTooltips[i].tooltipColor = Color.red;

                    this.abilityTooltips[i].UpdateTooltip();

                }
                KeybindSetup();
            }
        }

        /// <summary>
        /// The sprite and tooltip are only rewritten when the equipment's icon differs from the one
        /// shown, so held equipment causes no tooltip update per step. With stock, the count shows
        /// at full brightness; without it, the icon dims and the cooldown is rounded up, so 3.2
        /// seconds reads 4.
        /// </summary>
        private void HuDEquipmentAndCooldown()
        {
            if (this.isAuthority)
            {
                var equipSlot = characterBody.equipmentSlot;
                var equip = EquipmentCatalog.GetEquipmentDef(equipSlot.equipmentIndex);
                if (equipSlot.equipmentIndex != RoR2.EquipmentIndex.None) //keep an eye on if equipSlot.equipmentIndex ever changes even with no equipment
                {
                    if (equip.pickupIconSprite != this.shownEquipmentIcon)
                    {
                        this.equipmentImage.sprite = equip.pickupIconSprite;
                        this.equipmentTooltip.tooltipName = equip.nameToken;
                        this.equipmentTooltip.tooltipDescription = equip.descriptionToken;
                        this.equipmentTooltip.UpdateTooltip();
                        this.shownEquipmentIcon = equip.pickupIconSprite;
                        this.equipSlotRemoveCheck = true;
                    }
                    if (equipSlot.stock > 0)
                    {
                        equipmentStock.text = equipSlot.stock.ToString();
                        equipmentCooldown.text = " ";
                        equipmentImage.color = new Color(1, 1, 1);
                    }
                    else
                    {
                        equipmentStock.text = " ";
                        equipmentImage.color = new Color(0.2f, 0.2f, 0.2f);
                        if (equipSlot.cooldownTimer != Mathf.Infinity)
                        {
                            equipmentCooldown.text = Mathf.Ceil(equipSlot.cooldownTimer).ToString();
                        }
                        else //rarely == Infinity, particularly when we spawn the player, if there is a stock
                        {
                            equipmentCooldown.text = " ";
                        }

                    }

                }
                else if (equipSlotRemoveCheck)
                {
                    equipmentImage.sprite = null;
                    equipmentStock.text = " ";
                    equipmentImage.color = new Color(0.2f, 0.2f, 0.2f);
                    equipmentCooldown.text = " ";
                    equipmentTooltip.tooltipName = "";
                    equipmentTooltip.tooltipDescription = "";
                    this.equipmentTooltip.UpdateTooltip();
                    this.shownEquipmentIcon = null;
                    this.equipSlotRemoveCheck = false;
                }

                //cooldown
                if (this.secondaryCooldownTimer > 0)
                {
                    secondaryCooldown.text = Mathf.Ceil(this.secondaryCooldownTimer).ToString();
                    abilityIcons[1].color = new Color(0.2f, 0.2f, 0.2f);
                }
                else
                {
                    secondaryCooldown.text = " ";
                    abilityIcons[1].color = new Color(1, 1, 1);
                }
            }

        }


        /// <summary>
        /// Counts HUDtime down by one fixed step per call and does its work once it reaches zero;
        /// clearing HUDelay then stops FixedUpdate calling it. HUD objects come from the
        /// MystRunComponent singleton and are only wired when isAuthority is true and MystHuD is
        /// still unset.
        /// </summary>
        private void HuDSetup()
        {
            this.HUDtime -= Time.fixedDeltaTime;

            if (this.HUDtime <= 0)
            {
                this.HUDelay = false;
                bool hasAuthority = RoR2.Util.HasEffectiveAuthority(this.characterBody.networkIdentity);
                // A body with authority that is not player controlled gets hasAuthority true but
                // isAuthority false.
                this.isAuthority = hasAuthority && this.characterBody.isPlayerControlled;
                if (!this.MystHuD && isAuthority)
                {
                    //bad code but it works
                    if (MystRunComponent.Instance)
                    {
                        MystRunComponent m = MystRunComponent.Instance;

                        this.hud = m.hud;
                        this.childLocator = m.childLocator;
                        this.MystHuD = m.MystHuD;
                        // The run component and the menu manager both get a reference back to this
                        // manager.
                        m.passiveManager = this; //probably not the way to do this but wtv, should only happen once anyway

                        this.abilityIcons = m.abilityIcons;
                        int i = 0;
                        foreach (var ai in this.abilityIcons)
                        {
                            // Tooltips are added in icon order, so abilityTooltips[i] belongs to
                            // abilityIcons[i].
                            this.abilityTooltips[i] = ai.gameObject.AddComponent<TooltipComponent>();
                            i++;
                        }

                        this.animator = m.hotbarAnimator;
                        this.animator.SetBool("IsInFormchange", false); //in case of null change and stuff like that
                        this.magicBar = m.magicBar;
                        this.magicBar.color = Config.MagicBarColour.Value;
                        this.limitBars = m.limitBars;
                        this.FormchangeText = m.FormchangeText;
                        this.FormchangeBar = m.FormchangeBar;

                        this.keybinds = m.keybinds;
                        this.equipmentImage = m.equipmentImage;
                        this.equipmentCooldown = m.equipmentCooldown;
                        this.equipmentStock = m.equipmentStock;
                        this.equipmentTooltip = this.equipmentImage.gameObject.AddComponent<TooltipComponent>();
                        this.secondaryCooldown = m.secondaryCooldown;
                        this.defaultUI = m.defaultUI;
                        this.HUDrectTransform = m.HUDrectTransform;

                        this.menuManager = m.menuManager;
                        this.menuManager.passiveManager = this;
                        this.menuManager.characterBody = this.characterBody;
                        this.menuAnimator = m.menuAnimator;
                        this.menuChildLocator = m.menuChildLocator;
                        this.menuTransform = m.menuTransform;

                        ChildLocator cL = this.characterBody.modelLocator.modelTransform.GetComponent<ChildLocator>();
                        // The forced camera is added to the model's Camera child and starts
                        // disabled. CinematicCamera turns it on while cameraTime is positive.
                        this.cinematicCam = cL.FindChild("Camera").gameObject.AddComponent<ForcedCamera>();
                        this.cinematicCam.enabled = false;

                        KeybindSetup();
                        // Shows the custom HUD and hides the default one by scale. OnDestroy and
                        // KKAupdate set these scales again.
                        this.HUDrectTransform.localScale = Vector2.one;
                        this.defaultUI.localScale = Vector2.zero;
                        // A body that spawns holding the key items opens their slots now.
                        SetUpAccessorySlots();
                    }
                    else
                    {
                        Chat.AddMessage("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
                    }
                }

                // Runs for any body with authority, even when the HUD was not wired.
                // SetIconsDefault checks isAuthority itself, and the bar handlers only touch the
                // HUD under that check.
                if (hasAuthority)
                {
                    this.SetIconsDefault();
                    this.EquipMagicite();
                    this.LimitBarHandler();
                    this.MagicBarHandler();

                }
            }
        }

        /// <summary>
        /// Builds twelve hotbar labels in order: four from the first local user's bindings for
        /// action ids 7 to 10, four extra-slot keys from config, glyphs for Info and Sprint, the
        /// open-menu key from config, and the Equipment glyph. The event system is taken from this
        /// body's master, so the body needs a player master with a network user.
        /// </summary>
        private void KeybindSetup()
        {
            UserProfile userProfile = LocalUserManager.GetFirstLocalUser().userProfile;
            MPEventSystem MPsystem = this.characterBody.master.playerCharacterMasterController.networkUser.localUser.eventSystem;

            if (!MPsystem)
            {
                Chat.AddMessage("AAAAAAAAAAAAAAAAAAA");
            }
            else
            {
                //Also due to how mods bind shift there's no built in way to apply names to onscreen keyboard inputs other than checking the names of all the possible things it could be named and swapping them out
                string[] keyBindString = new string[]
                {
                    this.GetKeybind(userProfile, 7),
                    this.GetKeybind(userProfile, 8),
                    this.GetKeybind(userProfile, 9),
                    this.GetKeybind(userProfile, 10),
                    Config.ExtraSlot1.Value.ToString(),
                    Config.ExtraSlot2.Value.ToString(),
                    Config.ExtraSlot3.Value.ToString(),
                    Config.ExtraSlot4.Value.ToString(),
                    Glyphs.GetGlyphString(MPsystem, "Info"),
                    Glyphs.GetGlyphString(MPsystem, "Sprint"),
                    Config.OpenMenu.Value.ToString(),
                    Glyphs.GetGlyphString(MPsystem, "Equipment")
                };

                // Only the first eleven labels are renamed; the twelfth, the Equipment glyph, is
                // shown as returned. "Left Mouse Button" becomes "M1" and "Alpha3" becomes "3",
                // while unmatched names, including null from an unbound action, pass through
                // unchanged.
                for (int i = 0; i < 11; i++)
                {
                    //Due to how return monters return names, i need to ensure that keyboard binds match that name
                    switch (keyBindString[i])
                    {
                        default: break;
                        case "Left Mouse Button":
                            keyBindString[i] = "M1";
                            break;
                        case "Right Mouse Button":
                            keyBindString[i] = "M2";
                            break;
                        case "Mouse Button 3":
                            keyBindString[i] = "M3";
                            break;
                        case "Mouse Button 4":
                            keyBindString[i] = "M4";
                            break;
                        case "Mouse Button 5":
                            keyBindString[i] = "M5";
                            break;
                        case "Mouse Button 6":
                            keyBindString[i] = "M6";
                            break;
                        case "Mouse Button 7":
                            keyBindString[i] = "M7";
                            break;
                        case "Mouse Button 8":
                            keyBindString[i] = "M8";
                            break;
                        case "Left Shift":
                            keyBindString[i] = "Shift";
                            break;
                        case "Left Control":
                            keyBindString[i] = "Ctrl";
                            break;
                        case "Right Control":
                            keyBindString[i] = "Right Ctrl";
                            break;
                        case "Alpha0":
                            keyBindString[i] = "0";
                            break;
                        case "Alpha1":
                            keyBindString[i] = "1";
                            break;
                        case "Alpha2":
                            keyBindString[i] = "2";
                            break;
                        case "Alpha3":
                            keyBindString[i] = "3";
                            break;
                        case "Alpha4":
                            keyBindString[i] = "4";
                            break;
                        case "Alpha5":
                            keyBindString[i] = "5";
                            break;
                        case "Alpha6":
                            keyBindString[i] = "6";
                            break;
                        case "Alpha7":
                            keyBindString[i] = "7";
                            break;
                        case "Alpha8":
                            keyBindString[i] = "8";
                            break;
                        case "Alpha9":
                            keyBindString[i] = "9";
                            break;
                        case "Mouse1":
                            keyBindString[i] = "M1";
                            break;
                        case "Mouse2":
                            keyBindString[i] = "M2";
                            break;
                        case "Mouse3":
                            keyBindString[i] = "M3";
                            break;
                        case "Mouse4":
                            keyBindString[i] = "M4";
                            break;
                        case "Mouse5":
                            keyBindString[i] = "M5";
                            break;
                        case "Mouse6":
                            keyBindString[i] = "M6";
                            break;
                    }
                }

                // The HUD must provide twelve keybind text fields in this order.
                for (int j = 0; j < 12; j++)
                {
                    this.keybinds[j].text = keyBindString[j];
                }
            }
        }

        /// <summary>
        /// Prefers the keyboard binding and falls back to the mouse binding. It returns null when
        /// neither map has the action, and otherwise returns the element name that KeybindSetup
        /// shortens.
        /// </summary>
        private string GetKeybind(UserProfile uP, int actionId)
        {
            if (uP.keyboardMap.GetFirstButtonMapWithAction(actionId) != null)
            {
                return uP.keyboardMap.GetFirstButtonMapWithAction(actionId).elementIdentifierName;
            }
            else if (uP.mouseMap.GetFirstButtonMapWithAction(actionId) != null)
            {
                return uP.mouseMap.GetFirstButtonMapWithAction(actionId).elementIdentifierName;
            }
            else { return null; }
        }

        /// <summary>
        /// Each extra slot level unlocks two of the eight locked equip slots. 0 levels leave 8
        /// missing, 1 from TreasureCache leaves 6, 2 from TreasureCacheVoid leave 4, and 4 from the
        /// scepter check leave 0. The void cache is checked first, so holding both caches counts as
        /// 2.
        /// </summary>
        public void SetUpAccessorySlots()
        {
            if (MystHuD)
            {
                // This local hides the field of the same name. The field is only updated at the
                // end, after the comparison.
                int numberOfMissingSlots = 8;
                if (MystPlugin.scepterInstalled)
                {
                    numberOfMissingSlots = SetUpSceptreSlots();
                }
                else
                {
                    if (this.characterBody.inventory.GetItemCount(DLC1Content.Items.TreasureCacheVoid) > 0)
                    {
                        this.menuAnimator.SetInteger("ExtraSlots", 2);
                        numberOfMissingSlots = 4;
                    }
                    else if (this.characterBody.inventory.GetItemCount(RoR2Content.Items.TreasureCache) > 0)
                    {
                        this.menuAnimator.SetInteger("ExtraSlots", 1);
                        numberOfMissingSlots = 6;
                    }
                    else //none
                    {
                        this.menuAnimator.SetInteger("ExtraSlots", 0);
                        numberOfMissingSlots = 8;
                    }
                }

                //code to get rid of slot backgrounds if there's items!
                if (numberOfMissingSlots > 0 && numberOfMissingSlots != this.numberOfMissingSlots)
                {
                    for (int i = (numberOfMissingSlots - 1); i >= 0; --i)
                    {
                        this.menuManager.CursorShiftDown(15 - i, true);
                        Debug.LogError("Test: " + (15 - i).ToString());
                    }
                }
                this.numberOfMissingSlots = numberOfMissingSlots;
            }
        }

        /// <summary>
        /// Only reached when MystPlugin.scepterInstalled is true, since it reads the AncientScepter
        /// item type. Holding that item opens all four extra levels and takes priority over both
        /// caches.
        /// </summary>
        private int SetUpSceptreSlots()
        {
            int numberOfMissingSlots = 8;
            if (this.characterBody.inventory.GetItemCount(AncientScepter.ItemBase<AncientScepter.AncientScepterItem>.instance.ItemDef) > 0)
            {
                this.menuAnimator.SetInteger("ExtraSlots", 4);
                numberOfMissingSlots = 0;
            }
            else if (this.characterBody.inventory.GetItemCount(DLC1Content.Items.TreasureCacheVoid) > 0)
            {
                this.menuAnimator.SetInteger("ExtraSlots", 2);
                numberOfMissingSlots = 4;
            }
            else if (this.characterBody.inventory.GetItemCount(RoR2Content.Items.TreasureCache) > 0)
            {
                this.menuAnimator.SetInteger("ExtraSlots", 1);
                numberOfMissingSlots = 6;
            }
            else //none
            {
                this.menuAnimator.SetInteger("ExtraSlots", 0);
                numberOfMissingSlots = 8;
            }

            return numberOfMissingSlots;

        }

        /// <summary>
        /// Starts a secondary cooldown of cd seconds and returns true when the previous cooldown
        /// has run out; justset restarts it regardless. A call with cd 4 while 1.5 seconds remain
        /// returns false unless justset is true.
        /// </summary>
        public bool SecondaryActivate(float cd, bool justset = false) //justSet for things like stocks, where having them be blocked off cooldowns could be disruptive/unintuitive
        {
            if (this.secondaryCooldownTimer <= 0 || justset)
            {
                secondaryCooldownTimer = cd;
                return true; //would let us manually handle this
            }
            return false;
        }

        /// <summary>
        /// On the first step after the timer reaches zero, secondary stock is set to its maximum
        /// once. secondaryOffCD then stays true until the next cooldown starts, so the refill does
        /// not repeat.
        /// </summary>
        private void SecondaryTimer()
        {
            if (this.secondaryCooldownTimer > 0)
            {
                this.secondaryCooldownTimer = Mathf.Max(this.secondaryCooldownTimer - Time.fixedDeltaTime, 0);
                this.secondaryOffCD = false;
            }
            else if (!this.secondaryOffCD) //hard sets to max stock on recharge
            {
                this.secondaryOffCD = true;
                skillLocator.secondary.stock = skillLocator.secondary.maxStock;
            }
        }

        /// <summary>
        /// Server only; clients receive the block flag together with the hit direction.
        /// </summary>
        public void EnterBlockExtend(Vector3 attackDirection)
        {
            if (this.characterBody.isServer)
            {
                new MystNetworkComponent
                {
                    networkMasterID = this.characterBody.master.netId,
                    blockExtendBool = true,
                    blockExtendDir = attackDirection,

                }.Send(NetworkDestination.Clients);

            }
        }
        /// <summary>
        /// Server only; the damage amount is sent in the x component of blockExtendDir, with y and
        /// z set to zero.
        /// </summary>
        public void EnterParryExtend(float damageAmount)
        {
            if (this.characterBody.isServer)
            {
                new MystNetworkComponent
                {
                    networkMasterID = this.characterBody.master.netId,
                    parryExtendBool = true,
                    blockExtendDir = new Vector3(damageAmount, 0, 0),

                }.Send(NetworkDestination.Clients);

            }
        }
        /// <summary>
        /// Server only; sends just the master id and the reflect flag.
        /// </summary>
        public void EnterReflextend()
        {
            if (this.characterBody.isServer)
            {
                new MystNetworkComponent
                {
                    networkMasterID = this.characterBody.master.netId,
                    reflExtendBool = true,

                }.Send(NetworkDestination.Clients);

            }
        }

        /// <summary>
        /// Casts one random spell with random support modifiers and pushes it straight into the
        /// secondary state machine, without going through the slot lists.
        /// </summary>
        public void WildMagicRandomSpellcast()
        {
            System.Random r = new System.Random();
            int[] nums = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 42, 28, 29, 32, 33, 34, 35, 41 };
            // The pool of catalog indices is fixed. Each cast gets a new instance of the picked
            // entry's type; the catalog's own instance is neither changed nor run.
            BaseMagiciteSkill spell = (BaseMagiciteSkill)Activator.CreateInstance(MagiciteDefs.magicites[nums[r.Next(nums.Length)]].Skillstate.GetType());

            // Each of these modifiers is random from 0 to 10 inclusive, since Next(11) excludes
            // 11. Thrift is fixed at 150, and WildMagicCast marks the cast.
            spell.MagAll = r.Next(11);
            spell.MagMulti = r.Next(11);
            spell.MagKill = r.Next(11);
            spell.MagUse = r.Next(11);
            spell.MagTurbo = r.Next(11);
            spell.MagThrift = 150;
            spell.WildMagicCast = true;

            // Replaces whatever state runs next on the secondary skill's machine, which Start must
            // have assigned.
            skillStateMachine.SetNextState(spell);
        }

        /// <summary>
        /// Keeps the forced camera on while cameraTime is positive, counting it down by the fixed
        /// step, so a cameraTime of 1.5 gives about 1.5 seconds of fixed steps.
        /// </summary>
        private void CinematicCamera()
        {
            if (this.isAuthority)
            {
                if (this.cameraTime > 0)
                {
                    this.cameraTime -= Time.fixedDeltaTime;
                    this.cinematicCam.enabled = true;
                }
                else
                {
                    this.cinematicCam.enabled = false;
                }
            }
        }

        /// <summary>
        /// Counts the remaining form time in seconds and exits when it reaches zero; 4 seconds into
        /// a 10-second form, the bar shows 0.6.
        /// </summary>
        private void FormchangeFixedUpdate()
        {
            if (this.isInFormchange)
            {
                this.formchangeRN -= Time.fixedDeltaTime;
                if (this.isAuthority)
                {
                    this.FormchangeBar.fillAmount = Mathf.Clamp(this.formchangeRN / this.formchangeMAX, 0, 1);
                }

                if (this.formchangeRN <= 0)
                {
                    this.ExitFormchange();
                }
            }
        }

        /// <summary>
        /// Resets the remaining time only while already in a form. formchangeMAX is kept, so a
        /// value above it fills the bar to 1 until the time drops below the maximum.
        /// </summary>
        public void GrantFormchange(float remainingTime)
        {
            if (this.isInFormchange)
            {
                this.formchangeRN = remainingTime;
            }
        }

        /// <summary>
        /// Undoes EnterFormchange. The overrides are unset with the same skill defs and priority
        /// they were set with, the stored particles are destroyed, the buff is removed on the
        /// server, and for skin 0 the tint is cleared by writing back an empty property block.
        /// </summary>
        public void ExitFormchange()
        {
            this.isInFormchange = false;
            Debug.Log("[MYST EXITED FORMCHANGE]");

            if (this.isAuthority)
            {
                this.animator.SetBool("IsInFormchange", false);
                RoR2.EffectManager.SpawnEffect(Assets.FormchangeExit, new EffectData 
                {
                    rootObject = this.characterBody.gameObject,
                    origin = this.characterBody.transform.position,
                    rotation = this.characterBody.characterDirection.targetTransform.rotation,
                    scale = 1
                }, true);
            }

            //real form stuff
            characterBody.skillLocator.primary.UnsetSkillOverride(base.gameObject, this.FormSkillPrimary, GenericSkill.SkillOverridePriority.Replacement);
            characterBody.skillLocator.secondary.UnsetSkillOverride(base.gameObject, this.FormSkillSecondary, GenericSkill.SkillOverridePriority.Replacement);
            characterBody.skillLocator.utility.UnsetSkillOverride(base.gameObject, this.FormSkillUtility, GenericSkill.SkillOverridePriority.Replacement);
            characterBody.skillLocator.special.UnsetSkillOverride(base.gameObject, this.FormSkillSpecial, GenericSkill.SkillOverridePriority.Replacement);
            this.characterAnimator.SetInteger("CurrentForm", 0);
            int layerIndex = this.characterAnimator.GetLayerIndex("Body");
            this.characterAnimator.PlayInFixedTime("Idle", layerIndex, 0f);

            // FormchangeParticles is only assigned by EnterFormchange, so this expects a form to
            // have been entered first.
            foreach (var p in this.FormchangeParticles)
            {
                Destroy(p);
            }

            if (NetworkServer.active) //Removes Buff
            {
                this.characterBody.RemoveBuff(this.FormchangeBuff);
            }

            if (this.characterBody.skinIndex == 0)
            {
                SkinnedMeshRenderer[] componentsInChildren = this.characterBody.modelLocator.modelTransform.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer skinnedMeshRenderer in componentsInChildren)
                {
                    MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
                    skinnedMeshRenderer.GetPropertyBlock(materialPropertyBlock);
                    materialPropertyBlock.Clear();
                    skinnedMeshRenderer.SetPropertyBlock(materialPropertyBlock);
                }
            }

            // Redraws the hotbar with the base skills now that the overrides are gone.
            this.SetIconsDefault();
        }

        /// <summary>
        /// Starts a form lasting duration seconds by setting the HUD colour and layout, animator
        /// form 1, a skin 0 tint and replacement overrides on all four skills. The buff and
        /// particles are only stored here so that ExitFormchange can remove them; this method
        /// neither adds the buff nor spawns the particles. A second call replaces the stored defs,
        /// and ExitFormchange unsets only the latest ones.
        /// </summary>
        public void EnterFormchange(float duration, BuffDef FormBuff, SkillDef newSkillPrimary, SkillDef newSkillSecondary, SkillDef newSkillUtility, SkillDef newSkillSpecial, Color FormColor, Color EmisionColor, GameObject[] Particles)
        {
            this.formchangeMAX = duration;
            this.formchangeRN = this.formchangeMAX;
            this.isInFormchange = true;
            Debug.Log("[MYST ENTERED FORMCHANGE]");

            //initial stuff, probably wont change every form unless we want to
            if (this.isAuthority)
            {
                this.FormchangeText.color = FormColor;
                this.FormchangeBar.color = FormColor;
                this.animator.SetBool("IsInFormchange", true);
            }


            this.characterAnimator.SetInteger("CurrentForm", 1);

            this.FormchangeParticles = Particles;
            this.FormchangeBuff = FormBuff;

            //colours
            if (this.characterBody.skinIndex == 0)
            {
                SkinnedMeshRenderer[] componentsInChildren = this.characterBody.modelLocator.modelTransform.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer skinnedMeshRenderer in componentsInChildren)
                {
                    MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
                    skinnedMeshRenderer.GetPropertyBlock(materialPropertyBlock);
                    materialPropertyBlock.SetColor("_Color", FormColor);
                    materialPropertyBlock.SetColor("_EmColor", EmisionColor);
                    // _EmPower is set to 20 alongside the two colours, and ExitFormchange clears
                    // all three by emptying the block.
                    materialPropertyBlock.SetFloat("_EmPower", 20);
                    skinnedMeshRenderer.SetPropertyBlock(materialPropertyBlock);
                }
            }

            //skills
            this.FormSkillPrimary = newSkillPrimary;
            this.FormSkillSecondary = newSkillSecondary;
            this.FormSkillUtility = newSkillUtility;
            this.FormSkillSpecial = newSkillSpecial;

            characterBody.skillLocator.primary.SetSkillOverride(base.gameObject, this.FormSkillPrimary, GenericSkill.SkillOverridePriority.Replacement);
            characterBody.skillLocator.secondary.SetSkillOverride(base.gameObject, this.FormSkillSecondary, GenericSkill.SkillOverridePriority.Replacement);
            characterBody.skillLocator.utility.SetSkillOverride(base.gameObject, this.FormSkillUtility, GenericSkill.SkillOverridePriority.Replacement);
            characterBody.skillLocator.special.SetSkillOverride(base.gameObject, this.FormSkillSpecial, GenericSkill.SkillOverridePriority.Replacement);

            // Refreshes the hotbar so that it shows the form's override icons.
            this.SetIconsDefault();

            
        }

        /// <summary>
        /// While that arena game mode is active and this body is in its waiting area, the default
        /// UI is shown instead of the custom HUD; elsewhere the custom HUD is restored. It runs
        /// every fixed step and needs hud, which HuDSetup assigns.
        /// </summary>
        private void KKAupdate()
        {
            if (isKKAInstalled && isAuthority && hud)
            {
                if (NS_KingKombatArena.KingKombatArenaMainPlugin.s_GAME_MODE_ACTIVE
               && NS_KingKombatArena.KingKombatArenaMainPlugin.IsInWaitingArea(this.characterBody.gameObject))
                {
                    this.defaultUI.localScale = Vector2.one;
                    this.HUDrectTransform.localScale = Vector2.zero;
                }
                else 
                {
                    this.HUDrectTransform.localScale = Vector2.one;
                    this.defaultUI.localScale = Vector2.zero;
                }
            }
        }
    }
}
