/*
 * Builds and holds a per-master magicite loadout: a 100-slot inventory and an equipped set chosen
 * from the body's first skill. Initialization can start from Awake or from an outside call. The
 * parameterless form finds the CharacterMaster on the same GameObject and its current body, then
 * hands off to the form that takes a body. That form reads the skill name token in skill slot 0 to
 * pick one of four fixed loadouts. If the skill locator, that skill or its token is missing or
 * unmatched, it falls back to the Mystic set and posts an error number to chat. On a full run it
 * calls SetUpMagicite on every equipped entry, then fills every inventory slot and sets it up, and
 * only then marks itself initialized.
 */
using MystMod.Modules;
using RoR2;
using UnityEngine;

namespace MystMod.SkillStates.Myst
{
    /// <summary>
    /// Must sit on the same GameObject as a CharacterMaster, since Initialize() finds the master
    /// with GetComponent and gives up with an error log otherwise.
    /// </summary>
    internal class MystMasterComponent : MonoBehaviour
    {
        /// <summary>
        /// All 100 slots start null until Initialize replaces each with a new ObtainedMagicite, so
        /// reading an entry before a full initialization yields null. The loop in Initialize uses a
        /// literal 100 that must match this length.
        /// </summary>
        public ObtainedMagicite[] inventoryMagicites = new ObtainedMagicite[100];
        /// <summary>
        /// Null until one of the LO methods assigns it; each of them assigns a fresh 16-entry
        /// array, replacing any earlier one.
        /// </summary>
        public ObtainedMagicite[] equippedMagicites;
        /// <summary>
        /// Kept on the master so the limit outlives a body; MystPassiveManager reads and writes them.
        /// </summary>
        public float limitRN = 0f;
        public int limitNo = 0;
        /// <summary>
        /// Set true only at the end of a complete Initialize(body) run. Every early return leaves
        /// it false, so a later call can try again, for example once the master has a body.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Runs as soon as the component exists, which can be before the master has a body; in that
        /// case nothing is set up until Initialize is called again.
        /// </summary>
        private void Awake()
        {
            Initialize();
        }
        public void Initialize() 
        {
            if (initialized) return;
            CharacterMaster master = base.GetComponent<CharacterMaster>();
            if (!master)
            {
                UnityEngine.Debug.LogError("[MYSTMASTERCOMPONENT COULD NOT FIND MASTER!!]");
                return;
            }
            else
            {
                // A missing body is caught by the check at the top of Initialize(body), not here.
                CharacterBody body = master.GetBody();
                Initialize(body); return;
            }
        }
        /// <summary>
        /// Public so a caller that already holds the body can initialize directly. The job-class
        /// skill must be the first GenericSkill in the locator's allSkills, because that slot alone
        /// is read.
        /// </summary>
        public void Initialize(CharacterBody body)
        {
            if (initialized) return;
            // Unity's overloaded bool check also treats a destroyed body as missing.
            if (!body)
            {
                UnityEngine.Debug.LogError("[MYSTMASTERCOMPONENT COULD NOT FIND BODY!!]");
                return;
            }
            else
            {
                SkillLocator skillLocator = body.skillLocator;
                if (!skillLocator)
                {
                    UnityEngine.Debug.LogError("[MYSTMASTERCOMPONENT COULD NOT FIND SKILLLOCATOR]");
                    // Returns right after the fallback loadout is assigned. On this path no
                    // SetUpMagicite call is made, the inventory keeps its null slots and
                    // initialized stays false.
                    LODebug(1); return;
                }
                else
                {
                    // A null or destroyed entry in slot 0 takes the else branch and LODebug(3).
                    GenericSkill passiveSkill = skillLocator.allSkills[0];
                    if (passiveSkill)
                    {
                        // The token selects one of four loadouts, and an unmatched token falls
                        // through to LODebug(2). Adding a job class needs a new case here and its
                        // own LO method.
                        switch (passiveSkill.skillDef.skillNameToken)
                        {
                            case "VALRODOR_MYST_BODY_JOBCLASS_MYSTIC_NAME":
                                LOMystic();
                                break;
                            case "VALRODOR_MYST_BODY_JOBCLASS_WARRIOR_NAME":
                                LOWarrior();
                                break;
                            case "VALRODOR_MYST_BODY_JOBCLASS_SORCERER_NAME":
                                LOSorcerer();
                                break;
                            case "VALRODOR_MYST_BODY_JOBCLASS_CHAD_NAME":
                                LOChad();
                                break;
                            default:
                                UnityEngine.Debug.LogError("MystMasterComponent was not able to find Job Class");
                                LODebug(2);
                                break;
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("PassiveNotFound");
                        LODebug(3);
                    }
                    // Every branch above has assigned equippedMagicites by this point, so this
                    // loop always runs on the array just chosen. Equipped entries are set up
                    // before any inventory entry.
                    foreach (ObtainedMagicite magicite in equippedMagicites)
                    {
                        magicite.SetUpMagicite();
                    }
                    // Each slot gets a fresh entry with no magicite assigned, and a second pass
                    // then sets each one up.
                    for (int i = 0; i < 100; i++) { inventoryMagicites[i] = new ObtainedMagicite(); }
                    foreach (ObtainedMagicite magicite in inventoryMagicites)
                    {
                        magicite.SetUpMagicite();
                    }
                    initialized = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Fallback for the error paths. It posts two chat lines carrying the error number (1 means
        /// no skill locator, 2 an unknown job token, 3 no slot-0 skill). It then equips the same 16
        /// entries as the non-legacy Mystic loadout.
        /// </summary>
        private void LODebug(int errorNumber)
        {
            Chat.AddMessage("MystMasterComponent failed to find Loadout, Defaulting to Jobclass:Mystic");
            Chat.AddMessage("Please report this to ValroDor: error# " + errorNumber);
            equippedMagicites = new ObtainedMagicite[] {
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.fireball] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.callLightning] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.magnet] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.coneOfFrost] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.fatedCircle] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.explosion] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.blastingZone] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.berserkForm] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                    }; //spit deck
        }

        /// <summary>
        /// Every loadout has 16 entries, written in groups of four. In all but LOChad the first
        /// eight name real stones and the last eight use MagiciteIndex.none; LOChad uses none for
        /// all 16.
        /// </summary>
        private void LOMystic()
        {
            // A config switch selects the legacy order. It swaps Cone of Frost with Call
            // Lightning/Magnet and Fated Circle with Explosion, and uses the same set of stones.
            if (Config.LegacyMysticLO.Value) { LOMysticLegacy(); return; }
            // Each entry is a new ObtainedMagicite that points at a definition in
            // MagiciteDefs.magicites, indexed by casting the MagiciteIndex value to int. The enum
            // order must therefore line up with that array.
            equippedMagicites = new ObtainedMagicite[] {
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.fireball] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.callLightning] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.magnet] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.coneOfFrost] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.fatedCircle] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.explosion] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.blastingZone] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.berserkForm] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                    }; //spit deck
        }
        /// <summary>
        /// Reached only through LOMystic when the legacy config value is true.
        /// </summary>
        private void LOMysticLegacy()
        {
            equippedMagicites = new ObtainedMagicite[] {
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.fireball] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.coneOfFrost] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.callLightning] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.magnet] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.explosion] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.fatedCircle] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.blastingZone] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.berserkForm] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                    }; //spit deck
        }

        /// <summary>
        /// Same 16-slot layout with a different set of eight stones, again ending with berserkForm
        /// as the Mystic loadouts do.
        /// </summary>
        private void LOWarrior()
        {
            equippedMagicites = new ObtainedMagicite[] {
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.challengingShout] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.bladeDance] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.judgementCut] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.haste] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.fortify] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.limitSyphon] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.judgementCutEnd] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.berserkForm] },

                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                    }; //spit deck
        }

        /// <summary>
        /// Same 16-slot layout; none of its eight stones appear in the Mystic or Warrior sets.
        /// </summary>
        private void LOSorcerer()
        {
            equippedMagicites = new ObtainedMagicite[] {
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.magicMissile] },
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.mpThrift] },
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.eclipseGate] },
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.mendWounds] },

            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.ultima] },
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.mpTurbo] },
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.shillelagh] },
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.powerWordKill] },

            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
            new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                    }; //spit deck
        }

        /// <summary>
        /// All sixteen slots are none, so this class starts with no stones equipped, though
        /// SetUpMagicite still runs on each entry.
        /// </summary>
        private void LOChad()
        {
            equippedMagicites = new ObtainedMagicite[] {
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                        new ObtainedMagicite() { magicite = MagiciteDefs.magicites[(int)MagiciteDefs.MagiciteIndex.none] },
                    }; //spit deck
        }

        /// <summary>
        /// Sorts LowIndex..HighIndex, both inclusive, in place by ascending magicite.ID, and
        /// returns the same array it was given. It uses Hoare-style partitioning with the ID at
        /// LowIndex as pivot, then recurses on each side. Entries outside the range are untouched.
        /// Every entry in the range needs a non-null magicite, and both bounds must lie inside the
        /// array. Entries with equal IDs may end up in any order relative to each other.
        /// </summary>
        public ObtainedMagicite[] SortObtainedMagicites(ObtainedMagicite[] obtainedMagicites, int LowIndex, int HighIndex)
        {
            //iterate
            int i = LowIndex, j = HighIndex;
            int pivotID = obtainedMagicites[LowIndex].magicite.ID;
            // Example with IDs [3,1,2] over 0..2: with pivot 3, the first pass swaps 3 and 2 to
            // give [2,1,3]. i then moves to 2 and the loop ends with j=1. The left call sorts 0..1
            // into [1,2], and there is no right call because i equals HighIndex.
            while (i <= j)
            {
                // Both scans stop on an ID equal to the pivot, so equal IDs are swapped as well.
                while (obtainedMagicites[i].magicite.ID < pivotID) { i++; }
                while (obtainedMagicites[j].magicite.ID > pivotID) { j--; }
                if (i <= j)
                {
                    ObtainedMagicite tempMagicite = obtainedMagicites[i];
                    obtainedMagicites[i] = obtainedMagicites[j];
                    obtainedMagicites[j] = tempMagicite;
                    // Moving both indices after the swap keeps the loop progressing even when both
                    // positions held the pivot's ID.
                    i++;
                    j--;
                }
            }
            // When the loop ends j < i, so LowIndex..j holds IDs no greater than the pivot and
            // i..HighIndex holds IDs no smaller. Each side is sorted only if it has more than one
            // element.
            if (LowIndex < j)
            {
                SortObtainedMagicites(obtainedMagicites, LowIndex, j);
            }
            if (i < HighIndex)
            {
                SortObtainedMagicites(obtainedMagicites, i, HighIndex);
            }
            // This is the input array itself, so callers may ignore the return value.
            return obtainedMagicites;
        }

        /// <summary>
        /// Overwrites inventory slots with definitions from MagiciteDefs. With i walking down from
        /// Length-2 to 1, slot i-1 gets definition i, so definitions 0 and Length-1 are skipped.
        /// With a 10-entry table, slots 7 down to 0 receive definitions 8 down to 1. Initialize
        /// must have filled the inventory first, because this writes into existing slots. The table
        /// may have at most 102 entries to stay within the 100 slots.
        /// </summary>
        private void MagiciteTest()
        {
            for (int i = MagiciteDefs.magicites.Length - 2; i >= 1; i--)
            {
                // Only the magicite reference changes; SetUpMagicite is not called again for these
                // slots.
                inventoryMagicites[i - 1].magicite = MagiciteDefs.magicites[i];
            }
        }
    }
}
