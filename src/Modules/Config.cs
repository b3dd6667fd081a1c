/*
 * Declares every setting of the mod as a static ConfigEntry and binds them in two BepInEx config
 * files. The plugin's own file holds keybinds, colours, HUD scale and misc toggles, and a separate
 * balance file holds base stats and per-skill numbers. ReadConfig binds the player entries first,
 * then subscribes change handlers through Hooks, and then adds Risk of Options menu entries only
 * when that mod is installed. After that it binds the balance file and, unless that file's enable
 * switch is true, resets every balance entry to its default and saves. Other code reads the
 * fields' Value, while the colour and scale handlers push edits into the magicite list and the
 * live HUD.
 */
using System;
using BepInEx.Configuration;
using RiskOfOptions;
using RiskOfOptions.Options;
using UnityEngine;
using System.Runtime.CompilerServices;
using RiskOfOptions.OptionConfigs;
using UnityEngine.UI;
using MystMod.SkillStates.Myst;

namespace MystMod.Modules
{
	/// <summary>
	/// All fields are null until ReadConfig runs, so any reader of a .Value must run after it.
	/// </summary>
	public static class Config
	{
		//keybinds
		public static ConfigEntry<KeyboardShortcut> ExtraSlot1;
		public static ConfigEntry<KeyboardShortcut> ExtraSlot2;
		public static ConfigEntry<KeyboardShortcut> ExtraSlot3;
		public static ConfigEntry<KeyboardShortcut> ExtraSlot4;
		public static ConfigEntry<KeyboardShortcut> OpenMenu;
		public static ConfigEntry<KeyboardShortcut> QuickEquip;
		public static ConfigEntry<KeyboardShortcut> Emote;

		//colour configs
		public static ConfigEntry<Color> SpellMagicite;
		public static ConfigEntry<Color> FinisherMagicite;
		public static ConfigEntry<Color> LimitMagicite;
		public static ConfigEntry<Color> SupportMagicite;
		/// <summary>
		/// A percentage where 100 is normal size; HUDScaleChange divides it by 100 and multiplies
		/// by 1.3 to get the HUD's local scale.
		/// </summary>
		public static ConfigEntry<float> UIscale;
		public static ConfigEntry<Color> MagicBarColour;
		public static ConfigEntry<Color> MagicRechargeColour;
		public static ConfigEntry<Color> LimitBarColour;
		public static ConfigEntry<Color> LimitChargeColour;

		//miscshit
		public static ConfigEntry<bool> OmniStasis;
		public static ConfigEntry<bool> LegacyMysticLO;


		/// <summary>
		/// The second file is separate from MystPlugin.instance.Config, so the reset loop at the
		/// end of ReadConfig touches only balance numbers and never keybinds, colours or misc
		/// toggles.
		/// </summary>
		public static ConfigFile balanceConfigs;
		/// <summary>
		/// This entry is bound inside balanceConfigs itself, so the reset loop rewrites it too,
		/// back to its default of false; that write is a no-op, because the loop only runs when the
		/// value is already false.
		/// </summary>
		public static ConfigEntry<bool> useBalanceConfigs;
		//competitive balance configs

		//basestats
		public static ConfigEntry<float> armor;
		public static ConfigEntry<float> armorGrowth;
		public static ConfigEntry<float> health;
		public static ConfigEntry<float> healthGrowth;
		public static ConfigEntry<float> regen;

		//vorpal slice
		public static ConfigEntry<float> vorpalSliceDamage;
		public static ConfigEntry<float> vorpalSliceProc;
		public static ConfigEntry<float> vorpalSliceForce;
		public static ConfigEntry<float> vorpalSliceHopVelocity;

		//dash attack
		public static ConfigEntry<float> dashAttackDamage;
		public static ConfigEntry<float> dashAttackProc;
		public static ConfigEntry<float> dashAttackForce;
		public static ConfigEntry<float> dashAttackHopVelocity;

		//dash
		public static ConfigEntry<float> dashRollCooldown;
		public static ConfigEntry<float> dashRollStartSpeed;
		public static ConfigEntry<float> dashRollEndSpeed;

		//parry
		public static ConfigEntry<float> parryCooldown;
		public static ConfigEntry<float> parryStartSpeed;
		public static ConfigEntry<float> parryEndSpeed;

		//Fire
		public static ConfigEntry<float> fireballDamage;
		public static ConfigEntry<float> fireballMagic;
		public static ConfigEntry<float> fireballProc;

		//CallLightning
		public static ConfigEntry<float> callLightningDamage;
		public static ConfigEntry<float> callLightningMagic;
		public static ConfigEntry<float> callLightningProc;


		//Magnet
		public static ConfigEntry<float> magnetMagic;


