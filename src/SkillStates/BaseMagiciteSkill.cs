/*
 * Common base for magicite skill states. It carries the spell level, the combo and finisher
 * indices, eight modifier counts and a wild-magic flag, and sends them over the network in a fixed
 * order. On exit it asks the passive manager to re-equip magicite once the combo index has reached
 * the multi count. If the primary button stayed held through the whole state and a finisher index
 * is set, it then chains into the next finisher state from the manager's list, or into a finisher
 * swing. FixedUpdate latches any release of the primary button, so a later re-press does not count
 * as held.
 */
using EntityStates;
using MystMod.Modules;
using MystMod.SkillStates.Myst;
using RoR2;
using RoR2.Networking;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates
{
    public class BaseMagiciteSkill : BaseSkillState
    {
        /// <summary>
        /// Position in the finisher chain; 0 means no chaining on exit, and each chained finisher
        /// receives this value plus one.
        /// </summary>
        public int finisherIndex = 0;
        public int spellComboIndex = 0;
        
        /// <summary>
        /// Set back to true on every OnEnter, so a subclass that wants to skip the re-equip must
        /// clear it after calling base.OnEnter.
        /// </summary>
        public bool resetAfterCast = true;

        public int Level = 1;
        /// <summary>
        /// Modifier counts; clearModifiers zeroes these and the wild-magic flag, but leaves Level
        /// and both indices as they are.
        /// </summary>
        public int MagAll = 0;	
        public int MagMulti = 0;	
        public int MagTurbo = 0;	
        public int MagThrift = 0;	
        public int MagUse = 0;	
        public int MagKill = 0;	
        public int MagHsyphon = 0;	
        public int MagLsyphon = 0;	
        public bool WildMagicCast = false;
        protected MystPassiveManager passiveManager;
        /// <summary>
        /// Starts true on entry and can only turn false, the first time skill1 is seen up in
        /// FixedUpdate.
        /// </summary>
        public bool buttonHoldM = true;
        
        public override void OnEnter()
        {
            base.OnEnter();
            buttonHoldM = true;
            base.fixedAge = 0f;
            resetAfterCast = true;
            passiveManager = base.GetComponent<MystPassiveManager>();
        }

        public override void OnExit()
        {
            // Example: with MagMulti 2 the re-equip waits until spellComboIndex is 2 or more; with
            // MagMulti 0 it happens on every exit that keeps resetAfterCast.
            if (resetAfterCast && spellComboIndex >= MagMulti)
            {
                passiveManager.EquipMagicite();
            }
            if (buttonHoldM && base.inputBank.skill1.down && finisherIndex > 0)
            {
                // Indices of 8 and up skip the list and fall through to the swing; below that, the
                // list entry is used only when its Skillstate differs from the one a fresh
                // SpellDef holds.
                if (finisherIndex < 8 && passiveManager.finisherList[finisherIndex].Skillstate != new SpellDef().Skillstate)
                {
                    BaseMagiciteSkill s = passiveManager.finisherList[finisherIndex].Skillstate;
                    // The state object stored in the list is itself reused and its index
                    // overwritten; for example, leaving a finisher at index 2 enters the next one
                    // with index 3.
                    s.finisherIndex = finisherIndex + 1;
                    outer.SetNextState(s);
                }
                else 
                {
                    outer.SetNextState(new MystBasicSwing{areFinishers = true});
                }
            }else
			base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!base.inputBank.skill1.down)
            {
                buttonHoldM = false;
            }
        }
        public void clearModifiers()
        {
            MagAll = 0;
            MagMulti = 0;
            MagTurbo = 0;
            MagThrift = 0;
            MagUse = 0;
            MagKill = 0;
            MagHsyphon = 0;
            MagLsyphon = 0;
            WildMagicCast = false;
        }
        public void Debugger() 
        {
            Chat.AddMessage("All" + MagAll);
            Chat.AddMessage("Multi" + MagMulti);
            Chat.AddMessage("Turbo" + MagTurbo);
            Chat.AddMessage("Thrift" + MagThrift);
            Chat.AddMessage("Use" + MagUse);
            Chat.AddMessage("Kill" + MagKill);
            Chat.AddMessage("HSyphon" + MagHsyphon);
            Chat.AddMessage("LSyphon" + MagLsyphon);
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }

        /// <summary>
        /// Writes eleven ints and then one bool. OnDeserialize must read them in exactly this order
        /// and with the same types, or every field after a mismatch is misread. resetAfterCast and
        /// buttonHoldM are not sent.
        /// </summary>
        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
            writer.Write(Level);
            writer.Write(finisherIndex);
            writer.Write(spellComboIndex);
            writer.Write(MagAll);
            writer.Write(MagMulti);
            writer.Write(MagTurbo);
            writer.Write(MagThrift);
            writer.Write(MagUse);
            writer.Write(MagKill);
            writer.Write(MagHsyphon);
            writer.Write(MagLsyphon);
            writer.Write(WildMagicCast);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
            Level = reader.ReadInt32();
            finisherIndex = reader.ReadInt32();
            spellComboIndex = reader.ReadInt32();
            MagAll = reader.ReadInt32();
            MagMulti = reader.ReadInt32();
            MagTurbo = reader.ReadInt32();
            MagThrift = reader.ReadInt32();
            MagUse = reader.ReadInt32();
            MagKill = reader.ReadInt32();
            MagHsyphon = reader.ReadInt32();
            MagLsyphon = reader.ReadInt32();
            WildMagicCast = reader.ReadBoolean();
        }
    }
}
