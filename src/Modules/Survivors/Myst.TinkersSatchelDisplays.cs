/*
 * Attaches each Tinker's Satchel item and equipment to a spot on the Myst model by appending one
 * display entry per asset to the partial class's shared itemDisplayRules collection. Each entry
 * takes its key definition and its follower prefab from the same TILER2 singleton,
 * Item<T>.instance or Equipment<T>.instance, so SetUpTinkersSatchelDisplays can only run once
 * those singletons exist. It also names Tinker's Satchel types directly, so the
 * ThinkInvisible.TinkersSatchel assembly must be loadable when it runs. SkinRendererInfos is a
 * separate helper. It builds a skin's renderer array from the default renderers and swaps in new
 * materials at the first three positions.
 */
using System;
using System.Collections.Generic;
using EntityStates;
using R2API;
using BepInEx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2;
using MystMod.Modules.Survivors;
using RoR2.CharacterAI;
using UnityEngine.Networking;
using MystMod.Modules.Components;
using EmotesAPI;
using RoR2.Skills;
using ThinkInvisible.TinkersSatchel;
using TILER2;

namespace MystMod.Modules.Survivors
{
    public static partial class Myst
    {
        //tinker's satchel compat
        internal static void SetUpTinkersSatchelDisplays()
        {
            // Each Add pairs one key definition with a DisplayRuleGroup. Every group in this
            // method holds a one-element rules array, so each asset is drawn in exactly one spot.
            // Reading Item<ExtraEquipment>.instance dereferences the singleton, so a null instance
            // throws a NullReferenceException here. Because this is the first Add, no later entry
            // is registered in that case.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<ExtraEquipment>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // ParentedPrefab puts a copy of followerPrefab under the transform
                            // named by childName, so localPos, localAngles and localScale are all
                            // measured in that child's space. Angles are Euler degrees, and values
                            // above 180 are negative turns written another way: 307.4173 here is
                            // the same as -52.5827. The three equal scale components, 0.15197
                            // each, keep the prefab's own proportions.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<ExtraEquipment>.instance.idrPrefab,
                            childName = "RightThigh",
                            localPos = new Vector3(0.01953F, 0.20549F, -0.10041F),
                            localAngles = new Vector3(307.4173F, 310.3948F, 187.831F),
                            localScale = new Vector3(0.15197F, 0.15197F, 0.15197F)
                        }
                    }
                }
            });

            // BismuthFlask and HealsToDamage both attach to UpperTorso. Their localPos values
            // differ by about 0.059 on x, 0.055 on y and 0.098 on z, so moving either one can
            // bring the two prefabs into each other.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<BismuthFlask>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<BismuthFlask>.instance.idrPrefab,
                            childName = "UpperTorso",
                            localPos = new Vector3(-0.16987F, 0.05199F, 0.06311F),
                            localAngles = new Vector3(354.1239F, 65.74509F, 30.69423F),
                            localScale = new Vector3(0.18394F, 0.18394F, 0.18394F)
                        }
                    }

                }
            });

            // The key is the itemDef and the follower is the idrPrefab, both read from the same
            // Item<HealsToDamage> singleton, so the displayed model always matches the item that
            // triggers it.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<HealsToDamage>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<HealsToDamage>.instance.idrPrefab,
                            childName = "UpperTorso",
                            localPos = new Vector3(-0.11119F, 0.10727F, 0.16132F),
                            localAngles = new Vector3(64.23367F, 104.4532F, 126.5788F),
                            localScale = new Vector3(0.17124F, 0.17124F, 0.17124F)
                        }
                    }

                }
            });

            // ExtendoArms, PixieTube, Lodestone and Compass all attach to LeftSword. Their
            // localPos y values are 0.08722, 0.34818, 0.78314 and 0.26749, so along that child's y
            // axis they run in the order ExtendoArms, Compass, PixieTube, Lodestone.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<ExtendoArms>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // Only the y angle, 121.1844, is nonzero, so this prefab is turned
                            // about the sword's local y axis and nothing else.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<ExtendoArms>.instance.idrPrefab,
                            childName = "LeftSword",
                            localPos = new Vector3(-0.08357F, 0.08722F, 0.05056F),
                            localAngles = new Vector3(0F, 121.1844F, 0F),
                            localScale = new Vector3(0.27793F, 0.27793F, 0.27793F)
                        }
                    }

                }
            });

            // MotionTracker is the only entry on RightForearm, while DamageBuffer and BrambleRing
            // share LeftForearm. Its z angle of 275.3278 is the same as -84.6722.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<MotionTracker>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<MotionTracker>.instance.idrPrefab,
                            childName = "RightForearm",
                            localPos = new Vector3(-0.02342F, 0.15058F, 0.03597F),
                            localAngles = new Vector3(10.17045F, 153.5239F, 275.3278F),
                            localScale = new Vector3(0.12459F, 0.12459F, 0.12459F)
                        }
                    }

                }
            });

            // Moustache and VillainousVisage both attach to Head. Their z offsets are 0.11094 and
            // 0.10485, only 0.00609 apart, and their y offsets are 0.01253 and 0.02029. Both
            // therefore sit at almost the same point in Head's local frame.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Moustache>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Moustache>.instance.idrPrefab,
                            childName = "Head",
                            localPos = new Vector3(0.00115F, 0.01253F, 0.11094F),
                            localAngles = new Vector3(25.38899F, 251.7829F, 324.5564F),
                            localScale = new Vector3(0.17902F, 0.17902F, 0.17902F)
                        }
                    }

                }
            });

            // Mug and TimelostRum both use Cape2, at y 0.47264 and 0.47879 and at x -0.06308 and
            // -0.03186, so their origins are about 0.031 apart. Cape2 also carries Defib,
            // KleinBottle and Skein, five entries in all.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Mug>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Mug>.instance.idrPrefab,
                            childName = "Cape2",
                            localPos = new Vector3(-0.06308F, 0.47264F, -0.00282F),
                            localAngles = new Vector3(333.7999F, 97.61135F, 73.16062F),
                            localScale = new Vector3(0.24731F, 0.24731F, 0.24731F)
                        }
                    }

                }
            });

            // Its angles are all zero, so ShootToHeal keeps Cape1's own orientation. Its uniform
            // scale of 0.40341 is the third largest in this method, after Pinball's 0.5 and
            // MonkeysPaw's 0.42251.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<ShootToHeal>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<ShootToHeal>.instance.idrPrefab,
                            childName = "Cape1",
                            localPos = new Vector3(-0.06651F, 0.04402F, 0.04475F),
                            localAngles = new Vector3(0F, 0F, 0F),
                            localScale = new Vector3(0.40341F, 0.40341F, 0.40341F)
                        }
                    }

                }
            });

            // TriBrooch has a negative y offset on Cape1, -0.08573. That puts it on the other side
            // of Cape1's origin along y from ShootToHeal at 0.04402 and Pinball at 0.17776.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<TriBrooch>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<TriBrooch>.instance.idrPrefab,
                            childName = "Cape1",
                            localPos = new Vector3(-0.04576F, -0.08573F, 0.05467F),
                            localAngles = new Vector3(1.74656F, 171.7628F, 307.056F),
                            localScale = new Vector3(0.13442F, 0.13442F, 0.13442F)
                        }
                    }

                }
            });

            // DamageBuffer and BrambleRing share LeftForearm at y 0.19477 and 0.17447, which is
            // 0.0203 apart. Both have x and z offsets under 0.01, so they sit close together near
            // the forearm's local y axis.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<DamageBuffer>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<DamageBuffer>.instance.idrPrefab,
                            childName = "LeftForearm",
                            localPos = new Vector3(0.0062F, 0.19477F, -0.00377F),
                            localAngles = new Vector3(0F, 296.2772F, 4.91035F),
                            localScale = new Vector3(0.15973F, 0.15973F, 0.15973F)
                        }
                    }

                }
            });

            // The y angle of exactly 180 turns Defib half a turn about Cape2's y axis, before the
            // x and z angles are applied.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Defib>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Defib>.instance.idrPrefab,
                            childName = "Cape2",
                            localPos = new Vector3(-0.08396F, 0.25295F, -0.03697F),
                            localAngles = new Vector3(23.43681F, 180F, 191.0404F),
                            localScale = new Vector3(0.33652F, 0.33652F, 0.33652F)
                        }
                    }

                }
            });

            // KleinBottle's z offset of -0.16492 is by far the most negative among the Cape2
            // entries. The others range from -0.03697 to 0.00531, so this one sits well apart from
            // them along z.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<KleinBottle>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<KleinBottle>.instance.idrPrefab,
                            childName = "Cape2",
                            localPos = new Vector3(-0.06237F, 0.1223F, -0.16492F),
                            localAngles = new Vector3(357.2826F, 310.7741F, 227.2794F),
                            localScale = new Vector3(0.30409F, 0.30409F, 0.30409F)
                        }
                    }

                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<PixieTube>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // PixieTube is the second entry on LeftSword. Its localPos y of
                            // 0.34818 places it between Compass and Lodestone on that child.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<PixieTube>.instance.idrPrefab,
                            childName = "LeftSword",
                            localPos = new Vector3(0.05989F, 0.34818F, -0.09383F),
                            localAngles = new Vector3(332.183F, 333.2689F, 44.95521F),
                            localScale = new Vector3(0.24025F, 0.24025F, 0.24025F)
                        }
                    }

                }
            });

            // Six entries use Sheath. Ordered by localPos y, they are EMP at 0.11772, Loom at
            // 0.28587, Headset at 0.49791, Kintsugi at 0.67668, UnstableBomb at 0.76979 and
            // ReviveOnce at 1.03468. A new y value should be checked against that spread.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Headset>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Headset>.instance.idrPrefab,
                            childName = "Sheath",
                            localPos = new Vector3(0.02284F, 0.49791F, 0.01368F),
                            localAngles = new Vector3(319.063F, 282.2221F, 93.52068F),
                            localScale = new Vector3(0.31958F, 0.31958F, 0.31958F)
                        }
                    }

                }
            });

            // Kintsugi sits 0.17877 further along Sheath's y axis than Headset, with a z offset of
            // -0.15913 against Headset's 0.01368.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Kintsugi>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Kintsugi>.instance.idrPrefab,
                            childName = "Sheath",
                            localPos = new Vector3(0.00916F, 0.67668F, -0.15913F),
                            localAngles = new Vector3(347.1155F, 247.1768F, 125.4049F),
                            localScale = new Vector3(0.23327F, 0.23327F, 0.23327F)
                        }
                    }

                }
            });

            // Its uniform scale of exactly 0.5 is the largest in this method. It draws the prefab
            // at half its own size on every axis, on top of whatever scale Cape1 carries. The y
            // and z angles of 180 together flip the prefab about its x axis.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Pinball>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Pinball>.instance.idrPrefab,
                            childName = "Cape1",
                            localPos = new Vector3(-0.13183F, 0.17776F, -0.05906F),
                            localAngles = new Vector3(29.44517F, 180F, 180F),
                            localScale = new Vector3(0.5F, 0.5F, 0.5F)
                        }
                    }

                }
            });

            // ShrinkRay and GupRay share LowerTorso, at (0.19337, 0.07491, -0.01759) and (0.17316,
            // 0.09825, -0.00709). That is about 0.020 apart on x, 0.023 on y and 0.011 on z, with
            // similar angles, so the two prefabs lie almost on top of each other.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<ShrinkRay>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<ShrinkRay>.instance.idrPrefab,
                            childName = "LowerTorso",
                            localPos = new Vector3(0.19337F, 0.07491F, -0.01759F),
                            localAngles = new Vector3(9.67832F, 105.5589F, 296.8827F),
                            localScale = new Vector3(0.21902F, 0.21902F, 0.21902F)
                        }
                    }

                }
            });

            // Skein has the smallest x offset among the Cape2 entries, at -0.09193. Its z offset
            // of 0.00151 sits almost on Cape2's local x-y plane.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Skein>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Skein>.instance.idrPrefab,
                            childName = "Cape2",
                            localPos = new Vector3(-0.09193F, 0.04307F, 0.00151F),
                            localAngles = new Vector3(312.1291F, 9.01092F, 353.2924F),
                            localScale = new Vector3(0.31537F, 0.31537F, 0.31537F)
                        }
                    }

                }
            });

            // Wrangler on LeftHand and ObsidianBrooch on RightHand are the only entries attached
            // to a hand.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Wrangler>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Wrangler>.instance.idrPrefab,
                            childName = "LeftHand",
                            localPos = new Vector3(0.01355F, 0.08345F, -0.0045F),
                            localAngles = new Vector3(5.20173F, 211.3148F, 52.23175F),
                            localScale = new Vector3(0.16371F, 0.16371F, 0.16371F)
                        }
                    }

                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<ObsidianBrooch>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // This scale is not uniform. A y value of 0.25437 against 0.13491 on x
                            // and z stretches the prefab about 1.89 times longer along its own y
                            // axis than across it.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<ObsidianBrooch>.instance.idrPrefab,
                            childName = "RightHand",
                            localPos = new Vector3(-0.00807F, 0.0626F, -0.00122F),
                            localAngles = new Vector3(311.4464F, 326.9598F, 108.3088F),
                            localScale = new Vector3(0.13491F, 0.25437F, 0.13491F)
                        }
                    }

                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<TimelostRum>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // TimelostRum's y offset of 0.47879 is the largest among the Cape2
                            // entries. Only Mug, at 0.47264, comes close.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<TimelostRum>.instance.idrPrefab,
                            childName = "Cape2",
                            localPos = new Vector3(-0.03186F, 0.47879F, 0.00531F),
                            localAngles = new Vector3(33.12899F, 212.8639F, 199.4469F),
                            localScale = new Vector3(0.29126F, 0.29126F, 0.29126F)
                        }
                    }

                }
            });

            // With a zero x offset and an x angle of 12.98315 as its only rotation,
            // VillainousVisage sits on Head's local x = 0 plane and is tilted about x alone.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<VillainousVisage>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<VillainousVisage>.instance.idrPrefab,
                            childName = "Head",
                            localPos = new Vector3(0F, 0.02029F, 0.10485F),
                            localAngles = new Vector3(12.98315F, 0F, 0F),
                            localScale = new Vector3(0.26257F, 0.26257F, 0.26257F)
                        }
                    }

                }
            });

            // All of BrambleRing's angles are zero, so it keeps LeftForearm's orientation. It sits
            // 0.0203 below DamageBuffer along that child's y axis.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<BrambleRing>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<BrambleRing>.instance.idrPrefab,
                            childName = "LeftForearm",
                            localPos = new Vector3(0.0054F, 0.17447F, -0.00173F),
                            localAngles = new Vector3(0F, 0F, 0F),
                            localScale = new Vector3(0.15478F, 0.15478F, 0.15478F)
                        }
                    }

                }
            });

            // VoidwispHive shares RightThigh with ExtraEquipment. Its z offset and all its angles
            // are zero, so it is shifted only on x and y and is not rotated relative to the thigh.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<VoidwispHive>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<VoidwispHive>.instance.idrPrefab,
                            childName = "RightThigh",
                            localPos = new Vector3(0.11283F, 0.075F, 0F),
                            localAngles = new Vector3(0F, 0F, 0F),
                            localScale = new Vector3(0.20931F, 0.20931F, 0.20931F)
                        }
                    }

                }
            });

            // GupRay's y offset of 0.09825 is 0.02334 higher than ShrinkRay's. Their x angles of
            // 18.21682 and 9.67832 differ by about 8.5 degrees.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<GupRay>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<GupRay>.instance.idrPrefab,
                            childName = "LowerTorso",
                            localPos = new Vector3(0.17316F, 0.09825F, -0.00709F),
                            localAngles = new Vector3(18.21682F, 101.9364F, 288.9913F),
                            localScale = new Vector3(0.23894F, 0.23894F, 0.23894F)
                        }
                    }

                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Item<Loom>.instance.itemDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // A y scale of 0.15289 against 0.20124 on x and z squashes Loom to
                            // about 0.76 of its width along y.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Item<Loom>.instance.idrPrefab,
                            childName = "Sheath",
                            localPos = new Vector3(-0.04987F, 0.28587F, -0.00216F),
                            localAngles = new Vector3(17.25902F, 354.7467F, 306.4631F),
                            localScale = new Vector3(0.20124F, 0.15289F, 0.20124F)
                        }
                    }

                }
            });

            // From here on the key is Equipment<T>.instance.equipmentDef rather than an itemDef.
            // KeyAssetRuleGroup takes either as keyAsset, and the follower still comes from
            // idrPrefab on the same singleton.
            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<Lodestone>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // Lodestone's localPos y of 0.78314 is the farthest out of the four
                            // LeftSword entries. A y scale of 0.72385 against 0.31125 stretches it
                            // about 2.33 times along y.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<Lodestone>.instance.idrPrefab,
                            childName = "LeftSword",
                            localPos = new Vector3(0.00003F, 0.78314F, -0.00008F),
                            localAngles = new Vector3(0F, 0F, 0F),
                            localScale = new Vector3(0.31125F, 0.72385F, 0.31125F)
                        }
                    }


                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<PackBox>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // Each of PackBox's three scale components differs: 0.25208, 0.33029
                            // and 0.23353. So it is stretched most along y and least along z.
                            // PackBox shares LeftShoulder with MonkeysPaw.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<PackBox>.instance.idrPrefab,
                            childName = "LeftShoulder",
                            localPos = new Vector3(0.02423F, 0.11454F, 0.07529F),
                            localAngles = new Vector3(20.07722F, 189.3485F, 353.1573F),
                            localScale = new Vector3(0.25208F, 0.33029F, 0.23353F)
                        }
                    }


                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<Recombobulator>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // Recombobulator is the third LowerTorso entry. Its z offset of
                            // 0.12298 is positive, while ShrinkRay and GupRay are both slightly
                            // negative on z, so it sits apart from them.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<Recombobulator>.instance.idrPrefab,
                            childName = "LowerTorso",
                            localPos = new Vector3(0.14623F, 0.14237F, 0.12298F),
                            localAngles = new Vector3(14.81835F, 112.0596F, 180F),
                            localScale = new Vector3(0.29421F, 0.29421F, 0.29421F)
                        }
                    }


                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<ReviveOnce>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // ReviveOnce's y offset of 1.03468 is the largest localPos component
                            // anywhere in this method, placing it at the far end of Sheath.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<ReviveOnce>.instance.idrPrefab,
                            childName = "Sheath",
                            localPos = new Vector3(-0.08501F, 1.03468F, 0.04321F),
                            localAngles = new Vector3(337.1259F, 6.33428F, 129.1697F),
                            localScale = new Vector3(0.36282F, 0.36282F, 0.36282F)
                        }
                    }


                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<Compass>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // Compass is rotated only about y. Its angle of 243.4869 is the same
                            // as -116.5131.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<Compass>.instance.idrPrefab,
                            childName = "LeftSword",
                            localPos = new Vector3(-0.04925F, 0.26749F, -0.02459F),
                            localAngles = new Vector3(0F, 243.4869F, 0F),
                            localScale = new Vector3(0.20668F, 0.20668F, 0.20668F)
                        }
                    }


                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<EMP>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // EMP's x angle of 280.8838 is the same as -79.1162. Its y offset of
                            // 0.11772 makes it the Sheath entry closest to that child's origin.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<EMP>.instance.idrPrefab,
                            childName = "Sheath",
                            localPos = new Vector3(-0.05871F, 0.11772F, -0.05591F),
                            localAngles = new Vector3(280.8838F, 210.5736F, 238.9689F),
                            localScale = new Vector3(0.25835F, 0.25835F, 0.25835F)
                        }
                    }


                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<MonkeysPaw>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // MonkeysPaw's uniform scale of 0.42251 is second only to Pinball's.
                            // Its localPos is about 0.09 from PackBox's on the same LeftShoulder
                            // child.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<MonkeysPaw>.instance.idrPrefab,
                            childName = "LeftShoulder",
                            localPos = new Vector3(-0.041F, 0.08319F, -0.00575F),
                            localAngles = new Vector3(21.6492F, 16.48524F, 14.11087F),
                            localScale = new Vector3(0.42251F, 0.42251F, 0.42251F)
                        }
                    }


                }
            });

            itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
            {
                keyAsset = Equipment<UnstableBomb>.instance.equipmentDef,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // All three scale components differ. The z value of 0.92527 is about
                            // 3.76 times the x value of 0.2463, and y sits between them at
                            // 0.63854, so the prefab is drawn much longer along z than along x.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = Equipment<UnstableBomb>.instance.idrPrefab,
                            childName = "Sheath",
                            localPos = new Vector3(-0.1743F, 0.76979F, 0.03007F),
                            localAngles = new Vector3(273.7984F, 270.8003F, 184.6009F),
                            localScale = new Vector3(0.2463F, 0.63854F, 0.92527F)
                        }
                    }


                }
            });
        }

        /// <summary>
        /// Both arrays need at least three elements. A shorter array throws
        /// IndexOutOfRangeException at its first missing index. For example, with five default
        /// renderers and three materials, positions 0 to 2 get the new materials, positions 3 and 4
        /// keep their defaults, and any materials past index 2 are ignored.
        /// </summary>
        private static CharacterModel.RendererInfo[] SkinRendererInfos(CharacterModel.RendererInfo[] defaultRenderers, Material[] materials)
        {
            // The new rendererInfos has the same length and order as the defaults, so index i refers to
            // the same renderer in both.
            CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[defaultRenderers.Length];
            // Copying first keeps every field other than defaultMaterial, such as the renderer
            // reference and shadow settings, the same as the defaults. The material writes below
            // then go into this new rendererInfos, not into defaultRenderers.
            defaultRenderers.CopyTo(rendererInfos, 0);

            // Materials are matched to renderers by position only. materials[0] goes to whichever
            // renderer sits at defaultRenderers[0], so reordering either array changes which part
            // gets which material.
            rendererInfos[0].defaultMaterial = materials[0];

            rendererInfos[1].defaultMaterial = materials[1];

            // Index 2 is the last one written. Every renderer at index 3 or higher keeps the
            // defaultMaterial copied from the defaults.
            rendererInfos[2].defaultMaterial = materials[2];

            // Each call returns its own new array, so skins built from the same defaultRenderers
            // never share one rendererInfos array.
            return rendererInfos;
        }
    }
}