		//ConeOfFrost
		public static ConfigEntry<float> coneOfFrostDamage;
		public static ConfigEntry<float> coneOfFrostMagic;
		public static ConfigEntry<float> coneOfFrostProc;

		//Reflect
		public static ConfigEntry<float> reflectDamage;
		/// <summary>
		/// Limit costs, shot counts, hit counts and stack caps are ints, while damages, proc
		/// coefficients, durations and magic costs are floats.
		/// </summary>
		public static ConfigEntry<int> reflectMaxStacks;
		public static ConfigEntry<float> reflectMagic;
		public static ConfigEntry<float> reflectProc;

		//Fortify
		public static ConfigEntry<float> fortifyDuration;
		public static ConfigEntry<float> fortifyMagic;

		//Haste
		public static ConfigEntry<float> hasteDuration;
		public static ConfigEntry<float> hasteMagic;

		//MendWounds
		public static ConfigEntry<float> mendWoundsPotency;
		public static ConfigEntry<float> mendWoundsMagic;

		//AcidSplash
		public static ConfigEntry<float> acidSplashDamage;
		public static ConfigEntry<float> acidSplashMagic;
		public static ConfigEntry<float> acidSplashProc;

		//Ultimaght
		public static ConfigEntry<float> ultimaDamage;
		public static ConfigEntry<float> ultimaMagic;
		public static ConfigEntry<float> ultimaProc;

		//Doombolt
		public static ConfigEntry<float> doomboltDamage;
		public static ConfigEntry<float> doomboltMagic;
		public static ConfigEntry<float> doomboltProc;

		//OOF
		public static ConfigEntry<float> oofDamage;
		public static ConfigEntry<float> oofDuration;
		public static ConfigEntry<float> oofMagic;
		public static ConfigEntry<float> oofProc;

		//Pot
		public static ConfigEntry<float> potMagic;

		//MagicMissile
		public static ConfigEntry<float> magicMissileDamage;
		public static ConfigEntry<int> magicMissileShots;
		public static ConfigEntry<float> magicMissileMagic;
		public static ConfigEntry<float> magicMissileProc;

		//DispelMagic
		public static ConfigEntry<float> dispelMagicMagic;

		//Gust
		public static ConfigEntry<float> gustMagic;
		public static ConfigEntry<float> gustProc;

		//EclipseGate
		public static ConfigEntry<float> eclipseGateBaseDamage;
		public static ConfigEntry<float> eclipseGateScaledDamage;
		public static ConfigEntry<float> eclipseGateMagic;
		public static ConfigEntry<float> eclipseGateProc;

		//BlastingZone
		public static ConfigEntry<float> blastingZoneDamage;
		public static ConfigEntry<int> blastingZoneCost;
		public static ConfigEntry<float> blastingZoneProc;

		//JudgementCutEND
		public static ConfigEntry<float> JCEDamage;
		public static ConfigEntry<int> JCECost;
		public static ConfigEntry<int> JCEnumberOfHits;
		public static ConfigEntry<float> JCEProc;

		//PyroClasm
		public static ConfigEntry<int> pyroclasmCost;

		//PowerWordKill
		public static ConfigEntry<int> PWKCost;

		//BerserkForm
		public static ConfigEntry<int> berserkFormCost;
		public static ConfigEntry<float> berserkFormDuration;
		public static ConfigEntry<float> berserkFormSpeed;
		public static ConfigEntry<float> berserkFormJump;
		public static ConfigEntry<float> berserkFormArmor;

		//WildMagic
		public static ConfigEntry<int> wildMagicCost;

		//Zoom
		public static ConfigEntry<int> zoomCost;

		//BladeDance
		public static ConfigEntry<float> bladeDanceDamage;
		public static ConfigEntry<float> bladeDanceProc;
		public static ConfigEntry<float> bladeDanceInterval;

		//ChallengingShout
		public static ConfigEntry<float> challengingShoutProc;

		//DarkPassenger
		public static ConfigEntry<float> darkPassengerDamage;
		public static ConfigEntry<float> darkPassengerProc;

		//Explosion
		public static ConfigEntry<float> explosionDamage;
		public static ConfigEntry<float> explosionProc;

		//FatedCircle
		public static ConfigEntry<float> fatedCircleSlashDamage;
		public static ConfigEntry<float> fatedCircleBlastDamage;
		public static ConfigEntry<float> fatedCircleProc;

		//FrostFangs
		public static ConfigEntry<float> frostFangsDamage;
		public static ConfigEntry<float> frostFangsProc;

		//JudgementCut
		public static ConfigEntry<float> judgementCutDamage;
		public static ConfigEntry<float> judgementCutProc;
		public static ConfigEntry<float> judgementCutInterval;

