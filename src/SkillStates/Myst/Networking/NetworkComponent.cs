/*
 * Three R2API network messages, each pairing a Serialize and Deserialize with an OnReceived that
 * applies the decoded fields on the receiving peer. MystNetworkComponent finds one player's body
 * by master network id and forwards resource changes and state-machine requests to its
 * MystPassiveManager. MystTargetEffect applies flat or percentage damage or healing, cleanses, an
 * item purge and a timed buff to a target body. MystTextBoxSync passes text and a display time to
 * a body's MystTextBoxHandler. In every class, Deserialize must read the fields in exactly the
 * order Serialize writes them, or every later field is misread.
 */
using EntityStates;
using MystMod.SkillStates.Myst.Passives;
using R2API.Networking.Interfaces;
using RoR2;
using RoR2.Networking;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.Modules;
using RoR2.Orbs;
using MystMod.SkillStates.Myst.Spells;
using R2API;
using R2API.Networking;

namespace MystMod.SkillStates.Myst.Networking
{
    /// <summary>
    /// Every field defaults to zero or false, and OnReceived skips a field in that state. A sender
    /// therefore only sets the fields for the effects it wants carried in one message.
    /// </summary>
    public class MystNetworkComponent : INetMessage, ISerializableObject
    {
        

        /// <summary>
        /// OnReceived compares this id with the netId of each NetworkUser's master. If none match,
        /// the message has no effect.
        /// </summary>
        public NetworkInstanceId networkMasterID; // The object of the NetworkMaster
        /// <summary>
        /// The sign selects the effect: a positive value goes to GrantLimit, and a negative value
        /// goes to GrantFormchange negated (for example -5 becomes GrantFormchange(5)). Zero does
        /// nothing.
        /// </summary>
        public double Limit = 0;
        public double Magic = 0;
        /// <summary>
        /// This is only used when Magic is nonzero, as the second argument of GrantMagic.
        /// </summary>
        public bool MagicRecharge = false;
        public double magiciteEXP = 0;
        public bool blockExtendBool = false;
        public bool parryExtendBool = false;
        public bool reflExtendBool = false;
        /// <summary>
        /// This serves two requests: the whole vector is BlockExtend's attack direction, and its x
        /// component alone is BlockParry's damage.
        /// </summary>
        public Vector3 blockExtendDir = Vector3.zero;
        public bool randomSkill = false;
        /// <summary>
        /// Both values travel as one byte each, so they reach the receiver as 0–255. An unchecked
        /// cast of 300 arrives as 44.
        /// </summary>
        public int synthesis = 0;
        public int desynthesis = 0;
        public void OnReceived() // Method called when message is recieved
        {
            
            // The loop scans every network user and does not break on a match. Any user whose
            // master is missing, or whose master has no body, is skipped.
            foreach (var networkUser in NetworkUser.readOnlyInstancesList)
            {
                CharacterMaster currentMaster = networkUser.master;
                if (!currentMaster) { continue; }
                if (currentMaster && currentMaster.netId == this.networkMasterID)
                {
                    CharacterBody characterBody = currentMaster.GetBody(); // Gets the character body
                    if (!characterBody) { continue; }
                    // A body without a MystPassiveManager ignores the whole message.
                    MystPassiveManager mystPassiveManager = characterBody.GetComponent<MystPassiveManager>();
                    if (mystPassiveManager)
                    {
                        if (Limit > 0) { mystPassiveManager.GrantLimit((float)Limit); } // Grant a network limit
                        if (Limit < 0) { mystPassiveManager.GrantFormchange((float)Limit * -1f); }
                        if (Magic != 0) { mystPassiveManager.GrantMagic((float)Magic, MagicRecharge); } // Grant magic (a loss below 0 starts the recharge), and can disable recharge
                        if (magiciteEXP > 0) { mystPassiveManager.GrantMagiciteEXP((float)magiciteEXP); }
                        // Block and parry both call SetNextState on the same skillStateMachine,
                        // and the parry request is issued after the block request within one
                        // message.
                        if (blockExtendBool) { mystPassiveManager.skillStateMachine.SetNextState(new BlockExtend() { attackDirection = blockExtendDir }); } //for extending block
                        if (parryExtendBool) { mystPassiveManager.skillStateMachine.SetNextState(new BlockParry() { damage = blockExtendDir.x }); } //for extending parry
                        // Unlike block and parry, the reflect extension is only queued where the
                        // passive manager reports authority.
                        if (reflExtendBool && mystPassiveManager.isAuthority) { mystPassiveManager.skillStateMachine.SetNextState(new Spells.Reflextend() { }); }
                        if (randomSkill) { mystPassiveManager.WildMagicRandomSpellcast(); } //randoms a skill
                        if (synthesis > 0) { mystPassiveManager.RemoveIngredients(synthesis); }
                        if (desynthesis > 0) { mystPassiveManager.GainMagiciteDust(desynthesis); }
                    }
                }
            }
        }
        /// <summary>
        /// The write order here defines the wire format that Deserialize reads back field by field.
        /// </summary>
        public void Serialize(NetworkWriter writer) // Serialize
        {
            writer.Write(networkMasterID);
            writer.Write(Limit);
            writer.Write(Magic);
            writer.Write(MagicRecharge);
            writer.Write(magiciteEXP);
            writer.Write(blockExtendBool);
            writer.Write(parryExtendBool);
            writer.Write(reflExtendBool);
            writer.Write(blockExtendDir);
            writer.Write(randomSkill);
            // These two casts truncate to a byte; they pair with the ReadByte calls at the end of
            // Deserialize.
            writer.Write((byte)synthesis);
            writer.Write((byte)desynthesis);
        }
        /// <summary>
        /// This mirrors Serialize's order exactly, including single-byte reads for the last two
        /// fields.
        /// </summary>
        public void Deserialize(NetworkReader reader) //Deserialize
        {
            networkMasterID = reader.ReadNetworkId();
            Limit = reader.ReadDouble();
            Magic = reader.ReadDouble();
            MagicRecharge = reader.ReadBoolean();
            magiciteEXP = reader.ReadDouble();
            blockExtendBool = reader.ReadBoolean();
            parryExtendBool = reader.ReadBoolean();
            reflExtendBool = reader.ReadBoolean();
            blockExtendDir = reader.ReadVector3();
            randomSkill = reader.ReadBoolean();
            synthesis = reader.ReadByte();
            desynthesis = reader.ReadByte();
        }
    }
    /// <summary>
    /// The target effect's fields default to doing nothing. OnReceived applies them in a fixed
    /// order: flat potency, then percentile potency, then dispel, then purge, then the buff. A
    /// single message can therefore damage and debuff in one step.
    /// </summary>
    public class MystTargetEffect : INetMessage, ISerializableObject
    {

