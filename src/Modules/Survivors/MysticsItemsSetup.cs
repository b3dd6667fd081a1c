/*
 * Attaches copies of MysticsItems item and equipment pickup models to this survivor's body by
 * appending display rule groups to the itemDisplayRules collection shared by the partial Myst
 * class. Each group is keyed by one definition from MysticsItemsContent and carries a single
 * ParentedPrefab rule. That rule names a child transform and gives a local position, Euler
 * rotation and scale. The method reads those definitions directly, so MysticsItems must be loaded
 * and its content built before the call, and each pickupModelPrefab is captured as it stands at
 * that moment.
 */
using RoR2;
using UnityEngine;

namespace MystMod.Modules.Survivors
{
    public static partial class Myst
    {
        /// <summary>
        /// Appends 55 groups in a fixed order: 45 keyed by MysticsItemsContent.Items entries, then
        /// 10 keyed by MysticsItemsContent.Equipment entries, with no checks between them. If any
        /// referenced definition is null, reading its pickupModelPrefab throws a
        /// NullReferenceException before that group's Add, so earlier groups stay appended and
        /// every later one is lost. Of the groups, 12 attach to LeftSword, 10 to Sheath, 8 to Head
        /// and 7 to LowerTorso. Each childName must match a child registered on the model's
        /// ChildLocator, so renaming one of those children affects many displays at once.
        /// </summary>
        internal static void SetUpMysticsItemsDisplays()
        {
			// AllyDeathRevenge sits 1.73747 units along LeftSword's local y, the farthest of the
			// 12 LeftSword entries; the others run from -0.28619 up to 1.48555. Its x angle of
			// 359.9341 equals -0.0659 degrees, a near-zero tilt.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_AllyDeathRevenge,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								// ParentedPrefab, used by every rule in this method, instantiates
								// followerPrefab under the transform named by childName. localPos,
								// localAngles and localScale are therefore measured in that
								// child's space and multiplied by its scale, and the display
								// follows the child as it animates.
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_AllyDeathRevenge.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0.04159f, 1.73747F, -0.07435f),
								localAngles = new Vector3(359.9341f, 51.80574f, 200.8799f),
								localScale = new Vector3(0.73943f, 0.73943f, 0.73943f)
							}
					}
				}
			});
			// The scale 0.07454, 0.1, 0.11371 is non-uniform: z is about 1.5 times x, so the model
			// is stretched along LeftBicep's z axis rather than scaled evenly.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_BackArmor,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_BackArmor.pickupModelPrefab,
								childName = "LeftBicep",
								localPos = new Vector3(-0.0237f, 0.12738f, 0.03461f),
								localAngles = new Vector3(1.4781f, 152.1998f, 179.7825f),
								localScale = new Vector3(0.07454f, 0.1f, 0.11371f)
							}
					}
				}
			});
			// Backpack is one of five RightShoulder displays, along with CrystalWorld,
			// MysticSword, EquipmentEater and MechanicalArm. Each has its own offset, and moving
			// that child in the model moves all five together.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Backpack,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Backpack.pickupModelPrefab,
								childName = "RightShoulder",
								localPos = new Vector3(-0.15377f, 0.0634f, -0.02813f),
								localAngles = new Vector3(354.63f, 288.9259f, 253.6762f),
								localScale = new Vector3(0.12027f, 0.12027f, 0.12027f)
							}
					}
				}
			});
			// A uniform scale such as 0.58396 multiplies the pickup model's authored size equally
			// on all three axes, here to about 58 percent, before the Head child's own scale is
			// applied.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_BuffInTPRange,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_BuffInTPRange.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(0.00413f, 0.24476f, -0.01844f),
								localAngles = new Vector3(18.17719f, 343.5834f, 350.7293f),
								localScale = new Vector3(0.58396f, 0.58396f, 0.58396f)
							}
					}
				}
			});
			// Only the x angle is set: 298.3103 degrees is the same orientation as -61.6897, a
			// single tilt about Sheath's x axis with no y or z turn.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_CoffeeBoostOnItemPickup,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_CoffeeBoostOnItemPickup.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0f, 0.40306f, -0.16417f),
								localAngles = new Vector3(298.3103f, 0f, 0f),
								localScale = new Vector3(0.05f, 0.05f, 0.05f)
							}
					}
				}
			});
			// x -0.00038 and y 0.00201 are nearly zero, so this placement comes almost entirely
			// from z 0.11343 out from the Head child's origin.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Cookie,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Cookie.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(-0.00038f, 0.00201f, 0.11343f),
								localAngles = new Vector3(2.86213f, 0.33502f, 348.7936f),
								localScale = new Vector3(0.04978f, 0.04978f, 0.04978f)
							}
					}
				}
			});
			// With a zero rotation the model keeps RightShoulder's orientation exactly; only the
			// offset (0.09085, 0.20553, 0.25611) and the scale 0.11744 place it.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_CrystalWorld,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_CrystalWorld.pickupModelPrefab,
								childName = "RightShoulder",
								localPos = new Vector3(0.09085f, 0.20553f, 0.25611f),
								localAngles = new Vector3(0f, 0f, 0f),
								localScale = new Vector3(0.11744f, 0.11744f, 0.11744f)
							}
					}
				}
			});
			// x -0.00001 and z -2E-05f (that is, -0.00002) are effectively zero, centring the
			// model on LeftSword's y axis at 1.48555. The scale stretches y: 0.04946 / 0.02866 is
			// about 1.73.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_DasherDisc,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_DasherDisc.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(-0.00001f, 1.48555f, -2E-05f),
								localAngles = new Vector3(0.07393f, 151.6243f, 270.3535f),
								localScale = new Vector3(0.02866f, 0.04946f, 0.02866f)
							}
					}
				}
			});
			// The z angle 176.7518 is close to a half turn, so the model is turned nearly end over
			// end about Head's z axis.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_DeathCeremony,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_DeathCeremony.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(0.01401f, 0.22754f, 0f),
								localAngles = new Vector3(358.6353f, 337.2336f, 176.7518f),
								localScale = new Vector3(0.15837f, 0.15837f, 0.15837f)
							}
					}
				}
			});
			// DroneWires is the only display on LeftCalf; its single rotation is 154.7133 degrees
			// about z.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_DroneWires,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_DroneWires.pickupModelPrefab,
								childName = "LeftCalf",
								localPos = new Vector3(0.03124f, 0.10219f, 0.02025f),
								localAngles = new Vector3(0f, 0f, 154.7133f),
								localScale = new Vector3(0.04239f, 0.04239f, 0.04239f)
							}
					}
				}
			});
			// ElitePotion opens the seven LowerTorso groups. Its negative offsets, x -0.20671 and
			// z -0.13439, put it on that child's negative x and z side.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_ElitePotion,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_ElitePotion.pickupModelPrefab,
								childName = "LowerTorso",
								localPos = new Vector3(-0.20671f, 0.03407f, -0.13439f),
								localAngles = new Vector3(5.57735f, 315.7067f, 214.818f),
								localScale = new Vector3(0.06584f, 0.06584f, 0.06584f)
							}
					}
				}
			});
			// ExplosivePickups shares LowerTorso with ElitePotion at a similar z (-0.15079 against
			// -0.13439). The two are 0.11404 apart on x (-0.09267 against -0.20671).
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_ExplosivePickups,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_ExplosivePickups.pickupModelPrefab,
								childName = "LowerTorso",
								localPos = new Vector3(-0.09267f, 0.0507f, -0.15079f),
								localAngles = new Vector3(335.8917f, 356.2092f, 189.214f),
								localScale = new Vector3(0.04076f, 0.04076f, 0.04076f)
							}
					}
				}
			});
			// The scale 0.02463 is among the smallest uniform scales in this method. y 0.92972
			// places the model partway along Sheath with no rotation.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_ExtraShrineUse,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_ExtraShrineUse.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0.0653f, 0.92972f, 0.01305f),
								localAngles = new Vector3(0f, 0f, 0f),
								localScale = new Vector3(0.02463f, 0.02463f, 0.02463f)
							}
					}
				}
			});
			// Flow is the only display attached to RightFoot.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Flow,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Flow.pickupModelPrefab,
								childName = "RightFoot",
								localPos = new Vector3(0.02211f, 0.00794f, -0.04736f),
								localAngles = new Vector3(331.515f, 131.1435f, 191.1414f),
								localScale = new Vector3(0.09239f, 0.09239f, 0.09239f)
							}
					}
				}
			});
			// GachaponToken is the only LeftThigh display. All three angles are nonzero, and Unity
			// applies Euler angles about z, then x, then y, so changing one value alters the final
			// pose in combination with the others.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_GachaponToken,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_GachaponToken.pickupModelPrefab,
								childName = "LeftThigh",
								localPos = new Vector3(-0.05831f, 0.31908f, -0.06389f),
								localAngles = new Vector3(24.28853f, 63.56604f, 10.24625f),
								localScale = new Vector3(0.04145f, 0.04145f, 0.04145f)
							}
					}
				}
			});
			// The angles 270.9226, 179.9947, 180.0052 amount to an x tilt of -89.0774 degrees,
			// with y and z each within about 0.0053 of a half turn.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_GhostApple,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_GhostApple.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(-0.00978f, 1.12415f, 0.18625f),
								localAngles = new Vector3(270.9226f, 179.9947f, 180.0052f),
								localScale = new Vector3(0.0487f, 0.0487f, 0.0487f)
							}
					}
				}
			});
			// GhostAppleWeak is a separate key from GhostApple, so it needs its own group to show
			// at all. Both attach to Sheath, but at y 1.1504 versus 1.12415, and this one has zero
			// rotation.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_GhostAppleWeak,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_GhostAppleWeak.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0.03193f, 1.1504f, 0.09364f),
								localAngles = new Vector3(0f, 0f, 0f),
								localScale = new Vector3(0.05695f, 0.05695f, 0.05695f)
							}
					}
				}
			});
			// The model has no rotation and sits 0.19597 up LeftSword; z -0.00001 is effectively
			// zero.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_HealOrbOnBarrel,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_HealOrbOnBarrel.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0f, 0.19597f, -0.00001f),
								localAngles = new Vector3(0f, 0f, 0f),
								localScale = new Vector3(0.08461f, 0.08461f, 0.08461f)
							}
					}
				}
			});
			// Idol is the only RightCalf display. Its y angle 95.80051 is nearly a quarter turn,
			// and its z angle 181.1291 is nearly a half turn.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Idol,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Idol.pickupModelPrefab,
								childName = "RightCalf",
								localPos = new Vector3(0.087f, 0.06396f, -0.0075f),
								localAngles = new Vector3(2.40679f, 95.80051f, 181.1291f),
								localScale = new Vector3(0.08406f, 0.08406f, 0.08406f)
							}
					}
				}
			});
			// 1.02718 is the only uniform scale above 1 in this method, so this model appears
			// slightly larger than its authored size before LeftSword's scale applies.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_JudgementCut,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_JudgementCut.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(-0.06257f, 0.93042f, 0.09432f),
								localAngles = new Vector3(0.19036f, 241.7682f, 141.4791f),
								localScale = new Vector3(1.02718f, 1.02718f, 1.02718f)
							}
					}
				}
			});
			// This group and the next, keyed by KeepShopTerminalOpenConsumed, carry identical
			// child, position, angles and scale, so either definition shows in the same spot.
			// Editing one without the other makes them diverge.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_KeepShopTerminalOpen,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_KeepShopTerminalOpen.pickupModelPrefab,
								childName = "LowerTorso",
								localPos = new Vector3(0.00904f, 0.0658f, -0.1363f),
								localAngles = new Vector3(338.0687f, 203.4751f, 190.9603f),
								localScale = new Vector3(0.0325f, 0.0325f, 0.0325f)
							}
					}
				}
			});
			// This group is keyed by its own definition and therefore needs its own entry. Its
			// values are copied exactly from the group above.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_KeepShopTerminalOpenConsumed,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_KeepShopTerminalOpenConsumed.pickupModelPrefab,
								childName = "LowerTorso",
								localPos = new Vector3(0.00904f, 0.0658f, -0.1363f),
								localAngles = new Vector3(338.0687f, 203.4751f, 190.9603f),
								localScale = new Vector3(0.0325f, 0.0325f, 0.0325f)
							}
					}
				}
			});
			// LimitedArmor and LimitedArmorBroken both use scale 0.0185, the smallest uniform
			// scale here. They sit on opposite sides of Head's x axis: 0.09418 here, -0.11299 in
			// the next group.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_LimitedArmor,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_LimitedArmor.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(0.09418f, 0.15947f, -0.0781f),
								localAngles = new Vector3(338.9618f, 39.27897f, 335.715f),
								localScale = new Vector3(0.0185f, 0.0185f, 0.0185f)
							}
					}
				}
			});
			// The z angle 259.8127 is -100.1873 degrees, so this variant has a different pose from
			// LimitedArmor as well as a mirrored x offset.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_LimitedArmorBroken,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_LimitedArmorBroken.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(-0.11299f, 0.16097f, -0.0017f),
								localAngles = new Vector3(326.3122f, 14.42879f, 259.8127f),
								localScale = new Vector3(0.0185f, 0.0185f, 0.0185f)
							}
					}
				}
			});
			// The y angle 274.4059 equals -85.5941, a near quarter turn. It is combined with an
			// 86.43193 degree z turn on Sheath.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Manuscript,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Manuscript.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0.03873f, 0.56278f, 0.25028f),
								localAngles = new Vector3(4.01991f, 274.4059f, 86.43193f),
								localScale = new Vector3(0.14167f, 0.14167f, 0.14167f)
							}
					}
				}
			});
			// MarwanAsh1, 2 and 3 are three separate keys, all on LeftSword at y 0.34662, -0.16565
			// and 1.08017. Their scales are 0.05813, 0.05857 and 0.43055, so the third is about
			// 7.4 times the first.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_MarwanAsh1,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_MarwanAsh1.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0.07579f, 0.34662f, -0.10265f),
								localAngles = new Vector3(312.76f, 317.6952f, 96.55653f),
								localScale = new Vector3(0.05813f, 0.05813f, 0.05813f)
							}
					}
				}
			});
			// The negative y -0.16565 places MarwanAsh2 on the opposite side of LeftSword's origin
			// from MarwanAsh1 and MarwanAsh3.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_MarwanAsh2,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_MarwanAsh2.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(-0.00237f, -0.16565f, -0.0062f),
								localAngles = new Vector3(357.5525f, 170.9055f, 153.8851f),
								localScale = new Vector3(0.05857f, 0.05857f, 0.05857f)
							}
					}
				}
			});
			// MarwanAsh3 uses the largest scale of the three and a y angle of 62.74017, with a
			// near-zero x tilt of -1.5015 degrees (358.4985).
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_MarwanAsh3,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_MarwanAsh3.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0.0058f, 1.08017f, -0.00254f),
								localAngles = new Vector3(358.4985f, 62.74017f, 334.5883f),
								localScale = new Vector3(0.43055f, 0.43055f, 0.43055f)
							}
					}
				}
			});
			// The scale 2.5, 2.5, 3.1929 stretches z by 3.1929 / 2.5, about 1.277. The y angle
			// 182.5486 turns the model almost halfway around on Head. 2.5F and 2.5f are the same
			// float literal.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Moonglasses,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Moonglasses.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(-0.00065f, 0.12612f, 0.07888f),
								localAngles = new Vector3(356.3289f, 182.5486f, 1.52223f),
								localScale = new Vector3(2.5F, 2.5f, 3.1929f)
							}
					}
				}
			});
			// MysticSword sits at x -0.26303 on RightShoulder, the largest sideways offset of the
			// five displays there.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_MysticSword,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_MysticSword.pickupModelPrefab,
								childName = "RightShoulder",
								localPos = new Vector3(-0.26303f, 0.08583f, 0.05139f),
								localAngles = new Vector3(342.7418f, 283.217f, 52.49315f),
								localScale = new Vector3(0.10726f, 0.10726f, 0.10726f)
							}
					}
				}
			});
			// Nanomachines is the only LeftFoot display; its y of -0.03751 sits just below that
			// child's origin.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Nanomachines,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Nanomachines.pickupModelPrefab,
								childName = "LeftFoot",
								localPos = new Vector3(-0.00958f, -0.03751f, -0.02806f),
								localAngles = new Vector3(16.98653f, 358.1071f, 350.2007f),
								localScale = new Vector3(0.03976f, 0.03976f, 0.03976f)
							}
					}
				}
			});
			// x 0.00001 is effectively zero. The only rotation is about x, where 337.0534 equals
			// -22.9466 degrees.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_RegenAndDifficultySpeed,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_RegenAndDifficultySpeed.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0.00001f, 1.03171f, -0.21516f),
								localAngles = new Vector3(337.0534f, 0f, 0f),
								localScale = new Vector3(0.297f, 0.297f, 0.297f)
							}
					}
				}
			});
			// Rhythm's positive x offset of 0.18491 puts it on the opposite side of LowerTorso
			// from ElitePotion at -0.20671.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Rhythm,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Rhythm.pickupModelPrefab,
								childName = "LowerTorso",
								localPos = new Vector3(0.18491f, 0.07147f, -0.01156f),
								localAngles = new Vector3(13.24878f, 155.7282f, 174.0998f),
								localScale = new Vector3(0.08364f, 0.08364f, 0.08364f)
							}
					}
				}
			});
			// RiftLens turns only about y, by 56.53548 degrees, and uses a small scale of 0.02859
			// on LeftSword.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_RiftLens,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_RiftLens.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0f, 0.42561f, -0.00001f),
								localAngles = new Vector3(0f, 56.53548f, 0f),
								localScale = new Vector3(0.02859f, 0.02859f, 0.02859f)
							}
					}
				}
			});
			// z -0.00002 is effectively zero. The z angle 271.0947 equals -88.9053, a near quarter
			// turn about Sheath's z axis.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_ScratchTicket,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_ScratchTicket.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0.04227f, 1.02929f, -0.00002f),
								localAngles = new Vector3(358.2278f, 58.28889f, 271.0947f),
								localScale = new Vector3(0.15388f, 0.15388f, 0.15388f)
							}
					}
				}
			});
			// The z angle 179.61 is within 0.39 degrees of a half turn about LowerTorso's z axis.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_ShieldUpgrade,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_ShieldUpgrade.pickupModelPrefab,
								childName = "LowerTorso",
								localPos = new Vector3(0.09937f, 0.10858f, -0.08013f),
								localAngles = new Vector3(14.86242f, 347.202f, 179.61f),
								localScale = new Vector3(0.06695f, 0.06695f, 0.06695f)
							}
					}
				}
			});
			// With zero x and z and an identity rotation, SnowRing lies on LeftSword's own y axis
			// at -0.12705.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_SnowRing,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_SnowRing.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0f, -0.12705f, 0f),
								localAngles = new Vector3(0f, 0f, 0f),
								localScale = new Vector3(0.07124f, 0.07124f, 0.07124f)
							}
					}
				}
			});
			// SpeedGivesDamage is the only display attached to RightThigh.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_SpeedGivesDamage,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_SpeedGivesDamage.pickupModelPrefab,
								childName = "RightThigh",
								localPos = new Vector3(0.10237f, 0.10412f, -0.06503f),
								localAngles = new Vector3(12.6909f, 320.7889f, 43.33162f),
								localScale = new Vector3(0.08141f, 0.08141f, 0.08141f)
							}
					}
				}
			});
			// Spotter is the only display attached to LeftShoulder.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Spotter,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Spotter.pickupModelPrefab,
								childName = "LeftShoulder",
								localPos = new Vector3(-0.03092f, 0.19884f, -0.02434f),
								localAngles = new Vector3(348.2902f, 55.7858f, 45.01831f),
								localScale = new Vector3(0.04116f, 0.04116f, 0.04116f)
							}
					}
				}
			});
			// StarBook shares Cape2 with GateChalice and uses a scale of 0.02045, the second
			// smallest uniform scale in this method.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_StarBook,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_StarBook.pickupModelPrefab,
								childName = "Cape2",
								localPos = new Vector3(-0.07542f, 0.02437f, -0.00242f),
								localAngles = new Vector3(352.1456f, 297.3678f, 29.15246f),
								localScale = new Vector3(0.02045f, 0.02045f, 0.02045f)
							}
					}
				}
			});
			// The x scale 0.07494 against 0.11396 flattens the model to about 0.66 of its y and z
			// size. The x angle 270.9502 equals -89.0498, close to GhostApple's tilt.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_ThoughtProcessor,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_ThoughtProcessor.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0f, 0.79483f, -0.12738f),
								localAngles = new Vector3(270.9502f, 0.00896f, 359.9909f),
								localScale = new Vector3(0.07494f, 0.11396f, 0.11396f)
							}
					}
				}
			});
			// y 1.551 is the farthest point along Sheath of its 10 displays; the next is
			// TreasureMap at 1.28656.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_TimePiece,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_TimePiece.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0.00001f, 1.551f, -0.00001f),
								localAngles = new Vector3(0f, 0f, 0f),
								localScale = new Vector3(0.08943f, 0.08943f, 0.08943f)
							}
					}
				}
			});
			// The scale 0.12214, 0.14222, 0.04298 makes z a little under a third of y, so this
			// model is flattened along its z axis.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_TreasureMap,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_TreasureMap.pickupModelPrefab,
								childName = "Sheath",
								localPos = new Vector3(0.00286f, 1.28656f, 0.0687f),
								localAngles = new Vector3(358.6844f, 91.5603f, 49.67125f),
								localScale = new Vector3(0.12214f, 0.14222f, 0.04298f)
							}
					}
				}
			});
			// Voltmeter is one of three Cape1 displays, along with OmarHackTool and PrinterHacker.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_Voltmeter,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_Voltmeter.pickupModelPrefab,
								childName = "Cape1",
								localPos = new Vector3(-0.10872f, 0.07273f, -0.0041f),
								localAngles = new Vector3(280.7457f, 252.9307f, 287.1874f),
								localScale = new Vector3(0.02706f, 0.02706f, 0.02706f)
							}
					}
				}
			});
			// This is the last group keyed by an item definition. From the next group on, keys
			// come from MysticsItemsContent.Equipment.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Items.MysticsItems_VyraelCommandments,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Items.MysticsItems_VyraelCommandments.pickupModelPrefab,
								childName = "LowerTorso",
								localPos = new Vector3(0.11832f, 0.23399f, 0.19596f),
								localAngles = new Vector3(349.98f, 69.81116f, 279.7041f),
								localScale = new Vector3(0.12755f, 0.12755f, 0.12755f)
							}
					}
				}
			});
			// Equipment definitions key their groups the same way item definitions do, and the
			// rule shape is unchanged. The scale 0.30874, 0.11971, 0.13057 makes x about 2.58
			// times y.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_ArchaicMask,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_ArchaicMask.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(-0.01215f, 0.11159f, 0.00723f),
								localAngles = new Vector3(356.6186f, 278.9892f, 3.29275f),
								localScale = new Vector3(0.30874f, 0.11971f, 0.13057f)
							}
					}
				}
			});
			// The only rotation is 85.13973 degrees about x, close to a quarter turn on
			// RightShoulder.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_EquipmentEater,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_EquipmentEater.pickupModelPrefab,
								childName = "RightShoulder",
								localPos = new Vector3(0.05852f, 0.09331f, 0.15563f),
								localAngles = new Vector3(85.13973f, 0f, 0f),
								localScale = new Vector3(0.03835f, 0.03835f, 0.03835f)
							}
					}
				}
			});
			// y scale 0.09579 against 0.12201 on x and z squashes the model to about 0.785 of its
			// height.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_FragileMask,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_FragileMask.pickupModelPrefab,
								childName = "Head",
								localPos = new Vector3(-0.01545f, 0.07788f, 0.12382f),
								localAngles = new Vector3(357.7659f, 0f, 0f),
								localScale = new Vector3(0.12201f, 0.09579f, 0.12201f)
							}
					}
				}
			});
			// GateChalice has zero rotation on Cape2, so it keeps that child's orientation, offset
			// by (-0.07663, 0.36184, -0.03877).
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_GateChalice,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_GateChalice.pickupModelPrefab,
								childName = "Cape2",
								localPos = new Vector3(-0.07663f, 0.36184f, -0.03877f),
								localAngles = new Vector3(0f, 0f, 0f),
								localScale = new Vector3(0.08711f, 0.08711f, 0.08711f)
							}
					}
				}
			});
			// MechanicalArm is the fifth RightShoulder display, with a uniform scale of 0.064.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_MechanicalArm,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_MechanicalArm.pickupModelPrefab,
								childName = "RightShoulder",
								localPos = new Vector3(0.06274f, 0.16835f, 0.09722f),
								localAngles = new Vector3(323.4677f, 55.56645f, 346.4366f),
								localScale = new Vector3(0.064f, 0.064f, 0.064f)
							}
					}
				}
			});
			// The angles 0, 0, 180 give a pure half turn about z. y -0.28619 is the lowest point
			// of all LeftSword displays.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_Microphone,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_Microphone.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0f, -0.28619f, 0f),
								localAngles = new Vector3(0f, 0f, 180f),
								localScale = new Vector3(0.03595f, 0.03595f, 0.03595f)
							}
					}
				}
			});
			// OmarHackTool is on Cape1 with y 0.00147, almost level with that child's origin.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_OmarHackTool,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_OmarHackTool.pickupModelPrefab,
								childName = "Cape1",
								localPos = new Vector3(-0.06963f, 0.00147f, 0.0508f),
								localAngles = new Vector3(347.9183f, 104.9611f, 311.6432f),
								localScale = new Vector3(0.07069f, 0.07069f, 0.07069f)
							}
					}
				}
			});
			// z is zero, and the only rotation is about x: 328.9897 equals -31.0103 degrees.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_PrinterHacker,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_PrinterHacker.pickupModelPrefab,
								childName = "Cape1",
								localPos = new Vector3(-0.07428f, -0.06546f, 0f),
								localAngles = new Vector3(328.9897f, 0f, 0f),
								localScale = new Vector3(0.05327f, 0.05327f, 0.05327f)
							}
					}
				}
			});
			// SirenPole turns 17.23756 degrees about y. Its y of -0.20905 is only 0.00191 from
			// TuningFork's -0.20714 on the same child.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_SirenPole,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_SirenPole.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(0f, -0.20905f, 0f),
								localAngles = new Vector3(0f, 17.23756f, 0f),
								localScale = new Vector3(0.09589f, 0.09589f, 0.09589f)
							}
					}
				}
			});
			// TuningFork is the final group appended, so an exception in any earlier group leaves
			// it unadded.
			itemDisplayRules.Add(new ItemDisplayRuleSet.KeyAssetRuleGroup
			{
				keyAsset = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_TuningFork,
				displayRuleGroup = new DisplayRuleGroup
				{
					rules = new[]
					{
							new ItemDisplayRule
							{
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab = MysticsItems.MysticsItemsContent.Equipment.MysticsItems_TuningFork.pickupModelPrefab,
								childName = "LeftSword",
								localPos = new Vector3(-0.00095f, -0.20714f, 0.00334f),
								localAngles = new Vector3(359.9153f, 322.074f, 227.3428f),
								localScale = new Vector3(0.05104f, 0.05104f, 0.05104f)
							}
					}
				}
			});
		}
    }
}