		//RippleDrive
		public static ConfigEntry<float> rippleDriveDamage;
		public static ConfigEntry<float> rippleDriveProc;

		//Shillelagh
		public static ConfigEntry<float> shillelaghBaseDamage;
		public static ConfigEntry<float> shillelaghBoostDamage;
		public static ConfigEntry<float> shillelaghMagicRestore;
		public static ConfigEntry<float> shillelaghProc;

		/// <summary>
		/// Binds each entry in a fixed order that the later steps depend on: Hooks needs the colour
		/// and UI fields bound, and the reset loop needs every balance entry bound first. Hooks
		/// attaches handlers with +=, so each further call would subscribe them again and run every
		/// handler once more per change.
		/// </summary>
		public static void ReadConfig()
		{
			//keybind configs
			ExtraSlot1 = MystPlugin.instance.Config.Bind("Keybinds", "ExtraSlot1", new KeyboardShortcut(KeyCode.Alpha1));
			ExtraSlot2 = MystPlugin.instance.Config.Bind("Keybinds", "ExtraSlot2", new KeyboardShortcut(KeyCode.Alpha2));
			ExtraSlot3 = MystPlugin.instance.Config.Bind("Keybinds", "ExtraSlot3", new KeyboardShortcut(KeyCode.Alpha3));
			ExtraSlot4 = MystPlugin.instance.Config.Bind("Keybinds", "ExtraSlot4", new KeyboardShortcut(KeyCode.Alpha4));
			OpenMenu = MystPlugin.instance.Config.Bind("Keybinds", "OpenMenu", new KeyboardShortcut(KeyCode.Alpha4), new ConfigDescription("Press this to open the Magicite Menu"));
			QuickEquip = MystPlugin.instance.Config.Bind("Keybinds", "QuickEquip", new KeyboardShortcut(KeyCode.LeftShift), new ConfigDescription("Hold this when clicking a Magicite to instantly equip/unequip it"));
			Emote = MystPlugin.instance.Config.Bind("Keybinds", "Emote", new KeyboardShortcut(KeyCode.Alpha3), new ConfigDescription("Press this to celebrate"));

			// Unity's three-argument Color constructor takes RGB in the 0 to 1 range and sets
			// alpha to 1.
			SpellMagicite = MystPlugin.instance.Config.Bind("Magicites", "SpellColour", new Color(0f, 1f, 0.05f));
			FinisherMagicite = MystPlugin.instance.Config.Bind("Magicites", "FinisherColour", new Color(1f, 0.8f, 0f));
			LimitMagicite = MystPlugin.instance.Config.Bind("Magicites", "LimitColour", new Color(1f, 0.25f, 0.25f));
			SupportMagicite = MystPlugin.instance.Config.Bind("Magicites", "SupportColour", new Color(0f, 0.9f, 1f));
			// The default of 100 gives a HUD scale of 1.3 * (100 / 100) = 1.3 once HUDScaleChange
			// runs.
			UIscale = MystPlugin.instance.Config.Bind("UI", "Resource Meter Scale", 100f);
			MagicBarColour = MystPlugin.instance.Config.Bind("UI", "Magic Bar Colour", new Color(0.15f, 0.15f, 0.7f));
			MagicRechargeColour = MystPlugin.instance.Config.Bind("UI", "Magic Recharge Colour", new Color(0.7f, 0.15f, 0.5f));
			LimitBarColour = MystPlugin.instance.Config.Bind("UI", "Limit Full Colour", new Color(1f, 0.8f, 0f));
			LimitChargeColour = MystPlugin.instance.Config.Bind("UI", "Limit Charge Colour", new Color(0.6f, 0.45f, 0f));

			// Hooks attaches no handler to these two toggles, so a change reaches the rest of the
			// mod only when other code reads .Value.
			OmniStasis = MystPlugin.instance.Config.Bind("Misc", "OmniStasis", false, new ConfigDescription("Enable Stasis on All Characters"));
			LegacyMysticLO = MystPlugin.instance.Config.Bind("Misc", "LegacyMysticLO", false, new ConfigDescription("Re-orders the Mystic Jobclass' abilities to the order they had in early versions."));

			// Must come after the binds above, since it subscribes to SettingChanged on these
			// fields; while they are still null, the += would throw NullReferenceException.
			Hooks();

			// Referencing SetUpRiskOfOptions only behind this flag keeps the Risk of Options types
			// from being loaded when that mod is missing.
			if (MystPlugin.RiskOfOptionsInstalled)
			{
				SetUpRiskOfOptions();
			}


			// With saveOnInit set to true, BepInEx writes the file at once if it does not exist
			// yet, so a fresh install gets a balance file listing every default.
			balanceConfigs = new ConfigFile(BepInEx.Paths.ConfigPath + "\\com.ValroDor.MystMod-Balance.cfg", true);
			useBalanceConfigs = balanceConfigs.Bind("1 Enable Balance Config", "Enable Balance Config", false,
				"If this is set to false, the configs will be reset to default values when the game loads");

			//base stats
			armor = balanceConfigs.Bind("BaseStats", "Armor", 20f, new ConfigDescription(""));
			armorGrowth = balanceConfigs.Bind("BaseStats", "Armor per level", 0f, new ConfigDescription(""));
			health = balanceConfigs.Bind("BaseStats", "Health", 160f, new ConfigDescription(""));
			healthGrowth = balanceConfigs.Bind("BaseStats", "Health per level", 50f, new ConfigDescription(""));
			regen = balanceConfigs.Bind("BaseStats", "Health Regen", 2.5f, new ConfigDescription(""));


			//vorpal slice
			vorpalSliceDamage = balanceConfigs.Bind("DefaultSkills VorpalSlice", "Damage", 1.65f, new ConfigDescription(""));
			vorpalSliceProc = balanceConfigs.Bind("DefaultSkills VorpalSlice", "Proc Coefficient", 1f, new ConfigDescription(""));
			vorpalSliceForce = balanceConfigs.Bind("DefaultSkills VorpalSlice", "Knockback Force", 300f, new ConfigDescription(""));
			vorpalSliceHopVelocity = balanceConfigs.Bind("DefaultSkills VorpalSlice", "Hop Velocity", 7f, new ConfigDescription(""));


			//dash attack
			dashAttackDamage = balanceConfigs.Bind("DefaultSkills DashAttack", "Damage", 2.5f, new ConfigDescription(""));
			dashAttackProc = balanceConfigs.Bind("DefaultSkills DashAttack", "Proc Coefficient", 1f, new ConfigDescription(""));
			dashAttackForce = balanceConfigs.Bind("DefaultSkills DashAttack", "Knockback Force", 300f, new ConfigDescription(""));
			dashAttackHopVelocity = balanceConfigs.Bind("DefaultSkills DashAttack", "Hop Velocity", 10f, new ConfigDescription(""));


			//dash
			dashRollCooldown = balanceConfigs.Bind("DefaultSkills Dash", "Cooldown", 3f, new ConfigDescription(""));
			dashRollStartSpeed = balanceConfigs.Bind("DefaultSkills Dash", "Start Speed", 5f, new ConfigDescription(""));
			dashRollEndSpeed = balanceConfigs.Bind("DefaultSkills Dash", "End Speed", 2.5f, new ConfigDescription(""));


			//parry
			parryCooldown = balanceConfigs.Bind("DefaultSkills Parry", "Cooldown", 2f, new ConfigDescription(""));
			parryStartSpeed = balanceConfigs.Bind("DefaultSkills Parry", "Start Speed", 2f, new ConfigDescription("The blowback speed when the successfully blocking"));
			parryEndSpeed = balanceConfigs.Bind("DefaultSkills Parry", "End Speed", 0f, new ConfigDescription(""));


			//fireball
			fireballDamage = balanceConfigs.Bind("Magic Fireball", "Damage", 1.5f, new ConfigDescription(
				"It is worth noting, that since this applies burn, the real damage number is about double this value"));
			// Magic costs are floats so that fractional costs such as Gust's 0.5 and the infinite
			// defaults below can both be stored.
			fireballMagic = balanceConfigs.Bind("Magic Fireball", "Magic Cost", 3f, new ConfigDescription(""));
			fireballProc = balanceConfigs.Bind("Magic Fireball", "Proc Coefficient", 1f, new ConfigDescription(""));


			//callLightning
			callLightningDamage = balanceConfigs.Bind("Magic CallLightning", "Damage", 8.5f, new ConfigDescription(""));
			callLightningMagic = balanceConfigs.Bind("Magic CallLightning", "Magic Cost", 10f, new ConfigDescription(""));
			callLightningProc = balanceConfigs.Bind("Magic CallLightning", "Proc Coefficient", 1f, new ConfigDescription(""));


			//magnet
			magnetMagic = balanceConfigs.Bind("Magic Magnet", "Magic Cost", 60f, new ConfigDescription(""));


			//coneOfFrost
			coneOfFrostDamage = balanceConfigs.Bind("Magic ConeOfFrost", "Damage", 8.5f, new ConfigDescription(""));
			coneOfFrostMagic = balanceConfigs.Bind("Magic ConeOfFrost", "Magic Cost", 10f, new ConfigDescription(""));
			coneOfFrostProc = balanceConfigs.Bind("Magic ConeOfFrost", "Proc Coefficient", 1f, new ConfigDescription(""));

			//reflect
			reflectDamage = balanceConfigs.Bind("Magic Reflect", "Damage", 25f, new ConfigDescription(
				"the maximum damage that Reflect can deal"));
			reflectMaxStacks = balanceConfigs.Bind("Magic Reflect", "MaxStacks", 20, new ConfigDescription(
				"the maximum number of hits before the barier explodes, dealing the maximum damage"));
			reflectMagic = balanceConfigs.Bind("Magic Reflect", "Magic Cost", 30f, new ConfigDescription(""));
			reflectProc = balanceConfigs.Bind("Magic Reflect", "Proc Coefficient", 1f, new ConfigDescription(""));


			//fortify
			fortifyDuration = balanceConfigs.Bind("Magic Fortify", "Buff Duration", 30f, new ConfigDescription(""));
			// PositiveInfinity is a valid float default, and its description tells players that
			// the text "Infinity" means the spell spends all remaining mana.
			fortifyMagic = balanceConfigs.Bind("Magic Fortify", "Magic Cost", float.PositiveInfinity, new ConfigDescription("'Infinity' causes the spell to spend all remaining mana"));


			//haste
			hasteDuration = balanceConfigs.Bind("Magic Haste", "Buff Duration", 15f, new ConfigDescription(""));
			hasteMagic = balanceConfigs.Bind("Magic Haste", "Magic Cost", 40f, new ConfigDescription(""));


			//MendWounds
			mendWoundsPotency = balanceConfigs.Bind("Magic MendWounds", "Buff Duration", 100f, new ConfigDescription(
				"This healing is percentile, '100' = 100% of target HP"));
			mendWoundsMagic = balanceConfigs.Bind("Magic MendWounds", "Magic Cost", float.PositiveInfinity, new ConfigDescription("'Infinity' causes the spell to spend all remaining mana"));


			//acidsplash
			acidSplashDamage = balanceConfigs.Bind("Magic AcidSplash", "Damage", 2.4f, new ConfigDescription(""));
			acidSplashMagic = balanceConfigs.Bind("Magic AcidSplash", "Magic Cost", 33f, new ConfigDescription(""));
			acidSplashProc = balanceConfigs.Bind("Magic AcidSplash", "Proc Coefficient", 1f, new ConfigDescription(""));


			//ultimaght
			ultimaDamage = balanceConfigs.Bind("Magic Ultima", "Damage", 30f, new ConfigDescription(""));
			ultimaMagic = balanceConfigs.Bind("Magic Ultima", "Magic Cost", float.PositiveInfinity, new ConfigDescription("'Infinity' causes the spell to spend all remaining mana"));
			ultimaProc = balanceConfigs.Bind("Magic Ultima", "Proc Coefficient", 0.25f, new ConfigDescription(""));


			//doombolt
			doomboltDamage = balanceConfigs.Bind("Magic Doombolt", "Damage", 2.5f, new ConfigDescription(""));
			doomboltMagic = balanceConfigs.Bind("Magic Doombolt", "Magic Cost", 30f, new ConfigDescription(""));
			doomboltProc = balanceConfigs.Bind("Magic Doombolt", "Proc Coefficient", 1f, new ConfigDescription(""));


			//oof
			oofDamage = balanceConfigs.Bind("Magic ViciousMockery", "Damage", 2f, new ConfigDescription(""));
			oofDuration = balanceConfigs.Bind("Magic ViciousMockery", "Duration", 15f, new ConfigDescription(""));
			oofMagic = balanceConfigs.Bind("Magic ViciousMockery", "Magic Cost", 4f, new ConfigDescription(""));
			oofProc = balanceConfigs.Bind("Magic ViciousMockery", "Proc Coefficient", 1f, new ConfigDescription(""));


			//pot
			potMagic = balanceConfigs.Bind("Magic Pot", "Magic Cost", 10f, new ConfigDescription(""));


			//magicmissile
			magicMissileDamage = balanceConfigs.Bind("Magic MagicMissile", "Damage", 2f, new ConfigDescription(""));
			// Paired with the per-shot cost below; the description says this count is reached at
			// maximum MP.
			magicMissileShots = balanceConfigs.Bind("Magic MagicMissile", "Maximum Shots", 6, new ConfigDescription("The number of shots fired when at max MP"));
			magicMissileMagic = balanceConfigs.Bind("Magic MagicMissile", "Magic Cost", 2f, new ConfigDescription("This is the amount of Mana spend PER SHOT, not per cast"));
			magicMissileProc = balanceConfigs.Bind("Magic MagicMissile", "Proc Coefficient", 1.5f, new ConfigDescription(""));


			//dispelmagic
			dispelMagicMagic = balanceConfigs.Bind("Magic DispelMagic", "Magic Cost", 15f, new ConfigDescription(""));


			//gust
			gustMagic = balanceConfigs.Bind("Magic Gust", "Magic Cost", 0.5f, new ConfigDescription(""));
			gustProc = balanceConfigs.Bind("Magic Gust", "Proc Coefficient", 0f, new ConfigDescription(""));


			//eclipseGate
			eclipseGateBaseDamage = balanceConfigs.Bind("Magic EclipseGate", "Base Damage", 3f, new ConfigDescription(
				"the damage that will be done by this spell regardless of MP%"));
			eclipseGateScaledDamage = balanceConfigs.Bind("Magic EclipseGate", "Scaled Damage", 12f, new ConfigDescription(
				"this is the total amount of damage added if MP = 0"));
			eclipseGateMagic = balanceConfigs.Bind("Magic EclipseGate", "Magic Cost", 10f, new ConfigDescription(""));
			eclipseGateProc = balanceConfigs.Bind("Magic EclipseGate", "Proc Coefficient", 1f, new ConfigDescription(""));


			//BlastingZone
			blastingZoneDamage = balanceConfigs.Bind("Limit BlastingZone", "Damage", 150f, new ConfigDescription(""));
			// Limit costs are whole numbers, unlike the float magic costs of the spells above.
			blastingZoneCost = balanceConfigs.Bind("Limit BlastingZone", "Limit Cost", 1, new ConfigDescription(""));
			blastingZoneProc = balanceConfigs.Bind("Limit BlastingZone", "Proc Coefficient", 1f, new ConfigDescription(""));



			//JudgementCutEND
			JCEDamage = balanceConfigs.Bind("Limit JudgementCutEND", "Damage", 200f, new ConfigDescription(""));
			JCECost = balanceConfigs.Bind("Limit JudgementCutEND", "Limit Cost", 1, new ConfigDescription(""));
			// The description states that this count changes only how many instances the damage is
			// split into, not the total.
			JCEnumberOfHits = balanceConfigs.Bind("Limit JudgementCutEND", "Number of Hits", 5, new ConfigDescription(
				"This does not effect total damage, just the number of instances the damage is done over, " +
				"this can also cause lag extremely easily, so I wouldn't recommend setting this too high"));
			JCEProc = balanceConfigs.Bind("Limit JudgementCutEND", "Proc Coefficient", 1f, new ConfigDescription(""));


			//Pyroclasm
			pyroclasmCost = balanceConfigs.Bind("Limit Pyroclasm", "Limit Cost", 3, new ConfigDescription(""));


			//PowerWordKill
			PWKCost = balanceConfigs.Bind("Limit PowerWordKill", "Limit Cost", 1, new ConfigDescription(""));


			//BerserkForm
			berserkFormCost = balanceConfigs.Bind("Limit BerserkForm", "Limit Cost", 1, new ConfigDescription(""));
			berserkFormDuration = balanceConfigs.Bind("Limit BerserkForm", "Form Duration", 40f, new ConfigDescription(""));
			// Per the description, this acts as a multiplier, so 1.5 means +50% movement speed,
			// whereas the jump value below is additive.
			berserkFormSpeed = balanceConfigs.Bind("Limit BerserkForm", "Form Movement Speed", 1.5f, new ConfigDescription(
				"'1.5' is a 50% movement speed increase"));
			berserkFormJump = balanceConfigs.Bind("Limit BerserkForm", "Form Jump Power", 16f, new ConfigDescription(
				"'16' is +16 jump power"));
			// A negative default is allowed here; nothing in this file limits the range of any
			// balance entry.
			berserkFormArmor = balanceConfigs.Bind("Limit BerserkForm", "Form Armor", -60f, new ConfigDescription(""));


			//WildMagic
			wildMagicCost = balanceConfigs.Bind("Limit WildMagic", "Limit Cost", 1, new ConfigDescription(""));


			//Zoom
			zoomCost = balanceConfigs.Bind("Limit Zoom", "Limit Cost", 1, new ConfigDescription(""));


			//BladeDance
			bladeDanceDamage = balanceConfigs.Bind("Finisher BladeDance", "Damage", 0.55f, new ConfigDescription("damage per hit"));
			bladeDanceProc = balanceConfigs.Bind("Finisher BladeDance", "Proc Coefficient", 1f, new ConfigDescription(""));
			bladeDanceInterval = balanceConfigs.Bind("Finisher BladeDance", "Interval", 0.1f, new ConfigDescription(
				"interval in seconds between each hit, this is effected by attack speed"));


			//ChallengingShout
			challengingShoutProc = balanceConfigs.Bind("Finisher ChallengingShout", "Proc Coefficient", 1f, new ConfigDescription(""));


			//DarkPassenger
			darkPassengerDamage = balanceConfigs.Bind("Finisher DarkPassenger", "Damage", 7f, new ConfigDescription(""));
			darkPassengerProc = balanceConfigs.Bind("Finisher DarkPassenger", "Proc Coefficient", 1f, new ConfigDescription(""));


			//Explosion
			explosionDamage = balanceConfigs.Bind("Finisher Explosion", "Damage", 7f, new ConfigDescription(""));
			explosionProc = balanceConfigs.Bind("Finisher Explosion", "Proc Coefficient", 1f, new ConfigDescription(""));


			//FatedCircle
			fatedCircleSlashDamage = balanceConfigs.Bind("Finisher FatedCircle", "Slash Damage", 2f, new ConfigDescription(
				"Damage for the first hit of Fated Circle"));
			fatedCircleBlastDamage = balanceConfigs.Bind("Finisher FatedCircle", "Blast Damage", 5f, new ConfigDescription(
				"Damage for the second hit of Fated Circle"));
			fatedCircleProc = balanceConfigs.Bind("Finisher FatedCircle", "Proc Coefficient", 1f, new ConfigDescription(""));


			//FrostFangs
			frostFangsDamage = balanceConfigs.Bind("Finisher FrostFangs", "Damage", 3f, new ConfigDescription(""));
			frostFangsProc = balanceConfigs.Bind("Finisher FrostFangs", "Proc Coefficient", 1f, new ConfigDescription(""));


			//JudgementCut
			judgementCutDamage = balanceConfigs.Bind("Finisher JudgementCut", "Damage", 0.7f, new ConfigDescription("damage per hit"));
			judgementCutProc = balanceConfigs.Bind("Finisher JudgementCut", "Proc Coefficient", 1f, new ConfigDescription(""));
			judgementCutInterval = balanceConfigs.Bind("Finisher JudgementCut", "Interval", 0.1f, new ConfigDescription(
				"interval in seconds between each hit, this is effected by attack speed"));


			//RippleDrive
			rippleDriveDamage = balanceConfigs.Bind("Finisher RippleDrive", "Damage", 4f, new ConfigDescription(""));
			rippleDriveProc = balanceConfigs.Bind("Finisher RippleDrive", "Proc Coefficient", 1f, new ConfigDescription(""));


			//Shillelagh
			shillelaghBaseDamage = balanceConfigs.Bind("Finisher Shillelagh", "Weak Damage", 2.5f, new ConfigDescription(
				"The damage dealt while still having Magic"));
			shillelaghBoostDamage = balanceConfigs.Bind("Finisher Shillelagh", "Boosted Damage", 8f, new ConfigDescription(
				"The damage dealt while in Magic Recharge"));
			shillelaghMagicRestore = balanceConfigs.Bind("Finisher Shillelagh", "Magic Restore", 0.15f, new ConfigDescription(
				"The percentage of Magic to resore when landing a blow in Magic Recharge"));
			shillelaghProc = balanceConfigs.Bind("Finisher Shillelagh", "Proc Coefficient", 1f, new ConfigDescription(""));


			// With the switch left false, any hand edits to the balance file are discarded on each
			// load. For example, Armor set to 50 in the file is read back as 50 by Bind, then
			// reset to 20 here and written to disk.
			if (!useBalanceConfigs.Value)
			{
				UnityEngine.Debug.Log("[MystMessage] BalanceConfigsReseting");
				// Enumerating a ConfigFile yields KeyValuePair<ConfigDefinition, ConfigEntryBase>,
				// which is why the value is reached through kvp.Value.
				foreach (var kvp in balanceConfigs)
				{
					// BoxedValue and DefaultValue are both object-typed, so a single loop works
					// for the float, int and bool entries alike.
					kvp.Value.BoxedValue = kvp.Value.DefaultValue;
				}
				// Writes the restored defaults back so the file on disk matches the values the
				// game is using.
				balanceConfigs.Save();
				UnityEngine.Debug.Log("[MystMessage] BalanceConfigsReset");
			}
		}
		/// <summary>
		/// Keeping the RiskOfOptions types inside a method the JIT may not inline means they are
		/// resolved only when this method is actually called. If the body were inlined into
		/// ReadConfig, compiling ReadConfig alone could try to load the missing assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SetUpRiskOfOptions() //this exists so we don't hard-require RoO
		{
			// Needs Assets.mainAssetBundle to be set before ReadConfig reaches here, since
			// LoadAsset is called on it directly.
			ModSettingsManager.SetModIcon(Assets.mainAssetBundle.LoadAsset<Sprite>("mysticon")); //custom icon in the settings menu

			// Each option edits the same ConfigEntry it wraps, so changes made in the menu fire
			// SettingChanged and reach the handlers that Hooks attached.
			ModSettingsManager.AddOption(new KeyBindOption(ExtraSlot1));
			ModSettingsManager.AddOption(new KeyBindOption(ExtraSlot2));
			ModSettingsManager.AddOption(new KeyBindOption(ExtraSlot3));
			ModSettingsManager.AddOption(new KeyBindOption(ExtraSlot4));
			ModSettingsManager.AddOption(new KeyBindOption(OpenMenu));
			ModSettingsManager.AddOption(new KeyBindOption(QuickEquip));
			ModSettingsManager.AddOption(new KeyBindOption(Emote));

			ModSettingsManager.AddOption(new ColorOption(SpellMagicite));
			ModSettingsManager.AddOption(new ColorOption(FinisherMagicite));
			ModSettingsManager.AddOption(new ColorOption(LimitMagicite));
			ModSettingsManager.AddOption(new ColorOption(SupportMagicite));
			
			// The slider spans 0 to 500 percent. At 500 the HUD scale becomes 1.3 * 5 = 6.5, and
			// at 0 it collapses to zero width and height.
			ModSettingsManager.AddOption(new SliderOption(UIscale, new SliderConfig
			{
				min = 0f,
				max = 500f,
			}));
			ModSettingsManager.AddOption(new ColorOption(MagicBarColour));
			ModSettingsManager.AddOption(new ColorOption(MagicRechargeColour));
			ModSettingsManager.AddOption(new ColorOption(LimitBarColour));
			ModSettingsManager.AddOption(new ColorOption(LimitChargeColour));

			ModSettingsManager.AddOption(new CheckBoxOption(OmniStasis));
			ModSettingsManager.AddOption(new CheckBoxOption(LegacyMysticLO));

		}
		/// <summary>
		/// Only the colour and scale entries get handlers; keybinds and misc toggles take effect
		/// wherever their .Value is read.
		/// </summary>
		private static void Hooks()
		{

			// All four magicite colours share one handler, which repaints every magicite type
			// rather than only the one that changed.
			SpellMagicite.SettingChanged += ColourChange;
			FinisherMagicite.SettingChanged += ColourChange;
			LimitMagicite.SettingChanged += ColourChange;
			SupportMagicite.SettingChanged += ColourChange;

			UIscale.SettingChanged += HUDScaleChange;
			MagicBarColour.SettingChanged += HUDColourChange;
			MagicRechargeColour.SettingChanged += HUDColourChange;
			LimitBarColour.SettingChanged += HUDColourChange;
			LimitChargeColour.SettingChanged += HUDColourChange;
		}

