/*
 * Registers the display text for the Myst survivor with R2API's LanguageAPI.Add, pairing token
 * keys with English strings. It covers the character, its job classes, base skills, magicites, the
 * latent magicite item, achievements and boss dialogue. One static method does all the work. Each
 * key is a suffix appended to one of two prefixes. Each text is either a literal or built by
 * concatenation, sometimes with numbers read from static fields on the imported skill-state
 * classes and from MagiciteDefs. Those numbers are read once, when the method runs, so the fields
 * must already hold the values meant for display.
 */
using MystMod.SkillStates.Myst;
using MystMod.SkillStates.Myst.Finishers;
using MystMod.SkillStates.Myst.Limits;
using MystMod.SkillStates.Myst.Spells;
using R2API;

namespace MystMod.Modules
{
    /// <summary>
    /// Static holder with no fields and no state of its own; its single method can be called
    /// without an instance.
    /// </summary>
    internal static class Tokens
    {
        /// <summary>
        /// Builds and registers every string in sequence; nothing is returned. The number-bearing
        /// texts read static members of Fireball, Reflextend, MagiciteDefs and the other skill
        /// classes at call time. Each text is a fixed snapshot of those values. Changing a field
        /// after this runs does not update what is shown. Each section sits in its own brace block,
        /// which lets sibling blocks reuse local names such as desc and text without clashing.
        /// </summary>
        internal static void AddTokens()
        {
			
			// PREFIXES:
			string MYST_PREFIX = "VALRODOR_MYST_BODY_";
			// Character-level keys use MYST_PREFIX, while magicite, form, limit and finisher keys
			// use this one. Moving a key from one prefix to the other changes the full key it is
			// registered under.
			string MAGICITE_PREFIX = "VALRODOR_MYST_MAGICITE_";
			
			// CHARACTER :
			//main tokens:
            {
				// Full keys come from plain concatenation, for example "VALRODOR_MYST_BODY_" +
				// "NAME" gives "VALRODOR_MYST_BODY_NAME". Any lookup using a key spelled
				// differently will not find the text added here.
				string NAME = MYST_PREFIX + "NAME";
				string DESCRIPTION = MYST_PREFIX + "DESCRIPTION";
				string SUBTITLE = MYST_PREFIX + "SUBTITLE";
				
				// Lore and the two outro texts are declared alongside the main keys, but each is
				// registered only after its text is assembled further down the block.
				string LORE = MYST_PREFIX + "LORE";
				string OUTROFLAVOR = MYST_PREFIX + "OUTRO_FLAVOR";
				string OUTROFAILURE = MYST_PREFIX + "OUTRO_FAILURE";
				
				// Skin name keys follow the same prefix-plus-suffix rule; the texts registered for
				// them are the literals "Default" and "Alternate".
				string DEFAULTSKIN = MYST_PREFIX + "DEFAULT_SKIN_NAME";
				string MASTERYSKIN = MYST_PREFIX + "MASTERY_SKIN_NAME";
				//=========================================
				LanguageAPI.Add(NAME, "Myst");
				// The description is assembled by appending paragraphs. Each paragraph ends with
				// two Environment.NewLine values, which leaves a blank line between paragraphs.
				// The separator is platform-dependent ("\r\n" on Windows), not a fixed "\n".
				string desc = "Myst is a high utility survivor that uses a unique resource called 'Magic Power' to use a wide range of otherworldly abilities, and another resource called 'Limit' to unleash powerful super-moves." + System.Environment.NewLine+System.Environment.NewLine;
				desc+= "< ! > Magic Power only starts to regenerate when fully depleted, where it cannot be used again until filled. - This recharge time can be sped up with items and effects that reduce cooldown time." + System.Environment.NewLine + System.Environment.NewLine;
				desc+= "< ! > The maximum amount of Magic power increases with items and effects that increase ability stocks. Note that this increases the amount of time it takes to fully drain Magic Power to enter Recharge." + System.Environment.NewLine + System.Environment.NewLine;
				desc+= "< ! > After 3 swings from Vorpal Slice, Myst will start to use all his available Finisher attacks, these tend to hold enemies still, but also reduce your mobility for their duration, so be mindful of when you let them activate." + System.Environment.NewLine + System.Environment.NewLine;
				desc+= "< ! > Ability Stocks and Cooldown Reduction only effect Magic Power, and do not effect the cooldown of Mysts equipped secondary." + System.Environment.NewLine + System.Environment.NewLine;
				// Registered only after every += above has run, so the stored text holds all five
				// paragraphs. Moving this call above the appends would register only the portion
				// built so far, because strings are immutable and later += creates a new string.
				LanguageAPI.Add(DESCRIPTION, desc);
				LanguageAPI.Add(SUBTITLE, "Voidal Light");
				//=========================================
				string story = "What was the reason for my creation? What is it that I am supposed to do? Why was I built?" + System.Environment.NewLine + System.Environment.NewLine;
				// The bracketed lines are part of the lore text.
				story+= "『Bei?ng】「Cr?eat?ion?』【??Sou??l?」" + System.Environment.NewLine + System.Environment.NewLine;
				// The story alternates between plain lines and bracketed lines. Most entries end
				// with a double NewLine, giving a blank line after each.
				story+= "Soul..? Why? What's the point of a soul?" + System.Environment.NewLine + System.Environment.NewLine;
				story+= "【Qu?esti?on??』『??Va?lue」「?!!!??!】" + System.Environment.NewLine + System.Environment.NewLine;
				story+= "I'm sorry if I've caused offense, I just do not understand." + System.Environment.NewLine + System.Environment.NewLine;
				// Ends with a single NewLine rather than two, so this entry and the next print on
				// consecutive lines with no blank line between them. The same pairing is used
				// further down.
				story+= "「C?olle??ct】「?Ex?perie??nce???』" + System.Environment.NewLine;
				story+= "『??Gro?w】【S?tron?g」" + System.Environment.NewLine + System.Environment.NewLine;
				story+= "And once I have become strong, what should I do then?" + System.Environment.NewLine + System.Environment.NewLine;
				story+= "【D?efe?at??】『B?rot?he?r」" + System.Environment.NewLine;
				story+= "「?Pro?ve』『??Sou??l??】" + System.Environment.NewLine + System.Environment.NewLine;
				story+= "I understand my task." + System.Environment.NewLine + System.Environment.NewLine;
				// Registered after the final append, so the lore holds every story line, including
				// a trailing blank line from the last double NewLine.
				LanguageAPI.Add(LORE, story);
				//=========================================
				string epilogue = "..and so he left, having completed his task, and proving Soul...";
				// Both outro texts are single literals stored in locals before registration; no
				// concatenation or formatting is involved.
				LanguageAPI.Add(OUTROFLAVOR, epilogue);
				string epilogueFail = "..and so he vanished, back to the depths whence he came...";
				LanguageAPI.Add(OUTROFAILURE, epilogueFail);
                //=========================================
				LanguageAPI.Add(DEFAULTSKIN, "Default");
				// Both skin names are added unconditionally, whatever skins exist elsewhere.
				LanguageAPI.Add(MASTERYSKIN, "Alternate");
			}
			//abilities:
			//passive:
			//---------------------------------------------------
			// mystic:
            {
			// Each job class registers three keys: a name, a short description, and a keyword text
			// listing the kit. The block's braces keep the local text from colliding with the
			// same-named local in the next job class block.
			string JOBCLASS_MYSTIC_NAME = MYST_PREFIX + "JOBCLASS_MYSTIC_NAME";
			string JOBCLASS_MYSTIC_DESC = MYST_PREFIX + "JOBCLASS_MYSTIC_DESCRIPTION";
			string JOBCLASS_MYSTIC_KEY = MYST_PREFIX + "JOBCLASS_MYSTIC_KEYWORD";
			LanguageAPI.Add(JOBCLASS_MYSTIC_NAME, "Jobclass: Mystic");
			// text is reused for two different registrations. Here it builds the short
			// description, which is registered before the variable is reassigned.
			string text = "Start the run with a well rounded kit with a bit of everything." + System.Environment.NewLine;
			text += "<style=cSub>(Hover over in the 'Skills' tab for more info)</style>";
			LanguageAPI.Add(JOBCLASS_MYSTIC_DESC, text);
			// Plain assignment, not +=, starts the keyword text fresh. Using += here would prepend
			// the short description to the kit list. Each entry is a bracketed header line with a
			// style-tagged category, followed by a one-line explanation.
			text = "[ <style=cIsHealing>Spell:</style> Fireball ]" + System.Environment.NewLine;
			text+="Shoot a homing fireball at the target that explodes on impact, damaging and burning enemies in the AoE." + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Call Lightning ]" + System.Environment.NewLine;
			text+="Call down a bolt of lightning onto your target, dealing damage and knocking targets to the ground." + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Magnet ]" + System.Environment.NewLine;
			text+="Summon a magnetic field to pull in enemies in a wide area around the target." + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Cone of Frost ]" + System.Environment.NewLine;
			text+="Summon a cone of Icy Wind to damage and freeze enemies before you." + System.Environment.NewLine;
			text+="[ <style=cIsDamage>Finisher:</style> Fated Circle ]" + System.Environment.NewLine;
			text+="A Spinning Attack followed by fiery explosions that deal heavy damage and knock foes away." + System.Environment.NewLine;
			text+="[ <style=cIsDamage>Finisher:</style> Explosion ]" + System.Environment.NewLine;
			text+="Stand your ground and summon Orbs of Light to orbit you, damaging and stunning nearby enemies." + System.Environment.NewLine;
			text+="[ <style=cIsHealth>Limit:</style> Blasting Zone ]" + System.Environment.NewLine;
			text+="Summon a giant pillar of force before swinging the blade to send it crashing down, dealing extreme damage." + System.Environment.NewLine;
			text+="[ <style=cIsHealth>Limit:</style> Berserk Form ]" + System.Environment.NewLine;
			// The last line has no trailing NewLine, so the keyword text ends without an empty
			// line.
			text+="Myst goes Berserk, gaining increased Movement Speed and Jump Height and an attack focused moveset.";
			LanguageAPI.Add(JOBCLASS_MYSTIC_KEY, text);
            }
			//---------------------------------------------------
			//warrior:
            {
			// Same three-key pattern as the mystic block, under the JOBCLASS_WARRIOR suffixes,
			// with its own scoped text variable.
			string JOBCLASS_WARRIOR_NAME = MYST_PREFIX + "JOBCLASS_WARRIOR_NAME";
			string JOBCLASS_WARRIOR_DESC = MYST_PREFIX + "JOBCLASS_WARRIOR_DESCRIPTION";
			string JOBCLASS_WARRIOR_KEY = MYST_PREFIX + "JOBCLASS_WARRIOR_KEYWORD";
			LanguageAPI.Add(JOBCLASS_WARRIOR_NAME, "Jobclass: Warrior");
			// The description is registered first, then text is overwritten below for the keyword
			// list, just as in the mystic block.
			string text = "Start the run with a kit focused around utilising Finisher attacks." + System.Environment.NewLine;
			text += "<style=cSub>(Hover over in the 'Skills' tab for more info)</style>";
			LanguageAPI.Add(JOBCLASS_WARRIOR_DESC, text);
			// The kit list mixes Finisher, Spell, Support and Limit entries; each category keeps
			// its own style tag so the headers are coloured per category.
			text = "[ <style=cIsDamage>Finisher:</style> Challenging Shout ]" + System.Environment.NewLine;
			text+="Unleash a commanding shout that weakens and drags foes towards you." + System.Environment.NewLine;
			text+="[ <style=cIsDamage>Finisher:</style> Blade Dance ]" + System.Environment.NewLine;
			text+="An artful serenade of slicing blows that propels the user and rapidly deals damage." + System.Environment.NewLine;
			text+="[ <style=cIsDamage>Finisher:</style> Judgement Cut ]" + System.Environment.NewLine;
			text+="Become intangible and strike multiple times in an AoE, dealing more hits with higher attack speed." + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Haste ]" + System.Environment.NewLine;
			text+="After a brief Channel: Provides Movement and Attack Speed to yourself and an Ally Target." + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Fortify ]" + System.Environment.NewLine;
			text+="After a brief Channel: Provides a powerful armor buff to yourself and an Ally Target." + System.Environment.NewLine;
			text+="[ <style=cIsUtility>Support:</style> Limit Syphon ]" + System.Environment.NewLine;
			// The trailing <style=cSub> span is appended on the same line as the explanation,
			// before the NewLine, so the link note appears inline.
			text+="Grants Limit based on Magic Cost. <style=cSub>(linked to Fortify)</style>" + System.Environment.NewLine;
			text+="[ <style=cIsHealth>Limit:</style> Judgement Cut End ]" + System.Environment.NewLine;
			text+="Unleash a lightning fast onslaught of slashes that deal incredible damage after a delay." + System.Environment.NewLine;
			text+="[ <style=cIsHealth>Limit:</style> Berserk Form ]" + System.Environment.NewLine;
			text+="Myst goes Berserk, gaining increased Movement Speed and Jump Height and an attack focused moveset.";
			LanguageAPI.Add(JOBCLASS_WARRIOR_KEY, text);
            }
			//---------------------------------------------------
			//Sorcerer:
            {
			// Sorcerer block, using the same name, description and keyword layout as the other job
			// classes.
			string JOBCLASS_SORCERER_NAME = MYST_PREFIX + "JOBCLASS_SORCERER_NAME";
			string JOBCLASS_SORCERER_DESC = MYST_PREFIX + "JOBCLASS_SORCERER_DESCRIPTION";
			string JOBCLASS_SORCERER_KEY = MYST_PREFIX + "JOBCLASS_SORCERER_KEYWORD";
			LanguageAPI.Add(JOBCLASS_SORCERER_NAME, "Jobclass: Sorcerer");
			string text = "Start the run with a kit focused around spellcasting." + System.Environment.NewLine;
			text += "<style=cSub>(Hover over in the 'Skills' tab for more info)</style>";
			LanguageAPI.Add(JOBCLASS_SORCERER_DESC, text);
			// Assignment rather than += restarts text, so the sorcerer keyword list does not
			// contain the description registered just above.
			text = "[ <style=cIsHealing>Spell:</style> Magic Missile ]" + System.Environment.NewLine;
			text+="Fire a volley of magic bolts that home in on targets, more MP results in more bolts fired." + System.Environment.NewLine;
			text+="[ <style=cIsUtility>Support:</style> MP Thrift ]" + System.Environment.NewLine;
			text+="Attached Spell costs less MP. <style=cSub>(linked to Magic Missile)</style>" + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Eclipse Gate ]" + System.Environment.NewLine;
			text+="Summons a shard of umbral power to deal damage to the target based on missing MP." + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Mend Wounds ]" + System.Environment.NewLine;
			text+="After a brief Channel: Heals yourself and an Ally Target for 100% of their Max Health." + System.Environment.NewLine;
			text+="[ <style=cIsHealing>Spell:</style> Ultima ]" + System.Environment.NewLine;
			text+="After a brief Channel: Creates a large vortex of energy that deals incredible damage after a long delay." + System.Environment.NewLine;
			text+="[ <style=cIsUtility>Support:</style> MP Turbo ]" + System.Environment.NewLine;
			text+="Attached Spell deals more damage, and costs more MP. <style=cSub>(linked to Ultima)</style>" + System.Environment.NewLine;
			text+="[ <style=cIsDamage>Finisher:</style> Shillelagh ]" + System.Environment.NewLine;
			text+="When in Magic Recharge: Deals heavy damage and restores Magic. But is otherwise unimpressive." + System.Environment.NewLine;
			text+="[ <style=cIsHealth>Limit:</style> Power-Word Kill ]" + System.Environment.NewLine;
			// The final entry ends without NewLine, matching the other job class lists.
			text+="After a brief Channel: Instantly kill the target.";
			LanguageAPI.Add(JOBCLASS_SORCERER_KEY, text);
			}
			//---------------------------------------------------
			//Monk (chad):
			{
			// The keys use the suffix CHAD, while the displayed name registered under them is
			// "Jobclass: Nomad". Lookups must use the CHAD key names, not the displayed name.
			string JOBCLASS_CHAD_NAME = MYST_PREFIX + "JOBCLASS_CHAD_NAME";
			string JOBCLASS_CHAD_DESC = MYST_PREFIX + "JOBCLASS_CHAD_DESCRIPTION";
			string JOBCLASS_CHAD_KEY = MYST_PREFIX + "JOBCLASS_CHAD_KEYWORD";
			LanguageAPI.Add(JOBCLASS_CHAD_NAME, "Jobclass: Nomad");
			string text = "Start the run with no magicites." + System.Environment.NewLine;
			text += "<style=cSub>(Hover over in the 'Skills' tab for no more info)</style>";
			LanguageAPI.Add(JOBCLASS_CHAD_DESC, text);
			// The keyword text is a single styled placeholder entry plus one sentence, again built
			// by reassigning text after the description was registered.
			text = "[ <style=cSub>Nothing</style> ]" + System.Environment.NewLine;
			text+="You start the run with nothing.";
			LanguageAPI.Add(JOBCLASS_CHAD_KEY, text);
			}
			//---------------------------------------------------
			//primary:
			{
			// The primary and secondary base skills share one block. Each has only a name and a
			// description key; unlike the magicites, there is no INFO key.
			string BASEFORM_SLASH_NAME = MYST_PREFIX + "BASEFORM_SLASH_NAME";
			string BASEFORM_SLASH_DESC = MYST_PREFIX + "BASEFORM_SLASH_DESCRIPTION";
			LanguageAPI.Add(BASEFORM_SLASH_NAME, "Vorpal Slice");
			// The description is a single expression split across lines with +. Because
			// Environment.NewLine is a runtime property, the concatenation happens when the method
			// runs rather than at compile time.
			string BASEFORM_SLASH_DESCRIPTION = "Hold to: Slice at enemies before you dealing <style=cIsDamage>damage</style>." + System.Environment.NewLine + 
			"If target is far away, Myst will instead execute a dashing attack to close the distance." + System.Environment.NewLine + 
			"If a Finisher is equipped, it will be activated after the third combo swing.";
			LanguageAPI.Add(BASEFORM_SLASH_DESC, BASEFORM_SLASH_DESCRIPTION);
			string BASEFORM_BLOCK_NAME = MYST_PREFIX + "BASEFORM_BLOCK_NAME";
			string BASEFORM_BLOCK_DESC = MYST_PREFIX + "BASEFORM_BLOCK_DESCRIPTION";
			LanguageAPI.Add(BASEFORM_BLOCK_NAME, "Parry");
			// Same multi-line concatenation; the two sentences are joined by one NewLine with no
			// blank line between them.
			string BASEFORM_BLOCK_DESCRIPTION = "Hold to: Heavily reduce incoming damage from the front, and gain Limit based on damage blocked." + System.Environment.NewLine + 
			"If timed correctly: Nullify damage from all directions, reset the cooldown, restore Magic based on damage blocked, gain twice the amount of Limit, and reflect up to 3 times the damage blocked to nearby enemies.";
			LanguageAPI.Add(BASEFORM_BLOCK_DESC, BASEFORM_BLOCK_DESCRIPTION);
			}
			//---------------------------------------------------
			//utility:
			{
			// The dash skill registers a name and a literal description only.
			string BASEFORM_DASH_NAME = MYST_PREFIX + "BASEFORM_DASH_NAME";
			string BASEFORM_DASH_DESC = MYST_PREFIX + "BASEFORM_DASH_DESCRIPTION";
			LanguageAPI.Add(BASEFORM_DASH_NAME, "Dash");
			LanguageAPI.Add(BASEFORM_DASH_DESC, "Dash a short distance in any horizontal direction.");
			}
			//---------------------------------------------------
			//'SPECIAL':
			//menu:
			//---------------------------------------------------
			//magic menu:
			{
			// Magic menu name and a two-line description joined by a single NewLine.
			string BASEFORM_MAGICMENU_NAME = MYST_PREFIX + "BASEFORM_MAGICMENU_NAME";
			string BASEFORM_MAGICMENU_DESC = MYST_PREFIX + "BASEFORM_MAGICMENU_DESCRIPTION";
			LanguageAPI.Add(BASEFORM_MAGICMENU_NAME, "Magic Menu");
			string BASEFORM_MAGICMENU_DESCRIPTION = "Open the Magic Menu, allowing you to use equipped spells." + System.Environment.NewLine + 
			 "Hold to cast spells in quick succession.";
			LanguageAPI.Add(BASEFORM_MAGICMENU_DESC, BASEFORM_MAGICMENU_DESCRIPTION);
			}
			//---------------------------------------------------
			//limit menu:
			{
			// The limit menu registers a name and a single-literal description; no concatenation
			// is needed.
			string BASEFORM_LIMITMENU_NAME = MYST_PREFIX + "BASEFORM_LIMITMENU_NAME";
			string BASEFORM_LIMITMENU_DESC = MYST_PREFIX + "BASEFORM_LIMITMENU_DESCRIPTION";
			LanguageAPI.Add(BASEFORM_LIMITMENU_NAME, "Limit Menu");
			LanguageAPI.Add(BASEFORM_LIMITMENU_DESC, "Open the Limit Menu, allowing you to use equipped Limit Breaks.");
			}
			//---------------------------------------------------
			//magicite:
				//'spells':
					//Fireball:

			{
				// Each magicite uses three keys: NAME, DESCRIPTION and an INFO key. INFO holds the
				// stat lines followed by a blank line and a flavour sentence. Spells put MP Cost
				// first, then Damage, when those apply.
				string FIREBALL_NAME = MAGICITE_PREFIX + "FIREBALL_NAME";
				string FIREBALL_DESC = MAGICITE_PREFIX + "FIREBALL_DESCRIPTION";
				string FIREBALL_KEY = MAGICITE_PREFIX + "FIREBALL_INFO";
				//=========================================
				LanguageAPI.Add(FIREBALL_NAME, "Fireball");
				LanguageAPI.Add(FIREBALL_DESC, "Shoot a homing fireball at the target that explodes on impact, damaging and burning enemies in the AoE.");
				// ToString on a numeric static field uses the current culture, so a fractional
				// value may print with a comma decimal separator on some systems.
				string desc = "MP Cost: "+Fireball.baseMagicCost.ToString()+System.Environment.NewLine;
				// The coefficient is scaled to a percentage before formatting. A coefficient of
				// 2.5 is shown as "250%". The parentheses make the multiplication happen before
				// the string concatenation; without them, + would run first.
				desc+= "Damage: "+(Fireball.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine + "A guiding light of ruin, the power to burn our enemies... But who are the enemies?... Why are we fighting?";
				LanguageAPI.Add(FIREBALL_KEY, desc);
			}
					//Cone of Frost

			{
				string CONEOFFROST_NAME = MAGICITE_PREFIX + "CONEOFFROST_NAME";
				string CONEOFFROST_DESC = MAGICITE_PREFIX + "CONEOFFROST_DESCRIPTION";
				string CONEOFFROST_KEY = MAGICITE_PREFIX + "CONEOFFROST_INFO";
				//=========================================
				LanguageAPI.Add(CONEOFFROST_NAME, "Cone of Frost");
				LanguageAPI.Add(CONEOFFROST_DESC, "Summon a cone of Icy Wind to damage and freeze enemies before you.");
				// Same layout as Fireball, reading ConeOfFrost's cost and coefficient at
				// registration time.
				string desc = "MP Cost: "+ConeOfFrost.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: "+(ConeOfFrost.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine + "What is made hard, is also made brittle. Things in stasis are easy to study, but I wasn't sent here to gain knowledge, I must gather Experience.";
				LanguageAPI.Add(CONEOFFROST_KEY, desc);
			}
					//Call Lightning:

			{
				string CALLLIGHTNING_NAME = MAGICITE_PREFIX + "CALLLIGHTNING_NAME";
				string CALLLIGHTNING_DESC = MAGICITE_PREFIX + "CALLLIGHTNING_DESCRIPTION";
				string CALLLIGHTNING_KEY = MAGICITE_PREFIX + "CALLLIGHTNING_INFO";
				//=========================================
				LanguageAPI.Add(CALLLIGHTNING_NAME, "Call Lightning");
				// The description here mentions airborne targets, while the mystic job class kit
				// text for the same spell does not; the two are separate strings registered under
				// different keys.
				LanguageAPI.Add(CALLLIGHTNING_DESC, "Call down a bolt of lightning onto your target, dealing damage and knocking airborne targets to the ground.");
				// Cost and damage come from CallLightning's static fields, formatted as in the
				// Fireball block.
				string desc = "MP Cost: "+CallLightning.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: "+(CallLightning.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"The light that shines twice as bright, burns half as long... I wonder how much time I have left?";
				LanguageAPI.Add(CALLLIGHTNING_KEY, desc);
			}
					//Magnet:'

			{
				string MAGNET_NAME = MAGICITE_PREFIX + "MAGNET_NAME";
				string MAGNET_DESC = MAGICITE_PREFIX + "MAGNET_DESCRIPTION";
				string MAGNET_KEY = MAGICITE_PREFIX + "MAGNET_INFO";
				//=========================================
				LanguageAPI.Add(MAGNET_NAME, "Magnet");
				LanguageAPI.Add(MAGNET_DESC, "Summon a magnetic field to pull in enemies in a wide area around the target.");
				// Magnet's INFO has only a cost line; no damage line is added before the blank
				// line and flavour text.
				string desc = "MP Cost: "+Magnet.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"I know my task, I've come to collect.";
				LanguageAPI.Add(MAGNET_KEY, desc);
			}
					//Reflect:

			{
				string REFLECT_NAME = MAGICITE_PREFIX + "REFLECT_NAME";
				string REFLECT_DESC = MAGICITE_PREFIX + "REFLECT_DESCRIPTION";
				string REFLECT_KEY = MAGICITE_PREFIX + "REFLECT_INFO";
				//=========================================
				LanguageAPI.Add(REFLECT_NAME, "Reflect");
				LanguageAPI.Add(REFLECT_DESC, "Block damage from all directions before returning the favour.");
				string desc = "MP Cost: "+Reflect.baseMagicCost.ToString()+System.Environment.NewLine;
				// The percentage is computed here, not read directly. 25 is divided by
				// Reflextend.buffstacks, multiplied by 100, then floored to an int. With
				// buffstacks of 5: 25 × 0.2 = 5, × 100 = 500, shown as "500%". The 1f literal
				// forces float division even if buffstacks is an integer type.
				desc+= "Damage: "+UnityEngine.Mathf.FloorToInt((25f*(1f/Reflextend.buffstacks))*100f).ToString()+"% x number of hits blocked"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"I shall stand fast, and see this through...";
				LanguageAPI.Add(REFLECT_KEY, desc);
			}
					//Fortify:
			{
				string FORTIFY_NAME = MAGICITE_PREFIX + "FORTIFY_NAME";
				string FORTIFY_DESC = MAGICITE_PREFIX + "FORTIFY_DESCRIPTION";
				string FORTIFY_KEY = MAGICITE_PREFIX + "FORTIFY_INFO";
				//=========================================
				LanguageAPI.Add(FORTIFY_NAME, "Fortify");
				LanguageAPI.Add(FORTIFY_DESC, "After a brief Channel: Provides a powerful armor buff to yourself and an Ally Target.");
				// The MP cost is the literal "All" rather than a field value. Only the duration
				// comes from Fortify.
				string desc = "MP Cost: All"+System.Environment.NewLine;
				// buffDuration is printed as a bare number with no unit suffix, unlike the Berserk
				// duration, which appends "s".
				desc+= "Duration: "+Fortify.buffDuration.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Even in the darkest depths, shine bright lights, but to shine at all in such a dark place, takes Fortitude.";
				LanguageAPI.Add(FORTIFY_KEY, desc);
			}
					//Haste:
			{
				string HASTE_NAME = MAGICITE_PREFIX + "HASTE_NAME";
				string HASTE_DESC = MAGICITE_PREFIX + "HASTE_DESCRIPTION";
				string HASTE_KEY = MAGICITE_PREFIX + "HASTE_INFO";
				//=========================================
				LanguageAPI.Add(HASTE_NAME, "Haste");
				LanguageAPI.Add(HASTE_DESC, "After a brief Channel: Provides Movement and Attack Speed to yourself and an Ally Target.");
				// Haste prints both its MP cost and its buff duration from static fields, in that
				// order.
				string desc = "MP Cost: "+Haste.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Duration: "+Haste.buffDuration.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"There is no time to waste, I must gather as much Experience as possible.";
				LanguageAPI.Add(HASTE_KEY, desc);
			}
					//Mend Wounds:
			{
				string MENDWOUNDS_NAME = MAGICITE_PREFIX + "MENDWOUNDS_NAME";
				string MENDWOUNDS_DESC = MAGICITE_PREFIX + "MENDWOUNDS_DESCRIPTION";
				string MENDWOUNDS_KEY = MAGICITE_PREFIX + "MENDWOUNDS_INFO";
				//=========================================
				LanguageAPI.Add(MENDWOUNDS_NAME, "Mend Wounds");
				LanguageAPI.Add(MENDWOUNDS_DESC, "After a brief Channel: Heals yourself and an Ally Target for 100% of their Max Health.");
				// Like Fortify, the cost line is the literal "All", and no numeric field is read.
				string desc = "MP Cost: All"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Time is the greatest healer, but how much of it do we have left... I must keep going.";
				LanguageAPI.Add(MENDWOUNDS_KEY, desc);
			}
					//Acid Splash:
			{
				string ACIDSPLASH_NAME = MAGICITE_PREFIX + "ACIDSPLASH_NAME";
				string ACIDSPLASH_DESC = MAGICITE_PREFIX + "ACIDSPLASH_DESCRIPTION";
				string ACIDSPLASH_KEY = MAGICITE_PREFIX + "ACIDSPLASH_INFO";
				//=========================================
				LanguageAPI.Add(ACIDSPLASH_NAME, "Acid Splash");
				LanguageAPI.Add(ACIDSPLASH_DESC, "Shoots a homing ball of acid at the Target, dealing minor damage, and applying Poison, Blight, Slow, and Weak.");
				// Cost and damage come from AcidSplash. The description lists the debuff names as
				// fixed text.
				string desc = "MP Cost: "+AcidSplash.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: "+(AcidSplash.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Time is the fire by which they will burn.";
				LanguageAPI.Add(ACIDSPLASH_KEY, desc);
			}
					//Ultima:
			{
				string ULTIMA_NAME = MAGICITE_PREFIX + "ULTIMA_NAME";
				string ULTIMA_DESC = MAGICITE_PREFIX + "ULTIMA_DESCRIPTION";
				string ULTIMA_KEY = MAGICITE_PREFIX + "ULTIMA_INFO";
				//=========================================
				LanguageAPI.Add(ULTIMA_NAME, "Ultima");
				LanguageAPI.Add(ULTIMA_DESC, "After a brief Channel: Creates a large vortex of pure energy that deals incredible damage after a long delay.");
				// The cost is literal "All", while the damage is still read from
				// Ultima.baseDamageCoefficient and scaled by 100.
				string desc = "MP Cost: All"+System.Environment.NewLine;
				desc+= "Damage: "+(Ultima.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"My being, my purpose... My Light, my Soul... My Will, my Everything... I will show you it's power.";
				LanguageAPI.Add(ULTIMA_KEY, desc);
			}
					//Doombolt:
			{
				string DOOMBOLT_NAME = MAGICITE_PREFIX + "DOOMBOLT_NAME";
				string DOOMBOLT_DESC = MAGICITE_PREFIX + "DOOMBOLT_DESCRIPTION";
				string DOOMBOLT_KEY = MAGICITE_PREFIX + "DOOMBOLT_INFO";
				//=========================================
				LanguageAPI.Add(DOOMBOLT_NAME, "Doombolt");
				LanguageAPI.Add(DOOMBOLT_DESC, "After a brief Channel: Summon a slow moving blast of Dark energy that erupts into small homing bolts.");
				// Doombolt follows the standard cost-then-damage layout.
				string desc = "MP Cost: "+Doombolt.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: "+(Doombolt.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Prove Soul..? He never said it had to be mine I suppose...";
				LanguageAPI.Add(DOOMBOLT_KEY, desc);
			}
					//Vicious Mockery:
			{
				string VICIOUSMOCKERY_NAME = MAGICITE_PREFIX + "VICIOUSMOCKERY_NAME";
				string VICIOUSMOCKERY_DESC = MAGICITE_PREFIX + "VICIOUSMOCKERY_DESCRIPTION";
				string VICIOUSMOCKERY_KEY = MAGICITE_PREFIX + "VICIOUSMOCKERY_INFO";
				//=========================================
				LanguageAPI.Add(VICIOUSMOCKERY_NAME, "Vicious Mockery");
				LanguageAPI.Add(VICIOUSMOCKERY_DESC, "Insult the target, damaging it and applying weak.");
				string desc = "MP Cost: "+ViciousMockery.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: "+(ViciousMockery.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				// A third stat line adds the debuff duration from ViciousMockery, printed without
				// a unit.
				desc+= "Duration: "+ViciousMockery.debuffDuration.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Break their spirit, crush their Soul.";
				LanguageAPI.Add(VICIOUSMOCKERY_KEY, desc);
			}
					//Pot

			{
				string POT_NAME = MAGICITE_PREFIX + "POT_NAME";
				string POT_DESC = MAGICITE_PREFIX + "POT_DESCRIPTION";
				string POT_KEY = MAGICITE_PREFIX + "POT_INFO";
				//=========================================
				LanguageAPI.Add(POT_NAME, "Pot");
				LanguageAPI.Add(POT_DESC, "Summons a pot at the crosshair's position.");
				// Pot shows only its MP cost before the flavour text.
				string desc = "MP Cost: "+Pot.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"It's not the container, but its contents... Same goes for us all I suppose...";
				LanguageAPI.Add(POT_KEY, desc);
			}
					//Magic Missile:
			{
				string MAGICMISSILE_NAME = MAGICITE_PREFIX + "MAGICMISSILE_NAME";
				string MAGICMISSILE_DESC = MAGICITE_PREFIX + "MAGICMISSILE_DESCRIPTION";
				string MAGICMISSILE_KEY = MAGICITE_PREFIX + "MAGICMISSILE_INFO";
				//=========================================
				LanguageAPI.Add(MAGICMISSILE_NAME, "Magic Missile");
				LanguageAPI.Add(MAGICMISSILE_DESC, "Fire a volley of magic bolts that home in on targets, more MP results in more bolts fired.");
				// " per bolt" is appended after the number, so the value is presented as a unit
				// cost rather than a total.
				string desc = "MP Cost: "+MagicMissile.baseMagicCost.ToString()+ " per bolt"+System.Environment.NewLine;
				desc+= "Damage: "+(MagicMissile.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				// Prints basenumberOfShots followed by fixed wording about scaling; the wording is
				// static text and is not computed from any MP value here.
				desc+= "# of bolts: "+MagicMissile.basenumberOfShots.ToString()+ " * percentage of MP remaining (rounded up)"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"My will to see my task through, shall make my destiny unerring.";
				LanguageAPI.Add(MAGICMISSILE_KEY, desc);
			}
					//Dispel Magic:
			{
				string DISPELMAGIC_NAME = MAGICITE_PREFIX + "DISPELMAGIC_NAME";
				string DISPELMAGIC_DESC = MAGICITE_PREFIX + "DISPELMAGIC_DESCRIPTION";
				string DISPELMAGIC_KEY = MAGICITE_PREFIX + "DISPELMAGIC_INFO";
				//=========================================
				LanguageAPI.Add(DISPELMAGIC_NAME, "Dispel Magic");
				LanguageAPI.Add(DISPELMAGIC_DESC, "Dispel all negative effects from the user, and purge all positive effects from the target.");
				// Two "Info:" lines follow the cost; both are literals.
				string desc = "MP Cost: "+DispelMagic.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Info: Can be cast on allies to dispel their negative effects."+System.Environment.NewLine;
				desc+= "Info: When cast on enemies, it removes all of their positive buffs, items, and their equipment."+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"I intend to 'prove' my Soul, and shall do so on fairer terms.";
				LanguageAPI.Add(DISPELMAGIC_KEY, desc);
			}
					//Gust
			{
				string GUST_NAME = MAGICITE_PREFIX + "GUST_NAME";
				string GUST_DESC = MAGICITE_PREFIX + "GUST_DESCRIPTION";
				string GUST_KEY = MAGICITE_PREFIX + "GUST_INFO";
				//=========================================
				LanguageAPI.Add(GUST_NAME, "Gust");
				LanguageAPI.Add(GUST_DESC, "Pushes all enemies before you away.");
				string desc = "MP Cost: "+Gust.baseMagicCost.ToString()+System.Environment.NewLine;
				// The damage line is the fixed text "0%", not derived from a field.
				desc+= "Damage: 0%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Each encounter teaches me, time and time again: there is always a better place to be... And so it's time for you to go there.";
				LanguageAPI.Add(GUST_KEY, desc);
			}
					//Gigaslash

			{
				string GIGASLASH_NAME = MAGICITE_PREFIX + "GIGASLASH_NAME";
				string GIGASLASH_DESC = MAGICITE_PREFIX + "GIGASLASH_DESCRIPTION";
				string GIGASLASH_KEY = MAGICITE_PREFIX + "GIGASLASH_INFO";
				//=========================================
				LanguageAPI.Add(GIGASLASH_NAME, "Gigaslash");
				LanguageAPI.Add(GIGASLASH_DESC, "Default");
				LanguageAPI.Add(GIGASLASH_KEY, "Default");
			}
					//Eclipse Gate:
			{
				string ECLIPSEGATE_NAME = MAGICITE_PREFIX + "ECLIPSEGATE_NAME";
				string ECLIPSEGATE_DESC = MAGICITE_PREFIX + "ECLIPSEGATE_DESCRIPTION";
				string ECLIPSEGATE_KEY = MAGICITE_PREFIX + "ECLIPSEGATE_INFO";
				//=========================================
				LanguageAPI.Add(ECLIPSEGATE_NAME, "Eclipse Gate");
				LanguageAPI.Add(ECLIPSEGATE_DESC, "Summons a shard of umbral power to deal damage to the target based on missing MP.");
				// Eclipse Gate shows two damage figures, each scaled by 100 separately.
				string desc = "MP Cost: "+EclipseGate.baseMagicCost.ToString()+System.Environment.NewLine;
				desc+= "Base Damage: "+(EclipseGate.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				// The scaled coefficient is printed followed by text describing how it applies; no
				// missing-MP value is calculated here.
				desc+= "Scaled Damage: "+(EclipseGate.scaledDamageCoefficient*100f).ToString()+"% * percentage of MP missing"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"There is strength in loss, what has not killed me has only made me stronger.";
				LanguageAPI.Add(ECLIPSEGATE_KEY, desc);
			}
					//Dance:
			{
				string DANCE_NAME = MAGICITE_PREFIX + "DANCE_NAME";
				string DANCE_DESC = MAGICITE_PREFIX + "DANCE_DESCRIPTION";
				string DANCE_KEY = MAGICITE_PREFIX + "DANCE_INFO";
				//=========================================
				LanguageAPI.Add(DANCE_NAME, "Irresistible Dance");
				LanguageAPI.Add(DANCE_DESC, "Compel every nearby enemy to dance, preventing them from moving or attacking.");
				string desc = "MP Cost: "+IrresistibleDance.baseMagicCost.ToString()+System.Environment.NewLine;
				// The duration line is the literal "Random"; only the MP cost is read from
				// IrresistibleDance.
				desc+= "Duration: Random"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Movin' is Groovin', it don't mean a thing, if you ain't got that swing.";
				LanguageAPI.Add(DANCE_KEY, desc);
			}
				//Forms:
					//Sage Form

			{
				string SAGEFORM_NAME = MAGICITE_PREFIX + "SAGEFORM_NAME";
				string SAGEFORM_DESC = MAGICITE_PREFIX + "SAGEFORM_DESCRIPTION";
				string SAGEFORM_KEY = MAGICITE_PREFIX + "SAGEFORM_INFO";
				//=========================================
				LanguageAPI.Add(SAGEFORM_NAME, "Default");
				LanguageAPI.Add(SAGEFORM_DESC, "Default");
				LanguageAPI.Add(SAGEFORM_KEY, "Default");
			}
					//Berserk Form:
			{
				string BERSERKFORM_NAME = MAGICITE_PREFIX + "BERSERKFORM_NAME";
				string BERSERKFORM_DESC = MAGICITE_PREFIX + "BERSERKFORM_DESCRIPTION";
				string BERSERKFORM_KEY = MAGICITE_PREFIX + "BERSERKFORM_INFO";
				//=========================================
				LanguageAPI.Add(BERSERKFORM_NAME, "Berserk Form");
				LanguageAPI.Add(BERSERKFORM_DESC, "Myst goes Berserk, gaining increased Movement Speed and Jump Height and an attack focused moveset, but loses Armour and access to Spells. Attack enemies to increase duration");
				// Limits and forms show a Limit Cost in place of MP Cost, read from baseLimitCost.
				string desc = "Limit Cost: "+FormChangeBerserk.baseLimitCost.ToString()+System.Environment.NewLine;
				// Berserk's stat lines are formatted differently from one another: duration gets
				// an "s" suffix, and move speed is multiplied by 100 and given "%". Jump power and
				// armour are printed as raw values. A move speed modifier of 0.5 would read "50%",
				// while a jump modifier of 0.5 would read "0.5".
				desc+= "Max Duration: "+FormChangeBerserk.formchangeDuration.ToString()+"s"+System.Environment.NewLine;
				desc+= "Move Speed: "+(FormChangeBerserk.moveSpeedModifier*100f).ToString()+"%"+System.Environment.NewLine;
				desc+= "Jump Power: "+FormChangeBerserk.jumpPowerModifier.ToString()+System.Environment.NewLine;
				desc+= "Armour: "+FormChangeBerserk.armourModifier.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"To protect peace, we must embrace war...";
				LanguageAPI.Add(BERSERKFORM_KEY, desc);
			}
					//Fury Form

			{
				string CORRUPTFORM_NAME = MAGICITE_PREFIX + "CORRUPTFORM_NAME";
				string CORRUPTFORM_DESC = MAGICITE_PREFIX + "CORRUPTFORM_DESCRIPTION";
				string CORRUPTFORM_KEY = MAGICITE_PREFIX + "CORRUPTFORM_INFO";
				//=========================================
				LanguageAPI.Add(CORRUPTFORM_NAME, "Default");
				LanguageAPI.Add(CORRUPTFORM_DESC, "Default");
				LanguageAPI.Add(CORRUPTFORM_KEY, "Default");
			}
				//Limits:
					//Blasting Zone:
			{
				string BLASTINGZONE_NAME = MAGICITE_PREFIX + "BLASTINGZONE_NAME";
				string BLASTINGZONE_DESC = MAGICITE_PREFIX + "BLASTINGZONE_DESCRIPTION";
				string BLASTINGZONE_KEY = MAGICITE_PREFIX + "BLASTINGZONE_INFO";
				//=========================================
				LanguageAPI.Add(BLASTINGZONE_NAME, "Blasting Zone");
				LanguageAPI.Add(BLASTINGZONE_DESC, "Summon a giant pillar of force to envelop the Vorpal Sword, before swinging the blade to send it crashing down onto foes before you, dealing incredible damage across a wide area.");
				// Blasting Zone shows limit cost and damage from its static fields.
				string desc = "Limit Cost: "+BlastingZone.baseLimitCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: "+(BlastingZone.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Is this the power of the Soul?";
				LanguageAPI.Add(BLASTINGZONE_KEY, desc);
			}
					//Pyroclasm

			{
				string PYROCLASM_NAME = MAGICITE_PREFIX + "PYROCLASM_NAME";
				string PYROCLASM_DESC = MAGICITE_PREFIX + "PYROCLASM_DESCRIPTION";
				string PYROCLASM_KEY = MAGICITE_PREFIX + "PYROCLASM_INFO";
				//=========================================
				LanguageAPI.Add(PYROCLASM_NAME, "Pyroclasm");
				LanguageAPI.Add(PYROCLASM_DESC, "Evoke a blast of pure heat to erupt across the map, killing everything.");
				// The damage line here is fixed text, not read from a Pyroclasm field; only the
				// limit cost is dynamic.
				string desc = "Limit Cost: "+Pyroclasm.baseLimitCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: 150% of target's max health"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"A bright flash of burning passion... and then there's nothing...";
				LanguageAPI.Add(PYROCLASM_KEY, desc);
			}
					//Zoom:

			{
				string ZOOM_NAME = MAGICITE_PREFIX + "ZOOM_NAME";
				string ZOOM_DESC = MAGICITE_PREFIX + "ZOOM_DESCRIPTION";
				string ZOOM_KEY = MAGICITE_PREFIX + "ZOOM_INFO";
				//=========================================
				LanguageAPI.Add(ZOOM_NAME, "Zoom");
				LanguageAPI.Add(ZOOM_DESC, "Teleports the user to the next stage.");
				// The 10% figure is a literal in the string and is not tied to any field in this
				// code.
				string desc = "Limit Cost: "+Zoom.baseLimitCost.ToString()+System.Environment.NewLine;
				desc+= "Info: Has a 10% chance to send to a hidden realm"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"The march into the unknown, makes the soul of an adventurer.";
				LanguageAPI.Add(ZOOM_KEY, desc);
			}
					//Wild Magic

			{
				string WILDMAGIC_NAME = MAGICITE_PREFIX + "WILDMAGIC_NAME";
				string WILDMAGIC_DESC = MAGICITE_PREFIX + "WILDMAGIC_DESCRIPTION";
				string WILDMAGIC_KEY = MAGICITE_PREFIX + "WILDMAGIC_INFO";
				//=========================================
				LanguageAPI.Add(WILDMAGIC_NAME, "Wild Magic");
				LanguageAPI.Add(WILDMAGIC_DESC, "Does something entirely Random, and almost completely Unpredictable.");
				// Only the limit cost is dynamic. The long flavour text follows a blank line, as
				// in the other entries.
				string desc = "Limit Cost: "+WildMagicSurge.baseLimitCost.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"In the depths of the void lies Mrs Luck's Casino, a place with only 1 rule: ''The House Always Wins''. Of course, things in motion, stay in motion, and when one man was on a high roll, he almost ran the place out of business. And once he had beat the Casino, he must have been The House, because after all: The House Always Wins...";
				LanguageAPI.Add(WILDMAGIC_KEY, desc);
			}
					//Power-Word Kill

			{
				string POWERWORDKILL_NAME = MAGICITE_PREFIX + "POWERWORDKILL_NAME";
				string POWERWORDKILL_DESC = MAGICITE_PREFIX + "POWERWORDKILL_DESCRIPTION";
				string POWERWORDKILL_KEY = MAGICITE_PREFIX + "POWERWORDKILL_INFO";
				//=========================================
				LanguageAPI.Add(POWERWORDKILL_NAME, "Power Word: Kill");
				LanguageAPI.Add(POWERWORDKILL_DESC, "After a brief Channel: Instantly kill the target.");
				// The damage and boss-exception lines are fixed text; only the limit cost comes
				// from PowerWordKill.
				string desc = "Limit Cost: "+PowerWordKill.baseLimitCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: 200% of target's max health"+System.Environment.NewLine;
				desc+="Note: Cannot instant kill final bosses such as Mithrix, Voidling, or Twisted Scavengers, instead dealing 35% of their max HP in damage."+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"In the face of fate, we must learn to press on, despite the inevitable.";
				LanguageAPI.Add(POWERWORDKILL_KEY, desc);
			}
					//Judgement Cut END

			{
				string JUDGEMENTCUTEND_NAME = MAGICITE_PREFIX + "JUDGEMENTCUTEND_NAME";
				string JUDGEMENTCUTEND_DESC = MAGICITE_PREFIX + "JUDGEMENTCUTEND_DESCRIPTION";
				string JUDGEMENTCUTEND_KEY = MAGICITE_PREFIX + "JUDGEMENTCUTEND_INFO";
				//=========================================
				LanguageAPI.Add(JUDGEMENTCUTEND_NAME, "Judgement Cut END");
				LanguageAPI.Add(JUDGEMENTCUTEND_DESC, "Hold the Vorpal Sword in its sheath, gathering energy before unleashing a lightning fast onslaught of slashes that deal incredible damage after a delay.");
				// Judgement Cut END shows its limit cost and damage coefficient scaled to a
				// percentage.
				string desc = "Limit Cost: "+JudgementCutEnd.baseLimitCost.ToString()+System.Environment.NewLine;
				desc+= "Damage: "+(JudgementCutEnd.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Eliminate... All...";
				LanguageAPI.Add(JUDGEMENTCUTEND_KEY, desc);
			}
				//Formchange:
					//Revert:

			{
				// Form-change entries register only NAME and DESCRIPTION under MAGICITE_PREFIX
				// plus "FORM_", with no INFO key.
				string REVERT_NAME = MAGICITE_PREFIX + "FORM_REVERT_NAME";
				string REVERT_DESC = MAGICITE_PREFIX + "FORM_REVERT_DESCRIPTION";
				//=========================================
				LanguageAPI.Add(REVERT_NAME, "Revert");
				LanguageAPI.Add(REVERT_DESC, "Exits the current Formchange");
			}

			{
				string BSKFANG_NAME = MAGICITE_PREFIX + "FORM_BSKFANG_NAME";
				string BSKFANG_DESC = MAGICITE_PREFIX + "FORM_BSKFANG_DESCRIPTION";
				//=========================================
				LanguageAPI.Add(BSKFANG_NAME, "Berserk Fang");
				// The description embeds one NewLine, so the parenthetical note sits on its own
				// line directly under the main sentence.
				LanguageAPI.Add(BSKFANG_DESC, "Swing both swords violently, hold to access unique finishers" + System.Environment.NewLine + "(Finishers differ based on whether or not Myst is grounded)");
			}
					//Omega Finale

			{
				// Registers a name and a one-line description, with the same two-key pattern as
				// Revert.
				string BSKOMEGA_NAME = MAGICITE_PREFIX + "FORM_BSKOMEGA_NAME";
				string BSKOMEGA_DESC = MAGICITE_PREFIX + "FORM_BSKOMEGA_DESCRIPTION";
				//=========================================
				LanguageAPI.Add(BSKOMEGA_NAME, "Omega Finale");
				LanguageAPI.Add(BSKOMEGA_DESC, "Skips straight to the Finishers");
			}
					//Berserkers Iron Wit
			{
				// Also name plus description only; the text is a literal.
				string BSKWIT_NAME = MAGICITE_PREFIX + "FORM_BSKWIT_NAME";
				string BSKWIT_DESC = MAGICITE_PREFIX + "FORM_BSKWIT_DESCRIPTION";
				//=========================================
				LanguageAPI.Add(BSKWIT_NAME, "Berserkers Iron Wit");
				LanguageAPI.Add(BSKWIT_DESC, "Cannot use Magic while in Berserk Form");
			}
				//Finishers:
					//Explosion:
			{
				// Finisher INFO texts have no cost line. They start directly with Damage.
				string EXPLOSION_NAME = MAGICITE_PREFIX + "EXPLOSION_NAME";
				string EXPLOSION_DESC = MAGICITE_PREFIX + "EXPLOSION_DESCRIPTION";
				string EXPLOSION_KEY = MAGICITE_PREFIX + "EXPLOSION_INFO";
				//=========================================
				LanguageAPI.Add(EXPLOSION_NAME, "Explosion");
				LanguageAPI.Add(EXPLOSION_DESC, "Stand your ground and summon Orbs of Light to orbit you, damaging and stunning nearby enemies.");
				string desc = "Damage: "+(Explosion.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Even in a place so dark, there was always a light to clear the way, yet he always bathed in the darkness of the deep, as if he was unable to leave.";
				LanguageAPI.Add(EXPLOSION_KEY, desc);
			}
					//Fated Circle
			{
				string FATEDCIRCLE_NAME = MAGICITE_PREFIX + "FATEDCIRCLE_NAME";
				string FATEDCIRCLE_DESC = MAGICITE_PREFIX + "FATEDCIRCLE_DESCRIPTION";
				string FATEDCIRCLE_KEY = MAGICITE_PREFIX + "FATEDCIRCLE_INFO";
				//=========================================
				LanguageAPI.Add(FATEDCIRCLE_NAME, "Fated Circle");
				LanguageAPI.Add(FATEDCIRCLE_DESC, "A Spinning Attack that stuns and pulls in enemies, followed by fiery explosions that knock them away, dealing heavy damage.");
				// The displayed damage is the sum of two coefficients, scaled by 100. With a slash
				// coefficient of 2 and an explosion coefficient of 3, the sum is 5, shown as
				// "500%". The inner parentheses make the addition happen first; without them, only
				// the explosion part would be scaled.
				string desc = "Damage: "+((FatedCircle.baseSlashDamageCoefficient+FatedCircle.baseExplosionDamageCoefficient)*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"I found a log entry that read 'Experience trumps technique', so far technique has served me fine... Maybe I'll understand, once all this is over." ;
				LanguageAPI.Add(FATEDCIRCLE_KEY, desc);
			}
					//Dark Passenger
			{
				string DARKPASSENGER_NAME = MAGICITE_PREFIX + "DARKPASSENGER_NAME";
				string DARKPASSENGER_DESC = MAGICITE_PREFIX + "DARKPASSENGER_DESCRIPTION";
				string DARKPASSENGER_KEY = MAGICITE_PREFIX + "DARKPASSENGER_INFO";
				//=========================================
				LanguageAPI.Add(DARKPASSENGER_NAME, "Dark Passenger");
				LanguageAPI.Add(DARKPASSENGER_DESC, "Unleash blasts of dark energy in a line before you, Damaging and Blinding enemies hit.");
				// The field read here is baseDamage rather than baseDamageCoefficient, and the
				// duration is the fixed text "15s".
				string desc = "Damage: "+(DarkPassenger.baseDamage*100f).ToString()+"%"+System.Environment.NewLine;
				desc+="Duration: 15s"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"The deepest Darkness begets the brightest Lights, and the brightest Lights beget the greatest shadows... what does that make me?" ;
				LanguageAPI.Add(DARKPASSENGER_KEY, desc);
			}
					//Ripple Drive
			{
				string RIPPLEDRIVE_NAME = MAGICITE_PREFIX + "RIPPLEDRIVE_NAME";
				string RIPPLEDRIVE_DESC = MAGICITE_PREFIX + "RIPPLEDRIVE_DESCRIPTION";
				string RIPPLEDRIVE_KEY = MAGICITE_PREFIX + "RIPPLEDRIVE_INFO";
				//=========================================
				LanguageAPI.Add(RIPPLEDRIVE_NAME, "Ripple Drive");
				LanguageAPI.Add(RIPPLEDRIVE_DESC, "Summon a surge of energy in a giant radius around you, Damaging and Shocking enemies hit.");
				// Damage comes from RippleDrive's coefficient, while the "5s" duration is a
				// literal.
				string desc = "Damage: "+(RippleDrive.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+="Duration: 5s"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Soul is a fuel that burns bright and fast, it seemingly can't be contained... this could be dangerous.";
				LanguageAPI.Add(RIPPLEDRIVE_KEY, desc);
			}
					//Judgement Cut
			{
				string JUDGEMENTCUT_NAME = MAGICITE_PREFIX + "JUDGEMENTCUT_NAME";
				string JUDGEMENTCUT_DESC = MAGICITE_PREFIX + "JUDGEMENTCUT_DESCRIPTION";
				string JUDGEMENTCUT_KEY = MAGICITE_PREFIX + "JUDGEMENTCUT_INFO";
				//=========================================
				LanguageAPI.Add(JUDGEMENTCUT_NAME, "Judgement Cut");
				LanguageAPI.Add(JUDGEMENTCUT_DESC, "Become intangible and strike multiple times in an AoE, dealing more hits with higher attack speed.");
				// The " per hit" suffix marks the value as per strike.
				string desc = "Damage: "+(JudgementCut.baseDamageCoefficient*100f).ToString()+"% per hit"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Power, I need, more... power.";
				LanguageAPI.Add(JUDGEMENTCUT_KEY, desc);
			}
					//Challenging Shout:
			{
				string CHALLENGINGSHOUT_NAME = MAGICITE_PREFIX + "CHALLENGINGSHOUT_NAME";
				string CHALLENGINGSHOUT_DESC = MAGICITE_PREFIX + "CHALLENGINGSHOUT_DESCRIPTION";
				string CHALLENGINGSHOUT_KEY = MAGICITE_PREFIX + "CHALLENGINGSHOUT_INFO";
				//=========================================
				LanguageAPI.Add(CHALLENGINGSHOUT_NAME, "Challenging Shout");
				LanguageAPI.Add(CHALLENGINGSHOUT_DESC, "Unleash a commanding shout that weakens and drags foes towards you.");
				// The damage line is the fixed text "0%".
				string desc = "Damage: 0%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Not everyone can fight fair, some of them know they would lose...";
				LanguageAPI.Add(CHALLENGINGSHOUT_KEY, desc);
			}
					//Blade Dance
			{
				string BLADEDANCE_NAME = MAGICITE_PREFIX + "BLADEDANCE_NAME";
				string BLADEDANCE_DESC = MAGICITE_PREFIX + "BLADEDANCE_DESCRIPTION";
				string BLADEDANCE_KEY = MAGICITE_PREFIX + "BLADEDANCE_INFO";
				//=========================================
				LanguageAPI.Add(BLADEDANCE_NAME, "Blade Dance");
				LanguageAPI.Add(BLADEDANCE_DESC, "An artful serenade of slicing blows that propels the user and rapidly deals damage.");
				// Blade Dance reports a per-hit percentage in the same way as Judgement Cut.
				string desc = "Damage: "+(BladeDance.baseDamageCoefficient*100f).ToString()+"% per hit"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Swinging blades like slicing winds, the art of war, the Soul of the swordsman.";
				LanguageAPI.Add(BLADEDANCE_KEY, desc);
			}
					//Frost Fangs
			{
				string FROSTFANGS_NAME = MAGICITE_PREFIX + "FROSTFANGS_NAME";
				string FROSTFANGS_DESC = MAGICITE_PREFIX + "FROSTFANGS_DESCRIPTION";
				string FROSTFANGS_KEY = MAGICITE_PREFIX + "FROSTFANGS_INFO";
				//=========================================
				LanguageAPI.Add(FROSTFANGS_NAME, "Frost Fangs");
				LanguageAPI.Add(FROSTFANGS_DESC, "Summon a ring of cold that freezes nearby enemies.");
				// Frost Fangs shows a single damage line from its coefficient.
				string desc = "Damage: "+(FrostFangs.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Fear not the tumbling avalanche, those who remain rooted will quickly find themselves alone.";
				LanguageAPI.Add(FROSTFANGS_KEY, desc);
			}
					//Hand of God
			{
				string HANDOFGOD_NAME = MAGICITE_PREFIX + "HANDOFGOD_NAME";
				string HANDOFGOD_DESC = MAGICITE_PREFIX + "HANDOFGOD_DESCRIPTION";
				string HANDOFGOD_KEY = MAGICITE_PREFIX + "HANDOFGOD_INFO";
				//=========================================
				LanguageAPI.Add(HANDOFGOD_NAME, "Hand of God");
				LanguageAPI.Add(HANDOFGOD_DESC, "Default hog");
				// Only the damage value is dynamic; the flavour text follows a blank line.
				string desc = "Damage: "+(HandOfGod.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"My mission is within my grasp, I must not stop here...";
				LanguageAPI.Add(HANDOFGOD_KEY, desc);
			}
					//Shillelagh
			{
				string SHILLELAGH_NAME = MAGICITE_PREFIX + "SHILLELAGH_NAME";
				string SHILLELAGH_DESC = MAGICITE_PREFIX + "SHILLELAGH_DESCRIPTION";
				string SHILLELAGH_KEY = MAGICITE_PREFIX + "SHILLELAGH_INFO";
				//=========================================
				LanguageAPI.Add(SHILLELAGH_NAME, "Shillelagh");
				LanguageAPI.Add(SHILLELAGH_DESC, "When in Magic Recharge: Deals heavy damage and restores Magic. But is otherwise unimpressive.");
				// Three lines read three separate Shillelagh fields: standard damage, boosted
				// damage, and the restored magic fraction. Each is multiplied by 100 and shown as
				// a percentage, so a restore fraction of 0.25 reads "25%".
				string desc = "Standard Damage: "+(Shillelagh.baseDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+="Magic Recharge Damage: "+(Shillelagh.baseAplifiedDamageCoefficient*100f).ToString()+"%"+System.Environment.NewLine;
				desc+="Magic Restored: "+(Shillelagh.manaRestorePercentage*100f).ToString()+"%"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Listen to the song of the wind, and dance according to its instruction. You will find yourself dodging every blow, countering every strike.";
				LanguageAPI.Add(SHILLELAGH_KEY, desc);
			}
			//Magicites:
			//Versitile:
					//All:

			{
				// Support magicites carry no field values. Their INFO texts are all literals
				// describing cost changes and which skills they pair with.
				string ALL_NAME = MAGICITE_PREFIX + "ALL_NAME";
				string ALL_DESC = MAGICITE_PREFIX + "ALL_DESCRIPTION";
				string ALL_KEY = MAGICITE_PREFIX + "ALL_INFO";
				//=========================================
				LanguageAPI.Add(ALL_NAME, "All");
				LanguageAPI.Add(ALL_DESC, "Attached Spell fires on extra targets or over a wider area.");
				string desc = "Pairs With: All Spells except; Pot|"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"What comes for one, comes for us all, best we take care of things." ;
				LanguageAPI.Add(ALL_KEY, desc);
			}
					//Multi

			{
				string MULTI_NAME = MAGICITE_PREFIX + "MULTI_NAME";
				string MULTI_DESC = MAGICITE_PREFIX + "MULTI_DESCRIPTION";
				string MULTI_KEY = MAGICITE_PREFIX + "MULTI_INFO";
				//=========================================
				LanguageAPI.Add(MULTI_NAME, "Multi");
				LanguageAPI.Add(MULTI_DESC, "Attached Spell fires multiple times.");
				// The additional cost wording is fixed text. None of these percentages is
				// calculated in this method.
				string desc = "Additional MP Cost: 100% + 50% per level"+System.Environment.NewLine;
				desc+= "Pairs With: All Spells, Wild Magic"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"The ratios are simple. It should be quite fun.";
				LanguageAPI.Add(MULTI_KEY, desc);
			}
					//MP Turbo
			{
				string MPTURBO_NAME = MAGICITE_PREFIX + "MPTURBO_NAME";
				string MPTURBO_DESC = MAGICITE_PREFIX + "MPTURBO_DESCRIPTION";
				string MPTURBO_KEY = MAGICITE_PREFIX + "MPTURBO_INFO";
				//=========================================
				LanguageAPI.Add(MPTURBO_NAME, "MP Turbo");
				LanguageAPI.Add(MPTURBO_DESC, "Attached Spell deals more damage, and costs more MP.");
				// MP Turbo's per-level cost increase is stated as a literal.
				string desc = "Additional MP Cost: 20% per level"+System.Environment.NewLine;
				desc+= "Pairs With: All Spells"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"I haven't the time for this...";
				LanguageAPI.Add(MPTURBO_KEY, desc);
			}
					//MP Thrift
			{
				string MPTHRIFT_NAME = MAGICITE_PREFIX + "MPTHRIFT_NAME";
				string MPTHRIFT_DESC = MAGICITE_PREFIX + "MPTHRIFT_DESCRIPTION";
				string MPTHRIFT_KEY = MAGICITE_PREFIX + "MPTHRIFT_INFO";
				//=========================================
				LanguageAPI.Add(MPTHRIFT_NAME, "MP Thrift");
				LanguageAPI.Add(MPTHRIFT_DESC, "Attached Spell costs less MP.");
				// The reduction per level and the exclusion list are literal text.
				string desc = "MP Cost Reduction: 10% per level"+System.Environment.NewLine;
				desc+= "Pairs With: All Spells except; Ultima, Mend Wounds, Fortify|"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Best we pace ourselves.";
				LanguageAPI.Add(MPTHRIFT_KEY, desc);
			}

			{
				// Use On Cast has no comment heading of its own; it follows the same three-key
				// layout with literal stat text.
				string USEONCAST_NAME = MAGICITE_PREFIX + "USEONCAST_NAME";
				string USEONCAST_DESC = MAGICITE_PREFIX + "USEONCAST_DESCRIPTION";
				string USEONCAST_KEY = MAGICITE_PREFIX + "USEONCAST_INFO";
				//=========================================
				LanguageAPI.Add(USEONCAST_NAME, "Use On Cast");
				LanguageAPI.Add(USEONCAST_DESC, "Activates 'Use Interactable' effects on cast.");
				string desc = "Additional MP Cost: 10 (-1 per level)"+System.Environment.NewLine;
				desc+= "Pairs With: All Spells, All Limits"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"The more the merrier.";
				LanguageAPI.Add(USEONCAST_KEY, desc);
			}

			{
				// Kill On Cast mirrors Use On Cast's layout and cost wording under its own keys.
				string KILLONCAST_NAME = MAGICITE_PREFIX + "KILLONCAST_NAME";
				string KILLONCAST_DESC = MAGICITE_PREFIX + "KILLONCAST_DESCRIPTION";
				string KILLONCAST_KEY = MAGICITE_PREFIX + "KILLONCAST_INFO";
				//=========================================
				LanguageAPI.Add(KILLONCAST_NAME, "Kill On Cast");
				LanguageAPI.Add(KILLONCAST_DESC, "Activates 'On Kill' effects on cast.");
				string desc = "Additional MP Cost: 10 (-1 per level)"+System.Environment.NewLine;
				desc+= "Pairs With: All Spells, All Limits"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"Such death... but what does it all mean... I must gather more Experience.";
				LanguageAPI.Add(KILLONCAST_KEY, desc);
			}
					//Health Syphon:
			{
				string HEALTHSYPHON_NAME = MAGICITE_PREFIX + "HEALTHSYPHON_NAME";
				string HEALTHSYPHON_DESC = MAGICITE_PREFIX + "HEALTHSYPHON_DESCRIPTION";
				string HEALTHSYPHON_KEY = MAGICITE_PREFIX + "HEALTHSYPHON_INFO";
				//=========================================
				LanguageAPI.Add(HEALTHSYPHON_NAME, "Health Syphon");
				// Health Syphon and Limit Syphon register only a pairing line and flavour text in
				// INFO.
				LanguageAPI.Add(HEALTHSYPHON_DESC, "Grants health based on Magic Cost.");
				string desc = "Pairs With: All Spells"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"If it's my energy spent, it can come back to me... right?";
				LanguageAPI.Add(HEALTHSYPHON_KEY, desc);
			}
					//Limit Syphon

			{
				string LIMITSYPHON_NAME = MAGICITE_PREFIX + "LIMITSYPHON_NAME";
				string LIMITSYPHON_DESC = MAGICITE_PREFIX + "LIMITSYPHON_DESCRIPTION";
				string LIMITSYPHON_KEY = MAGICITE_PREFIX + "LIMITSYPHON_INFO";
				//=========================================
				LanguageAPI.Add(LIMITSYPHON_NAME, "Limit Syphon");
				// Same two-line INFO layout as Health Syphon.
				LanguageAPI.Add(LIMITSYPHON_DESC, "Grants Limit based on Magic Cost.");
				string desc = "Pairs With: All Spells"+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"For as long as I have breath I shall fight, this is the Soul of a warrior.";
				LanguageAPI.Add(LIMITSYPHON_KEY, desc);
			}
					//Mass:
			{
				string MASS_NAME = MAGICITE_PREFIX + "MASS_NAME";
				string MASS_DESC = MAGICITE_PREFIX + "MASS_DESCRIPTION";
				string MASS_KEY = MAGICITE_PREFIX + "MASS_INFO";
				//=========================================
				LanguageAPI.Add(MASS_NAME, "Mass");
				// Reads levelMAX from the entry at index 44 of MagiciteDefs.magicites. That
				// collection must already hold an entry at this index when AddTokens runs; an
				// out-of-range index throws and stops all registrations after this point.
				LanguageAPI.Add(MASS_DESC, "Provides no benefit, but can level up to lv"+MagiciteDefs.magicites[44].levelMAX.ToString()+".");
				string desc = "Max Level: "+MagiciteDefs.magicites[44].levelMAX.ToString()+System.Environment.NewLine;
				// The same indexed entry also supplies EXPperLevel; both reads happen at
				// registration time.
				desc+= "EXP per Level: "+MagiciteDefs.magicites[44].EXPperLevel.ToString()+System.Environment.NewLine;
				desc+=System.Environment.NewLine +"It is mass. We can take mass, and shape it to form.";
				LanguageAPI.Add(MASS_KEY, desc);
			}
			//dust:
			//---------------------------------------------------
			//dust is abbreviated as DUST|
			{
				// The latent magicite item registers four keys, including PICKUP and LORE. Each
				// key is added right after it is declared rather than grouped at the end.
				string DUST_NAME = MAGICITE_PREFIX + "DUST_NAME"; 
				LanguageAPI.Add(DUST_NAME, "Latent Magicite");
				string DUST_DESC = MAGICITE_PREFIX + "DUST_DESCRIPTION";
				LanguageAPI.Add(DUST_DESC, "Used to Synthesise new Magicites");
				string DUST_SUBTITLE = MAGICITE_PREFIX + "DUST_PICKUP";
				// The pickup text is the same literal as the description, registered under a
				// different key.
				LanguageAPI.Add(DUST_SUBTITLE, "Used to Synthesise new Magicites");
				string DUST_LORE = MAGICITE_PREFIX + "DUST_LORE";
				LanguageAPI.Add(DUST_LORE, "loretext; if you're reading this, hi, hello, I forgot to add lore, I do intend to though, so ping me @LoreKeeper on the Modding Discord and tell me that I forgor");
			}
			//achievements:
			//---------------------------------------------------
			//outdated terms:
			{			
				// These keys are built inline from the prefix without named locals, each
				// registered with the placeholder text "Uh".
				LanguageAPI.Add(MYST_PREFIX + "UNLOCKABLE_ACHIEVEMENT_NAME","Uh");
				LanguageAPI.Add(MYST_PREFIX + "UNLOCKABLE_ACHIEVEMENT_DESC","Uh");
				LanguageAPI.Add(MYST_PREFIX + "UNLOCKABLE_UNLOCKABLE_NAME","Uh");
			}
			//---------------------------------------------------
			//		     new terms:
			//---------------------------------------------------
			//MasteryUnlockable:
			{
				// The achievement and unlockable keys for mastery are also built inline. Their
				// names match in shape the outdated ones above, with "MASTERYUNLOCKABLE" in place
				// of "UNLOCKABLE".
				LanguageAPI.Add(MYST_PREFIX + "MASTERYUNLOCKABLE_ACHIEVEMENT_NAME","Myst: Mastery");
				LanguageAPI.Add(MYST_PREFIX + "MASTERYUNLOCKABLE_ACHIEVEMENT_DESC", "As Myst, beat the game or obliterate on Monsoon.");
				LanguageAPI.Add(MYST_PREFIX + "MASTERYUNLOCKABLE_UNLOCKABLE_NAME","Myst: Mastery");
			}
			{   // MYST BROTHER
				// Dialogue keys come in two groups, INITIALRESPONSE and ONBODYKILL, each numbered
				// 1 to 3, and all use MYST_PREFIX.
				LanguageAPI.Add(MYST_PREFIX + "BROTHER_INITIALRESPONSE_MYST_1" , "One of His I take it..? No matter, I shall end this.");
				LanguageAPI.Add(MYST_PREFIX + "BROTHER_INITIALRESPONSE_MYST_2" , "A contruct weaved of soul? A familiar miscreation...");
				LanguageAPI.Add(MYST_PREFIX + "BROTHER_INITIALRESPONSE_MYST_3" , "Again? Another? Frail Construct. Die.");
				// The three kill lines follow the same numbering as the initial responses.
				LanguageAPI.Add(MYST_PREFIX + "BROTHER_ONBODYKILL_MYST_1" , "Unstable, frail, and weak.");
				LanguageAPI.Add(MYST_PREFIX + "BROTHER_ONBODYKILL_MYST_2" , "Frail miscreation, begone.");
				LanguageAPI.Add(MYST_PREFIX + "BROTHER_ONBODYKILL_MYST_3" ,"Was this the best He could do?");
			}
        }
    }
}
