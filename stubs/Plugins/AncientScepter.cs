// Stand-in for the scepter item plug-in (its item and display): plain replacement written for MystMod's host; not the real code.
using BepInEx;
using R2API;
using RoR2;
using UnityEngine;

namespace AncientScepter
{
    [BepInPlugin(GUID, "Ancient Scepter", "1.0.0")]
    public class AncientScepterMain : BaseUnityPlugin
    {
        public const string GUID = "com.DestroyedClone.AncientScepter";

        private void Awake() => new AncientScepterItem().Init();
    }

    public abstract class ItemBase
    {
        public static GameObject displayPrefab;
        public ItemDef ItemDef;
        public abstract string ItemName { get; }

        public virtual void Init()
        {
            ItemDef = ScriptableObject.CreateInstance<ItemDef>();
            ItemDef.name = ItemName;
            // The pickup model and the display prefab are bare objects made from a name, with no
            // mesh, unlike the item models the plug-in itself ships.
            ItemDef.pickupModelPrefab = StandIn.NewPrefab("Pickup" + ItemName);
            displayPrefab = StandIn.NewPrefab("Display" + ItemName);
            ContentAddition.AddItemDef(ItemDef);
        }
    }

    public abstract class ItemBase<T> : ItemBase where T : ItemBase<T>
    {
        public static T instance;
        protected ItemBase() { instance = (T)this; }
    }

    public class AncientScepterItem : ItemBase<AncientScepterItem>
    {
        public override string ItemName => "AncientScepter";
    }
}