		/// <summary>
		/// Sender and event args are ignored; each entry in MagiciteDefs.magicites takes the
		/// current colour for its type, read fresh from the four fields. A type not matched by any
		/// case keeps its existing colour.
		/// </summary>
		private static void ColourChange(object sender, EventArgs e)
		{
			foreach (Magicite magi in MagiciteDefs.magicites)
			{
				switch (magi.type)
				{
					case Magicite.MagiciteType.Spell:
						magi.color = SpellMagicite.Value;
						break;
					case Magicite.MagiciteType.Finisher:
						magi.color = FinisherMagicite.Value;
						break;
					case Magicite.MagiciteType.Limit:
						magi.color = LimitMagicite.Value;
						break;
					case Magicite.MagiciteType.Support:
						magi.color = SupportMagicite.Value;
						break;
				}
			}
		}

		/// <summary>
		/// Example: a UIscale of 50 gives 1.3 * 0.5 = 0.65 on x and y, while z stays 1.
		/// </summary>
		private static void HUDScaleChange(object sender, EventArgs e)
		{
			// When no MystRunComponent.Instance exists, the new scale is not applied by this
			// handler.
			if (MystRunComponent.Instance != null)
			{
				// UIscale.Value is a float, so dividing by 100 keeps the fraction instead of
				// truncating as integer division would.
				MystRunComponent.Instance.HUDresourceGauges.localScale = new Vector3(1.3f * (UIscale.Value/100), 1.3f * (UIscale.Value / 100), 1f);
			}
		}
		/// <summary>
		/// Any of the four bar colour entries triggers a refresh of both the magic bar and the
		/// limit bar.
		/// </summary>
		private static void HUDColourChange(object sender, EventArgs e)
		{
			MystRunComponent instance = MystRunComponent.Instance;
			if (instance != null)
			{
				// Without a passiveManager, nothing is recoloured, not even the magic bar, because
				// its colour depends on passiveManager.magicRecharge.
				if (instance.passiveManager != null)
				{
					// Picks the recharge colour while magic is recharging and the normal bar
					// colour otherwise, so the visible state is kept while the new colour is
					// applied.
					instance.magicBar.color = instance.passiveManager.magicRecharge ? MagicRechargeColour.Value : MagicBarColour.Value;
					instance.passiveManager.LimitBarHandler(); //updates bar with new colour
				}
			}
		}
	}
}