        public GameObject attacker;
        public GameObject target;
        /// <summary>
        /// This field is not serialized; OnReceived resolves it on each receipt from the target
        /// GameObject.
        /// </summary>
        private CharacterBody targetBody;
        public bool isHealing = false;
        public float potencyFlat = 0f;
        public float potencyPercentile = 0f;
        public float ProcCoeficient = 0f;
        public bool isCrit = false;
        public float statusDuration = 0f;
        /// <summary>
        /// This is passed straight to AddTimedBuff, and is only used when a status buff is present.
        /// </summary>
        public int statusStacks = 1;
        /// <summary>
        /// The buff is only serialized when statusDuration is above zero, so a zero-duration status
        /// never crosses the network.
        /// </summary>
        public BuffDef status = null;
        public bool dispel = false;
        public bool purge = false;
        

        /// <summary>
        /// Nothing happens unless both the attacker object and the target's CharacterBody resolve
        /// on this peer. isHealing flips both potency kinds from damage to healing together.
        /// </summary>
        public void OnReceived() // Method called when message is recieved
        {
            targetBody = target ? target.GetComponent<CharacterBody>() : null;
            if (attacker && targetBody)
            {
                if (potencyFlat > 0){
                    if (!isHealing)
                    {
                        // Flat damage uses the sender's crit flag and proc coefficient, applies no
                        // force, and sets no inflictor.
                        DamageInfo damageInfo = new DamageInfo
                        {
                            attacker = attacker,
                            damage = potencyFlat,
                            force = Vector3.zero,
                            crit = isCrit,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.Generic,
                            inflictor = null,
                            procChainMask = default(ProcChainMask),
                            procCoefficient = ProcCoeficient,
                            position = target.transform.position //position in world
                        };
                        targetBody.healthComponent.TakeDamage(damageInfo);
                    }
                    else
                    {
                        targetBody.healthComponent.Heal(potencyFlat, default(ProcChainMask));
                    }
                }
                if (potencyPercentile > 0)
                {
                    if (!isHealing)
                    {
                        CharacterBody attackerBody = attacker.GetComponent<CharacterBody>();
                        // The Crowbar reduction only applies while the target is above 90% of its
                        // full combined health, and it overwrites potencyPercentile itself. For
                        // example, 20 with two Crowbars becomes 20 / (1 + 1.5) = 8, so 8% of full
                        // combined health is dealt.
                        if(attackerBody && attackerBody.inventory && targetBody.healthComponent.combinedHealth > targetBody.healthComponent.fullCombinedHealth * 0.9f)
                        {
                            int crowbarnumber = attackerBody.inventory.GetItemCount(RoR2Content.Items.Crowbar);
                            potencyPercentile /= 1f + 0.75f * crowbarnumber; //magic execute crowbar reduction
                        }
                        // Percentage damage never crits and has a proc coefficient of 0. It
                        // bypasses armor, one-shot protection and block, so the full fraction of
                        // full combined health lands.
                        DamageInfo damageInfo = new DamageInfo
                        {
                            attacker = attacker,
                            damage = targetBody.healthComponent.fullCombinedHealth * (potencyPercentile / 100),
                            force = Vector3.zero,
                            crit = false,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.BypassArmor | DamageType.BypassOneShotProtection | DamageType.BypassBlock,
                            inflictor = null,
                            procChainMask = default(ProcChainMask),
                            procCoefficient = 0f,
                            position = target.transform.position //position in world
                        };
                        targetBody.healthComponent.TakeDamage(damageInfo);
                    }
                    else
                    {
                        // The percentile is converted to a fraction here, so 25 heals a quarter of
                        // the target's health.
                        targetBody.healthComponent.HealFraction(potencyPercentile / 100, default(ProcChainMask));
                    }
                }
                if (dispel)
                {
                    // Dispel and purge pass disjoint sets of true flags to CleanseBody, and
                    // neither sets the last flag.
                    Util.CleanseBody(targetBody, true, false, false, true, true, false);
                }
                if (purge)
                {
                    Util.CleanseBody(targetBody, false, true, true, false, false, false);
                    // Besides cleansing, purge clears the target's equipment slot and removes the
                    // full count of every item in its inventory.
                    CharacterMaster targetMaster = targetBody.master;
                    if (targetMaster)
                    {
                        Inventory inventory = targetMaster.inventory;
                        if (inventory)
                        {
                            inventory.SetEquipmentIndex(EquipmentIndex.None);
                            // The loop walks itemAcquisitionOrder from the end, so earlier indices
                            // stay valid if removing an item's whole stack shrinks the list.
                            for (int i = inventory.itemAcquisitionOrder.Count - 1; i >= 0; i--)
                            {
                                ItemIndex itemIndex = inventory.itemAcquisitionOrder[i];
                                inventory.RemoveItem(itemIndex, inventory.GetItemCount(itemIndex));
                            }
                        }
                    }
                }
                // On the receiving side, status is only read when statusDuration is positive;
                // otherwise it keeps its default of null.
                if (status != null)
                {
                    targetBody.healthComponent.body.AddTimedBuff(status, statusDuration, statusStacks);
                }
            }
        }
        /// <summary>
        /// The target is written before the attacker, and Deserialize reads them in that same
        /// order.
        /// </summary>
        public void Serialize(NetworkWriter writer) // Serialize
        {
            writer.Write(target);
            writer.Write(attacker);
            writer.Write(isHealing);
            writer.Write(potencyFlat);
            writer.Write(potencyPercentile);
            writer.Write(ProcCoeficient);
            writer.Write(isCrit);
            writer.Write(statusDuration);
            writer.Write(statusStacks);
            // This condition must match the one in Deserialize exactly. If a positive duration is
            // sent with no buff set, BuffIndex.None is written.
            if(statusDuration > 0)
            {
                writer.WriteBuffIndex(status ? status.buffIndex : BuffIndex.None);
            }
            writer.Write(dispel);
            writer.Write(purge);
            
        }
        public void Deserialize(NetworkReader reader) //Deserialize
        {
            target = reader.ReadGameObject();
            attacker = reader.ReadGameObject();
            isHealing = reader.ReadBoolean();
            potencyFlat = reader.ReadSingle();
            potencyPercentile = reader.ReadSingle();
            ProcCoeficient = reader.ReadSingle();
            isCrit = reader.ReadBoolean();
            statusDuration = reader.ReadSingle();
            statusStacks = reader.ReadInt32();
            // This is the same test as in Serialize. If this read were skipped, dispel and purge
            // would be read from the wrong bytes.
            if (statusDuration > 0f)
            {
                status = BuffCatalog.GetBuffDef(reader.ReadBuffIndex());
            }
            dispel = reader.ReadBoolean();
            purge = reader.ReadBoolean();
        }
    }
    /// <summary>
    /// The text sync carries a body object, a string and a display time. On receipt they are
    /// forwarded to that body's text box.
    /// </summary>
    public class MystTextBoxSync : INetMessage, ISerializableObject
    {
        
        public GameObject characterBody;
        public string text;
        public float textDuration;

        public void OnReceived() // Method called when message is recieved
        {
            // The handler is reached through the body's MystPassiveManager. If the body, the
            // manager or its textBoxHandler is missing, a warning is logged instead.
            MystPassiveManager mystPassiveManager = characterBody ? characterBody.GetComponent<MystPassiveManager>() : null;
            MystTextBoxHandler mystTextBoxHandler = mystPassiveManager ? mystPassiveManager.textBoxHandler : null;
            if (mystTextBoxHandler)
            {
                mystTextBoxHandler.SetTextNetworked(text, textDuration);
            }
            else
            {
                Debug.LogWarning("[Myst Error] : TextBoxHandler not found");
            }
        }
        public void Serialize(NetworkWriter writer) // Serialize
        {
            writer.Write(characterBody);
            writer.Write(text);
            writer.Write(textDuration);
        }
        public void Deserialize(NetworkReader reader) //Deserialize
        {
            characterBody = reader.ReadGameObject();
            text = reader.ReadString();
            textDuration = reader.ReadSingle();
        }
    }
}
