using AncientScepter;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;

namespace MystMod.Modules.Survivors
{
    public static partial class Myst
    {
        #region Item Displays
        //This will set up the ancient scepter display. No biggie.
        internal static void SetUpAncientScepterDisplay()
        {
            // The scepter shows on both blades: two rules with identical offsets, one parented to
            // "LeftSword" and one to "RightSword", so any change to one offset must be mirrored in
            // the other to keep the pair matched.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = ItemBase<AncientScepterItem>.instance.ItemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // ParentedPrefab instantiates followerPrefab as a child of the named
                            // transform, so the position, angles and scale below are local to that
                            // child, not to the body root. If the child name is absent from the
                            // model's child locator, this display has nothing to attach to.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = ItemBase.displayPrefab,

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "LeftSword",

                            localPos = new Vector3(-0.00014F, 0.00538F, 0.00733F),
                            localAngles = new Vector3(0, 0, 180),
                            localScale = new Vector3(0.5F, 0.4F, 0.5F),
                        },
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = ItemBase.displayPrefab,
                            childName = "RightSword",
                            
                            localPos = new Vector3(-0.00014F, 0.00538F, 0.00733F),
                            localAngles = new Vector3(0, 0, 180),
                            localScale = new Vector3(0.5F, 0.4F, 0.5F),
                        }
                    }
                }
            });
        }

        //Starstorm 2 item displays
        internal static void SetUpStarstormDisplays()
        {
            // Each entry keys a display group on a Starstorm 2 item definition. The group only
            // appears while the character holds that item, and the prefab is loaded from the
            // Starstorm 2 items bundle by name, so the string must match the asset name in that
            // bundle exactly.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.ArmedBackpack,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // Local angles are Euler degrees in Unity's order. Values near 360
                            // such as 350.3 behave the same as -9.7, so either form works when
                            // retuning.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("displayArmedBackpack", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "UpperTorso",

                            localPos = new Vector3(-0.02334f, 0.37317f, -0.17011f),
                            localAngles = new Vector3(350.3167f, 180.8188f, 359.9147f),
                            localScale = new Vector3(1.0f, 1.0f, 1.0f),
                        }
                    }
                }
            });

            // The coffee bag hangs off "Sheath", so it follows the sheath rather than the torso.
            // Its offset of about 1.006 along local Y is measured in the sheath's own scaled
            // space.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.CoffeeBag,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The angles of (0, 270, 90) turn the prefab a quarter turn about two
                            // axes to lie along the sheath; -0.00001 is effectively zero.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayCoffeeBag", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "Sheath",

                            localPos = new Vector3(0.0f, 1.00597f, 0.20276f),
                            localAngles = new Vector3(-0.00001f, 270.0f, 90.0f),
                            localScale = new Vector3(0.09083f, 0.09083f, 0.09083f),
                        }
                    }
                }
            });

            // Parented to "RightBicep", so the trematode moves with the arm bone during animation.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.DetritiveTrematode,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The uniform 0.1 scale shrinks the prefab to a tenth of its size in
                            // the bicep's local space.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayTrematode", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "RightBicep",

                            localPos = new Vector3(0.03088f, 0.10879f, 0.1045f),
                            localAngles = new Vector3(345.2516f, 16.49813f, 189.8873f),
                            localScale = new Vector3(0.1f, 0.1f, 0.1f),
                        }
                    }
                }
            });

            // The fork sits on the head at a very small uniform scale of about 0.029. Scale is
            // relative to the "Head" transform, so a large head scale on the rig would multiply
            // this.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.Fork,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayFork", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "Head",

                            localPos = new Vector3(-0.04866f, -0.01766f, 0.13921f),
                            localAngles = new Vector3(333.6812f, 8.64363f, 348.295f),
                            localScale = new Vector3(0.02906f, 0.02906f, 0.02906f),
                        }
                    }
                }
            });

            // The sigil goes on "LeftThigh". Only the left leg carries it; there is no mirrored
            // rule for the right thigh.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.HuntersSigil,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplaySigil", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "LeftThigh",

                            localPos = new Vector3(-0.04355f, 0.23873f, -0.08158f),
                            localAngles = new Vector3(7.53065f, 202.3671f, 32.2723f),
                            localScale = new Vector3(0.06784f, 0.06784f, 0.06784f),
                        }
                    }
                }
            });

            // Insecticide shares "LeftSword" with the scepter display. Its offset of about 1.354
            // along Y places it far along the blade, away from the scepter's near-zero offset, so
            // the two should not overlap.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.Insecticide,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayInsecticide", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "LeftSword",

                            localPos = new Vector3(0.02728f, 1.35446f, -0.0837f),
                            localAngles = new Vector3(37.30688f, 19.30137f, 97.66315f),
                            localScale = new Vector3(0.05566f, 0.05566f, 0.05566f),
                        }
                    }
                }
            });

            // Jet boots use non-uniform scale (1.25, 0.88, 0.86), so the prefab is stretched along
            // local X relative to the other two axes. It is attached to "LeftCalf" only.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.JetBoots,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The Z angle of about 180 flips the boot prefab upside down relative
                            // to the calf's local frame.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayJetBoots", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "LeftCalf",

                            localPos = new Vector3(0.01055f, 0.27632f, -0.01561f),
                            localAngles = new Vector3(359.4267f, 0.18651f, 180.3325f),
                            localScale = new Vector3(1.25218f, 0.87882f, 0.85887f),
                        }
                    }
                }
            });

            // The speaker is the second of three displays on "Sheath", together with the coffee
            // bag and the relic. Moving the sheath transform moves all three at once.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.LowQualitySpeakers,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The prefab name is the singular "DisplayLowQualitySpeaker", while
                            // the item key is the plural "LowQualitySpeakers". The lookup uses the
                            // asset name, not the item name.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayLowQualitySpeaker", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "Sheath",

                            localPos = new Vector3(-0.06332f, 0.24004f, -0.00994f),
                            localAngles = new Vector3(27.53126f, 278.38f, 101.7007f),
                            localScale = new Vector3(0.13527f, 0.1267f, 0.1267f),
                        }
                    }
                }
            });

            // Needles attach to "RightFoot".
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.Needles,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The X angle of about 287.8 is the same as -72.2 degrees, a steep
                            // tilt of the needles relative to the foot.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayNeedles", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "RightFoot",

                            localPos = new Vector3(0.02748F, -0.04494F, 0.086F),
                            localAngles = new Vector3(287.7839F, 90.05253F, 48.9038F),
                            localScale = new Vector3(0.16549F, 0.16549F, 0.16549F),
                        }
                    }
                }
            });

            // This display loads "PickupRelicOfTermination", the pickup model, rather than a
            // Display-prefixed asset, so its size is set by the small 0.0497 scale.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.RelicOfTermination,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The Y offset of about 0.836 on "Sheath" puts the relic between the
                            // speaker near 0.24 and the coffee bag near 1.006 along the same
                            // transform.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("PickupRelicOfTermination", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "Sheath",

                            localPos = new Vector3(0.00001f, 0.83580f, -0.17227f),
                            localAngles = new Vector3(333.4484f, 90.0f, 269.9999f),
                            localScale = new Vector3(0.04967f, 0.04967f, 0.04967f),
                        }
                    }
                }
            });

            // The hat's Y scale of 0.235 is 80% of the X and Z scale of 0.2938, which flattens it
            // slightly on the head.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.SantaHat,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // "Head" holds three displays: the fork, this hat and the flower
                            // turret. Their Y offsets of about -0.018, 0.248 and 0.325 stack them
                            // vertically.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplaySantaHat", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "Head",

                            localPos = new Vector3(0.00161f, 0.24837f, -0.03633f),
                            localAngles = new Vector3(352.056f, 24.19727f, 355.8655f),
                            localScale = new Vector3(0.29380f, 0.23504f, 0.29380f),
                        }
                    }
                }
            });

            // X4 uses the same squash as the hat on one axis: its Y scale of 1.176 is 80% of the X
            // and Z scale of 1.470.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.X4,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The Z angle of about 171 turns the prefab nearly upside down on
                            // "LowerTorso", and an X offset of about 0.183 moves it to one hip.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayX4", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "LowerTorso",

                            localPos = new Vector3(0.18298f, 0.06308f, 0.01928f),
                            localAngles = new Vector3(359.92f, 358.4648f, 171.2372f),
                            localScale = new Vector3(1.46967f, 1.17574f, 1.46967f),
                        }
                    }
                }
            });

            // The flower turret sits highest on the head, at about 0.325 along local Y. Raising
            // the hat past that height would make the two intersect.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Moonstorm.Starstorm2.SS2Content.Items.FlowerTurret,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // The followerPrefab is loaded again on every call. Calling this
                            // method twice adds duplicate key groups to itemDisplayRules rather
                            // than replacing the existing ones.
                            ruleType = ItemDisplayRuleType.ParentedPrefab, //Controls how the display is parented
                            followerPrefab = Moonstorm.Starstorm2.SS2Assets.LoadAsset<GameObject>("DisplayFlowerTurret", Moonstorm.Starstorm2.SS2Bundle.Items),

                            //This is the attachment's name in the model hierarchy that you want the attachment to be parented to
                            childName = "Head",

                            localPos = new Vector3(0.00145f, 0.32530f, -0.01007f),
                            localAngles = new Vector3(355.4493f, 5.36289f, 356.5341f),
                            localScale = new Vector3(0.35412f, 0.35412f, 0.35412f),
                        }
                    }
                }
            });
        }
        #endregion

        //AETHERIUM
        internal static void SetUpAetheriumDisplays()
        {
        }
    }
}
